/*
 * Runs a staged import from a local OLE DB data source into a K3Cloud server through the Kingdee
 * Web API client. RunSync first checks that a query against SessionState.DataSourceName returns
 * every required column. When SessionState.SecondPassEnabled is set, it then walks several row
 * sets that call ErpGateway loaders and QueryBillInfo or QueryBillInfoExtended, and stops if any
 * row failed. Otherwise it hands each row of a final query to SubmitBill, which builds one JSON
 * bill from the matching detail rows and runs save, submit and audit in that order, checking
 * replies with ResponseOk. Progress and errors are written straight into controls on Form, so all
 * of this must run on the thread that owns that form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;    //字符串
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Resources;

namespace BillSyncTool
{
    /// <summary>
    /// Besides Form, the class keeps only the static columnFlags. Connection details, credentials
    /// and query results all live in the static SessionState, so every runner instance reads and
    /// overwrites the same values.
    /// </summary>
    internal sealed class BillSyncRunner
    {
        /// <summary>
        /// Maps each expected column name to a slot in the jdx array of RunSync. It is static and
        /// built lazily on first use, so later runs reuse the same map. The slot values used are 0
        /// to 17, 20, 21, 23 to 25, 27 and 29 to 36. The keys must be distinct, because
        /// Dictionary.Add throws ArgumentException on a duplicate.
        /// </summary>
        private static Dictionary<string, int> columnFlags;

        /// <summary>
        /// Every method here writes to controls on this form. It must be assigned before RunSync
        /// gets past its opening check, since the first access to Form.Lb would throw
        /// NullReferenceException on null.
        /// </summary>
        public K3Cloud数据接口.MainForm Form;
        /// <summary>
        /// Stops at the first stage that reports a problem. A failed column check, or any failed
        /// row in the optional second pass, ends the run before the final submission loop. Failures
        /// inside the final loop only add text to Form.Txterr, and that loop carries on. Each stage
        /// opens its own OleDbConnection from SessionState.ConnectionString inside a using block,
        /// so the connection is closed even when an exception leaves the method.
        /// </summary>
        public void RunSync()
        {
            // j holds the row count of the current query and is reused as the progress maximum.
            // dtStart marks the run start for the elapsed-time figure at the end.
            int j = 0;
            double dwTimeDiff = 0d;
            DateTime dtStart = default(DateTime);
            // lb is the overall pass/fail flag. It becomes true after the UI reset and false on
            // any missing column or failed row. It is checked after the column check and again
            // after the second pass.
            bool lb = false;
            bool checkOk;
            // One flag per column slot. The array has 40 entries, but slots 18, 19, 22, 26, 28 and
            // 37 to 39 have no name in columnFlags and no case in the switch below, so they stay
            // false without producing any message.
            bool[] jdx = new bool[40];

            // With more than ten recorded failures and ActivatedLetters[21] false, only a warning
            // box is shown and nothing else runs, not even the UI reset. With FailureCount at 10
            // or below, the run goes ahead whatever ActivatedLetters holds.
            if (SessionState.FailureCount > 10)
            {
                if (!SessionState.ActivatedLetters[21])
                {
                    // The result of MessageBox.Show is discarded, so the button pressed makes no
                    // difference. The method returns as soon as the box is closed.
                    _ = MessageBox.Show(StringDecoder.Decode(1897733698 << 4 ^ 298968096), StringDecoder.Decode(-1804364295 ^ -1804364323), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }
            // The start time is taken before any database work, so the elapsed figure shown at the
            // end covers the checks, the second pass and the submissions.
            dtStart = DateTime.Now;
            Form.Lb.Visible = true;
            // Both text boxes are cleared and then seeded with fixed heading text. Every later
            // message is appended, so the boxes show only this run's output.
            Form.Txterr.Text = "";
            Form.txtlog.Text = "";
            Form.Lb.Text = StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922514286);
            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(437428798 ^ 437517082);
            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1513663460 ^ 1513663420);
            // Refresh repaints a control at once. The method keeps the UI thread busy, so without
            // it the window would not show the new text until the run ends.
            Form.Txterr.Refresh();
            Form.txtlog.Text = Form.txtlog.Text + StringDecoder.Decode(1889502137 ^ 1889458845);
            Form.txtlog.Text = Form.txtlog.Text + StringDecoder.Decode(1264330365 ^ 1264330277);
            Form.txtlog.Refresh();
            lb = true;
            Form.Lb.Refresh();
            // Refreshing the whole form makes the cleared boxes and the new text visible before
            // the database is opened.
            Form.Refresh();
            //查询系统数据表是否有需要导入
            using (OleDbConnection Conn = new OleDbConnection(Convert.ToString(SessionState.ConnectionString)))
            {
                // The column check uses only the column names of the result; the rows that come
                // back are loaded into dtbl but never read.
                string sql;
                OleDbCommand Cmd;
                OleDbDataReader dr;
                DataTable dtbl;
                int ifields;

                string temp;

                // Open can throw OleDbException for a bad connection string or an unreachable
                // source. Nothing in RunSync catches it, so it leaves the method with the UI
                // already reset.
                Conn.Open();
                sql = StringDecoder.Decode(-845747266 ^ -845748782);
                // The query text is three pieces, with SessionState.DataSourceName placed between
                // the second and third. Changing the data source therefore changes which object is
                // checked, without touching the fixed text.
                sql = sql + StringDecoder.Decode(-976626665 ^ -976629101) + SessionState.DataSourceName + StringDecoder.Decode(-1482642865 ^ -1482644263);

                Cmd = new OleDbCommand(Convert.ToString(sql), Conn);
                dr = Cmd.ExecuteReader();
                dtbl = new DataTable();
                // DataTable.Load consumes the reader, which lets the result's columns be inspected
                // through dtbl.Columns.
                dtbl.Load(dr);

                ifields = 0;
                // Walks columns 0 to Count - 1. If no columns come back, the loop does nothing and
                // every slot stays false except slot 3, which is set just after.
                while (ifields <= dtbl.Columns.Count - 1)
                {
                    temp = dtbl.Columns[ifields].ColumnName;
                    if (temp != null)
                    {
                        // The name map is created inside the loop the first time a non-null column
                        // name is seen; on every later pass and call the null test is false.
                        if (columnFlags == null)
                        {
                            Dictionary<string, int> map = new Dictionary<string, int>(32);
                            map.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548860445), 0);
                            map.Add(StringDecoder.Decode(~-1508531829 ^ 1508520148), 1);
                            map.Add(StringDecoder.Decode(463176879 ^ 463178253), 2);
                            // This entry and the next are added with slots 4 then 3. It is the
                            // slot value, not the order of the Add calls, that ties a name to a
                            // case in the switch below.
                            map.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222779740), 4);
                            map.Add(StringDecoder.Decode(-1076029917 ^ -1075981185), 3);
                            map.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247470170), 5);
                            map.Add(StringDecoder.Decode(1295153676 ^ 1295177014), 6);
                            map.Add(StringDecoder.Decode(1050486580 ^ 1050511464), 7);
                            map.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895280520), 8);
                            map.Add(StringDecoder.Decode(1340944928 ^ 1340955846), 9);
                            map.Add(StringDecoder.Decode(-122797193 ^ -122802807), 10);
                            map.Add(StringDecoder.Decode(-982309192 ^ -982300664), 11);
                            map.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262141236), 12);
                            map.Add(StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883803307), 13);
                            map.Add(StringDecoder.Decode(308656770 ^ 308663380), 14);
                            map.Add(StringDecoder.Decode(-1076029917 ^ -1076034277), 15);
                            map.Add(StringDecoder.Decode(-516919413 ^ -516947591), 16);
                            map.Add(StringDecoder.Decode(-1066751833 ^ -1066761769), 17);
                            map.Add(StringDecoder.Decode(425400566 ^ 425441220), 20);
                            map.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259654474), 21);
                            map.Add(StringDecoder.Decode(-1482642865 ^ -1482558713), 23);
                            map.Add(StringDecoder.Decode(-1833269755 ^ -1833244393), 24);
                            map.Add(StringDecoder.Decode(271989741 << 2 ^ 1088009952), 25);
                            map.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718344186), 27);
                            map.Add(StringDecoder.Decode(1314915865 ^ 1315004281), 29);
                            map.Add(StringDecoder.Decode(437428798 ^ 437432702), 30);
                            map.Add(StringDecoder.Decode(420268606 << 5 ^ 563685634), 31);
                            map.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138909648), 32);
                            map.Add(StringDecoder.Decode(-549623992 << 4 ^ -203981524), 33);
                            map.Add(StringDecoder.Decode(-15295715 ^ -15321995), 34);
                            map.Add(StringDecoder.Decode(1897733698 << 4 ^ 298945260), 35);
                            map.Add(StringDecoder.Decode(~971459849 ^ -971490014), 36);
                            columnFlags = map;
                        }
                        int flag;
                        // The lookup uses the default string comparer, which is ordinal and
                        // case-sensitive, so a column whose name differs only in letter case
                        // counts as missing. Columns not in the map are ignored.
                        if (columnFlags.TryGetValue(temp, out flag))
                        {
                            jdx[flag] = true;
                        }
                    }
                    ifields = ifields + 1;
                }
                // Slot 3 is marked present whatever columns came back, so the absence of its
                // column never fails the check.
                jdx[3] = true;

                ifields = 0;
                // Second loop: reports each absent slot. Every case appends one message to
                // Form.Txterr and clears lb, and the loop keeps going, so all missing columns are
                // listed together rather than only the first.
                while (ifields <= jdx.Length - 1)
                {
                    if (!jdx[ifields])
                    {
                        // Example: if the query returns every mapped column except those for slots
                        // 7 and 20, the loop appends the case 7 text, then the case 20 text, and
                        // lb ends false.
                        switch (ifields)
                        {
                            case 0:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035348108);
                                    lb = false;
                                    break;
                                }

                            case 1:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-810081490 ^ -810070936);
                                    lb = false;
                                    break;
                                }

                            case 2:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-(718374578)) ^ -718374920);
                                    lb = false;
                                    break;
                                }

                            case 3:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-9192908 >> 6 ^ -193478);
                                    lb = false;
                                    break;
                                }

                            case 4:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1277692173 << 3 ^ 1631609340);
                                    lb = false;
                                    break;
                                }

                            case 5:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(~-1508531829 ^ 1508520372);
                                    lb = false;
                                    break;
                                }

                            case 6:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(~-836359424 ^ 836330519);
                                    lb = false;
                                    break;
                                }

                            case 7:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623787926);
                                    lb = false;
                                    break;
                                }

                            case 8:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895280560);
                                    lb = false;
                                    break;
                                }

                            case 9:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1576200930 >> 6 ^ -24623912);
                                    lb = false;
                                    break;
                                }

                            case 10:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632115147);
                                    lb = false;
                                    break;
                                }

                            case 11:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1879443545 ^ 1879467983);
                                    lb = false;
                                    break;
                                }

                            case 12:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548845301);
                                    lb = false;
                                    break;
                                }

                            case 13:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(936446317 << 2 ^ -549172518);
                                    lb = false;
                                    break;
                                }

                            case 14:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(420268606 << 5 ^ 563689468);
                                    lb = false;
                                    break;
                                }

                            case 15:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138882514);
                                    lb = false;
                                    break;
                                }

                            case 16:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-15295715 ^ -15275099);
                                    lb = false;
                                    break;
                                }

                            case 17:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734212576);
                                    lb = false;
                                    break;
                                }

                            // The cases jump from 17 to 20 and later skip 22, 26 and 28, matching
                            // the slot values used in columnFlags.
                            case 20:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1604961519 ^ 1604940847);
                                    lb = false;
                                    break;
                                }

                            case 21:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1050486580 ^ 1050443358);
                                    lb = false;
                                    break;
                                }

                            case 23:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(245029868 ^ 245072506);
                                    lb = false;
                                    break;
                                }

                            case 24:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-516919413 ^ -516940109);
                                    lb = false;
                                    break;
                                }

                            case 25:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1025690180 ^ -1025741698);
                                    lb = false;
                                    break;
                                }

                            case 27:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1482642865 ^ -1482678179);
                                    lb = false;
                                    break;
                                }

                            case 29:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695218478);
                                    lb = false;
                                    break;
                                }

                            case 30:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-845747266 ^ -845742530);
                                    lb = false;
                                    break;
                                }

                            case 31:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-982309192 ^ -982300336);
                                    lb = false;
                                    break;
                                }

                            case 32:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-140707255 ^ -140752035);
                                    lb = false;
                                    break;
                                }

                            case 33:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1461891257 ^ -1461970705);
                                    lb = false;
                                    break;
                                }

                            case 34:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222806466);
                                    lb = false;
                                    break;
                                }

                            case 35:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1897733698 << 4 ^ 298947634);
                                    lb = false;
                                    break;
                                }

                            case 36:
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639012083);

                                    lb = false;
                                    break;
                                }

                        }
                    }
                    ifields = ifields + 1;
                }
                // The table is released and the reader closed before the using block ends and
                // closes the connection.
                dtbl.Dispose();
                dr.Close();
            }
            // A failed column check ends the run here, before anything is sent to the server.
            if (lb == false)
            {
                Form.Lb.Text = "";
                // The message box is modal, so the tab switch and the return happen only after the
                // user closes it.
                System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(-9192908 >> 6 ^ -146974), StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638924551));
                Form.Lb.Text = "";
                Form.Lb.Refresh();
                // Index 2 is the tab that every error path in this file switches to.
                Form.MainTabControl.SelectedIndex = 2;
                Form.Refresh();
                return;
            }
            // lb is set true again so the second pass starts with a clean flag; from here on, only
            // failed rows clear it.
            lb = true;
            Form.TxtAbort.Text = StringDecoder.Decode(-853083340 ^ -853112240);
            Form.MainTabControl.SelectedIndex = 1;
            // The second pass runs only when SessionState.SecondPassEnabled is set. Without it,
            // the run goes straight to the submission loop.
            if (SessionState.SecondPassEnabled)
            {
                using (OleDbConnection Conn = new OleDbConnection(Convert.ToString(SessionState.ConnectionString)))
                {
                    // All stages of the second pass share this one connection. From the second
                    // query on, they also reuse the same OleDbCommand, swapping its CommandText
                    // between stages.
                    Conn.Open();
                    {
                        string sql;
                        OleDbCommand Cmd;
                        OleDbDataReader dr;
                        DataTable dtbl;

                        sql = StringDecoder.Decode(unchecked(-(643147530)) ^ -643104018);
                        // Each stage query is built the same way: fixed text, then
                        // SessionState.DataSourceName, then more fixed text.
                        sql = sql + StringDecoder.Decode(1508635977 ^ 1508637205) + SessionState.DataSourceName + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735670616);

                        Cmd = new OleDbCommand(Convert.ToString(sql), Conn);
                        dr = Cmd.ExecuteReader();
                        dtbl = new DataTable();
                        dtbl.Load(dr);
                        // Counting stages run the same command twice: once into a DataTable to
                        // learn the row count j, then again at the next ExecuteReader to read row
                        // by row. The count is used only as the progress bar maximum.
                        j = dtbl.Rows.Count;
                        dtbl.Dispose();

                        dr = Cmd.ExecuteReader();
                        // The maximum is set only when rows exist. With zero rows the bar keeps
                        // its earlier settings and the loop below does not run.
                        if (j > 0)
                        {
                            // With j rows the bar reaches its maximum on row j, since ii moves it
                            // by one per row.
                            Form.ProgressIndicator.Maximum = j;
                            Form.ProgressIndicator.Visible = true;
                            Form.Lb.Visible = true;
                        }
                        // ii counts rows read so far. It is incremented before being shown, so the
                        // first row displays 1 and the last displays j.
                        long ii = 0L;
                        Form.Lb.Text = StringDecoder.Decode(-1967494588 ^ -1967515630);
                        Form.Lb.Refresh();
                        // A failed row does not stop the loop, so every row is tried and each
                        // failure adds its own line.
                        while (dr.Read())
                        {
                            ii = ii + 1L;
                            // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum
                            // to Maximum. Since Maximum came from the counting run, the second
                            // execution must return the same number of rows.
                            Form.ProgressIndicator.Value = (int)ii;
                            Form.ProgressIndicator.Refresh();
                            // DoEvents lets the window process pending messages between rows, so
                            // it repaints and stays responsive during a long stage.
                            System.Windows.Forms.Application.DoEvents();
                            // TryLoadBill2 receives a fixed first argument, two column values of
                            // the current row and an integer, which here is
                            // IntSettings2.BatchSize. Convert.ToString turns a database null into
                            // an empty string.
                            checkOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(2141654226 << 4 ^ -93273418), Convert.ToString(dr[StringDecoder.Decode(1824279551 ^ 1824277853)]), Convert.ToString(dr[StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591071792)]), IntSettings2.BatchSize);
                            if (checkOk == false)
                            {
                                // The failure line quotes a column of the failed row between two
                                // fixed pieces of text.
                                Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(308656770 ^ 308655970) + Convert.ToString(dr[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511310478)]) + StringDecoder.Decode(-140707255 ^ -140736465);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                // Selecting at the text length with zero width puts the caret
                                // after the last character, and ScrollToCaret then brings the
                                // newest line into view.
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                // Clearing lb here is what makes the check after the last stage
                                // stop the run.
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        // The reader is closed before the command runs again, because an
                        // OleDbConnection allows only one open reader at a time.
                        dr.Close();
                        Form.ProgressIndicator.Visible = false;
                        // This stage is not counted first, so the progress bar stays hidden while
                        // it runs.
                        sql = StringDecoder.Decode(~971459849 ^ -971380608);
                        sql = sql + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364439) + SessionState.DataSourceName + StringDecoder.Decode(~1518635174 ^ -1518619737);

                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(629784192 >> 5 ^ 19695832);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // In this stage the integer passed to TryLoadBill2 is the fixed value
                            // 1.
                            checkOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(~1518635174 ^ -1518615549), Convert.ToString(dr[StringDecoder.Decode(~971459849 ^ -971476822)]), Convert.ToString(dr[StringDecoder.Decode(unchecked(-(643147530)) ^ -643104322)]), 1);
                            if (checkOk == false)
                            {
                                Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275195527) + Convert.ToString(dr[StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734153024)]) + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718731178);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        dr.Close();
                        sql = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138830396);
                        sql = sql + StringDecoder.Decode(-810081490 ^ -810079118) + SessionState.DataSourceName + StringDecoder.Decode(unchecked(-(247494372)) ^ -247464602);

                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        dtbl = new DataTable();
                        dtbl.Load(dr);
                        // Third stage: counted like the first, but here DoEvents runs before the
                        // counter moves. The value shown on the bar is the same.
                        j = dtbl.Rows.Count;
                        dtbl.Dispose();

                        dr = Cmd.ExecuteReader();
                        if (j > 0)
                        {
                            Form.ProgressIndicator.Maximum = j;
                            Form.ProgressIndicator.Visible = true;
                            Form.Lb.Visible = true;
                        }
                        ii = 0;
                        Form.Lb.Text = StringDecoder.Decode(-1014904730 ^ -1014907712);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            ii = ii + 1L;
                            Form.ProgressIndicator.Value = (int)ii;
                            Form.ProgressIndicator.Refresh();
                            // This stage passes IntSettings2.PollIntervalMs as the integer
                            // argument.
                            checkOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1223389719 ^ -1223386167), Convert.ToString(dr[StringDecoder.Decode(-845747266 ^ -845757770)]), Convert.ToString(dr[StringDecoder.Decode(-74199989 ^ -74279677)]), IntSettings2.PollIntervalMs);
                            if (checkOk == false)
                            {
                                Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-122797193 ^ -122794345) + Convert.ToString(dr[StringDecoder.Decode(-908130927 ^ -908120935)]) + StringDecoder.Decode(-1644715538 ^ -1644702376);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        dr.Close();
                        Form.ProgressIndicator.Visible = false;
                        // Fourth stage: not counted, and again passes the fixed integer 1.
                        sql = StringDecoder.Decode(2131130859 << 2 ^ -65487552);
                        sql = sql + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36372664) + SessionState.DataSourceName + StringDecoder.Decode(1456900792 ^ 1456865690);

                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(-1014904730 ^ -1014898928);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            checkOk = unchecked(ErpGateway.TryLoadBill2(StringDecoder.Decode(780298172 - -225344164 ^ 1005647334), Convert.ToString(dr[StringDecoder.Decode(1314915865 ^ 1314941159)]), Convert.ToString(dr[StringDecoder.Decode(1877634282 - -681587196 ^ -1735669842)]), 1));
                            if (checkOk == false)
                            {
                                // The failure line for this stage starts directly with the row's
                                // column value, with no leading fixed text.
                                Form.Txterr.Text = Form.Txterr.Text + Convert.ToString(dr[StringDecoder.Decode(~-2086189176 ^ 2086196873)]) + StringDecoder.Decode(1560397665 ^ 1560393113);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        dr.Close();
                        // Fifth stage: not counted, and passes IntSettings2.TimeoutSeconds as the
                        // integer argument.
                        sql = StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845487586);
                        sql = unchecked(sql + StringDecoder.Decode(780298172 - -225344164 ^ 1005645116) + SessionState.DataSourceName + StringDecoder.Decode(2006814897 - -619221261 ^ -1668842784));

                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222702552);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // The loop shape is the same as in the earlier uncounted stages; only
                            // the fixed first argument and the integer differ.
                            checkOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626359845), Convert.ToString(dr[StringDecoder.Decode(565976776 ^ 566052852)]), Convert.ToString(dr[StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883879755)]), IntSettings2.TimeoutSeconds);
                            if (checkOk == false)
                            {
                                Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(425400566 ^ 425399574) + Convert.ToString(dr[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005697884)]) + StringDecoder.Decode(-1576200930 >> 6 ^ -24547340);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        dr.Close();
                        // Sixth stage: calls ErpGateway.QueryFirstValue instead of TryLoadBill2,
                        // with a row column, a fixed string and another row column.
                        sql = StringDecoder.Decode(1456900792 ^ 1456984428);
                        sql = sql + StringDecoder.Decode(1269474787 ^ 1269476031) + SessionState.DataSourceName + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36404362);

                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(~-1307809919 ^ 1307831284);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            string temp = ErpGateway.QueryFirstValue(Convert.ToString(dr[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218740474)]), StringDecoder.Decode(2141654226 << 4 ^ -93274436), Convert.ToString(dr[StringDecoder.Decode(-12474357 ^ -12521149)]));
                            // A row fails only when the returned string equals "" exactly.
                            if (temp == "")
                            {
                                Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-15295715 ^ -15296771) + Convert.ToString(dr[StringDecoder.Decode(~-1508531829 ^ 1508520132)]) + StringDecoder.Decode(-1944616155 ^ -1944588157);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        dr.Close();
                        // Seventh stage: not counted, and passes IntSettings2.MaxRetries as the
                        // integer argument.
                        sql = StringDecoder.Decode(586015962 ^ 585939158);
                        sql = sql + StringDecoder.Decode(425400566 ^ 425400234) + SessionState.DataSourceName + StringDecoder.Decode(936446317 << 2 ^ -549170778);

                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(-810081490 ^ -810075386);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // As in the other TryLoadBill2 stages, a false result appends a line
                            // and clears lb but does not end the loop.
                            checkOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(1604961519 ^ 1604967639), Convert.ToString(dr[StringDecoder.Decode(-15295715 ^ -15292853)]), Convert.ToString(dr[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474834001)]), IntSettings2.MaxRetries);
                            if (checkOk == false)
                            {
                                Form.Txterr.Text = unchecked(Form.Txterr.Text + StringDecoder.Decode(-678514653 - -1189823497 ^ 511310284) + Convert.ToString(dr[StringDecoder.Decode(1506986634 ^ 1506998236)]) + StringDecoder.Decode(-2094072618 - 505633302 ^ 1695267468));
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                lb = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        dr.Close();

                        // The form is repainted between the uncounted stages and the last, counted
                        // one.
                        Form.Refresh();

                        // Last second-pass stage. A value in one column of each row selects one of
                        // three checkers, by comparison with three fixed strings. A row whose
                        // value matches none of them is skipped without a message.
                        sql = StringDecoder.Decode(760075001 >> 2 ^ 190051362);
                        sql = sql + StringDecoder.Decode(539804118 ^ 539807370) + SessionState.DataSourceName + StringDecoder.Decode(-1549443950 ^ -1549411230);
                        Cmd.CommandText = Convert.ToString(sql);
                        dr = Cmd.ExecuteReader();
                        dtbl = new DataTable();
                        dtbl.Load(dr);
                        j = dtbl.Rows.Count;
                        dtbl.Dispose();

                        // As in the other counted stages, the query runs a second time to read the
                        // rows after they were counted.
                        dr = Cmd.ExecuteReader();
                        if (j > 0)
                        {
                            Form.ProgressIndicator.Maximum = j;
                            Form.ProgressIndicator.Visible = true;
                            Form.Lb.Visible = true;
                        }
                        // ii restarts at 0 so the bar counts this stage's rows from the beginning.
                        ii = 0;
                        Form.Lb.Text = StringDecoder.Decode(-553220053 ^ -553252557);
                        Form.Lb.Refresh();
                        while (dr.Read())
                        {
                            ii = ii + 1L;
                            Form.ProgressIndicator.Value = (int)ii;
                            Form.ProgressIndicator.Refresh();
                            // ToString on a database null returns an empty string.
                            string temp = dr[StringDecoder.Decode(-15295715 ^ -15277733)].ToString();
                            if (temp == StringDecoder.Decode(-15295715 ^ -15331437))
                            {
                                // Convert.ToInt64 throws FormatException on non-numeric text and
                                // InvalidCastException on a database null. Such an exception
                                // leaves RunSync without any line in Form.Txterr.
                                bool lb1 = ErpGateway.TryLoadQuantities(dr[StringDecoder.Decode(2141654226 << 4 ^ -93276328)].ToString(), Convert.ToInt64(dr[StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232578490)]), dr[StringDecoder.Decode(-845747266 ^ -845757770)].ToString());
                                if (lb1 == false)
                                {
                                    // Failure lines in this stage quote two columns of the row, so
                                    // both looked-up values appear in the message.
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(245029868 ^ 245014932) + Convert.ToString(dr[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262152712)]) + StringDecoder.Decode(-1576200930 >> 6 ^ -24595076) + Convert.ToString(dr[StringDecoder.Decode(586015962 ^ 585997918)]) + StringDecoder.Decode(1456900792 ^ 1456868238);
                                    Form.Txterr.Refresh();
                                    Form.MainTabControl.SelectedIndex = 2;
                                    Form.Txterr.Focus();
                                    Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                    Form.Txterr.ScrollToCaret();
                                    lb = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            else if (temp == StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548800553))
                            {
                                // QueryBillInfo and QueryBillInfoExtended each log in once per row
                                // and overwrite six shared SessionState fields, whether or not a
                                // row is found. After the loop, those fields reflect the last row
                                // passed to either method.
                                bool lb1 = unchecked(QueryBillInfo(dr[StringDecoder.Decode(-1743631504 + -263379106 ^ -2007037770)].ToString(), Convert.ToInt64(dr[StringDecoder.Decode(550157192 - 516962601 ^ 33224923)]), dr[StringDecoder.Decode(425400566 ^ 425406974)].ToString()));
                                if (lb1 == false)
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1314915865 ^ 1314946145) + Convert.ToString(dr[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551442531)]) + StringDecoder.Decode(149741408 ^ 149708360) + Convert.ToString(dr[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626364265)]) + StringDecoder.Decode(300211582 >> 5 ^ 9414621);
                                    Form.Txterr.Refresh();
                                    Form.MainTabControl.SelectedIndex = 2;
                                    Form.Txterr.Focus();
                                    Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                    Form.Txterr.ScrollToCaret();
                                    lb = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            else if (temp == StringDecoder.Decode(1314915865 ^ 1314952151))
                            {
                                // The third branch is the same as the second, except that the
                                // fixed comparison string and the checker differ.
                                bool lb1 = QueryBillInfoExtended(dr[StringDecoder.Decode(~971459849 ^ -971454322)].ToString(), Convert.ToInt64(dr[StringDecoder.Decode(1321775076 ^ 1321784672)]), dr[StringDecoder.Decode(672908641 ^ 672918633)].ToString());
                                if (lb1 == false)
                                {
                                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(~1518635174 ^ -1518662367) + Convert.ToString(dr[StringDecoder.Decode(-908130927 ^ -908099607)]) + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138918306) + Convert.ToString(dr[StringDecoder.Decode(-15295715 ^ -15277671)]) + StringDecoder.Decode(-1833269755 ^ -1833302221);
                                    Form.Txterr.Refresh();
                                    Form.MainTabControl.SelectedIndex = 2;
                                    Form.Txterr.Focus();
                                    Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                    Form.Txterr.ScrollToCaret();
                                    lb = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                        }
                        // After the loop the bar is hidden. The flag check that follows covers
                        // every stage of the second pass.
                        dr.Close();
                        Form.ProgressIndicator.Visible = false;
                        // Any failed row anywhere in the second pass ends the run here. Because
                        // every stage has already run, all failures from all stages are listed
                        // before the run stops.
                        if (!lb)
                        {
                            Form.Lb.Text = "";
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1506986634 ^ 1506985306);
                            Form.Txterr.Refresh();
                            // The modal box waits for the user, then the error tab is selected and
                            // the method returns without running the submission loop.
                            System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(-1967494588 ^ -1967495750), StringDecoder.Decode(-1384095688 ^ -1384095716));
                            Form.MainTabControl.SelectedIndex = 2;
                            return;
                        }
                        Cmd.Dispose();
                    }
                }
            }
            // Final pass: every row of this query is sent through SubmitBill. It runs whether or
            // not the second pass was enabled.
            Form.TxtAbort.Text = StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511280456);
            Form.MainTabControl.SelectedIndex = 1;
            using (OleDbConnection Conn = new OleDbConnection(SessionState.ConnectionString))
            {
                Conn.Open();
                {
                    string sql;
                    OleDbCommand Cmd;
                    OleDbDataReader dr;
                    DataTable dtbl;

                    // The query is assembled from fixed text, then SessionState.DataSourceName,
                    // then four more fixed pieces.
                    sql = StringDecoder.Decode(-122797193 ^ -122740943);
                    sql = sql + SessionState.DataSourceName + StringDecoder.Decode(2141654226 << 4 ^ -93267762);
                    sql = sql + StringDecoder.Decode(1604961519 ^ 1604956605);
                    sql = sql + StringDecoder.Decode(-553220053 ^ -553190063);
                    sql = sql + StringDecoder.Decode(-1549443950 ^ -1549533134);

                    Cmd = new OleDbCommand(sql, Conn);
                    dr = Cmd.ExecuteReader();
                    dtbl = new DataTable();
                    dtbl.Load(dr);
                    j = dtbl.Rows.Count;
                    dtbl.Dispose();

                    // The query is executed a second time for reading, after the count taken
                    // above.
                    dr = Cmd.ExecuteReader();
                    if (j > 0)
                    {
                        Form.ProgressIndicator.Maximum = j;
                        Form.ProgressIndicator.Visible = true;
                        Form.Lb.Visible = true;
                    }
                    // SessionState.IsBusy is cleared before the first bill is sent.
                    SessionState.IsBusy = false;
                    // Unlike the second-pass stages, ii starts at 1 and is incremented after each
                    // row. For j = 3 the label is built with ii = 1, 2 and 3 in turn, each
                    // followed by fixed text and j.
                    long ii = 1L;
                    while (dr.Read())
                    {

                        Form.Lb.Text = StringDecoder.Decode(-1223389719 ^ -1223390123) + Convert.ToString(ii) + StringDecoder.Decode(1456900792 ^ 1456930652) + Convert.ToString(j) + StringDecoder.Decode(378943817 ^ 378948799);
                        Form.Lb.Refresh();
                        // Value runs from 1 to j, which stays within the Maximum set above as long
                        // as the row count has not changed.
                        Form.ProgressIndicator.Value = (int)ii;
                        Form.ProgressIndicator.Refresh();
                        // SubmitBill gets five columns of the row, in the order of its parameters:
                        // billKey, billType, orgCode, partnerCode and rateCode.
                        if (!SubmitBill(Convert.ToString(dr[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548914637)]), Convert.ToString(dr[StringDecoder.Decode(~-1307809919 ^ 1307834086)]), Convert.ToString(dr[StringDecoder.Decode(-1076029917 ^ -1076004733)]), Convert.ToString(dr[StringDecoder.Decode(-1401177042 ^ -1401179508)]), Convert.ToString(dr[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695271998)])))
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // A false return appends a line quoting a column of the row. The loop
                            // then moves on and lb is not touched.
                            Form.Txterr.Text = unchecked(Form.Txterr.Text + StringDecoder.Decode(47627905 + -1307333367 ^ -1259706774) + Convert.ToString(dr[StringDecoder.Decode(990159936 >> 6 ^ 15498289)]) + StringDecoder.Decode(-678514653 - -1189823497 ^ 511224038));
                            Form.Txterr.Refresh();
                        }
                        Form.Refresh();
                        ii++;
                    }
                    // DateAndTime.DateDiff counts intervals, in the unit named by its first
                    // argument, between dtStart and now. The result is divided by 60 before
                    // formatting, so 150 becomes 2.5.
                    dwTimeDiff = DateAndTime.DateDiff(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222174288), dtStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    // Strings.Format applies a fixed format string to the divided value, and the
                    // result is placed between two fixed pieces in StatusLabel.
                    Form.StatusLabel.Text = StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222174278) + Strings.Format(dwTimeDiff / 60d, StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626391983)) + StringDecoder.Decode(~971459849 ^ -971457364);
                    Form.ProgressIndicator.Visible = false;
                    Form.Lb.Text = StringDecoder.Decode(564799343 ^ 564810059);
                    // The reader is closed after the status text is set, and the using block then
                    // closes the connection.
                    dr.Close();

                }
            }
            Form.Lb.Refresh();
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal. A null becomes an empty string and
        /// each single quote is doubled, so a'b becomes a''b. Surrounding quotes are not added
        /// here.
        /// </summary>
        private static string SqlText(string value)
        {
            // A string with no single quotes comes back with the same content.
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Reads the success flag of a submit or audit response. When it is false, the first error
        /// message is shown the same way as for a failed save.
        /// </summary>
        private bool ResponseOk(string response, string orgCode)
        {
            // Reads the same nested success path as the save check in SubmitBill, so save, submit
            // and audit replies are expected to share one shape. If a key on that path is missing,
            // the indexer yields null and the next access throws NullReferenceException instead of
            // returning false.
            JObject res = JObject.Parse(response);
            if (res[StringDecoder.Decode(446273902 ^ 446275200)][StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081739)][StringDecoder.Decode(-140707255 ^ -140709289)].Value<bool>())
            {
                return true;
            }
            // orgCode is appended to Form.TxtAbort, so each org whose bill failed during the run
            // is listed there.
            Form.TxtAbort.Text = Form.TxtAbort.Text + orgCode + StringDecoder.Decode(2141654226 << 4 ^ -93270226);
            // The error node is turned back into text and reparsed. It must be a JSON array or
            // JArray.Parse throws. An empty array throws when element 0 is read on the next line.
            JArray errcolumns = JArray.Parse(res[StringDecoder.Decode(-1482642865 ^ -1482642015)][StringDecoder.Decode(-1967494588 ^ -1967493702)][StringDecoder.Decode(-958320926 ^ -958323482)].ToString());
            string errMsg = errcolumns[0][StringDecoder.Decode(unchecked(-(-222785620)) ^ 222788160)].ToString();
            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222777476) + errMsg + StringDecoder.Decode(539804118 ^ 539804632);
            // Index 2 is the same error tab selected by RunSync's failure paths.
            Form.MainTabControl.SelectedIndex = 2;
            return false;
        }

        /// <summary>
        /// Sends one bill and returns true only when save, submit and audit all succeed. It reads
        /// every detail row matching four of its five parameters, takes header values from the
        /// first row and one entry from each row, and posts them as a single save request. When
        /// login fails it returns false without saving. Exceptions from database reads, conversions
        /// or JSON parsing propagate to RunSync.
        /// </summary>
        private bool SubmitBill(string billKey, string billType, string orgCode, string partnerCode, string rateCode)
        {
            // A timestamped line with orgCode is logged before any work, so a line appears even
            // for bills that later fail.
            Form.txtlog.Text = Form.txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(2131130859 << 2 ^ -65405412) + orgCode + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309346);

            using (OleDbConnection Conn = new OleDbConnection(SessionState.ConnectionString))
            {
                string sql;
                OleDbCommand Cmd;
                OleDbDataReader dr;
                // The connection is closed when the using block ends, which includes every return
                // inside it.
                Conn.Open();
                sql = StringDecoder.Decode(-570659787 ^ -570657293);
                sql = sql + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548832603) + SessionState.DataSourceName + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487483566);
                // billType, billKey, orgCode and partnerCode each pass through SqlText before
                // being spliced between fixed pieces of the query. rateCode is not part of the
                // query.
                sql = sql + StringDecoder.Decode(unchecked(-(718374578)) ^ -718345160) + SqlText(billType) + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511224020) + SqlText(billKey) + StringDecoder.Decode(990159936 >> 6 ^ 15492297) + SqlText(orgCode) + StringDecoder.Decode(300211582 >> 5 ^ 9337853) + SqlText(partnerCode) + StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232574282);
                sql = sql + StringDecoder.Decode(1612404971 ^ 1612419451);

                Cmd = new OleDbCommand(Convert.ToString(sql), Conn);
                // The reader stays open while the request is built, because rows are read inside
                // the login branch below. On the login-failure path it is never read.
                dr = Cmd.ExecuteReader();
                // Each call creates its own client and logs in again, so a run with n bills
                // performs n logins here.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
                // The server URL, account, user, password and language are read from SessionState
                // on every call.
                string result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
                // The login reply is parsed as JSON and one integer field is read from it. Only
                // the value 1 counts as success.
                int iresult = JObject.Parse(result).Value<int>(StringDecoder.Decode(760075001 >> 2 ^ 190019240));
                if (iresult == 1)
                {
                    // FormId names the server form used for the save, the submit and the audit
                    // alike.
                    string FormId = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551518005);
                    JArray col_tj = new JArray();
                    JArray row_list = new JArray();
                    JObject ch12 = new JObject();
                    // row_list holds one object with a fixed key and value; col_tj stays an empty
                    // array.
                    ch12.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011170), StringDecoder.Decode(-1578886959 ^ -1578865053));
                    row_list.Add(ch12);
                    string FNeedReturnFields = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727810513);
                    string FPrimaryKeyValues = "";
                    string FComplexObjectType = StringDecoder.Decode(-9192908 >> 6 ^ -144250);
                    // These request options are fixed strings, while FPrimaryKeyValues,
                    // FCheckCaching and SportKeyValue stay empty.
                    string FAlreadyExistsAction = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011156);
                    string FLogId = StringDecoder.Decode(1560397665 ^ 1560397059);
                    string FApiWaitOptions = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606589);
                    string FDocumentStatus = StringDecoder.Decode(-1375058067 ^ -1375058673);
                    string FCheckCaching = "";
                    string SportKeyValue = "";
                    JObject vmXF2 = new JObject();
                    // vmXF2 is the outer request object. It gets eleven option entries here, plus
                    // the bill object vmXF4 under one more key once all rows are read.
                    vmXF2.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643147126), col_tj);
                    vmXF2.Add(StringDecoder.Decode(-1482642865 ^ -1482643217), row_list);
                    vmXF2.Add(StringDecoder.Decode(1651179206 ^ 1651178498), FNeedReturnFields);
                    vmXF2.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807518), FPrimaryKeyValues);
                    vmXF2.Add(StringDecoder.Decode(672908641 ^ 672909213), FComplexObjectType);
                    vmXF2.Add(StringDecoder.Decode(-976626665 ^ -976625859), FAlreadyExistsAction);
                    vmXF2.Add(StringDecoder.Decode(565976776 ^ 565976454), FLogId);
                    vmXF2.Add(StringDecoder.Decode(1314915865 ^ 1314915699), FApiWaitOptions);
                    vmXF2.Add(StringDecoder.Decode(-936252426 ^ -936253328), FDocumentStatus);
                    vmXF2.Add(StringDecoder.Decode(1314915865 ^ 1314915765), FCheckCaching);
                    vmXF2.Add(StringDecoder.Decode(760075001 >> 2 ^ 190019440), SportKeyValue);
                    JObject vmXF4 = new JObject();
                    int SType = 0;
                    vmXF4.Add(StringDecoder.Decode(~-1307809919 ^ 1307808618), SType);
                    // The org code goes into the bill only when SessionState.ReviewMode is 0. With
                    // any other value, the bill has no entry under that key.
                    if (SessionState.ReviewMode == 0)
                    {
                        vmXF4.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487494258), orgCode);
                    }
                    string stype = billType;
                    vmXF4.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247464446), stype);

                    JObject vmXF5 = new JObject();
                    string rq = billKey;
                    // vmXF5 wraps billKey. It is added under three keys of vmXF4, under one key of
                    // vmXF7 and under one key of every entry, so all of these carry the same
                    // value.
                    vmXF5.Add(StringDecoder.Decode(-958320926 ^ -958321938), rq);
                    vmXF4.Add(StringDecoder.Decode(-1482642865 ^ -1482557667), vmXF5);
                    vmXF4.Add(StringDecoder.Decode(1050486580 ^ 1050536524), vmXF5);
                    JObject vmXF6 = new JObject();
                    // rq is reused for the partner code, and vmXF6 is added under three keys of
                    // vmXF4.
                    rq = partnerCode;
                    vmXF6.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591154), rq);
                    vmXF4.Add(StringDecoder.Decode(-1401177042 ^ -1401233084), vmXF6);
                    JObject vmXF8 = new JObject();
                    // ErpGateway.QueryFirstInt turns rateCode into an integer, which is attached
                    // under two keys of vmXF4.
                    int jan = ErpGateway.QueryFirstInt(rateCode);

                    vmXF8.Add(StringDecoder.Decode(539804118 ^ 539810610), jan);
                    vmXF4.Add(StringDecoder.Decode(-1967494588 ^ -1967492942), vmXF8);
                    vmXF4.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136620045), vmXF8);
                    vmXF4.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262149788), vmXF5);
                    vmXF4.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218819022), vmXF6);
                    vmXF4.Add(StringDecoder.Decode(378943817 ^ 379020499), vmXF6);
                    vmXF4.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626360975), StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136621109));
                    vmXF4.Add(StringDecoder.Decode(446273902 ^ 446219456), false);

                    // vmXF7 collects header values from the first detail row and ends up under one
                    // key of vmXF4. vm_arrayentity2 collects one object per row.
                    JObject vmXF7 = new JObject();
                    JArray vm_arrayentity2 = new JArray();
                    int i;
                    int ifields;
                    i = 0;
                    string value;
                    // Every detail row is read. The first row also supplies the header, and each
                    // row, the first included, becomes one entry. With no rows, the header values
                    // are never added and the entry array stays empty, yet the save below is still
                    // sent.
                    while (dr.Read())
                    {
                        i = (int)(i + 1);

                        JObject vm6_2 = new JObject();
                        // Header fields are taken from row 1 only; values in the same columns of
                        // later rows are ignored.
                        if (i == 1)
                        {
                            JObject vm8 = new JObject();
                            // From the first row, four columns go into vmXF4, each wrapped in a
                            // one-key object; vm4 is added under two keys.
                            value = Convert.ToString(dr[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138893212)]);
                            vm8.Add(StringDecoder.Decode(-15295715 ^ -15294703), value);
                            vmXF4.Add(StringDecoder.Decode(1879443545 ^ 1879474149), vm8);
                            value = Convert.ToString(dr[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511225104)]);
                            JObject vm4 = new JObject();
                            vm4.Add(StringDecoder.Decode(1340944928 ^ 1340945964), value);
                            vmXF4.Add(StringDecoder.Decode(463176879 ^ 463133043), vm4);
                            vmXF4.Add(StringDecoder.Decode(629784192 >> 5 ^ 19730442), vm4);
                            value = Convert.ToString(dr[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639012419)]);
                            JObject vm5 = new JObject();
                            vm5.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735746928), value);
                            vmXF4.Add(StringDecoder.Decode(-140707255 ^ -140663727), vm5);
                            JObject vm6 = new JObject();
                            value = Convert.ToString(dr[StringDecoder.Decode(2131130859 << 2 ^ -65435364)]);
                            vm6.Add(StringDecoder.Decode(672908641 ^ 672907629), value);
                            vmXF4.Add(StringDecoder.Decode(1314915865 ^ 1314943485), vm6);
                            // The fifth first-row column starts vmXF7, which also receives vmXF5
                            // and a fixed true.
                            value = Convert.ToString(dr[StringDecoder.Decode(1295153676 ^ 1295169616)]);
                            JObject vm7 = new JObject();

                            vm7.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454467980), value);
                            vmXF7.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788248891), vm7);
                            vmXF7.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535370284), vmXF5);
                            vmXF7.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24599874), true);
                            // ErpGateway.FindBillNumber is called with billKey once per bill, and
                            // its result goes into its own object in vmXF7.
                            string scustomer = ErpGateway.FindBillNumber(billKey);
                            JObject FPLANSHIPDATEAT = new JObject();
                            FPLANSHIPDATEAT.Add(StringDecoder.Decode(1889502137 ^ 1889503157), scustomer);
                            vmXF7.Add(StringDecoder.Decode(-122797193 ^ -122779171), FPLANSHIPDATEAT);
                            value = Convert.ToString(dr[StringDecoder.Decode(-1066751833 ^ -1066667533)]);
                            JObject FLOT = new JObject();

                            // FLOT wraps a row column, while vmXF9 holds only fixed text.
                            FLOT.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259704442), value);
                            vmXF7.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591072596), FLOT);
                            JObject vmXF9 = new JObject();
                            vmXF9.Add(StringDecoder.Decode(-553220053 ^ -553253209), StringDecoder.Decode(-140707255 ^ -140741401));
                            vmXF7.Add(StringDecoder.Decode(1824279551 ^ 1824310643), vmXF9);
                            double dqty = Convert.ToDouble(dr[StringDecoder.Decode(300211582 >> 5 ^ 9406937)]);
                            // dqty is stored as a double, and cqtybasic is always true.
                            vmXF7.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005612198), (double)dqty);
                            bool cqtybasic = true;
                            vmXF7.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535359434), cqtybasic);

                            vmXF4.Add(StringDecoder.Decode(-12474357 ^ -12482785), vmXF7);
                            // Extra header fields come from column names. A name whose first two
                            // characters match the first fixed string adds its value as plain
                            // text. A name matching the second adds it wrapped in a one-key
                            // object. The property name is the column name minus its first two
                            // characters, so for a six-character name, Substring(2, 4) keeps
                            // characters 3 to 6. Every column name must have at least two
                            // characters or Substring throws. A stripped name that matches a
                            // property already present makes JObject.Add throw.
                            for (ifields = 0; ifields < dr.FieldCount; ifields++)
                            {
                                string tmpdata = dr.GetName(ifields);

                                if (tmpdata.Substring(0, 2) == StringDecoder.Decode(-140707255 ^ -140738029))
                                {
                                    vmXF4.Add(tmpdata.Substring(2, tmpdata.Length - 2), Convert.ToString(dr[tmpdata]));
                                }

                                if (tmpdata.Substring(0, 2) == StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136595325))
                                {
                                    JObject tmpdata1 = new JObject();
                                    string HXkey_zd = StringDecoder.Decode(1277692173 << 3 ^ 1631603812);
                                    string value1 = Convert.ToString(dr[tmpdata]);
                                    tmpdata1[HXkey_zd] = value1;
                                    vmXF4.Add(tmpdata.Substring(2, tmpdata.Length - 2), tmpdata1);
                                }
                            }
                        }
                        // Each entry starts with a fixed string and one row column wrapped in an
                        // object.
                        string FCreateOrgId0 = StringDecoder.Decode(unchecked(-(224897777)) ^ -224879053);
                        vm6_2.Add(StringDecoder.Decode(1456900792 ^ 1456868428), FCreateOrgId0);
                        value = Convert.ToString(dr[StringDecoder.Decode(760075001 >> 2 ^ 190012854)]);
                        JObject ch20 = new JObject();
                        ch20.Add(StringDecoder.Decode(1560397665 ^ 1560396653), value);
                        vm6_2.Add(StringDecoder.Decode(1787225619 ^ 1787207269), ch20);

                        // TryLoadBill2 is called once per detail row, with
                        // IntSettings2.PollIntervalMs as its integer argument.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(~971459849 ^ -971463466), Convert.ToString(dr[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548844941)]), Convert.ToString(dr[StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232503926)]), IntSettings2.PollIntervalMs);
                        // RegionCode, EndpointUrl and SchemaName come from StringSettings rather
                        // than the row, so every entry of every bill carries the same values.
                        // RegionCode goes under two keys.
                        value = StringSettings.RegionCode;
                        JObject ch31 = new JObject();
                        ch31.Add(StringDecoder.Decode(1295153676 ^ 1295154688), value);
                        vm6_2.Add(StringDecoder.Decode(1787225619 ^ 1787207299), ch31);
                        vm6_2.Add(StringDecoder.Decode(1879443545 ^ 1879476017), ch31);
                        value = StringSettings.EndpointUrl;
                        JObject ch12b = new JObject();
                        ch12b.Add(StringDecoder.Decode(990159936 >> 6 ^ 15472285), value);
                        vm6_2.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626305933), ch12b);
                        value = StringSettings.SchemaName;
                        JObject ch13 = new JObject();
                        ch13.Add(StringDecoder.Decode(-74199989 ^ -74201017), value);
                        vm6_2.Add(StringDecoder.Decode(-459297281 ^ -459332997), ch13);
                        // fprice is written under two keys. ftax_price is used only later, for the
                        // two copied quantities.
                        double fprice = Convert.ToDouble(dr[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285910)]);
                        double ftax_price = Convert.ToDouble(dr[StringDecoder.Decode(-1804364295 ^ -1804395343)]);
                        vm6_2.Add(StringDecoder.Decode(-217439239 ^ -217414565), (double)fprice);
                        vm6_2.Add(StringDecoder.Decode(565976776 ^ 566040188), (double)fprice);
                        vm6_2.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718342412), (double)Convert.ToDouble(dr[StringDecoder.Decode(565976776 ^ 566006044)]));
                        vm6_2.Add(StringDecoder.Decode(-140707255 ^ -140741207), (double)Convert.ToDouble(dr[StringDecoder.Decode(-1967494588 ^ -1967463024)]));
                        double ftaxprice = Convert.ToDouble(dr[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845367680)]);
                        vm6_2.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643466917), (double)ftaxprice);
                        double frate = Convert.ToDouble(dr[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33172837)]);
                        vm6_2.Add(StringDecoder.Decode(463176879 ^ 463161729), (double)frate);
                        vm6_2.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535277102), (double)frate);
                        vm6_2.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695233414), (double)Convert.ToDouble(dr[StringDecoder.Decode(-15295715 ^ -15232335)]));
                        // Each amount is the product of two columns rounded to two decimals with
                        // Math.Round, which sends a midpoint to the even digit. For example, 2 ×
                        // 0.0625 = 0.125 gives 0.12, while 3 × 0.125 = 0.375 gives 0.38.
                        vm6_2.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149477293), (double)Math.Round(Convert.ToDouble(dr[StringDecoder.Decode(1340944928 ^ 1340881804)]) * Convert.ToDouble(dr[StringDecoder.Decode(308656770 ^ 308614576)]), 2));
                        vm6_2.Add(StringDecoder.Decode(1506986634 ^ 1507038454), (double)Convert.ToDouble(dr[StringDecoder.Decode(1557292096 ^ 1557318440)]));
                        vm6_2.Add(StringDecoder.Decode(-1461891257 ^ -1461970843), (double)Math.Round(Convert.ToDouble(dr[StringDecoder.Decode(1879443545 ^ 1879484209)]) * Convert.ToDouble(dr[StringDecoder.Decode(-1025690180 ^ -1025664370)]), 2));
                        vm6_2.Add(StringDecoder.Decode(~-2086189176 ^ 2086253179), (double)Convert.ToDouble(dr[StringDecoder.Decode(-12474357 ^ -12515497)]));
                        vm6_2.Add(StringDecoder.Decode(-217439239 ^ -217372195), (double)Math.Round(Convert.ToDouble(dr[StringDecoder.Decode(586015962 ^ 585976710)]) * Convert.ToDouble(dr[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922536048)]), 2));
                        vm6_2.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764840927), (double)Convert.ToDouble(dr[StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734197214)]));
                        vm6_2.Add(StringDecoder.Decode(-1944616155 ^ -1944629591), (double)Math.Round(Convert.ToDouble(dr[StringDecoder.Decode(-1384095688 ^ -1384116486)]) * Convert.ToDouble(dr[StringDecoder.Decode(425400566 ^ 425441220)]), 2));
                        vm6_2.Add(StringDecoder.Decode(1506986634 ^ 1507038264), (double)Convert.ToDouble(dr[StringDecoder.Decode(-15295715 ^ -15272495)]));
                        vm6_2.Add(StringDecoder.Decode(-845747266 ^ -845695630), (double)Math.Round(Convert.ToDouble(dr[StringDecoder.Decode(245029868 ^ 245019936)]) * Convert.ToDouble(dr[StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535345138)]), 2));
                        // The comparison with zero is exact: a frate of 0.0001 counts as non-zero.
                        // The two branches write under separately computed keys.
                        if (frate == 0d)
                        {
                            vm6_2.Add(StringDecoder.Decode(1456900792 ^ 1456985172), true);
                        }
                        else
                        {
                            vm6_2.Add(StringDecoder.Decode(271989741 << 2 ^ 1088008536), false);
                        }
                        // This entry value is fixed text and does not depend on the row.
                        value = StringDecoder.Decode(-758617702 ^ -758614352);
                        vm6_2.Add(StringDecoder.Decode(-1066751833 ^ -1066769401), value);
                        vm6_2.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718359498), vmXF5);
                        // Convert.ToString turns a database null into an empty string, so a null
                        // in this column skips the optional object just as an empty value does.
                        value = Convert.ToString(dr[StringDecoder.Decode(-1223389719 ^ -1223367873)]);
                        if (value != "")
                        {
                            JObject FLOTKEYA = new JObject();
                            FLOTKEYA.Add(StringDecoder.Decode(-1644715538 ^ -1644714526), value);
                            vm6_2.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895295930), FLOTKEYA);
                        }

                        // When this column is non-empty, it and one more column are added as plain
                        // strings; otherwise neither is added.
                        value = Convert.ToString(dr[StringDecoder.Decode(~-836359424 ^ 836352525)]);
                        if (value != "")
                        {

                            vm6_2.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136595405), value);
                            vm6_2.Add(StringDecoder.Decode(-1401177042 ^ -1401174848), Convert.ToString(dr[StringDecoder.Decode(539804118 ^ 539814054)]));

                        }
                        // Convert.ToInt16 throws OverflowException outside -32768 to 32767, so an
                        // fseq above 32767 stops the bill before the save.
                        short fseq = Convert.ToInt16(dr[StringDecoder.Decode(1879443545 ^ 1879449885)]);
                        vm6_2.Add(StringDecoder.Decode(1787225619 ^ 1787177801), fseq);
                        value = Convert.ToString(dr[StringDecoder.Decode(-1944616155 ^ -1944600973)]);
                        JObject fstock = new JObject();
                        fstock.Add(StringDecoder.Decode(1269474787 ^ 1269473775), value);
                        vm6_2.Add(StringDecoder.Decode(-1384095688 ^ -1384113872), fstock);
                        // The status object gets the same fixed value for every entry, regardless
                        // of the row.
                        value = StringDecoder.Decode(2141654226 << 4 ^ -93261282);
                        JObject fstatus = new JObject();
                        fstatus.Add(StringDecoder.Decode(-1223389719 ^ -1223390747), value);
                        vm6_2.Add(StringDecoder.Decode(-1804364295 ^ -1804379783), fstatus);
                        string fnote = Convert.ToString(dr[StringDecoder.Decode(-1529850518 >> 1 ^ -764921459)]);
                        vm6_2.Add(StringDecoder.Decode(2141654226 << 4 ^ -93299380), fnote);
                        // ProfileName from StringSettings is shared by every entry of every bill.
                        value = StringSettings.ProfileName;
                        JObject fprofile = new JObject();
                        fprofile.Add(StringDecoder.Decode(1651179206 ^ 1651178186), value);
                        vm6_2.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734166938), fprofile);
                        double fwaitqty = Convert.ToDouble(dr[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007032716)]);
                        // fwaitauxqty and fwaitqty2 are both copies of ftax_price read earlier
                        // from this row, while fwaitqty has its own column.
                        double fwaitauxqty = ftax_price;
                        double fwaitqty2 = ftax_price;
                        vm6_2.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764840885), (double)fwaitqty);
                        vm6_2.Add(StringDecoder.Decode(-1833269755 ^ -1833182947), (double)fwaitauxqty);
                        vm6_2.Add(StringDecoder.Decode(-853083340 ^ -853021362), (double)fwaitqty2);
                        // fcheckout, fcheckinbound, FCSB_XF4 and FCSB_XF8 are fixed to false for
                        // every entry. FCSB_XF3 is the only value of this group read from the row.
                        bool fcheckout = false;

                        vm6_2.Add(StringDecoder.Decode(2131130859 << 2 ^ -65488738), fcheckout);
                        bool fcheckinbound = false;
                        vm6_2.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551319367), fcheckinbound);
                        double FCSB_XF3 = Convert.ToDouble(dr[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222198984)]);
                        vm6_2.Add(StringDecoder.Decode(564799343 ^ 564885505), (double)FCSB_XF3);
                        bool FCSB_XF4 = false;
                        vm6_2.Add(StringDecoder.Decode(-982309192 ^ -982311884), FCSB_XF4);

                        bool FCSB_XF8 = false;
                        vm6_2.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551517591), FCSB_XF8);
                        // Applies the same column-prefix rule to every row, writing into the
                        // entry. Its two prefixes and its wrapper key are computed separately from
                        // those used for the header.
                        for (ifields = 0; ifields < dr.FieldCount; ifields++)
                        {
                            string tmpdata = dr.GetName(ifields);

                            if (tmpdata.Substring(0, 2) == StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33226405))
                            {
                                vm6_2.Add(tmpdata.Substring(2, tmpdata.Length - 2), Convert.ToString(dr[tmpdata]));
                            }

                            if (tmpdata.Substring(0, 2) == StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591895911))
                            {
                                JObject tmpdata1 = new JObject();
                                string HXkey_zd = StringDecoder.Decode(-1529850518 >> 1 ^ -764924231);
                                string value1 = Convert.ToString(dr[tmpdata]);
                                tmpdata1[HXkey_zd] = value1;
                                vm6_2.Add(tmpdata.Substring(2, tmpdata.Length - 2), tmpdata1);
                            }
                        }
                        // The finished entry is appended in reader order, so the entry order
                        // follows the query's row order.
                        vm_arrayentity2.Add(vm6_2);

                    }
                    // The entry array, and then the whole bill, are attached only after every row
                    // has been read.
                    vmXF4.Add(StringDecoder.Decode(-1401177042 ^ -1401177160), vm_arrayentity2);
                    vmXF2.Add(StringDecoder.Decode(-516919413 ^ -516921309), vmXF4);

                    // The request is serialized without indentation. One fixed substring is then
                    // replaced by another across the whole JSON text, including any row values
                    // that contain it, before Save is called.
                    string vmstr2 = vmXF2.ToString(Newtonsoft.Json.Formatting.None);
                    vmstr2 = vmstr2.Replace(StringDecoder.Decode(-958320926 ^ -958311448), StringDecoder.Decode(586015962 ^ 585996778));
                    string save_result = client.Save(FormId, vmstr2);

                    // The save reply is parsed with JObject.Parse, which throws if the reply is
                    // not JSON.
                    JObject Resultsave = JObject.Parse(save_result);
                    bool isSuccesssave = Resultsave[StringDecoder.Decode(446273902 ^ 446275200)][StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081739)][StringDecoder.Decode(-140707255 ^ -140709289)].Value<bool>();
                    if (isSuccesssave)
                    {
                        // On success, the new record's id is read as an int, and the first element
                        // of a returned array gives heji_no, which the submit and audit calls
                        // need. An empty array throws here.
                        int id = Resultsave[StringDecoder.Decode(1295153676 ^ 1295154658)][StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695260826)].Value<int>();
                        JArray FNumberscolumns = JArray.Parse(Resultsave[StringDecoder.Decode(~-1508531829 ^ 1508530586)][StringDecoder.Decode(unchecked(-(247494372)) ^ -247490912)].ToString());
                        string heji_no = (FNumberscolumns[0][StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632113155)]).ToString();

                        // Submit must come before audit. If either call fails, its error is shown
                        // and the method returns false.
                        string submit_result = client.Submit(FormId, unchecked(StringDecoder.Decode(-678514653 - -1189823497 ^ 511310952) + heji_no + StringDecoder.Decode(47627905 + -1307333367 ^ -1259707640)));
                        if (!ResponseOk(submit_result, orgCode))
                        {
                            return false;
                        }
                        // Audit receives heji_no wrapped in its own fixed text.
                        string audit_result = client.Audit(FormId, StringDecoder.Decode(751647727 ^ 751645611) + heji_no + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735753414));
                        if (!ResponseOk(audit_result, orgCode))
                        {
                            return false;
                        }

                        // id and heji_no are logged to txtlog. The log box is focused and
                        // scrolled, and tab 1 selected, only when SessionState.ExportEnabled is
                        // set.
                        Form.txtlog.Text = Form.txtlog.Text + StringDecoder.Decode(-140707255 ^ -140709545) + id + StringDecoder.Decode(unchecked(-(224897777)) ^ -224895425) + heji_no + StringDecoder.Decode(1897733698 << 4 ^ 298968622);
                        if (SessionState.ExportEnabled)
                        {
                            Form.txtlog.Focus();
                            Form.txtlog.Select(Form.txtlog.TextLength, 0);
                            Form.txtlog.ScrollToCaret();
                            Form.MainTabControl.SelectedIndex = 1;
                        }

                        // true is returned only after save, submit and audit have all reported
                        // success.
                        return true;

                    }
                    else
                    {
                        // This branch reads the same error path and message field as ResponseOk.
                        // An empty error array makes element 0 throw instead of returning false.
                        Form.TxtAbort.Text = Form.TxtAbort.Text + orgCode + StringDecoder.Decode(2141654226 << 4 ^ -93270226);
                        JArray successcolumns = JArray.Parse(Resultsave[StringDecoder.Decode(-1482642865 ^ -1482642015)][StringDecoder.Decode(-1967494588 ^ -1967493702)][StringDecoder.Decode(-958320926 ^ -958323482)].ToString());
                        string CBMsg = successcolumns[0][StringDecoder.Decode(unchecked(-(-222785620)) ^ 222788160)].ToString();

                        Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222777476) + CBMsg + StringDecoder.Decode(539804118 ^ 539804632);
                        Form.MainTabControl.SelectedIndex = 2;

                        return false;

                    }
                }
                else
                {
                    // A failed login returns false without writing to any text box; RunSync then
                    // adds its own failure line.
                    return false;
                }
            }
        }

        /// <summary>
        /// Logs in, runs one bill query whose filter is built from e and o, and copies the first
        /// returned row into six SessionState fields. Returns true only when at least one row comes
        /// back. An empty result zeroes those fields and returns false.
        /// </summary>
        public bool QueryBillInfo(string e, long o, string @as)
        {
            string by = "";
            string de = "";
            string df = "";
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            string result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // Only the value 1 in the login reply's field counts as success.
            int iresult = JObject.Parse(result).Value<int>(StringDecoder.Decode(1314915865 ^ 1314915343));
            if (iresult == 1)
            {
                by = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005614796);
                de = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718639426);
                // The filter is fixed text, then e, more fixed text, then o as a decimal number.
                // For e = "A1" and o = 42, the filter ends with A1, the middle text and 42.
                df = StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895296780) + e + StringDecoder.Decode(420268606 << 5 ^ 563689946) + o;
                string ff = "";
                int fi = 0;
                int fj = 0;
                int fk = 0;
                // The query request has seven entries: three text values, ff left empty, and fi,
                // fj and fk left at 0.
                JObject Fields = new JObject();
                Fields.Add(StringDecoder.Decode(-1644715538 ^ -1644699734), by);
                Fields.Add(StringDecoder.Decode(-1833269755 ^ -1833240495), de);
                Fields.Add(StringDecoder.Decode(1897733698 << 4 ^ 298949194), df);
                Fields.Add(StringDecoder.Decode(-553220053 ^ -553191763), ff);
                Fields.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264250761), fi);
                Fields.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643468465), fj);
                Fields.Add(StringDecoder.Decode(-140707255 ^ -140737401), fk);
                string Statement = Fields.ToString(Newtonsoft.Json.Formatting.None);
                // ExecuteBillQuery returns rows as lists of objects. Only the first row is read,
                // and it must hold at least six values or indexing throws.
                List<List<object>> list = client.ExecuteBillQuery(Statement);

                int i_count = list.Count;

                if (i_count >= 1)
                {
                    List<Object> val1 = list[0];
                    // Values 0 to 5 go to HeadId, EntryId, ContactPhone, ElapsedTicks, TaxRate and
                    // DiscountRate in that order, so any change to the order of returned values
                    // must be matched here.
                    SessionState.HeadId = Convert.ToInt64(val1[0]);
                    SessionState.EntryId = Convert.ToInt64(val1[1]);
                    SessionState.ContactPhone = Convert.ToString(val1[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(val1[3]);
                    SessionState.TaxRate = Convert.ToDouble(val1[4]);
                    SessionState.DiscountRate = Convert.ToDouble(val1[5]);
                    return true;
                }
                else
                {
                    // An empty result resets all six fields, so values from an earlier call do not
                    // remain.
                    SessionState.HeadId = 0L;
                    SessionState.EntryId = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                    SessionState.TaxRate = 0d;
                    SessionState.DiscountRate = 0d;
                    return false;
                }
            }
            else
            {
                // A failed login returns false and leaves the six SessionState fields as they
                // were, unlike the empty-result branch.
                return false;
            }
        }

        public bool QueryBillInfoExtended(string e, long o, string @as)
        {
            string by = "";
            string de = "";
            string df = "";
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            string result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // As in QueryBillInfo, only the value 1 from the login reply counts as success.
            int iresult = JObject.Parse(result).Value<int>(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618249));
            if (iresult == 1)
            {
                by = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727783037);
                de = StringDecoder.Decode(149741408 ^ 149798660);
                // For e = "A1", o = 42 and @as = "B", the filter reads: fixed text, A1, fixed
                // text, 42, fixed text, B, fixed text.
                df = StringDecoder.Decode(~-836359424 ^ 836348205) + e + StringDecoder.Decode(~-1307809919 ^ 1307769184) + o + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591082026) + @as + StringDecoder.Decode(~971459849 ^ -971442046);
                string ff = "";
                int fi = 0;
                int fj = 0;
                int fk = 0;
                JObject Fields = new JObject();
                Fields.Add(StringDecoder.Decode(1050486580 ^ 1050499440), by);
                Fields.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551443535), de);
                Fields.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551443569), df);
                Fields.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275167713), ff);
                Fields.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138888746), fi);
                Fields.Add(StringDecoder.Decode(-553220053 ^ -553191791), fj);
                Fields.Add(StringDecoder.Decode(2141654226 << 4 ^ -93277202), fk);
                string Statement = Fields.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> list = client.ExecuteBillQuery(Statement);

                // Only the first of any returned rows is used; the others are ignored.
                int i_count = list.Count;

                if (i_count >= 1)
                {
                    List<Object> val1 = list[0];
                    SessionState.HeadId = Convert.ToInt64(val1[0]);
                    SessionState.EntryId = Convert.ToInt64(val1[1]);
                    SessionState.ContactPhone = Convert.ToString(val1[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(val1[3]);
                    SessionState.TaxRate = Convert.ToDouble(val1[4]);
                    SessionState.DiscountRate = Convert.ToDouble(val1[5]);
                    return true;
                }
                else
                {
                    // An empty result zeroes the same six fields that QueryBillInfo resets.
                    SessionState.HeadId = 0L;
                    SessionState.EntryId = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                    SessionState.TaxRate = 0d;
                    SessionState.DiscountRate = 0d;
                    return false;
                }
            }
            else
            {
                // A failed login leaves the SessionState fields unchanged.
                return false;
            }
        }

        /// <summary>
        /// Logs in, runs a bill query filtered by e and o, and stores two returned values in
        /// SessionState. Exactly one row must come back: zero rows or several both set DiscountRate
        /// and TaxRate to 0, while a failed login leaves them unchanged. Nothing is returned, so
        /// callers learn the outcome only from those two fields.
        /// </summary>
        private void LoadRates(long e, long o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            string result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // Only the value 1 in the login reply's field lets the query run.
            int iresult = JObject.Parse(result).Value<int>(StringDecoder.Decode(-516919413 ^ -516919907));
            if (iresult == 1)
            {
                string by = StringDecoder.Decode(1740485071 ^ 1740449089);
                string de = StringDecoder.Decode(-982309192 ^ -982370752);
                // e and o are both long and are written as decimal numbers into the filter text.
                string df = StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623776512) + e + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487517014) + o;
                string dg = "";
                int dh = 0;
                int di = 0;
                int dj = 0;
                // The request has the same seven-entry shape as in QueryBillInfo, with dg empty
                // and dh, di and dj at 0.
                JObject Fields = new JObject();
                Fields.Add(StringDecoder.Decode(2141654226 << 4 ^ -93277340), by);
                Fields.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833256), de);
                Fields.Add(StringDecoder.Decode(149741408 ^ 149725450), df);
                Fields.Add(StringDecoder.Decode(~1518635174 ^ -1518663201), dg);
                Fields.Add(StringDecoder.Decode(1314915865 ^ 1314945209), dh);
                Fields.Add(StringDecoder.Decode(-1967494588 ^ -1967516418), di);
                Fields.Add(StringDecoder.Decode(-570659787 ^ -570682629), dj);
                string Statement = Fields.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> list = client.ExecuteBillQuery(Statement);
                int i_count = list.Count;
                // Unlike QueryBillInfo, which accepts one or more rows, this requires exactly one;
                // a result of two rows is treated like no rows.
                if (i_count == 1)
                {
                    List<Object> val1 = list[0];
                    // The index order is reversed compared with QueryBillInfo: here value 0 goes
                    // to DiscountRate and value 1 to TaxRate.
                    SessionState.DiscountRate = Convert.ToDouble(val1[0]);
                    SessionState.TaxRate = Convert.ToDouble(val1[1]);
                }
                else
                {
                    // Both rates are reset to 0 whenever the row count is not exactly one.
                    SessionState.DiscountRate = 0.0d;
                    SessionState.TaxRate = 0.0d;
                }
            }
        }
    }
}
