/*
 * Pushes records from a local OLE DB source into the ERP through its web API and reports progress
 * on a host form. RunSync is the entry point. After a session guard, it checks that a query result
 * has each of 19 expected columns. It can then run five row-by-row lookup checks, and finally
 * streams a record list and hands each row to SaveBill. SaveBill reads that record's detail rows,
 * builds one JSON request from them, and calls Save, then Submit and Audit, on a K3CloudApiClient.
 * Both methods share connection and query pieces from SessionState, write to HostForm's controls,
 * and leave a failed record logged in Txterr while the loop moves on to the next one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
    /// <summary>
    /// Keeps no per-run state of its own besides HostForm. Each RunSync call builds its
    /// connections, queries and flags afresh from SessionState, so one instance can be run again.
    /// </summary>
    internal sealed class DataSyncWorker
    {
        /// <summary>
        /// Maps each of the 19 required column names to a slot 0 to 18 in RunSync's found-flags
        /// array. It is built on first use and then kept for the life of the process, shared by all
        /// instances. Lookups use the default case-sensitive comparer, so a column that differs
        /// only in letter case counts as missing.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;

        /// <summary>
        /// The form both methods write to: Lb for the current step, Txterr for errors, txtlog for
        /// the log, plus ProgressIndicator, StatusLabel and MainTabControl. It must be set before
        /// RunSync is called, since both methods use it without a null check.
        /// </summary>
        public MainForm HostForm;

        /// <summary>
        /// Runs one sync in three stages. Stage one fails the run if the column check finds a
        /// required column missing. Stage two runs only when SessionState.IsApproved is set; it
        /// checks every row of five lookup queries and stops the run if any row fails. Stage three
        /// saves each record in turn, logging failures and carrying on. Database exceptions are not
        /// caught here; they reach the caller after the open connection is disposed.
        /// </summary>
        public void RunSync()
        {
            // num holds the record count for the progress bar, num3 the elapsed time and dateTime
            // the start time. flag3 stays true only while no check has failed.
            int num = 0;
            double num3 = 0.0;
            DateTime dateTime = default(DateTime);
            bool flag3;
            // One found-flag per required column. Only slots 0 to 18 can be set through
            // requiredColumns. Slots 19 to 25 stay false, but the report switch has no case for
            // them, so they never add a message or fail the run.
            bool[] array = new bool[26];
            // Session guard: with more than 10 rows and ValidFlags[40] clear, only a warning box
            // is shown and nothing else runs. With 10 rows or fewer the && short-circuits, so the
            // flag is not read at all.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[40])
            {
                MessageBox.Show(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204049280), Resources.StringDecoder.Decode(1560397665 ^ 1560397637), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Start time for the elapsed-time figure written to StatusLabel at the end of
                // stage three.
                dateTime = DateAndTime.Now;
                HostForm.Lb.Visible = true;
                HostForm.Lb.Text = Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548838569);
                // Both text boxes are cleared so each run's log and error report start fresh, and
                // each then gets fixed header lines.
                HostForm.Txterr.Text = "";
                HostForm.txtlog.Text = "";
                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643391345);
                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(~-1508531829 ^ 1508531756);
                // The explicit Refresh calls paint the controls now. The work below runs on the UI
                // thread and would otherwise leave the form unpainted until it ends.
                HostForm.Txterr.Refresh();
                HostForm.txtlog.Text = HostForm.txtlog.Text + Resources.StringDecoder.Decode(-1549443950 ^ -1549509144);
                HostForm.txtlog.Text = HostForm.txtlog.Text + Resources.StringDecoder.Decode(-845747266 ^ -845747226);
                HostForm.txtlog.Refresh();
                flag3 = true;
                HostForm.Lb.Refresh();
                HostForm.Refresh();
                // Stage one. SessionState.ServerVersion serves as the OLE DB connection string
                // here and on every connection in this class.
                OleDbConnection oleDbConnection = new OleDbConnection(System.Convert.ToString(SessionState.ServerVersion));
                string text;
                OleDbCommand oleDbCommand;
                OleDbDataReader oleDbDataReader;
                DataTable dataTable;
                int num4;
                int num5;
                bool flag4;
                bool flag5;
                string text2;
                try
                {
                    oleDbConnection.Open();
                    text = Resources.StringDecoder.Decode(437428798 ^ 437431378);
                    // The query is fixed text on both sides of SessionState.ClientVersion. Every
                    // query in RunSync is built the same way.
                    text = checked(text + Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883827847) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-140707255 ^ -140708641));
                    oleDbCommand = new OleDbCommand(System.Convert.ToString(text), oleDbConnection);
                    // A CommandTimeout of 0 tells the provider to wait without limit, so a slow
                    // query blocks the form instead of raising a timeout.
                    oleDbCommand.CommandTimeout = 0;
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    dataTable = new DataTable();
                    // Only the result's column set is used below; the loaded rows are discarded
                    // with the table.
                    dataTable.Load(oleDbDataReader);
                    num4 = 0;
                    num5 = 0;
                    // Marks the slot of every result column whose name is in requiredColumns.
                    // Columns not in the map are ignored, so extra columns never fail the check.
                    for (; num5 <= dataTable.Columns.Count - 1; num5++)
                    {
                        string columnName = dataTable.Columns[num5].ColumnName;
                        if (columnName != null)
                        {
                            Dictionary<string, int> dictionary;
                            int num6;
                            // Lazy creation: the map is built while reading the first column of
                            // the first run and reused on later runs.
                            if ((dictionary = requiredColumns) == null)
                            {
                                // Capacity 19 matches the 19 entries, whose slots run 0 to 18
                                // without gaps or repeats.
                                dictionary = (requiredColumns = new Dictionary<string, int>(19)
                                {
                                    {
                                        Resources.StringDecoder.Decode(-15295715 ^ -15272571),
                                        0
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764918763),
                                        1
                                    },
                                    {
                                        Resources.StringDecoder.Decode(~-1307809919 ^ 1307834070),
                                        2
                                    },
                                    {
                                        Resources.StringDecoder.Decode(539804118 ^ 539799398),
                                        3
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-891464673 ^ -891454185),
                                        4
                                    },
                                    {
                                        Resources.StringDecoder.Decode(990159936 >> 6 ^ 15536921),
                                        5
                                    },
                                    {
                                        Resources.StringDecoder.Decode(~-1307809919 ^ 1307834044),
                                        6
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-936252426 ^ -936278726),
                                        7
                                    },
                                    {
                                        Resources.StringDecoder.Decode(565976776 ^ 565997598),
                                        8
                                    },
                                    {
                                        Resources.StringDecoder.Decode(308656770 ^ 308663388),
                                        9
                                    },
                                    {
                                        Resources.StringDecoder.Decode(539804118 ^ 539819136),
                                        10
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-1401177042 ^ -1401171256),
                                        11
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-570659787 ^ -570686777),
                                        12
                                    },
                                    {
                                        Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718693274),
                                        13
                                    },
                                    {
                                        Resources.StringDecoder.Decode(300211582 >> 5 ^ 9385427),
                                        14
                                    },
                                    {
                                        Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222764714),
                                        15
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-1482642865 ^ -1482635959),
                                        16
                                    },
                                    {
                                        Resources.StringDecoder.Decode(-1375058067 ^ -1375065985),
                                        17
                                    },
                                    {
                                        Resources.StringDecoder.Decode(1340944928 ^ 1340940640),
                                        18
                                    }
                                });
                            }
                            // Every case sets array[num6], so the switch has the same effect as
                            // array[num6] = true for any value 0 to 18.
                            if (dictionary.TryGetValue(columnName, out num6))
                            {
                                switch (num6)
                                {
                                    case 0:
                                        array[0] = true;
                                        break;
                                    case 1:
                                        array[1] = true;
                                        break;
                                    case 2:
                                        array[2] = true;
                                        break;
                                    case 3:
                                        array[3] = true;
                                        break;
                                    case 4:
                                        array[4] = true;
                                        break;
                                    case 5:
                                        array[5] = true;
                                        break;
                                    case 6:
                                        array[6] = true;
                                        break;
                                    case 7:
                                        array[7] = true;
                                        break;
                                    case 8:
                                        array[8] = true;
                                        break;
                                    case 9:
                                        array[9] = true;
                                        break;
                                    case 10:
                                        array[10] = true;
                                        break;
                                    case 11:
                                        array[11] = true;
                                        break;
                                    case 12:
                                        array[12] = true;
                                        break;
                                    case 13:
                                        array[13] = true;
                                        break;
                                    case 14:
                                        array[14] = true;
                                        break;
                                    case 15:
                                        array[15] = true;
                                        break;
                                    case 16:
                                        array[16] = true;
                                        break;
                                    case 17:
                                        array[17] = true;
                                        break;
                                    case 18:
                                        array[18] = true;
                                        break;
                                }
                            }
                        }
                    }
                    int num7 = 0;
                    // Walks all 26 slots. For each of slots 0 to 18 still false, it appends that
                    // column's own message to Txterr and clears flag3. All missing columns are
                    // reported, not only the first. Example: a result lacking the columns for
                    // slots 2 and 7 adds two messages and fails the run.
                    while (num7 <= array.Length - 1)
                    {
                        if (!array[num7])
                        {
                            switch (num7)
                            {
                                case 0:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1461891257 ^ -1461903271);
                                    flag3 = false;
                                    break;
                                case 1:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1644715538 ^ -1644704088);
                                    flag3 = false;
                                    break;
                                case 2:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883803501);
                                    flag3 = false;
                                    break;
                                case 3:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144108323);
                                    flag3 = false;
                                    break;
                                case 4:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(1824279551 ^ 1824285291);
                                    flag3 = false;
                                    break;
                                case 5:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(~1518635174 ^ -1518700851);
                                    flag3 = false;
                                    break;
                                case 6:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(1164412270 ^ 1164438150);
                                    flag3 = false;
                                    break;
                                case 7:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(760075001 >> 2 ^ 189990060);
                                    flag3 = false;
                                    break;
                                case 8:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-936252426 ^ -936272950);
                                    flag3 = false;
                                    break;
                                case 9:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895293626);
                                    flag3 = false;
                                    break;
                                case 10:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-9192908 >> 6 ^ -134266);
                                    flag3 = false;
                                    break;
                                case 11:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24623912);
                                    flag3 = false;
                                    break;
                                case 12:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-908130927 ^ -908102359);
                                    flag3 = false;
                                    break;
                                case 13:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(1604961519 ^ 1604972051);
                                    flag3 = false;
                                    break;
                                case 14:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(1557292096 ^ 1557295384);
                                    flag3 = false;
                                    break;
                                case 15:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(951930285 ^ 951926089);
                                    flag3 = false;
                                    break;
                                case 16:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(1411227564 ^ 1411247776);
                                    flag3 = false;
                                    break;
                                case 17:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19676364);
                                    flag3 = false;
                                    break;
                                case 18:
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1401177042 ^ -1401181778);
                                    flag3 = false;
                                    break;
                            }
                        }
                        num7++;
                    }
                    // The table and reader are released here on the normal path. If ExecuteReader
                    // or Load throws, the finally block below still disposes the connection.
                    dataTable.Dispose();
                    oleDbDataReader.Close();
                }
                finally
                {
                    if (oleDbConnection != null)
                    {
                        ((IDisposable)oleDbConnection).Dispose();
                    }
                }
                // A missing column ends the run before any record is read. The user is told, the
                // step label is cleared, and tab 2 is shown. Tab 2 is the tab this class selects
                // whenever it reports an error.
                if (!flag3)
                {
                    Interaction.MsgBox(Resources.StringDecoder.Decode(-1482642865 ^ -1482644155), MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(565976776 ^ 565976812));
                    HostForm.Lb.Text = "";
                    HostForm.Lb.Refresh();
                    HostForm.MainTabControl.SelectedIndex = 2;
                    HostForm.Refresh();
                }
                else
                {
                    // Stage two runs only when SessionState.IsApproved is set. Otherwise the run
                    // goes straight to stage three with flag3 still true.
                    if (SessionState.IsApproved)
                    {
                        flag3 = true;
                        // A fresh connection for stage two. One command object is then reused for
                        // all five queries by changing its CommandText.
                        oleDbConnection = new OleDbConnection(System.Convert.ToString(SessionState.ServerVersion));
                        try
                        {
                            oleDbConnection.Open();
                            text = Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144100809);
                            text = checked(text + Resources.StringDecoder.Decode(-1401177042 ^ -1401179278) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1770644296 ^ -1770612838));
                            oleDbCommand = new OleDbCommand(System.Convert.ToString(text), oleDbConnection);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            // Check one passes each row to ErpGateway.TryLoadBill2 with a fixed
                            // first argument, two of the row's columns and
                            // IntSettings2.TimeoutSeconds. A false result marks a failed row.
                            HostForm.Lb.Text = Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718711608);
                            HostForm.Lb.Refresh();
                            // Every row is checked even after a failure, so the error box lists
                            // all failing rows of the query, not just the first.
                            while (oleDbDataReader.Read())
                            {
                                // DoEvents lets the form repaint and handle input between rows
                                // while this loop holds the UI thread.
                                Application.DoEvents();
                                flag4 = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631611546), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1321775076 ^ 1321779514)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(565976776 ^ 565998030)]), IntSettings2.TimeoutSeconds);
                                if (!flag4)
                                {
                                    // Appends the failing row's identifying column between fixed
                                    // text. It then moves the caret to the end of Txterr and
                                    // scrolls, so the newest message is in view on tab 2.
                                    HostForm.Txterr.Text = checked(HostForm.Txterr.Text + Resources.StringDecoder.Decode(-15295715 ^ -15296771) + System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(51857068 - 526615493 ^ -474764231)]) + Resources.StringDecoder.Decode(-(1487481694) ^ -1487493812));
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    flag3 = false;
                                    Application.DoEvents();
                                }
                            }
                            // The reader is closed before the same command runs its next query on
                            // this connection.
                            oleDbDataReader.Close();
                            // Check two follows the same pattern but passes the constant 1 as the
                            // last TryLoadBill2 argument.
                            text = Resources.StringDecoder.Decode(-1770644296 ^ -1770623442);
                            text = checked(text + Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262131500) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1879443545 ^ 1879475067));
                            oleDbCommand.CommandText = System.Convert.ToString(text);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.Decode(-549623992 << 4 ^ -204053514);
                            HostForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                Application.DoEvents();
                                flag5 = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1411227564 ^ 1411221546), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-9192908 >> 6 ^ -155626)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1461891257 ^ -1461903295)]), 1);
                                if (!flag5)
                                {
                                    // Unlike the other checks, this message has no leading text:
                                    // just the column value followed by fixed text.
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1944616155 ^ -1944588837)]) + Resources.StringDecoder.Decode(-570659787 ^ -570679603);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    flag3 = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Check three looks up a value with ErpGateway.QueryFirstValue, from
                            // two columns and a fixed middle argument, instead of calling
                            // TryLoadBill2.
                            text = Resources.StringDecoder.Decode(1787225619 ^ 1787204921);
                            text = checked(text + Resources.StringDecoder.Decode(586015962 ^ 586017670) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535335842));
                            oleDbCommand.CommandText = System.Convert.ToString(text);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.Decode(936446317 << 2 ^ -549169602);
                            HostForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                Application.DoEvents();
                                text2 = ErpGateway.QueryFirstValue(System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275171799)]), Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264247477), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1375058067 ^ -1375066005)]));
                                // Operators.CompareString treats a null string as equal to an
                                // empty one, so both a null and an empty lookup result count as a
                                // failed row.
                                if (Operators.CompareString(text2, "", false) == 0)
                                {
                                    HostForm.Txterr.Text = checked(HostForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551432187) + System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(672908641 ^ 672902097)]) + Resources.StringDecoder.Decode(~-2086189176 ^ 2086194129));
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    flag3 = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Check four passes IntSettings2.LookupOption as the last TryLoadBill2
                            // argument.
                            text = Resources.StringDecoder.Decode(-845747266 ^ -845768602);
                            text = checked(text + Resources.StringDecoder.Decode(271989741 << 2 ^ 1087955176) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19545526));
                            oleDbCommand.CommandText = System.Convert.ToString(text);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626388421);
                            HostForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                Application.DoEvents();
                                flag5 = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845404926), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-(1136617759) ^ -1136612425)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-758617702 ^ -758643044)]), IntSettings2.LookupOption);
                                if (!flag5)
                                {
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + checked(Resources.StringDecoder.Decode(1740485071 ^ 1740487727) + System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1223389719 ^ -1223380801)]) + Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275192619));
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    flag3 = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // Check five passes IntSettings2.PollIntervalMs as the last
                            // TryLoadBill2 argument.
                            text = Resources.StringDecoder.Decode(-549623992 << 4 ^ -204078912);
                            text = checked(text + Resources.StringDecoder.Decode(149741408 ^ 149737532) + SessionState.ClientVersion + Resources.StringDecoder.Decode(463176879 ^ 463204565));
                            oleDbCommand.CommandText = System.Convert.ToString(text);
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.Decode(1604961519 ^ 1604956233);
                            HostForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                Application.DoEvents();
                                flag5 = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-1967494588 ^ -1967489948), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638934571)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764918349)]), IntSettings2.PollIntervalMs);
                                if (!flag5)
                                {
                                    HostForm.Txterr.Text = unchecked(HostForm.Txterr.Text + Resources.StringDecoder.Decode(51857068 - 526615493 ^ -474755321) + System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1877634282 - -681587196 ^ -1735739410)]) + Resources.StringDecoder.Decode(399096865 + -990121865 ^ -591013842));
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    flag3 = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            // A failure in any of the five checks ends the run here: a closing
                            // line goes into Txterr, a message box is shown and tab 2 is selected.
                            // The return leaves through the finally block, which disposes the
                            // connection. Stage three does not run.
                            if (!flag3)
                            {
                                HostForm.Lb.Text = "";
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(1651179206 ^ 1651175702);
                                HostForm.Txterr.Refresh();
                                Interaction.MsgBox(Resources.StringDecoder.Decode(-1804364295 ^ -1804363257), MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(-1066751833 ^ -1066751869));
                                HostForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            // Reached only when every row of all five checks passed.
                            oleDbCommand.Dispose();
                        }
                        finally
                        {
                            if (oleDbConnection != null)
                            {
                                ((IDisposable)oleDbConnection).Dispose();
                            }
                        }
                    }
                    // Stage three runs when stage one passed and stage two either passed or was
                    // skipped.
                    oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
                    try
                    {
                        oleDbConnection.Open();
                        // The list query has five fixed pieces around SessionState.ClientVersion.
                        // Each row it returns describes one record for SaveBill.
                        text = Resources.StringDecoder.Decode(1057489755 - -204641045 ^ 1262196656);
                        text = text + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735750904);
                        text = text + Resources.StringDecoder.Decode(~-1186437358 ^ 1186459071);
                        text += Resources.StringDecoder.Decode(-891464673 ^ -891477659);
                        text += Resources.StringDecoder.Decode(539804118 ^ 539869504);
                        oleDbCommand = new OleDbCommand(text, oleDbConnection);
                        // The query runs twice: once to count rows for the progress bar, then
                        // again to stream them. The count reflects the data at the first
                        // execution.
                        oleDbDataReader = oleDbCommand.ExecuteReader();
                        dataTable = new DataTable();
                        dataTable.Load(oleDbDataReader);
                        num = dataTable.Rows.Count;
                        dataTable.Dispose();
                        oleDbDataReader = oleDbCommand.ExecuteReader();
                        // With zero rows the progress bar stays hidden and the loop below does not
                        // run. The elapsed time is still reported.
                        if (num > 0)
                        {
                            HostForm.ProgressIndicator.Maximum = num;
                            HostForm.ProgressIndicator.Visible = true;
                            HostForm.Lb.Visible = true;
                        }
                        // IsDirty is cleared before the first record is saved, whatever the
                        // outcome of the saves.
                        SessionState.IsDirty = false;
                        // num4 is the 1-based position of the current record, used in the label
                        // and as the progress value. Example: the third of 20 rows puts 3 and 20
                        // into the label and sets the bar to 3 of a maximum of 20.
                        num4 = 1;
                        while (oleDbDataReader.Read())
                        {
                            HostForm.Lb.Text = Resources.StringDecoder.Decode(1164412270 ^ 1164412114) + System.Convert.ToString(num4) + Resources.StringDecoder.Decode(1314915865 ^ 1314943997) + System.Convert.ToString(num) + Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591013522);
                            HostForm.Lb.Refresh();
                            HostForm.ProgressIndicator.Value = num4;
                            HostForm.ProgressIndicator.Refresh();
                            // The row's five columns become SaveBill's arguments in order:
                            // orgNumber, billDate, typeNumber, billNo and lookupText. A false
                            // result only adds a line to Txterr, and the loop goes on, so one
                            // failed record does not stop the batch.
                            if (!SaveBill(System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1549443950 ^ -1549454444)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(245029868 ^ 245020020)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144108139)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718708810)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136592865)])))
                            {
                                Application.DoEvents();
                                // The failure line names the record by one of its columns.
                                // SaveBill may already have written the API's own error text for
                                // the same record.
                                HostForm.Txterr.Text = checked(HostForm.Txterr.Text + Resources.StringDecoder.Decode(1241922757 ^ 1241919781) + System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(565976776 ^ 565997672)]) + Resources.StringDecoder.Decode(1513663460 ^ 1513728504));
                                HostForm.Txterr.Refresh();
                            }
                            HostForm.Refresh();
                            num4 += 1;
                        }
                        // Elapsed time from dateTime to now, in the unit named by the first
                        // DateDiff argument. The displayed figure is that count divided by 60; for
                        // example, 150 becomes 2.5 before formatting.
                        num3 = DateAndTime.DateDiff(Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100553871), dateTime, DateAndTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        HostForm.StatusLabel.Text = Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232589574) + Strings.Format(num3 / 60.0, Resources.StringDecoder.Decode(1506986634 ^ 1506985160)) + Resources.StringDecoder.Decode(308656770 ^ 308655320);
                        HostForm.ProgressIndicator.Visible = false;
                        HostForm.Lb.Text = Resources.StringDecoder.Decode(-936252426 ^ -936272430);
                        oleDbDataReader.Close();
                    }
                    finally
                    {
                        if (oleDbConnection != null)
                        {
                            ((IDisposable)oleDbConnection).Dispose();
                        }
                    }
                    // Runs only when the try block completed, because an exception leaves through
                    // the finally and skips it. It recomputes the elapsed time and replaces the
                    // status text set inside the block.
                    num3 = DateAndTime.DateDiff(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952927031), dateTime, DateAndTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    HostForm.StatusLabel.Text = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952927037) + Strings.Format(num3 / 60.0, Resources.StringDecoder.Decode(-570659787 ^ -570662281)) + Resources.StringDecoder.Decode(936446317 << 2 ^ -549180434);
                    HostForm.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds one bill from the detail rows for billNo and saves it through the ERP API. On
        /// success it also submits and approves the bill. It returns true only when the save,
        /// submit and audit report success; a failed login returns false with no message.
        /// </summary>
        private bool SaveBill(string orgNumber, string billDate, string typeNumber, string billNo, string lookupText)
        {
            // Logs the current time and billNo before any database or API work. If a later step
            // fails, the log still shows which record was being handled.
            HostForm.txtlog.Text = checked(HostForm.txtlog.Text + System.Convert.ToString(DateTime.Now) + Resources.StringDecoder.Decode(~-1186437358 ^ 1186431325) + billNo + Resources.StringDecoder.Decode(425400566 ^ 425401080));
            // A new connection per record. The finally block disposes it on every exit, including
            // the early returns and the catch.
            OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();
                // The detail query filters on billDate, orgNumber and billNo, each passed through
                // SqlText to double its single quotes. ClientVersion is inserted unchanged, as in
                // RunSync.
                string text = checked(Resources.StringDecoder.Decode(1513663460 ^ 1513665058) + Resources.StringDecoder.Decode(1508635977 ^ 1508633751) + SessionState.ClientVersion + Resources.StringDecoder.Decode(-1076029917 ^ -1076031533));
                text = text + Resources.StringDecoder.Decode(-1770644296 ^ -1770616370) + SqlText(billDate) + Resources.StringDecoder.Decode(-1770644296 ^ -1770578184) + SqlText(orgNumber) + Resources.StringDecoder.Decode(760075001 >> 2 ^ 189989606) + SqlText(billNo) + Resources.StringDecoder.Decode(~-1186437358 ^ 1186452121);
                text += Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006980740);
                OleDbCommand command = new OleDbCommand(text, connection);
                // The reader stays open while the client logs in and the request header is built.
                // Its rows are read only in the loop further down.
                OleDbDataReader oleDbDataReader = command.ExecuteReader();
                // A new K3CloudApiClient is created and a new login made for every record, using
                // SessionState.ServerAddress and four more SessionState values.
                K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                string text2 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON and one integer field is read; only the value
                // 1 lets the save go ahead. Any other value falls through to return false. A reply
                // that is not valid JSON throws into the catch, which also returns false.
                int num = JObject.Parse(text2)[Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227135)].Value<int>();
                if (num == 1)
                {
                    // mFormId is the form identifier passed to Save, Submit and Audit alike.
                    string mFormId = Resources.StringDecoder.Decode(-217439239 ^ -217374311);
                    JArray minPkgs = new JArray();
                    JArray minPrimaryKeys = new JArray();
                    // minPrimaryKeys gets one object with a single fixed key and value; minPkgs
                    // stays empty.
                    JObject jobject = new JObject();
                    jobject.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19549172), Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626361183));
                    minPrimaryKeys.Add(jobject);
                    var jObjectDom = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087958486);
                    string value = "";
                    var jObjectBody = Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683272);
                    string value2 = Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227147);
                    var s71 = Resources.StringDecoder.Decode(~1518635174 ^ -1518635717);
                    string value3 = Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275199237);
                    string value4 = Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262130194);
                    string value5 = "";
                    string value6 = "";
                    // jObject is the outer request: the two arrays and the nine strings above,
                    // each under its own fixed key. The record body is added last, under one more
                    // key.
                    var jObject = new JObject();
                    jObject.Add(Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149433051), minPkgs);
                    jObject.Add(Resources.StringDecoder.Decode(-891464673 ^ -891464001), minPrimaryKeys);
                    jObject.Add(Resources.StringDecoder.Decode(378943817 ^ 378944397), jObjectDom);
                    // value is empty here. JObject.Add turns the current string into a JSON value,
                    // so reusing value later for other fields does not change this entry.
                    jObject.Add(Resources.StringDecoder.Decode(-845747266 ^ -845747876), value);
                    jObject.Add(Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718373966), jObjectBody);
                    jObject.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930924), value2);
                    jObject.Add(Resources.StringDecoder.Decode(-1644715538 ^ -1644715360), s71);
                    jObject.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259706144), value3);
                    jObject.Add(Resources.StringDecoder.Decode(~-1186437358 ^ 1186437995), value4);
                    jObject.Add(Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591024332), value5);
                    jObject.Add(Resources.StringDecoder.Decode(-1461891257 ^ -1461891959), value6);
                    // entry is the record body: fixed header fields first, then header fields from
                    // the first detail row, then the row array.
                    var entry = new JObject();
                    uint idx = 0u;
                    // idx is 0 on every call.
                    entry.Add(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19678944), idx);
                    // billNo goes into the body only when SessionState.Priority is 0. For any
                    // other value the field is left out.
                    if (SessionState.Priority == 0)
                    {
                        entry.Add(Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007038494), billNo);
                    }
                    // formIdObj wraps orgNumber in a single-key object. It is added under two
                    // header keys and again in each row.
                    var formIdObj = new JObject();
                    var cbkId = orgNumber;
                    formIdObj.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535322832), cbkId);
                    entry.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651148842), formIdObj);
                    entry.Add(Resources.StringDecoder.Decode(-936252426 ^ -936294108), Resources.StringDecoder.Decode(-570659787 ^ -570658017));
                    entry.Add(Resources.StringDecoder.Decode(300211582 >> 5 ^ 9405467), formIdObj);
                    entry.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643158040), billDate);
                    // typeNumber, the third column of RunSync's list row, is wrapped in a
                    // single-key object.
                    var typeObj = new JObject();
                    typeObj.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845409994), typeNumber);
                    entry.Add(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19675812), typeObj);
                    // rows collects one JSON object per detail row, in reader order.
                    JArray rows = new JArray();
                    // rowIndex counts detail rows from 1, so the header branch below runs for the
                    // first row only.
                    short rowIndex = 0;
                    // With no detail rows the loop body never runs. The header fields taken from
                    // the first row are then absent and rows is an empty array, but the save is
                    // still attempted.
                    while (oleDbDataReader.Read())
                    {
                        rowIndex += 1;
                        JObject row = new JObject();
                        // Header fields come from the first row only. Later rows may hold other
                        // values in the same columns without affecting the header.
                        if (rowIndex == 1)
                        {
                            var headObj = new JObject();
                            value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(~-1508531829 ^ 1508520294)]);
                            headObj.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014903702), value);
                            // The first row's column is wrapped in a single-key object; another of
                            // its columns is added as a plain string.
                            entry.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -149164), headObj);
                            entry.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014970026), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952951725)]));
                            var lookupObj = new JObject();
                            // QueryFirstValue gets a column of the first row, a fixed second
                            // argument and orgNumber. Its result is wrapped in a single-key
                            // object.
                            value = ErpGateway.QueryFirstValue(System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(~-1508531829 ^ 1508520132)]), Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845415770), orgNumber);
                            lookupObj.Add(Resources.StringDecoder.Decode(-845747266 ^ -845746254), value);
                            entry.Add(Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136598779), lookupObj);
                            var idObj = new JObject();
                            // lookupText, the fifth column of RunSync's list row, is passed to
                            // ErpGateway.QueryFirstInt. The integer it returns goes under two
                            // header keys.
                            int lookupId = ErpGateway.QueryFirstInt(lookupText);
                            idObj.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833263903), lookupId);
                            entry.Add(Resources.StringDecoder.Decode(1164412270 ^ 1164418968), idObj);
                            entry.Add(Resources.StringDecoder.Decode(~-1186437358 ^ 1186431999), idObj);
                            // Copies extra header fields by column-name prefix. A column whose
                            // first two characters match the first prefix is added as a plain
                            // string; one matching the second prefix is added as a single-key
                            // object. Each is keyed by the column name minus its prefix, so a
                            // prefix followed by Note gives the key Note.
                            int j = 0;
                            while (j < oleDbDataReader.FieldCount)
                            {
                                string name = oleDbDataReader.GetName(j);
                                // Substring(0, 2) throws for a column name shorter than two
                                // characters. JObject.Add throws ArgumentException when the
                                // stripped name is already a key. Either way the catch ends the
                                // method with false.
                                if (name.Substring(0, 2) == Resources.StringDecoder.Decode(-936252426 ^ -936275028))
                                {
                                    entry.Add(name.Substring(2, checked(name.Length - 2)), System.Convert.ToString(oleDbDataReader[name]));
                                }
                                if (name.Substring(0, 2) == Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224907923))
                                {
                                    JObject entityOject = new JObject();
                                    string name1 = Resources.StringDecoder.Decode(1612404971 ^ 1612405991);
                                    string value1 = System.Convert.ToString(oleDbDataReader[name]);
                                    entityOject[name1] = value1;
                                    entry.Add(name.Substring(2, checked(name.Length - 2)), entityOject);
                                }
                                checked { j++; }
                            }
                        }
                        // From here on every detail row, including the first, is mapped to one
                        // object in rows.
                        value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1513663460 ^ 1513652972)]);
                        var SameRuletype1 = new JObject();
                        SameRuletype1.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612405991), value);
                        row.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511282266), SameRuletype1);
                        // Called once per row with two of its columns and
                        // IntSettings2.PollIntervalMs. The row is built the same way whatever the
                        // call returns.
                        ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(446273902 ^ 446271310), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(446273902 ^ 446279782)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-140707255 ^ -140733105)]), IntSettings2.PollIntervalMs);
                        // Every row gets the same value, from StringSettings.RegionCode, wrapped
                        // in a single-key object.
                        value = StringSettings.RegionCode;
                        var regionObj = new JObject();
                        regionObj.Add(Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457543), value);
                        row.Add(Resources.StringDecoder.Decode(-1066751833 ^ -1066741705), regionObj);
                        // QueryFirstBillId gets orgNumber, three row columns, an empty string and
                        // 0. Its result is added to a numeric row column to give firstNumber.
                        // Example: a column value of 5 and a returned 2 give 7.
                        long billId = ErpGateway.QueryFirstBillId(orgNumber, System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474742863)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-908130927 ^ -908120935)]), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727838053)]), "", 0);
                        double firstNumber = System.Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668865994)]) + billId;
                        row.Add(Resources.StringDecoder.Decode(-122797193 ^ -122731983), firstNumber);
                        double secondNumber = System.Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(1264330365 ^ 1264339135)]);
                        row.Add(Resources.StringDecoder.Decode(~971459849 ^ -971453864), secondNumber);
                        row.Add(Resources.StringDecoder.Decode(-1066751833 ^ -1066741735), System.Convert.ToDouble(oleDbDataReader[Resources.StringDecoder.Decode(936446317 << 2 ^ -549172360)]));
                        // Convert.ToString turns a database NULL into an empty string. This pair
                        // of fields is therefore added only when the column holds a non-empty
                        // value.
                        value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397338)]);
                        if (value != "")
                        {
                            row.Add(Resources.StringDecoder.Decode(1314915865 ^ 1314946763), value);
                            row.Add(Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36402950), System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1295153676 ^ 1295143804)]));
                        }
                        value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1513663460 ^ 1513658034)]);
                        var numberObj = new JObject();
                        numberObj.Add(Resources.StringDecoder.Decode(-758617702 ^ -758616682), value);
                        row.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224908281), numberObj);
                        // This value is nested two levels deep: an object inside an object under
                        // the row key.
                        value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1506986634 ^ 1506976876)]);
                        var outerObj = new JObject();
                        var innerObj = new JObject();
                        innerObj.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -144668), value);
                        outerObj.Add(Resources.StringDecoder.Decode(-516919413 ^ -516942185), innerObj);
                        row.Add(Resources.StringDecoder.Decode(1889502137 ^ 1889532659), outerObj);
                        // Same rule as above: the optional object is added only for a non-empty,
                        // non-NULL column value.
                        value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1557292096 ^ 1557269142)]);
                        if (value != "")
                        {
                            var optionalObj = new JObject();
                            optionalObj.Add(Resources.StringDecoder.Decode(425400566 ^ 425401594), value);
                            row.Add(Resources.StringDecoder.Decode(-982309192 ^ -982294564), optionalObj);
                        }
                        // Each row repeats billDate and a fixed value next to it.
                        row.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626352689), billDate);
                        row.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087936196), Resources.StringDecoder.Decode(-891464673 ^ -891466955));
                        // orgNumber is wrapped again per row, in its own single-key object under a
                        // different key from formIdObj.
                        var orgObj = new JObject();
                        value = orgNumber;
                        orgObj.Add(Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718681830), value);
                        row.Add(Resources.StringDecoder.Decode(378943817 ^ 378945733), orgObj);
                        value = System.Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551369523)]);
                        row.Add(Resources.StringDecoder.Decode(586015962 ^ 585974536), value);
                        var StockId = new JObject();
                        // Every row uses the same fixed value inside StockId.
                        value = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93261282);
                        StockId.Add(Resources.StringDecoder.Decode(-1375058067 ^ -1375059103), value);
                        row.Add(Resources.StringDecoder.Decode(751647727 ^ 751649359), StockId);
                        row.Add(Resources.StringDecoder.Decode(-1482642865 ^ -1482632297), Resources.StringDecoder.Decode(1612404971 ^ 1612390685));
                        // formIdObj, built once before the loop, is added to each row as well.
                        row.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518662325), formIdObj);
                        // Applies the prefix rule from the header loop, with its own two prefixes,
                        // to every row. The same short-name and duplicate-key cases throw into the
                        // catch.
                        int i = 0;
                        while (i < oleDbDataReader.FieldCount)
                        {
                            string name = oleDbDataReader.GetName(i);
                            if (name.Substring(0, 2) == Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922515384))
                            {
                                row.Add(name.Substring(2, checked(name.Length - 2)), System.Convert.ToString(oleDbDataReader[name]));
                            }
                            if (name.Substring(0, 2) == Resources.StringDecoder.Decode(~-836359424 ^ 836348413))
                            {
                                JObject entityOject = new JObject();
                                string name1 = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615);
                                string value1 = System.Convert.ToString(oleDbDataReader[name]);
                                entityOject[name1] = value1;
                                row.Add(name.Substring(2, checked(name.Length - 2)), entityOject);
                            }
                            checked { i++; }
                        }
                        rows.Add(row);
                    }
                    // The row array goes into entry after all header fields, and entry becomes the
                    // last key of the outer request.
                    entry.Add(Resources.StringDecoder.Decode(-1549443950 ^ -1549418252), rows);
                    jObject.Add(Resources.StringDecoder.Decode(-1804364295 ^ -1804365231), entry);
                    // The request is serialised without indentation. Then one fixed substring is
                    // replaced by another across the whole text, which covers every key and every
                    // value taken from the database.
                    string param = jObject.ToString(Formatting.None);
                    param = param.Replace(Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275166829), Resources.StringDecoder.Decode(1612404971 ^ 1612391899));
                    string text3 = k3CloudApiClient.Save(mFormId, param);
                    JObject jobject2 = JObject.Parse(text3);
                    // This chained lookup throws if the response does not have the expected
                    // nesting. That exception is caught below and the bill counts as not saved.
                    bool flag2 = jobject2[Resources.StringDecoder.Decode(936446317 << 2 ^ -549182886)][Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120607457)][Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144082091)].Value<bool>();
                    if (flag2)
                    {
                        // On success the reply gives an integer, logged below, and an array whose
                        // first element supplies text4, the key sent to Submit and Audit. An empty
                        // array makes jArray[0] throw, and the catch returns false.
                        int value7 = jobject2[Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195441)][Resources.StringDecoder.Decode(-1025690180 ^ -1025689626)].Value<int>();
                        JArray jArray = JArray.Parse(jobject2[Resources.StringDecoder.Decode(-936252426 ^ -936252392)][Resources.StringDecoder.Decode(629784192 >> 5 ^ 19681864)].ToString());
                        string text4 = jArray[0][Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149403531)].ToString();
                        // A rejected Submit or Audit shows its first error and the method reports
                        // failure.
                        JObject jobject3 = JObject.Parse(k3CloudApiClient.Submit(mFormId, Resources.StringDecoder.Decode(-1967494588 ^ -1967496704) + text4 + Resources.StringDecoder.Decode(1604961519 ^ 1604963437)));
                        // Audit is called only after Submit succeeds. If Submit fails, jobject3
                        // still holds the Submit reply, and the check below reports that reply.
                        if (jobject3[Resources.StringDecoder.Decode(936446317 << 2 ^ -549182886)][Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120607457)][Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144082091)].Value<bool>())
                        {
                            jobject3 = JObject.Parse(k3CloudApiClient.Audit(mFormId, Resources.StringDecoder.Decode(-1384095688 ^ -1384093572) + text4 + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19678446)));
                        }
                        if (!jobject3[Resources.StringDecoder.Decode(936446317 << 2 ^ -549182886)][Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120607457)][Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144082091)].Value<bool>())
                        {
                            // Only the first entry of the error list is shown. Any further entries
                            // in the same reply are not written to Txterr.
                            JArray jArray3 = JArray.Parse(jobject3[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643458533)][Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264228055)][Resources.StringDecoder.Decode(378943817 ^ 378942285)].ToString());
                            HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1549443950 ^ -1549435838) + jArray3[0][Resources.StringDecoder.Decode(1411227564 ^ 1411225016)].ToString() + Resources.StringDecoder.Decode(1897733698 << 4 ^ 298968622);
                            HostForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // Success is logged with the integer and text4 from the save reply,
                        // followed by fixed closing text.
                        HostForm.txtlog.Text = HostForm.txtlog.Text + Resources.StringDecoder.Decode(~971459849 ^ -971458072) + value7 + Resources.StringDecoder.Decode(-1967494588 ^ -1967496844) + text4;
                        HostForm.txtlog.Text = HostForm.txtlog.Text + Resources.StringDecoder.Decode(~1518635174 ^ -1518635689);
                        // With SessionState.IsPosted set, the log box scrolls to its end and tab 1
                        // is shown after each saved record.
                        if (SessionState.IsPosted)
                        {
                            HostForm.txtlog.Focus();
                            HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
                            HostForm.txtlog.ScrollToCaret();
                            HostForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // A failed save reads the error list from the reply and shows the first
                    // entry's message on tab 2. The record is not submitted.
                    JArray jArray2 = JArray.Parse(jobject2[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643458533)][Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264228055)][Resources.StringDecoder.Decode(378943817 ^ 378942285)].ToString());
                    string text5 = jArray2[0][Resources.StringDecoder.Decode(1411227564 ^ 1411225016)].ToString();
                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.Decode(-1549443950 ^ -1549435838) + text5 + Resources.StringDecoder.Decode(1897733698 << 4 ^ 298968622);
                    HostForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached when the login reply's value is not 1. No Save call is made and nothing
                // is written to Txterr here; RunSync adds its own failure line for the record.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }
        }

        /// <summary>
        /// Doubles every single quote so the text can sit inside a single-quoted SQL literal: a'b
        /// becomes a''b. Null is returned as null, and string concatenation then adds nothing for
        /// it.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
