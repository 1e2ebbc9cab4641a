/*
 * Imports bills from an OLE DB source into the ERP through K3CloudApiClient, in three stages run
 * by ImportBills. First it checks that a source query returns every expected column. Then, if
 * SessionState.IsApproved is set, it checks each referenced record through ErpGateway and the
 * identity loaders. Last, it calls ImportBill once per source row: ImportBill reads that bill's
 * lines, builds a JSON save request and posts it on the saved number. The identity and rate
 * loaders pass their results back only through static SessionState fields and the sourceReference
 * field, so ImportBill must call a loader before it builds the fields that read those values.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;

using App.Records;
using Resources;
using K3Cloud.Integration;
using App.IntSettings;
using ApiModel;

namespace BillImport4
{
    /// <summary>
    /// Runs a bill import from the main form. It holds no state of its own apart from the owning
    /// form and the last source reference. All other shared values live in static SessionState
    /// fields, which the loaders below overwrite on every call.
    /// </summary>
    internal sealed class BillImportForm
    {
        /// <summary>
        /// Owning form whose labels, text boxes, tab control and progress bar every stage of
        /// ImportBills writes to. It must be assigned before ImportBills or ImportBill runs, or the
        /// first control access throws NullReferenceException.
        /// </summary>
        public K3Cloud数据接口.MainForm ParentForm;
        /// <summary>
        /// Fourth column of the first row found by LoadBillIdentity or LoadBillIdentityByCode, or
        /// an empty string after a lookup that found nothing. ImportBill copies it into a line
        /// entry right after calling one of those loaders, so it always reflects the most recent
        /// lookup.
        /// </summary>
        string sourceReference;

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. Null passes through as null, and string concatenation then treats it
        /// as empty.
        /// </summary>
        static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Entry point for a whole import run. It stops early with a message if the column check
        /// fails, or if any reference check fails. Otherwise it imports every row of the final
        /// source query and reports the elapsed time in the status label.
        /// </summary>
        public void ImportBills()
        {
            int num;
            num = 0;
            int num2;
            num2 = 0;
            double num3;
            num3 = 0.0;
            DateTime t;
            t = default(DateTime);
            // One slot per expected column. Only indexes 0 to 29 can be set or reported below, so
            // slots 30 to 34 are read by the second loop but never produce a message.
            bool[] columnFound = new bool[35];
            // When SessionState.RowCount exceeds 10 and entry 62 of SessionState.ValidFlags is
            // false, nothing is touched: the run shows one warning and returns before any log is
            // cleared. For example, a RowCount of 11 with that flag off stops here, and a RowCount
            // of 10 does not.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[62])
            {
                MessageBox.Show(StringDecoder.Decode(~1518635174 ^ -1518635175), StringDecoder.Decode(-982309192 ^ -982309220), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Start time for the elapsed figure shown in the status label at the end of the run.
            t = DateTime.Now;
            ParentForm.Lb.Visible = true;
            // Both logs are emptied so that each run shows only its own messages. txtlog collects
            // progress, and Txterr collects errors.
            ParentForm.txtlog.Text = "";
            ParentForm.Txterr.Text = "";
            ParentForm.Lb.Text = StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734201648);

            // Header lines are written and the boxes refreshed at once. The long synchronous work
            // below would otherwise keep them from repainting.
            ParentForm.Txterr.Text += StringDecoder.Decode(1787225619 ^ 1787185357);
            ParentForm.Txterr.Text += StringDecoder.Decode(1824279551 ^ 1824279463);
            ParentForm.Txterr.Refresh();

            ParentForm.txtlog.Text += StringDecoder.Decode(300211582 >> 5 ^ 9406517);
            ParentForm.txtlog.Text += StringDecoder.Decode(936446317 << 2 ^ -549181972);
            ParentForm.txtlog.Refresh();

            bool flag;
            // Stays true only while every check in the current stage passes. It is reset to true
            // before the reference checks so that a column-check result cannot carry over.
            flag = true;
            ParentForm.Lb.Refresh();
            ParentForm.Refresh();
            {
                // SessionState.ServerVersion is used as the OLE DB connection string here and for
                // every other connection in this class. The try/finally disposes the connection
                // even when a query or conversion throws.
                OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    oleDbConnection.Open();
                    string text;
                    // The query text is StringDecoder.Decode text with SessionState.ClientVersion
                    // spliced between two more fragments. ClientVersion is inserted unescaped, so
                    // it must not contain a quote.
                    text = StringDecoder.Decode(-516919413 ^ -516922905);
                    text = text + StringDecoder.Decode(550157192 - 516962601 ^ 33197275) + SessionState.ClientVersion + StringDecoder.Decode(-(1591876197) ^ -1591874803);
                    OleDbCommand oleDbCommand;
                    oleDbCommand = new OleDbCommand(Convert.ToString(text), oleDbConnection);
                    OleDbDataReader oleDbDataReader;
                    oleDbDataReader = oleDbCommand.ExecuteReader();
                    DataTable dataTable;
                    dataTable = new DataTable();
                    // All rows are loaded, but this stage uses only the column names of the
                    // result. The row count stored in num2 is overwritten before it is read.
                    dataTable.Load(oleDbDataReader);
                    num2 = dataTable.Rows.Count;
                    for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
                    {
                        string columnName = dataTable.Columns[i].ColumnName;
                        if (columnName != null)
                        {
                            int value;
                            // The name-to-index map is built on first use and kept in static
                            // ColumnMap.ColumnIndexes, so later runs reuse it without rebuilding
                            // it.
                            if (ColumnMap.ColumnIndexes == null)
                            {
                                // Thirty expected column names map to indexes 0 to 29.
                                // Dictionary.Add throws ArgumentException if two decoded names are
                                // equal, and the lookup below compares names with the default
                                // case-sensitive comparer.
                                Dictionary<string, int> dictionary = new Dictionary<string, int>(30);
                                dictionary.Add(StringDecoder.Decode(463176879 ^ 463202831), 0);
                                dictionary.Add(StringDecoder.Decode(-140707255 ^ -140749637), 1);
                                dictionary.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668903104), 2);
                                dictionary.Add(StringDecoder.Decode(-810081490 ^ -810054618), 3);
                                dictionary.Add(StringDecoder.Decode(-853083340 ^ -853102434), 4);
                                dictionary.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551456015), 5);
                                dictionary.Add(StringDecoder.Decode(-9192908 >> 6 ^ -155142), 6);
                                dictionary.Add(StringDecoder.Decode(565976776 ^ 566014420), 7);
                                dictionary.Add(StringDecoder.Decode(1824279551 ^ 1824318679), 8);
                                dictionary.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548811703), 9);
                                dictionary.Add(StringDecoder.Decode(~-836359424 ^ 836356079), 10);
                                dictionary.Add(StringDecoder.Decode(-758617702 ^ -758628206), 11);
                                dictionary.Add(StringDecoder.Decode(-1461891257 ^ -1461897983), 12);
                                dictionary.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259728398), 13);
                                dictionary.Add(StringDecoder.Decode(565976776 ^ 565994572), 14);
                                dictionary.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718399500), 15);
                                dictionary.Add(StringDecoder.Decode(1456900792 ^ 1456874882), 16);
                                dictionary.Add(StringDecoder.Decode(-459297281 ^ -459341127), 17);
                                dictionary.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764935183), 18);
                                dictionary.Add(StringDecoder.Decode(2141654226 << 4 ^ -93298066), 19);
                                dictionary.Add(StringDecoder.Decode(-1804364295 ^ -1804387675), 20);
                                dictionary.Add(StringDecoder.Decode(-459297281 ^ -459341161), 21);
                                dictionary.Add(StringDecoder.Decode(-1804364295 ^ -1804387703), 22);
                                dictionary.Add(StringDecoder.Decode(1050486580 ^ 1050511536), 23);
                                dictionary.Add(StringDecoder.Decode(1879443545 ^ 1879484367), 24);
                                dictionary.Add(StringDecoder.Decode(425400566 ^ 425431486), 25);
                                dictionary.Add(StringDecoder.Decode(-12474357 ^ -12515409), 26);
                                dictionary.Add(StringDecoder.Decode(308656770 ^ 308652474), 27);
                                dictionary.Add(StringDecoder.Decode(751647727 ^ 751670367), 28);
                                dictionary.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224901553), 29);
                                // The map is published only after all thirty entries are added, so
                                // a throw during the build leaves the cache null and the next call
                                // rebuilds it.
                                ColumnMap.ColumnIndexes = dictionary;
                            }
                            // Columns whose names are not in the map are ignored. Extra columns in
                            // the source therefore never fail the check; only absent ones do.
                            if (ColumnMap.ColumnIndexes.TryGetValue(columnName, out value))
                            {
                                // Every case sets the slot whose number equals the mapped index,
                                // so the switch has the same effect as columnFound[value] = true
                                // for values 0 to 29.
                                switch (value)
                                {
                                case 0:
                                    columnFound[0] = true;
                                    break;
                                case 1:
                                    columnFound[1] = true;
                                    break;
                                case 2:
                                    columnFound[2] = true;
                                    break;
                                case 3:
                                    columnFound[3] = true;
                                    break;
                                case 4:
                                    columnFound[4] = true;
                                    break;
                                case 5:
                                    columnFound[5] = true;
                                    break;
                                case 6:
                                    columnFound[6] = true;
                                    break;
                                case 7:
                                    columnFound[7] = true;
                                    break;
                                case 8:
                                    columnFound[8] = true;
                                    break;
                                case 9:
                                    columnFound[9] = true;
                                    break;
                                case 10:
                                    columnFound[10] = true;
                                    break;
                                case 11:
                                    columnFound[11] = true;
                                    break;
                                case 12:
                                    columnFound[12] = true;
                                    break;
                                case 13:
                                    columnFound[13] = true;
                                    break;
                                case 14:
                                    columnFound[14] = true;
                                    break;
                                case 15:
                                    columnFound[15] = true;
                                    break;
                                case 16:
                                    columnFound[16] = true;
                                    break;
                                case 17:
                                    columnFound[17] = true;
                                    break;
                                case 18:
                                    columnFound[18] = true;
                                    break;
                                case 19:
                                    columnFound[19] = true;
                                    break;
                                case 20:
                                    columnFound[20] = true;
                                    break;
                                case 21:
                                    columnFound[21] = true;
                                    break;
                                case 22:
                                    columnFound[22] = true;
                                    break;
                                case 23:
                                    columnFound[23] = true;
                                    break;
                                case 24:
                                    columnFound[24] = true;
                                    break;
                                case 25:
                                    columnFound[25] = true;
                                    break;
                                case 26:
                                    columnFound[26] = true;
                                    break;
                                case 27:
                                    columnFound[27] = true;
                                    break;
                                case 28:
                                    columnFound[28] = true;
                                    break;
                                case 29:
                                    columnFound[29] = true;
                                    break;
                                }
                            }
                        }
                    }
                    // Second pass: each expected column that was not seen appends its own message
                    // to Txterr. All missing columns are listed in one run instead of stopping at
                    // the first.
                    for (int j = 0; j <= columnFound.Length - 1; j++)
                    {
                        if (!columnFound[j])
                        {
                            // A slot that stayed false selects the message for that column and
                            // clears flag. For example, if only the column mapped to 3 is absent,
                            // exactly one message is appended.
                            switch (j)
                            {
                            case 0:
                                ParentForm.Txterr.Text += StringDecoder.Decode(2131130859 << 2 ^ -65435414);
                                flag = false;
                                break;
                            case 1:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-853083340 ^ -853125900);
                                flag = false;
                                break;
                            case 2:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-1578886959 ^ -1578846403);
                                flag = false;
                                break;
                            case 3:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1050486580 ^ 1050515234);
                                flag = false;
                                break;
                            case 4:
                                ParentForm.Txterr.Text += StringDecoder.Decode(951930285 ^ 951912047);
                                flag = false;
                                break;
                            case 5:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883787329);
                                flag = false;
                                break;
                            case 6:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1879443545 ^ 1879472481);
                                flag = false;
                                break;
                            case 7:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1340944928 ^ 1340965450);
                                flag = false;
                                break;
                            case 8:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1612404971 ^ 1612441725);
                                flag = false;
                                break;
                            case 9:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-1576200930 >> 6 ^ -24607596);
                                flag = false;
                                break;
                            case 10:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1612404971 ^ 1612401713);
                                flag = false;
                                break;
                            case 11:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623814504);
                                flag = false;
                                break;
                            case 12:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1879443545 ^ 1879471927);
                                flag = false;
                                break;
                            case 13:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1889502137 ^ 1889532963);
                                flag = false;
                                break;
                            case 14:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149405537);
                                flag = false;
                                break;
                            case 15:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1612404971 ^ 1612396331);
                                flag = false;
                                break;
                            case 16:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-1549443950 ^ -1549407110);
                                flag = false;
                                break;
                            case 17:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1604961519 ^ 1604941307);
                                flag = false;
                                break;
                            case 18:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149426903);
                                flag = false;
                                break;
                            case 19:
                                ParentForm.Txterr.Text += StringDecoder.Decode(2141654226 << 4 ^ -93291492);
                                flag = false;
                                break;
                            case 20:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591061518);
                                flag = false;
                                break;
                            case 21:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232563368);
                                flag = false;
                                break;
                            case 22:
                                ParentForm.Txterr.Text += StringDecoder.Decode(1411227564 ^ 1411198482);
                                flag = false;
                                break;
                            case 23:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-(643147530)) ^ -643110652);
                                flag = false;
                                break;
                            case 24:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735775038);
                                flag = false;
                                break;
                            case 25:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-(-788213537)) ^ 788243763);
                                flag = false;
                                break;
                            case 26:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-982309192 ^ -982280982);
                                flag = false;
                                break;
                            case 27:
                                ParentForm.Txterr.Text += StringDecoder.Decode(-1482642865 ^ -1482637545);
                                flag = false;
                                break;
                            case 28:
                                ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36421014);
                                flag = false;
                                break;
                            case 29:
                                ParentForm.Txterr.Text += StringDecoder.Decode(751647727 ^ 751644271);
                                flag = false;
                                break;
                            }
                        }
                    }
                    // The table and reader are released here. The connection itself is released by
                    // the finally block below.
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
            }
            // Any missing column ends the run. Txterr already holds the per-column messages, and
            // tab index 2 is selected so they are in view.
            if (!flag)
            {
                Interaction.MsgBox(StringDecoder.Decode(-958320926 ^ -958324248), MsgBoxStyle.OkOnly, StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883824167));
                ParentForm.Lb.Text = "";
                ParentForm.Lb.Refresh();
                ParentForm.MainTabControl.SelectedIndex = 2;
                ParentForm.Refresh();
                return;
            }
            flag = true;
            // The reference checks run only when SessionState.IsApproved is set. Otherwise the run
            // goes straight to importing.
            if (SessionState.IsApproved)
            {
                OleDbConnection oleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    // Seven check queries below run one after another on this single connection
                    // and on one command object whose CommandText is swapped between them.
                    oleDbConnection2.Open();
                    bool rowOk;
                    string text;
                    text = StringDecoder.Decode(271989741 << 2 ^ 1087921434);
                    text = text + StringDecoder.Decode(1050486580 ^ 1050486888) + SessionState.ClientVersion + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718700242);
                    OleDbCommand oleDbCommand2;
                    oleDbCommand2 = new OleDbCommand(Convert.ToString(text), oleDbConnection2);
                    OleDbDataReader oleDbDataReader;
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232559462);
                    ParentForm.Lb.Refresh();
                    // Every row is checked even after a failure, so Txterr ends up listing every
                    // bad reference in one run. Application.DoEvents lets the form repaint and
                    // handle input between ERP calls.
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // Each check passes a fixed StringDecoder.Decode text and two values from
                        // the current row to ErpGateway.TryLoadBill2. The last argument varies by
                        // query: here it is IntSettings2.BatchSize, and the next two checks pass
                        // 1.
                        rowOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548851941), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1482642865 ^ -1482628635)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(951930285 ^ 951968265)]), IntSettings2.BatchSize);
                        // A failed check appends the row's identifying value to Txterr, shows that
                        // box on tab index 2 and clears flag, then the loop goes on to the next
                        // row.
                        if (!rowOk)
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-(718374578)) ^ -718375762) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(1251109136 >> 6 ^ 19530254)]) + StringDecoder.Decode(751647727 ^ 751680389);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            // Moving the caret to the end and scrolling to it keeps the newest
                            // message in view as Txterr grows.
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                        }
                    }
                    // The reader is closed before CommandText changes, so the same command and
                    // connection can run the next query. Each following check repeats this
                    // close-then-reexecute pattern.
                    oleDbDataReader.Close();
                    text = StringDecoder.Decode(-140707255 ^ -140752735);
                    text = text + StringDecoder.Decode(1277692173 << 3 ^ 1631602484) + SessionState.ClientVersion + StringDecoder.Decode(420268606 << 5 ^ 563737824);
                    oleDbCommand2.CommandText = Convert.ToString(text);
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(~-1186437358 ^ 1186409383);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        rowOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643486033), Convert.ToString(oleDbDataReader[StringDecoder.Decode(2131130859 << 2 ^ -65451848)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(643147530)) ^ -643106990)]), 1);
                        if (!rowOk)
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(~971459849 ^ -971456746) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(-810081490 ^ -810054598)]) + StringDecoder.Decode(990159936 >> 6 ^ 15507941);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                        }
                    }
                    oleDbDataReader.Close();
                    text = StringDecoder.Decode(-1066751833 ^ -1066788093);
                    text = text + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259707178) + SessionState.ClientVersion + StringDecoder.Decode(271989741 << 2 ^ 1087921258);
                    oleDbCommand2.CommandText = Convert.ToString(text);
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(1513663460 ^ 1513627630);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        rowOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-35452886 - -1769654514 ^ 1734198938), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1549443950 ^ -1549447294)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845367650)]), 1);
                        if (!rowOk)
                        {
                            // Unlike the other checks, this message begins directly with the row
                            // value and has no leading fragment.
                            ParentForm.Txterr.Text += Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262126432)]) + StringDecoder.Decode(~1518635174 ^ -1518640957);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                        }
                    }
                    oleDbDataReader.Close();
                    text = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718726902);
                    text = text + StringDecoder.Decode(-1967494588 ^ -1967495912) + SessionState.ClientVersion + StringDecoder.Decode(-599119846 ^ -148132951 ^ 727791589);
                    oleDbCommand2.CommandText = Convert.ToString(text);
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(539804118 ^ 539799560);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // This check passes IntSettings2.TimeoutSeconds as the last argument to
                        // TryLoadBill2.
                        rowOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(539804118 ^ 539773470), Convert.ToString(oleDbDataReader[StringDecoder.Decode(1264330365 ^ 1264355681)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1014904730 ^ -1014929470)]), IntSettings2.TimeoutSeconds);
                        if (!rowOk)
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(149741408 ^ 149738112) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36413688)]) + StringDecoder.Decode(-1223389719 ^ -1223411347);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                        }
                    }
                    oleDbDataReader.Close();
                    text = StringDecoder.Decode(-1770644296 ^ -1770608640);
                    text = text + StringDecoder.Decode(271989741 << 2 ^ 1087955176) + SessionState.ClientVersion + StringDecoder.Decode(1411227564 ^ 1411197788);
                    oleDbCommand2.CommandText = Convert.ToString(text);
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(1251109136 >> 6 ^ 19594428);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        string code;
                        // This check looks up a value instead of loading a bill. It passes a row
                        // column, a fixed text and a second row column to
                        // ErpGateway.QueryFirstValue.
                        code = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader[StringDecoder.Decode(629784192 >> 5 ^ 19718876)]), StringDecoder.Decode(1824279551 ^ 1824325333), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-853083340 ^ -853126000)]));
                        // Only an empty string counts as not found. Any other result passes,
                        // including null, because null does not equal "".
                        if (code == "")
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487480510) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(-891464673 ^ -891421897)]) + StringDecoder.Decode(1456900792 ^ 1456881548);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                        }
                    }
                    oleDbDataReader.Close();
                    ParentForm.Refresh();
                    text = StringDecoder.Decode(-1066751833 ^ -1066787391);
                    text = text + StringDecoder.Decode(-(-222785620) ^ 222789384) + SessionState.ClientVersion + StringDecoder.Decode(-35452886 - -1769654514 ^ 1734190438);
                    oleDbCommand2.CommandText = Convert.ToString(text);
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(-1833269755 ^ -1833241949);
                    ParentForm.Lb.Refresh();
                    while (oleDbDataReader.Read())
                    {
                        Application.DoEvents();
                        // This check passes IntSettings2.PollIntervalMs as the last argument, the
                        // same value ImportBill later passes for each line.
                        rowOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(565976776 ^ 565971176), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-853083340 ^ -853093828)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735773886)]), IntSettings2.PollIntervalMs);
                        if (!rowOk)
                        {
                            ParentForm.Txterr.Text += StringDecoder.Decode(-1644715538 ^ -1644712946) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1576200930 >> 6 ^ -24634020)]) + StringDecoder.Decode(-459297281 ^ -459286199);
                            ParentForm.Txterr.Refresh();
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            ParentForm.Txterr.Focus();
                            ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                            ParentForm.Txterr.ScrollToCaret();
                            flag = false;
                        }
                    }
                    oleDbDataReader.Close();
                    text = StringDecoder.Decode(-1375058067 ^ -1375014195);
                    text = text + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638927999) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788246481);
                    oleDbCommand2.CommandText = Convert.ToString(text);
                    oleDbDataReader = oleDbCommand2.ExecuteReader();
                    ParentForm.Lb.Text = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100588453);
                    ParentForm.Lb.Refresh();
                    // The last check dispatches on the text of one column, which picks one of
                    // three lookups. A row whose text matches none of the three is skipped without
                    // any message.
                    while (oleDbDataReader.Read())
                    {
                        string text2;
                        // ToString on a DBNull value gives an empty string, so a null type column
                        // lands in none of the branches.
                        text2 = oleDbDataReader[StringDecoder.Decode(308656770 ^ 308658372)].ToString();
                        string[] array;
                        // The first type is resolved by LoadBillIdentityByCode. That call also
                        // overwrites the SessionState identity fields and sourceReference as a
                        // side effect.
                        if (text2 == StringDecoder.Decode(-1014904730 ^ -1014923886))
                        {
                            rowOk = LoadBillIdentityByCode(oleDbDataReader[StringDecoder.Decode(-74199989 ^ -74205645)].ToString(), Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(-845747266 ^ -845770438)]), oleDbDataReader[StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120612887)].ToString());
                            if (!rowOk)
                            {
                                // The message is built from six parts: the current Txterr text,
                                // two row values and three fixed fragments. The result replaces
                                // Txterr.Text in one assignment.
                                array = new string[6];
                                array[0] = ParentForm.Txterr.Text;
                                array[1] = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005623320);
                                array[2] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(463176879 ^ 463208151)]);
                                array[3] = StringDecoder.Decode(-1076029917 ^ -1075996917);
                                array[4] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1833269755 ^ -1833239423)]);
                                array[5] = StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222204748);
                                ParentForm.Txterr.Text = string.Concat(array);
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                // In this loop Application.DoEvents runs only after a failure, so
                                // a long run of passing rows does not repaint the form between
                                // rows.
                                Application.DoEvents();
                            }
                        }
                        else if (text2 == StringDecoder.Decode(1164646136 << 4 ^ 1454496140))
                        {
                            rowOk = ErpGateway.TryLoadInventory(oleDbDataReader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895295142)].ToString(), Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(1740485071 ^ 1740491595)]), oleDbDataReader[StringDecoder.Decode(-982309192 ^ -982315088)].ToString());
                            if (!rowOk)
                            {
                                array = new string[6];
                                array[0] = ParentForm.Txterr.Text;
                                array[1] = StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218745394);
                                array[2] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1833269755 ^ -1833239427)]);
                                array[3] = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232559126);
                                array[4] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(245029868 ^ 245014888)]);
                                array[5] = StringDecoder.Decode(1560397665 ^ 1560364631);
                                ParentForm.Txterr.Text = string.Concat(array);
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                        else if (text2 == StringDecoder.Decode(-1529850518 >> 1 ^ -764896121))
                        {
                            rowOk = LoadBillIdentity(oleDbDataReader[StringDecoder.Decode(-(718374578) ^ -718404810)].ToString(), Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(47627905 + -1307333367 ^ -1259728626)]), oleDbDataReader[StringDecoder.Decode(1251109136 >> 6 ^ 19554476)].ToString());
                            if (!rowOk)
                            {
                                array = new string[6];
                                array[0] = ParentForm.Txterr.Text;
                                array[1] = StringDecoder.Decode(378943817 ^ 378946353);
                                array[2] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1025690180 ^ -1025683516)]);
                                array[3] = StringDecoder.Decode(-1644715538 ^ -1644748602);
                                array[4] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788223397)]);
                                array[5] = StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149400977);
                                ParentForm.Txterr.Text = string.Concat(array);
                                ParentForm.Txterr.Refresh();
                                ParentForm.MainTabControl.SelectedIndex = 2;
                                ParentForm.Txterr.Focus();
                                ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                                ParentForm.Txterr.ScrollToCaret();
                                flag = false;
                                Application.DoEvents();
                            }
                        }
                    }
                    oleDbDataReader.Close();
                    // After all seven checks, any single failure ends the run before import. A
                    // closing line is added to Txterr and a message box is shown.
                    if (!flag)
                    {
                        ParentForm.Lb.Text = "";
                        ParentForm.Txterr.Text = (ParentForm.Txterr.Text + StringDecoder.Decode(378943817 ^ 378943129));
                        ParentForm.Txterr.Refresh();
                        MessageBox.Show(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845408568), StringDecoder.Decode(1050486580 ^ 1050486544));
                        ParentForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    // The command is disposed only when every check passed. The connection is
                    // disposed in both cases by the finally block.
                    oleDbCommand2.Dispose();
                }
                finally
                {
                    if (oleDbConnection2 != null)
                    {
                        ((IDisposable)oleDbConnection2).Dispose();
                    }
                }
            }
            // Import stage. It runs whether or not the reference checks ran, because they are
            // skipped when IsApproved is false.
            OleDbConnection oleDbConnection3 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                oleDbConnection3.Open();
                string text;
                // The list query is built from StringDecoder.Decode text plus
                // SessionState.ClientVersion, in four appended parts.
                text = StringDecoder.Decode(-1461891257 ^ -1461847785) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632105665);
                text += StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144101863);
                text += StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718727264);
                text += StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100592727);
                OleDbCommand oleDbCommand3;
                oleDbCommand3 = new OleDbCommand(text, oleDbConnection3);
                OleDbDataReader oleDbDataReader2;
                oleDbDataReader2 = oleDbCommand3.ExecuteReader();
                DataTable dataTable2;
                dataTable2 = new DataTable();
                // The query runs twice: once to count the rows for the progress bar, and again to
                // read them. The second run must return the same rows for the count to match.
                dataTable2.Load(oleDbDataReader2);
                num2 = dataTable2.Rows.Count;
                dataTable2.Dispose();
                oleDbDataReader2 = oleDbCommand3.ExecuteReader();
                // The bar's maximum is set only when there is at least one row. With zero rows the
                // loop body never runs.
                if (num2 > 0)
                {
                    ParentForm.ProgressIndicator.Maximum = num2;
                    ParentForm.ProgressIndicator.Visible = true;
                    ParentForm.Lb.Visible = true;
                }
                while (oleDbDataReader2.Read())
                {
                    Application.DoEvents();
                    // Progress text joins the 1-based position and the total. For example, the
                    // third of eight rows shows 3 and 8 between fixed fragments.
                    TextBox lb = ParentForm.Lb;
                    string[] array2;
                    array2 = new string[5];
                    array2[0] = StringDecoder.Decode(1560397665 ^ 1560397533);
                    array2[1] = Convert.ToString(num + 1);
                    array2[2] = StringDecoder.Decode(1506986634 ^ 1506983790);
                    array2[3] = Convert.ToString(num2);
                    array2[4] = StringDecoder.Decode(~971459849 ^ -971454720);
                    lb.Text = string.Concat(array2);
                    ParentForm.Lb.Refresh();
                    // The bar takes the zero-based count of rows already handled, so it reads 2 of
                    // 8 while the third row is being imported.
                    ParentForm.ProgressIndicator.Value = num;
                    ParentForm.ProgressIndicator.Refresh();
                    // A new WindowsFormsApplicationBase is created only to call DoEvents, which
                    // pumps pending window messages in the same way Application.DoEvents does
                    // above.
                    new Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase().DoEvents();
                    // Five columns of the list row feed ImportBill. The date column is converted
                    // to DateTime and then to a short date string in the current culture's format,
                    // which ImportBill uses both in its SQL filter and as the JSON bill date.
                    if (!ImportBill(Convert.ToString(oleDbDataReader2[StringDecoder.Decode(951930285 ^ 951968265)]), Convert.ToDateTime(oleDbDataReader2[StringDecoder.Decode(-516919413 ^ -516898685)]).ToShortDateString(), Convert.ToString(oleDbDataReader2[StringDecoder.Decode(~971459849 ^ -971449258)]), Convert.ToString(oleDbDataReader2[StringDecoder.Decode(-1076029917 ^ -1076011639)]), Convert.ToString(oleDbDataReader2[StringDecoder.Decode(~1518635174 ^ -1518640055)])))
                    {
                        // A failed bill adds a line naming that row to Txterr and switches to tab
                        // index 2. Import continues with the next row.
                        ParentForm.Txterr.Text = (ParentForm.Txterr.Text + StringDecoder.Decode(1340944928 ^ 1340948416));
                        ParentForm.Txterr.Text += Convert.ToString(oleDbDataReader2[StringDecoder.Decode(1050486580 ^ 1050495380)]);
                        ParentForm.Txterr.Text = (ParentForm.Txterr.Text + StringDecoder.Decode(-1461891257 ^ -1461847981));
                        ParentForm.Txterr.Refresh();
                        ParentForm.Txterr.Focus();
                        ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
                        ParentForm.Txterr.ScrollToCaret();
                        ParentForm.MainTabControl.SelectedIndex = 2;
                    }
                    else
                    {
                        // A successful bill switches to tab index 1, where txtlog shows the saved
                        // bill.
                        ParentForm.MainTabControl.SelectedIndex = 1;
                    }
                    ParentForm.Refresh();
                    // num counts rows handled, successful or not, and drives both the label and
                    // the bar.
                    num++;
                }
                ParentForm.ProgressIndicator.Visible = false;
                oleDbDataReader2.Close();
            }
            finally
            {
                if (oleDbConnection3 != null)
                {
                    ((IDisposable)oleDbConnection3).Dispose();
                }
            }
            // DateDiff is given a StringDecoder.Decode interval code and returns the whole number
            // of those intervals since t. That number is divided by 60 for display; for example
            // 150 becomes 2.5 before formatting.
            num3 = DateAndTime.DateDiff(StringDecoder.Decode(-853083340 ^ -853084922), t, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            // The quotient is formatted with a StringDecoder.Decode format pattern and placed
            // between two fixed fragments.
            ParentForm.StatusLabel.Text = StringDecoder.Decode(1612404971 ^ 1612404435) + Strings.Format(num3 / 60d, StringDecoder.Decode(-549623992 << 4 ^ -204047678)) + StringDecoder.Decode(245029868 ^ 245028278);
            ParentForm.Lb.Text = StringDecoder.Decode(539804118 ^ 539774192);
            ParentForm.Lb.Refresh();
        }

        /// <summary>
        /// Imports one bill and returns true only when Save, Submit and Audit all report success.
        /// It returns false when the login check fails, when the save is rejected, or when the
        /// submit or audit is rejected. Detail lines come from an OLE DB query filtered by the four
        /// key values, and the first line also supplies the header fields.
        /// </summary>
        bool ImportBill(string partnerCode, string billDate, string billNo, string orgCode, string typeCode)
        {
            // Each attempt starts a txtlog line with the current time and the bill number, even if
            // the bill later fails.
            ParentForm.txtlog.Text += Convert.ToString(DateTime.Now);
            ParentForm.txtlog.Text = (ParentForm.txtlog.Text + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222170062));
            ParentForm.txtlog.Text += billNo;
            ParentForm.txtlog.Text = (ParentForm.txtlog.Text + StringDecoder.Decode(-1025690180 ^ -1025689678));
            OleDbConnection oleDbConnection;
            oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                oleDbConnection.Open();
                string text;
                text = StringDecoder.Decode(463176879 ^ 463145367);
                // The four key values are escaped with SqlText before they are spliced into the
                // filter. ClientVersion is spliced in as it stands, so an apostrophe in it would
                // break the SQL.
                text = text + SessionState.ClientVersion + StringDecoder.Decode(1164646136 << 4 ^ 1454495934) + SqlText(partnerCode) + StringDecoder.Decode(-1461891257 ^ -1461896929) + SqlText(billNo) + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695225250) + SqlText(orgCode) + StringDecoder.Decode(-1529850518 >> 1 ^ -764895799) + SqlText(billDate) + StringDecoder.Decode(-936252426 ^ -936289170);
                OleDbCommand oleDbCommand;
                oleDbCommand = new OleDbCommand(text, oleDbConnection);
                OleDbDataReader oleDbDataReader;
                oleDbDataReader = oleDbCommand.ExecuteReader();
                K3CloudApiClient k3CloudApiClient;
                // A new client and a new login are made for each bill. The helper loaders below
                // each do the same, so one bill can log in several times.
                k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                string value;
                // ValidateLogin is called with four SessionState values, and its JSON reply is
                // parsed. One integer field of the reply is then read as the login result.
                value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                int num;
                num = Newtonsoft.Json.Linq.Extensions.Value<int>(JObject.Parse(value)[StringDecoder.Decode(~-1186437358 ^ 1186437883)]);
                // Only a result of exactly 1 continues. Any other value returns false at the end
                // of the method without reading a single line.
                if (num == 1)
                {
                    string text2;
                    // text2 is the form key passed unchanged to Save, Submit and Audit, so all
                    // three calls act on the same kind of document.
                    text2 = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551394873);
                    JArray jarray;
                    // jarray is added to the request empty. jarray2 holds a single fixed object.
                    jarray = new JArray();
                    JArray jarray2;
                    jarray2 = new JArray();
                    JObject jobject;
                    jobject = new JObject();
                    jobject.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807660), StringDecoder.Decode(-570659787 ^ -570680697));
                    jarray2.Add(jobject);
                    string text3;
                    // Fixed request options taken from StringDecoder.Decode. Two of them, text4
                    // and text10/text11, are deliberately empty strings that are still sent as
                    // keys.
                    text3 = StringDecoder.Decode(1340944928 ^ 1340944450);
                    string text4;
                    text4 = "";
                    string text5;
                    text5 = StringDecoder.Decode(-976626665 ^ -976626055);
                    string text6;
                    text6 = StringDecoder.Decode(-1770644296 ^ -1770643750);
                    string text7;
                    text7 = StringDecoder.Decode(1506986634 ^ 1506986216);
                    string text8;
                    text8 = StringDecoder.Decode(~-1307809919 ^ 1307810332);
                    string text9;
                    text9 = StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875591);
                    string text10;
                    text10 = "";
                    string text11;
                    text11 = "";
                    JObject jobject2;
                    jobject2 = new JObject();
                    // The outer request object holds eleven option keys. The bill model jobject3
                    // is attached as its last key after all the lines are read.
                    jobject2.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925151), jarray);
                    jobject2.Add(StringDecoder.Decode(1411227564 ^ 1411226892), jarray2);
                    jobject2.Add(StringDecoder.Decode(-549623992 << 4 ^ -204048828), text3);
                    jobject2.Add(StringDecoder.Decode(~-1508531829 ^ 1508531350), text4);
                    jobject2.Add(StringDecoder.Decode(1889502137 ^ 1889501509), text5);
                    jobject2.Add(StringDecoder.Decode(446273902 ^ 446274116), text6);
                    jobject2.Add(StringDecoder.Decode(-976626665 ^ -976625831), text7);
                    jobject2.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786366), text8);
                    jobject2.Add(StringDecoder.Decode(378943817 ^ 378944207), text9);
                    jobject2.Add(StringDecoder.Decode(~-2086189176 ^ 2086190043), text10);
                    jobject2.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309794), text11);
                    JObject jobject3;
                    jobject3 = new JObject();
                    int value2;
                    // A zero is sent as the first model field.
                    value2 = 0;
                    jobject3.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224895461), value2);
                    // The bill number is sent only when SessionState.Priority is 0. For any other
                    // value the key is left out of the model entirely.
                    if (SessionState.Priority == 0)
                    {
                        jobject3.Add(StringDecoder.Decode(-459297281 ^ -459285805), billNo);
                    }
                    string value3;
                    value3 = billDate;
                    // The same date string is written under two model keys.
                    jobject3.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262100920), value3);
                    jobject3.Add(StringDecoder.Decode(-891464673 ^ -891474887), value3);
                    JObject jobject4;
                    jobject4 = new JObject();
                    string value4;
                    value4 = partnerCode;
                    jobject4.Add(StringDecoder.Decode(564799343 ^ 564798307), value4);
                    // One partner object carrying partnerCode is placed under two model keys.
                    jobject3.Add(StringDecoder.Decode(1506986634 ^ 1506966894), jobject4);
                    jobject3.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895246558), jobject4);
                    JObject jobject5;
                    jobject5 = new JObject();
                    value4 = orgCode;
                    jobject5.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631603812), value4);
                    // The organisation object carries orgCode under one key. A fixed key/value
                    // pair follows it.
                    jobject3.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006978310), jobject5);
                    jobject3.Add(StringDecoder.Decode(672908641 ^ 672890177), StringDecoder.Decode(-976626665 ^ -976630431));
                    JArray jarray3;
                    jarray3 = new JArray();
                    short num2;
                    // Counts the lines read. Its only use is to tell the first line apart, so the
                    // header fields are added exactly once.
                    num2 = 0;
                    while (oleDbDataReader.Read())
                    {
                        num2 += 1;
                        JObject jobject6;
                        jobject6 = new JObject();
                        // Header fields that depend on the data are taken from the first line
                        // only. Later lines contribute entries but never change the header.
                        if (num2 == 1)
                        {
                            JObject jobject7;
                            jobject7 = new JObject();
                            value4 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1508635977 ^ 1508612699)]);
                            jobject7.Add(StringDecoder.Decode(1164412270 ^ 1164411234), value4);
                            jobject3.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36403288), jobject7);

                            JObject jobject8;
                            jobject8 = new JObject();
                            value4 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1804364295 ^ -1804387611)]);
                            jobject8.Add(StringDecoder.Decode(1321775076 ^ 1321774056), value4);
                            jobject3.Add(StringDecoder.Decode(-1375058067 ^ -1375010979), jobject8);

                            // This header value comes from ErpGateway.QueryFirstValue, using a
                            // line column, a fixed text and partnerCode.
                            value4 = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader[StringDecoder.Decode(~1518635174 ^ -1518610319)]), StringDecoder.Decode(~-1186437358 ^ 1186409927), partnerCode);

                            JObject jobject9;
                            jobject9 = new JObject();
                            jobject9.Add(StringDecoder.Decode(149741408 ^ 149740396), value4);
                            jobject3.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222210608), jobject9);

                            JObject jobject10;
                            jobject10 = new JObject();
                            int num3;
                            // typeCode is turned into an integer by ErpGateway.QueryFirstInt. That
                            // one object is then placed under two model keys.
                            num3 = ErpGateway.QueryFirstInt(typeCode);
                            jobject10.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33200315), num3);
                            jobject3.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695266870), jobject10);
                            jobject3.Add(StringDecoder.Decode(1740485071 ^ 1740483293), jobject10);

                            value4 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-459297281 ^ -459341077)]);
                            JObject jobject11;
                            jobject11 = new JObject();
                            jobject11.Add(StringDecoder.Decode(2131130859 << 2 ^ -65412192), value4);
                            jobject3.Add(StringDecoder.Decode(1340944928 ^ 1340967502), jobject11);

                            // The value from ErpGateway.FindBillNumber for this partner becomes
                            // another header object.
                            value4 = ErpGateway.FindBillNumber(partnerCode);
                            JObject jobject12;
                            jobject12 = new JObject();
                            jobject12.Add(StringDecoder.Decode(-1014904730 ^ -1014903702), value4);
                            jobject3.Add(StringDecoder.Decode(1787225619 ^ 1787190933), jobject12);

                            JObject jobject13;
                            jobject13 = new JObject();
                            jobject13.Add(StringDecoder.Decode(1557292096 ^ 1557326540), StringDecoder.Decode(-1644715538 ^ -1644744896));
                            jobject3.Add(StringDecoder.Decode(-845747266 ^ -845781710), jobject13);

                            double num4;
                            num4 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548811703)]);
                            jobject3.Add(StringDecoder.Decode(1824279551 ^ 1824310585), (double)num4);

                            jobject3.Add(StringDecoder.Decode(-758617702 ^ -758591180), Convert.ToString(oleDbDataReader[StringDecoder.Decode(1604961519 ^ 1604938269)]));
                            jobject3.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591064028), Convert.ToString(oleDbDataReader[StringDecoder.Decode(539804118 ^ 539782952)]));
                            jobject3.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232561642), StringDecoder.Decode(-1804364295 ^ -1804368753));
                            jobject3.Add(StringDecoder.Decode(-1384095688 ^ -1384064810), StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120602729));
                            jobject3.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922532420), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474780329)]));
                            // A header field is added only when one column's text equals a fixed
                            // value. Otherwise the key is absent, not empty.
                            if (oleDbDataReader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623834298)].ToString() == StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845365492))
                            {
                                jobject3.Add(StringDecoder.Decode(1164412270 ^ 1164393536), StringDecoder.Decode(1241922757 ^ 1241918899));
                            }

                            // Columns are also mapped to header keys by name prefix. A column
                            // whose first two characters match one prefix becomes a plain string
                            // field. A column matching the other prefix becomes an object holding
                            // its value under one fixed key. In both cases the key is the column
                            // name without its first two characters.
                            for (int i = 0; i < oleDbDataReader.FieldCount; i++)
                            {
                                string name;
                                name = oleDbDataReader.GetName(i);
                                // Substring(0, 2) throws ArgumentOutOfRangeException for any
                                // column whose name is shorter than two characters, so every
                                // column of the line query needs a name of at least two
                                // characters.
                                if (name.Substring(0, 2) == StringDecoder.Decode(-1529850518 >> 1 ^ -764914961))
                                {
                                    // JObject.Add throws if the key already exists. A prefixed
                                    // column whose stripped name matches a key added above would
                                    // therefore stop the import of this bill.
                                    jobject3.Add(name.Substring(2, name.Length - 2), Convert.ToString(oleDbDataReader[name]));
                                }
                                if (name.Substring(0, 2) == StringDecoder.Decode(~1518635174 ^ -1518661829))
                                {
                                    JObject jobject14;
                                    jobject14 = new JObject();
                                    string name2;
                                    name2 = StringDecoder.Decode(unchecked(-(224897777)) ^ -224898813);
                                    string value5;
                                    value5 = Convert.ToString(oleDbDataReader[name]);
                                    jobject14[name2] = value5;
                                    jobject3.Add(name.Substring(2, name.Length - 2), jobject14);
                                }
                            }
                        }
                        // Per-line entry. It starts with one column wrapped in an object under a
                        // fixed key.
                        value4 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1897733698 << 4 ^ 298962216)]);
                        JObject jobject15;
                        jobject15 = new JObject();
                        jobject15.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603), value4);
                        jobject6.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247467670), jobject15);
                        // The TryLoadBill2 result is ignored here. It runs for every line with
                        // IntSettings2.PollIntervalMs, and the entry is built the same way whether
                        // it succeeds or fails.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(-1967494588 ^ -1967489948), Convert.ToString(oleDbDataReader[StringDecoder.Decode(308656770 ^ 308646794)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33172987)]), IntSettings2.PollIntervalMs);
                        // Two entry objects take their values from StringSettings, not from the
                        // line, so they are the same on every line.
                        value4 = StringSettings.ChannelName;
                        JObject jobject16;
                        jobject16 = new JObject();
                        jobject16.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535322832), value4);
                        jobject6.Add(StringDecoder.Decode(1560397665 ^ 1560365065), jobject16);
                        value4 = StringSettings.EndpointUrl;
                        JObject jobject17;
                        jobject17 = new JObject();
                        jobject17.Add(StringDecoder.Decode(751647727 ^ 751648739), value4);
                        jobject6.Add(StringDecoder.Decode(1506986634 ^ 1506964424), jobject17);
                        double num5;
                        num5 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727837961)]);
                        double num6;
                        num6 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1604961519 ^ 1604930983)]);
                        jobject6.Add(StringDecoder.Decode(-570659787 ^ -570624803), (double)num5);
                        jobject6.Add(StringDecoder.Decode(751647727 ^ 751665843), (double)num6);
                        double num7;
                        num7 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100595195)]);
                        jobject6.Add(StringDecoder.Decode(300211582 >> 5 ^ 9412497), (double)num7);
                        double num8;
                        num8 = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1321775076 ^ 1321730270)]);
                        jobject6.Add(StringDecoder.Decode(~-1307809919 ^ 1307779566), (double)num8);
                        short num9;
                        // Convert.ToInt16 throws OverflowException for a value outside -32768 to
                        // 32767.
                        num9 = Convert.ToInt16(oleDbDataReader[StringDecoder.Decode(1411227564 ^ 1411233512)]);
                        jobject6.Add(StringDecoder.Decode(420268606 << 5 ^ 563740268), num9);
                        jobject6.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232561406), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-1375058067 ^ -1375016925)]));
                        jobject6.Add(StringDecoder.Decode(-1375058067 ^ -1375011147), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952902253)]));
                        jobject6.Add(StringDecoder.Decode(~-1186437358 ^ 1186407151), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(672908641 ^ 672885309)]));
                        jobject6.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138904234), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-958320926 ^ -958299758)]));
                        jobject6.Add(StringDecoder.Decode(-810081490 ^ -810051310), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(1651179206 ^ 1651134800)]));
                        jobject6.Add(StringDecoder.Decode(271989741 << 2 ^ 1087919572), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(-982309192 ^ -982283972)]));
                        value4 = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1529850518 >> 1 ^ -764921459)]);
                        jobject6.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138904306), value4);
                        string entryType;
                        // The entry type selects one of three lookups, the same split used by the
                        // last reference check in ImportBills. A type matching none adds no extra
                        // fields.
                        entryType = oleDbDataReader[StringDecoder.Decode(-1944616155 ^ -1944585885)].ToString();
                        if (entryType == StringDecoder.Decode(-1066751833 ^ -1066787501))
                        {
                            // The return value is ignored. When no identity row is found, the
                            // loader resets SessionState.StartTicks to 0 and the block below is
                            // skipped. When the login check fails, the loader changes nothing, and
                            // the values left by an earlier lookup stay in place.
                            LoadBillIdentityByCode(oleDbDataReader[StringDecoder.Decode(1508635977 ^ 1508609841)].ToString(), Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(1295153676 ^ 1295122568)]), oleDbDataReader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623814644)].ToString());
                            // A StartTicks of 0 means there is no identity data, so the entry gets
                            // no extra fields and no rate array.
                            if (SessionState.StartTicks != 0L)
                            {
                                // sourceReference was just set by LoadBillIdentityByCode. Both
                                // this field and the tax rate below come from that same lookup
                                // row.
                                jobject6.Add(StringDecoder.Decode(425400566 ^ 425435770), sourceReference);
                                jobject6.Add(StringDecoder.Decode(1321775076 ^ 1321735508), StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735775470));
                                jobject6.Add(StringDecoder.Decode(1314915865 ^ 1314948215), Convert.ToString(oleDbDataReader[StringDecoder.Decode(586015962 ^ 585997986)]));
                                jobject6.Add(StringDecoder.Decode(-853083340 ^ -853130754), SessionState.StartTicks);
                                jobject6.Add(StringDecoder.Decode(-1375058067 ^ -1375011441), SessionState.EndTicks);
                                jobject6.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535349820), Convert.ToString(oleDbDataReader[StringDecoder.Decode(300211582 >> 5 ^ 9395311)]));
                                // This TaxRate is the value from the identity lookup.
                                // LoadTaxRates, called next, may replace SessionState.TaxRate
                                // before the nested object reads it.
                                jobject6.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735776788), (double)SessionState.TaxRate);
                                JArray jarray4;
                                jarray4 = new JArray();
                                JObject jobject18;
                                jobject18 = new JObject();
                                // LoadTaxRates overwrites SessionState.DiscountRate and
                                // SessionState.TaxRate, setting both to 0 unless exactly one row
                                // comes back. The object built below therefore uses the refreshed
                                // values.
                                LoadTaxRates(SessionState.StartTicks, SessionState.EndTicks);
                                jobject18.Add(StringDecoder.Decode(-1076029917 ^ -1075991291), StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718730638));
                                jobject18.Add(StringDecoder.Decode(437428798 ^ 437393822), StringDecoder.Decode(-1461891257 ^ -1461848927));
                                jobject18.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735777558), SessionState.StartTicks);
                                jobject18.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224859837), SessionState.EndTicks);
                                jobject18.Add(StringDecoder.Decode(565976776 ^ 566010444), (double)SessionState.DiscountRate);
                                // The same line value num6 read earlier is placed in the nested
                                // rate object.
                                jobject18.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035402054), (double)num6);
                                jobject18.Add(StringDecoder.Decode(300211582 >> 5 ^ 9411573), (double)SessionState.TaxRate);
                                jobject18.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895247792), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(420268606 << 5 ^ 563734684)]));
                                jarray4.Add(jobject18);
                                jobject6.Add(StringDecoder.Decode(2141654226 << 4 ^ -93294440), jarray4);
                            }
                        }
                        else if (entryType == StringDecoder.Decode(1411227564 ^ 1411197344))
                        {
                            // The inventory branch calls ErpGateway.TryLoadInventory and ignores
                            // its result. It then tests SessionState.StartTicks as that value
                            // stands after the call.
                            ErpGateway.TryLoadInventory(oleDbDataReader[StringDecoder.Decode(308656770 ^ 308658426)].ToString(), Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(-845747266 ^ -845770438)]), oleDbDataReader[StringDecoder.Decode(300211582 >> 5 ^ 9375715)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                // This branch takes a line column where the other two branches use
                                // sourceReference.
                                jobject6.Add(StringDecoder.Decode(~-1307809919 ^ 1307779826), oleDbDataReader[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218745394)].ToString());
                                jobject6.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643112378), StringDecoder.Decode(564799343 ^ 564826467));
                                jobject6.Add(StringDecoder.Decode(-(1591876197) ^ -1591908363), Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406431)]));
                                jobject6.Add(StringDecoder.Decode(149741408 ^ 149710250), SessionState.StartTicks);
                                jobject6.Add(StringDecoder.Decode(378943817 ^ 378962859), SessionState.EndTicks);
                                jobject6.Add(StringDecoder.Decode(1241922757 ^ 1241941565), Convert.ToString(oleDbDataReader[StringDecoder.Decode(~-836359424 ^ 836349563)]));
                                jobject6.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548808591), (double)SessionState.TaxRate);
                                JArray jarray5;
                                jarray5 = new JArray();
                                JObject jobject19;
                                jobject19 = new JObject();
                                // LoadInventoryRates refreshes SessionState.DiscountRate and
                                // SessionState.FreightCharge before the nested object reads them.
                                LoadInventoryRates(SessionState.StartTicks, SessionState.EndTicks);
                                jobject19.Add(StringDecoder.Decode(1269474787 ^ 1269440197), StringDecoder.Decode(1612404971 ^ 1612440845));
                                jobject19.Add(StringDecoder.Decode(-1025690180 ^ -1025667556), StringDecoder.Decode(539804118 ^ 539787214));
                                jobject19.Add(StringDecoder.Decode(1740485071 ^ 1740443075), SessionState.StartTicks);
                                jobject19.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788239213), SessionState.EndTicks);
                                jobject19.Add(StringDecoder.Decode(300211582 >> 5 ^ 9411183), (double)SessionState.DiscountRate);
                                jobject19.Add(StringDecoder.Decode(-1644715538 ^ -1644749510), (double)num6);
                                // The inventory and price branches place FreightCharge at this
                                // position. The first branch places TaxRate there instead.
                                jobject19.Add(StringDecoder.Decode(1321775076 ^ 1321734906), (double)SessionState.FreightCharge);
                                jobject19.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120642673), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(~971459849 ^ -971498070)]));
                                jarray5.Add(jobject19);
                                jobject6.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551392691), jarray5);
                            }
                        }
                        else if (entryType == StringDecoder.Decode(1889502137 ^ 1889482123))
                        {
                            // The third branch uses LoadBillIdentity. It follows the same rules as
                            // the first branch: the result is ignored, and StartTicks decides
                            // whether any extra fields are added.
                            LoadBillIdentity(oleDbDataReader[StringDecoder.Decode(-570659787 ^ -570681779)].ToString(), Convert.ToInt64(oleDbDataReader[StringDecoder.Decode(1560397665 ^ 1560395237)]), oleDbDataReader[StringDecoder.Decode(-1770644296 ^ -1770637904)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                jobject6.Add(StringDecoder.Decode(-1014904730 ^ -1014926614), sourceReference);
                                jobject6.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548808245), StringDecoder.Decode(936446317 << 2 ^ -549153914));
                                jobject6.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136651121), Convert.ToString(oleDbDataReader[StringDecoder.Decode(1824279551 ^ 1824272775)]));
                                jobject6.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035402584), SessionState.StartTicks);
                                jobject6.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138904172), SessionState.EndTicks);
                                jobject6.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735777250), Convert.ToString(oleDbDataReader[StringDecoder.Decode(245029868 ^ 245014888)]));
                                jobject6.Add(StringDecoder.Decode(-553220053 ^ -553241823), (double)SessionState.TaxRate);
                                JArray jarray6;
                                jarray6 = new JArray();
                                JObject jobject20;
                                jobject20 = new JObject();
                                // LoadPriceRates refreshes SessionState.DiscountRate and
                                // SessionState.FreightCharge before this object reads them.
                                LoadPriceRates(SessionState.StartTicks, SessionState.EndTicks);
                                jobject20.Add(StringDecoder.Decode(672908641 ^ 672890439), StringDecoder.Decode(672908641 ^ 672889633));
                                jobject20.Add(StringDecoder.Decode(1411227564 ^ 1411195916), StringDecoder.Decode(-12474357 ^ -12511621));
                                jobject20.Add(StringDecoder.Decode(1824279551 ^ 1824323571), SessionState.StartTicks);
                                jobject20.Add(StringDecoder.Decode(437428798 ^ 437395058), SessionState.EndTicks);
                                jobject20.Add(StringDecoder.Decode(-140707255 ^ -140753203), (double)SessionState.DiscountRate);
                                jobject20.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511265016), (double)num6);
                                jobject20.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895247808), (double)SessionState.FreightCharge);
                                jobject20.Add(StringDecoder.Decode(-1014904730 ^ -1014926072), (double)Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735773766)]));
                                jarray6.Add(jobject20);
                                jobject6.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149389599), jarray6);
                            }
                        }
                        // The same prefix mapping as the header loop is applied to every line,
                        // here filling the entry. The same rules apply: each column name needs at
                        // least two characters, and stripped names must not repeat a key already
                        // in the entry.
                        for (int j = 0; j < oleDbDataReader.FieldCount; j++)
                        {
                            string name3;
                            name3 = oleDbDataReader.GetName(j);
                            if (name3.Substring(0, 2) == StringDecoder.Decode(~-836359424 ^ 836347909))
                            {
                                jobject6.Add(name3.Substring(2, name3.Length - 2), Convert.ToString(oleDbDataReader[name3]));
                            }
                            if (name3.Substring(0, 2) == StringDecoder.Decode(1264330365 ^ 1264343935))
                            {
                                JObject jobject21;
                                jobject21 = new JObject();
                                string name2;
                                name2 = StringDecoder.Decode(760075001 >> 2 ^ 190017714);
                                string value5;
                                value5 = Convert.ToString(oleDbDataReader[name3]);
                                jobject21[name2] = value5;
                                jobject6.Add(name3.Substring(2, name3.Length - 2), jobject21);
                            }
                        }
                        // Each line produces exactly one entry, even when its type matched no
                        // branch.
                        jarray3.Add(jobject6);
                    }
                    // With zero lines the entry array is empty and none of the first-line header
                    // fields exist. The request is still sent to Save.
                    jobject3.Add(StringDecoder.Decode(-1076029917 ^ -1075992385), jarray3);
                    jobject2.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120607415), jobject3);
                    string text12;
                    // The request is serialised as compact JSON with no converters. A fixed text
                    // replacement is then applied to the whole string before it is sent.
                    text12 = ((JToken)jobject2).ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                    text12 = text12.Replace(StringDecoder.Decode(~-836359424 ^ 836348405), StringDecoder.Decode(1508635977 ^ 1508608121));
                    string text13;
                    text13 = k3CloudApiClient.Save(text2, text12);
                    JObject jobject22;
                    jobject22 = JObject.Parse(text13);
                    bool success;
                    // Success is read through three nested keys of the reply. A reply missing any
                    // of them throws NullReferenceException instead of returning false.
                    success = Newtonsoft.Json.Linq.Extensions.Value<bool>(jobject22[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081739)][StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643454485)]);
                    if (success)
                    {
                        int billId;
                        // The new bill's id and number both come from the success branch of the
                        // reply. The number is read from the first element of an array, so an
                        // empty array throws.
                        billId = Newtonsoft.Json.Linq.Extensions.Value<int>(jobject22[StringDecoder.Decode(-516919413 ^ -516921243)][StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683316)]);
                        JArray jarray7;
                        jarray7 = JArray.Parse(jobject22[StringDecoder.Decode(1321775076 ^ 1321773066)][StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735753382)].ToString());
                        string savedNumber;
                        savedNumber = jarray7[0][StringDecoder.Decode(-1401177042 ^ -1401173246)].ToString();
                        // Submit must follow Save, and Audit must follow Submit, all on the saved
                        // number. A rejected submit or audit makes the method return false.
                        string submitResult = k3CloudApiClient.Submit(text2, StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632108907) + savedNumber + StringDecoder.Decode(1508635977 ^ 1508638155));
                        // The submit reply is checked through the same three-key path as the save
                        // reply. A rejection is not written to Txterr here; ImportBills adds its
                        // own failure line.
                        if (!Newtonsoft.Json.Linq.Extensions.Value<bool>(JObject.Parse(submitResult)[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081739)][StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643454485)]))
                        {
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        string auditResult = k3CloudApiClient.Audit(text2, StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535321736) + savedNumber + StringDecoder.Decode(~1518635174 ^ -1518633405));
                        if (!Newtonsoft.Json.Linq.Extensions.Value<bool>(JObject.Parse(auditResult)[StringDecoder.Decode(378943817 ^ 378945191)][StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081739)][StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643454485)]))
                        {
                            ParentForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // Only a fully audited bill is logged with its id and saved number.
                        ParentForm.txtlog.Text = ParentForm.txtlog.Text + StringDecoder.Decode(-549623992 << 4 ^ -204046434) + billId + StringDecoder.Decode(-570659787 ^ -570661115) + savedNumber + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705980);
                        // When SessionState.IsPosted is set, txtlog is scrolled to the newest line
                        // and tab index 1 is shown.
                        if (SessionState.IsPosted)
                        {
                            ParentForm.txtlog.Focus();
                            ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
                            ParentForm.txtlog.ScrollToCaret();
                            ParentForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // On a rejected save, only the first error of the reply's error array is read
                    // and appended to Txterr. Any further errors are not shown.
                    JArray jarray8;
                    jarray8 = JArray.Parse(jobject22[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632109249)][StringDecoder.Decode(-1482642865 ^ -1482641999)][StringDecoder.Decode(-(1591876197) ^ -1591873633)].ToString());
                    string value7;
                    value7 = jarray8[0][StringDecoder.Decode(564799343 ^ 564800891)].ToString();
                    ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(550157192 - 516962601 ^ 33202831) + value7 + StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930640);
                    ParentForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached only when the login result was not 1. Nothing is logged as an error in
                // that case.
                return false;
            }
            finally
            {
                // The connection opened for the line query is released whether the method returns
                // or throws.
                if (oleDbConnection != null)
                {
                    ((IDisposable)oleDbConnection).Dispose();
                }
            }
        }

        /// <summary>
        /// Refreshes SessionState.DiscountRate and SessionState.FreightCharge for the range e to o,
        /// using one ERP query. If the login check fails, both keep their previous values.
        /// </summary>
        void LoadPriceRates(long e, long o)
        {
            K3CloudApiClient k3CloudApiClient;
            k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string value;
            // A fresh client is created and logged in, in the same way as in ImportBill. Only a
            // login result of 1 goes on to run the query.
            value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num;
            num = Newtonsoft.Json.Linq.Extensions.Value<int>(JObject.Parse(value)[StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080547)]);
            if (num == 1)
            {
                string text;
                text = StringDecoder.Decode(-1804364295 ^ -1804393525);
                string text2;
                text2 = StringDecoder.Decode(245029868 ^ 244999468);
                string text3;
                // The filter puts the two numbers between fixed fragments. For example, e = 5 and
                // o = 9 give the first fragment, then 5, then the second fragment, then 9.
                text3 = string.Concat(new object[]
                {
                    StringDecoder.Decode(149741408 ^ 149701276),
                    e,
                    StringDecoder.Decode(1314915865 ^ 1314961665),
                    o
                });
                string text4;
                text4 = "";
                int num2;
                num2 = 0;
                int num3;
                num3 = 0;
                int num4;
                num4 = 0;
                JObject jobject;
                // The query object has seven keys: three fixed strings, the range filter, an empty
                // string and three zeros.
                jobject = new JObject();
                jobject.Add(StringDecoder.Decode(-1644715538 ^ -1644699734), text);
                jobject.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631598140), text2);
                jobject.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833238), text3);
                jobject.Add(StringDecoder.Decode(-1833269755 ^ -1833240445), text4);
                jobject.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638956931), num2);
                jobject.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120626085), num3);
                jobject.Add(StringDecoder.Decode(936446317 << 2 ^ -549168262), num4);
                string text5;
                text5 = ((JToken)jobject).ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                List<List<object>> list;
                // ExecuteBillQuery returns rows as lists of objects. The first two values of a row
                // are read as numbers.
                list = k3CloudApiClient.ExecuteBillQuery(text5);
                int count;
                count = list.Count;
                // Values are taken only when exactly one row comes back. A reply with zero rows,
                // or with two or more, sets both values to 0.
                if (count == 1)
                {
                    List<object> list2;
                    list2 = list[0];
                    SessionState.DiscountRate = Convert.ToDouble(list2[0]);
                    SessionState.FreightCharge = Convert.ToDouble(list2[1]);
                    return;
                }
                SessionState.DiscountRate = 0.0;
                SessionState.FreightCharge = 0.0;
            }
        }

        /// <summary>
        /// Refreshes SessionState.DiscountRate and SessionState.TaxRate for the range e to o. It
        /// follows the same flow and the same exactly-one-row rule as LoadPriceRates, using its own
        /// query text.
        /// </summary>
        void LoadTaxRates(long e, long o)
        {
            K3CloudApiClient k3CloudApiClient;
            k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string value;
            value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num;
            num = Newtonsoft.Json.Linq.Extensions.Value<int>(JObject.Parse(value)[StringDecoder.Decode(-553220053 ^ -553219523)]);
            if (num == 1)
            {
                string text;
                text = StringDecoder.Decode(425400566 ^ 425438466);
                string text2;
                text2 = StringDecoder.Decode(437428798 ^ 437394788);
                string text3;
                text3 = string.Concat(new object[]
                {
                    StringDecoder.Decode(-1223389719 ^ -1223421931),
                    e,
                    StringDecoder.Decode(308656770 ^ 308610342),
                    o
                });
                string text4;
                text4 = "";
                int num2;
                num2 = 0;
                int num3;
                num3 = 0;
                int num4;
                num4 = 0;
                JObject jobject;
                jobject = new JObject();
                jobject.Add(StringDecoder.Decode(-1967494588 ^ -1967516672), text);
                jobject.Add(StringDecoder.Decode(1560397665 ^ 1560394037), text2);
                jobject.Add(StringDecoder.Decode(-1482642865 ^ -1482632155), text3);
                jobject.Add(StringDecoder.Decode(1506986634 ^ 1506980876), text4);
                jobject.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551443643), num2);
                jobject.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149405213), num3);
                jobject.Add(StringDecoder.Decode(308656770 ^ 308659276), num4);
                string text5;
                text5 = ((JToken)jobject).ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                List<List<object>> list;
                list = k3CloudApiClient.ExecuteBillQuery(text5);
                int count;
                count = list.Count;
                if (count == 1)
                {
                    List<object> list2;
                    list2 = list[0];
                    SessionState.DiscountRate = Convert.ToDouble(list2[0]);
                    // The second column becomes SessionState.TaxRate. This replaces the value set
                    // earlier by the identity lookup.
                    SessionState.TaxRate = Convert.ToDouble(list2[1]);
                    return;
                }
                // Any row count other than one clears both rates. This also clears the TaxRate
                // that the identity lookup had set.
                SessionState.DiscountRate = 0.0;
                SessionState.TaxRate = 0.0;
            }
        }

        public bool LoadBillIdentity(string e, long o, string @as)
        {
            string text;
            text = "";
            string text2;
            text2 = "";
            string text3;
            text3 = "";
            K3CloudApiClient k3CloudApiClient;
            k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string value;
            value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num;
            num = Newtonsoft.Json.Linq.Extensions.Value<int>(JObject.Parse(value)[StringDecoder.Decode(-908130927 ^ -908130425)]);
            if (num == 1)
            {
                text = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144118407);
                text2 = StringDecoder.Decode(1560397665 ^ 1560377473);
                // e and @as are escaped with SqlText because they are quoted in the filter. o is a
                // long and goes in as its digits.
                text3 = string.Concat(new object[]
                {
                    StringDecoder.Decode(-758617702 ^ -758639544),
                    SqlText(e),
                    StringDecoder.Decode(2131130859 << 2 ^ -65460262),
                    o,
                    StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952913335),
                    SqlText(@as),
                    StringDecoder.Decode(1295153676 ^ 1295134840)
                });
                string text4;
                text4 = "";
                int num2;
                num2 = 0;
                int num3;
                num3 = 0;
                int num4;
                num4 = 0;
                JObject jobject;
                jobject = new JObject();
                jobject.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727842295), text);
                jobject.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259727394), text2);
                jobject.Add(StringDecoder.Decode(1513663460 ^ 1513674126), text3);
                jobject.Add(StringDecoder.Decode(-1644715538 ^ -1644699800), text4);
                jobject.Add(StringDecoder.Decode(1264330365 ^ 1264343261), num2);
                jobject.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643160500), num3);
                jobject.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718403712), num4);
                string text5;
                text5 = ((JToken)jobject).ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                List<List<object>> list;
                list = k3CloudApiClient.ExecuteBillQuery(text5);
                int count;
                count = list.Count;
                // At least one row is enough, and when several rows match only the first is used.
                // The rate loaders, by contrast, require exactly one row.
                if (count >= 1)
                {
                    List<object> list2;
                    list2 = list[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.ContactPhone = Convert.ToString(list2[2]);
                    sourceReference = Convert.ToString(list2[3]);
                    SessionState.TaxRate = Convert.ToDouble(list2[4]);
                    return true;
                }
                // No match clears all five values. A StartTicks of 0 is what makes ImportBill skip
                // the extra entry fields.
                SessionState.StartTicks = 0L;
                SessionState.EndTicks = 0L;
                SessionState.ContactPhone = "";
                sourceReference = "";
                SessionState.TaxRate = 0.0;
                return false;
            }
            // Reached only when the login result is not 1. The identity values from any earlier
            // lookup remain in place.
            return false;
        }

        /// <summary>
        /// Refreshes SessionState.DiscountRate and SessionState.FreightCharge for the range e to o
        /// from its own query. It uses the same exactly-one-row rule as LoadPriceRates.
        /// </summary>
        void LoadInventoryRates(long e, long o)
        {
            K3CloudApiClient k3CloudApiClient;
            k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string value;
            value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num;
            num = Newtonsoft.Json.Linq.Extensions.Value<int>(JObject.Parse(value)[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227135)]);
            if (num == 1)
            {
                string text;
                text = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551457815);
                string text2;
                text2 = StringDecoder.Decode(-1644715538 ^ -1644732130);
                string text3;
                text3 = string.Concat(new object[]
                {
                    StringDecoder.Decode(425400566 ^ 425428234),
                    e,
                    StringDecoder.Decode(-1014904730 ^ -1014953686),
                    o
                });
                string text4;
                text4 = "";
                int num2;
                num2 = 0;
                int num3;
                num3 = 0;
                int num4;
                num4 = 0;
                JObject jobject;
                jobject = new JObject();
                jobject.Add(StringDecoder.Decode(~971459849 ^ -971453262), text);
                jobject.Add(StringDecoder.Decode(1897733698 << 4 ^ 298949236), text2);
                jobject.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643160420), text3);
                jobject.Add(StringDecoder.Decode(420268606 << 5 ^ 563689798), text4);
                jobject.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922515938), num2);
                jobject.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511281814), num3);
                jobject.Add(StringDecoder.Decode(-758617702 ^ -758638764), num4);
                string text5;
                text5 = ((JToken)jobject).ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                List<List<object>> list;
                list = k3CloudApiClient.ExecuteBillQuery(text5);
                int count;
                count = list.Count;
                // Exactly one row gives the discount and freight values; any other count sets both
                // to 0.
                if (count == 1)
                {
                    List<object> list2;
                    list2 = list[0];
                    SessionState.DiscountRate = Convert.ToDouble(list2[0]);
                    SessionState.FreightCharge = Convert.ToDouble(list2[1]);
                    return;
                }
                SessionState.DiscountRate = 0.0;
                SessionState.FreightCharge = 0.0;
            }
        }

        /// <summary>
        /// Does the same as LoadBillIdentity, but with different fixed query text. It sets the same
        /// five values, returns true on a match and false otherwise, and leaves the values alone on
        /// a failed login.
        /// </summary>
        public bool LoadBillIdentityByCode(string e, long o, string @as)
        {
            string text;
            text = "";
            string text2;
            text2 = "";
            string text3;
            text3 = "";
            K3CloudApiClient k3CloudApiClient;
            k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string value;
            value = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num;
            num = Newtonsoft.Json.Linq.Extensions.Value<int>(JObject.Parse(value)[StringDecoder.Decode(-1375058067 ^ -1375058565)]);
            if (num == 1)
            {
                text = StringDecoder.Decode(245029868 ^ 245001752);
                text2 = StringDecoder.Decode(-1401177042 ^ -1401193050);
                // The filter is built the same way as in LoadBillIdentity: e and @as are escaped
                // with SqlText, and o is inserted as digits.
                text3 = string.Concat(new object[]
                {
                    StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734192334),
                    SqlText(e),
                    StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232543530),
                    o,
                    StringDecoder.Decode(~1518635174 ^ -1518618645),
                    SqlText(@as),
                    StringDecoder.Decode(271989741 << 2 ^ 1087940032)
                });
                string text4;
                text4 = "";
                int num2;
                num2 = 0;
                int num3;
                num3 = 0;
                int num4;
                num4 = 0;
                JObject jobject;
                jobject = new JObject();
                jobject.Add(StringDecoder.Decode(1456900792 ^ 1456927996), text);
                jobject.Add(StringDecoder.Decode(1604961519 ^ 1604958907), text2);
                jobject.Add(StringDecoder.Decode(463176879 ^ 463207109), text3);
                jobject.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591895267), text4);
                jobject.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643160490), num2);
                jobject.Add(StringDecoder.Decode(1241922757 ^ 1241924223), num3);
                jobject.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695276046), num4);
                string text5;
                text5 = ((JToken)jobject).ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]);
                List<List<object>> list;
                list = k3CloudApiClient.ExecuteBillQuery(text5);
                int count;
                count = list.Count;
                // Only the first of any matching rows is used, as in LoadBillIdentity.
                if (count >= 1)
                {
                    List<object> list2;
                    list2 = list[0];
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.ContactPhone = Convert.ToString(list2[2]);
                    sourceReference = Convert.ToString(list2[3]);
                    SessionState.TaxRate = Convert.ToDouble(list2[4]);
                    return true;
                }
                SessionState.StartTicks = 0L;
                SessionState.EndTicks = 0L;
                SessionState.ContactPhone = "";
                sourceReference = "";
                SessionState.TaxRate = 0.0;
                return false;
            }
            // Reached only when the login result is not 1. The earlier identity values are kept.
            return false;
        }
    }
}
