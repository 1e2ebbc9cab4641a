/*
 * Checks an OLE DB source and imports its rows as bills into a K3 Cloud form through the Web API
 * client (K3CloudApiClient), writing progress and errors to MainForm's controls. RunSync first
 * confirms that a query returns every expected column. When SessionState.IsApproved is set, it
 * then runs nine lookup passes and collects all of their failures before deciding whether to stop.
 * It finally reads the bill list and hands each row to SaveBill. SaveBill turns one bill's detail
 * rows into a JSON model and calls Save, Submit and Audit in that order. LoadBillRecord and
 * FindBillRecord each run a single-row bill query and copy its four values into SessionState and
 * this class's two fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StringDecoder = Resources.StringDecoder;

namespace DataSync.Import
{
    /// <summary>
    /// RunSync and SaveBill read and write WinForms controls directly and call
    /// Application.DoEvents, so they must run on the thread that owns MainWindow. LoadBillRecord
    /// and FindBillRecord touch only SessionState and the two instance fields.
    /// </summary>
    internal sealed class SyncController
    {
        /// <summary>
        /// Form whose controls (Lb, Txterr, txtlog, TxtAbort, ProgressIndicator, MainTabControl,
        /// StatusLabel) receive all progress and error output. It must be assigned before RunSync,
        /// which dereferences it as soon as the row-count check passes.
        /// </summary>
        public MainForm MainWindow;
        /// <summary>
        /// Set from the third column of the single row found by LoadBillRecord or FindBillRecord.
        /// Reset to an empty string when the query does not return exactly one row.
        /// </summary>
        private string BillType;
        /// <summary>
        /// Fourth column of that row, converted with Convert.ToInt64, so a non-numeric value throws
        /// instead of resetting. Set to 0 whenever the lookup finds no single row.
        /// </summary>
        private long NetFBillNo;

        /// <summary>
        /// Maps each expected column name of the schema-check query to a slot in RunSync's
        /// blnColumns array. It is static and built lazily on first use, so it is created once and
        /// shared by every instance and every later run. Its 30 entries cover slots 0–12, 14–17 and
        /// 20–32.
        /// </summary>
        private static Dictionary<string, int> ColumnFlags;

        /// <summary>
        /// Runs one full import in three stages, each on its own OLE DB connection: a column check,
        /// optional lookup validation, and the per-bill save loop. A failed check or validation
        /// stage shows a message, selects MainTabControl index 2 (the tab used with Txterr) and
        /// returns before the next stage. A failure inside the save loop is only logged, and the
        /// loop goes on with the next bill.
        /// </summary>
        public void RunSync()
        {
            // TNum receives the row count of the import query and becomes the progress bar
            // maximum.
            int TNum = 0;
            // Despite its name, this holds whatever DateDiff counts in its decoded unit, and the
            // count is divided by 60.0 only for display.
            double TimeDifInMinutes = 0.0;
            DateTime TimeStart = default(DateTime);
            bool blnTable;
            // One flag per column slot. The array has 35 slots while ColumnFlags uses only 30, so
            // slots 13, 18, 19, 33 and 34 stay false; having no switch case, they never report
            // anything.
            bool[] blnColumns = new bool[35];
            // Refuses to run when SessionState.RowCount exceeds 10 while ValidFlags[3] is false.
            // RowCount 11 with the flag false shows the warning and returns; RowCount 10, or a
            // true flag, proceeds. Nothing on the form has been changed at that point.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[3])
            {
                MessageBox.Show(StringDecoder.Decode(-1529850518 >> 1 ^ -764925259), StringDecoder.Decode(951930285 ^ 951930249), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Start time for the elapsed-time figure written to StatusLabel at the end of the run.
            TimeStart = DateTime.Now;
            MainWindow.Lb.Visible = true;
            MainWindow.Lb.Text = StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668931182);
            // Clearing Txterr and replacing txtlog with the fixed legend gives every run fresh
            // output. Everything after this only appends to these two boxes.
            MainWindow.Txterr.Text = "";
            MainWindow.txtlog.Text = "<单据→[对应的K3单据] 连接字段.连接字段1.连接字段2（起始单据偏移量-旧转新条数限制/最少获取记录-日志显示进度/单新单LOGID/Y表示该单据明体记录的长度自动获取）";
            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222701508);
            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(437428798 ^ 437428838);
            // Refresh forces an immediate repaint, because the long synchronous work that follows
            // would otherwise keep the new text from appearing.
            MainWindow.Txterr.Refresh();
            MainWindow.txtlog.Text = MainWindow.txtlog.Text + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735669386);
            MainWindow.txtlog.Text = MainWindow.txtlog.Text + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262130728);
            MainWindow.txtlog.Refresh();
            // blnTable turns false for any missing column. It is tested only after every slot has
            // been examined, so each missing column gets its own message before the run stops.
            blnTable = true;
            MainWindow.Lb.Refresh();
            MainWindow.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string. Each stage opens
            // its own connection and disposes it in a finally block, so an exception still
            // releases it.
            OleDbConnection SQLConn00 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            string strSql;
            OleDbCommand SQLCmd2;
            OleDbDataReader SQLReader2;
            DataTable TableData;
            int ProcessCounter;
            bool fieldOk;
            string fieldValue;
            try
            {
                SQLConn00.Open();
                // The schema-check query is built from decoded fragments with
                // SessionState.ClientVersion spliced in as plain text. Only the column names of
                // its result are examined, never its rows.
                strSql = StringDecoder.Decode(~-1307809919 ^ 1307809298);
                strSql = strSql + StringDecoder.Decode(1264330365 ^ 1264331001) + SessionState.ClientVersion + StringDecoder.Decode(437428798 ^ 437431464);
                OleDbCommand SQLCmd00 = new OleDbCommand(Convert.ToString(strSql), SQLConn00);
                // A CommandTimeout of 0 lets this query run without a time limit. The later
                // commands keep the provider's default timeout.
                SQLCmd00.CommandTimeout = 0;
                OleDbDataReader SQLReader00 = SQLCmd00.ExecuteReader();
                TableData = new DataTable();
                // Loading the result into a DataTable gives access to its Columns collection even
                // when the result has no rows.
                TableData.Load(SQLReader00);
                int I = 0;
                int loopTo = TableData.Columns.Count - 1;
                // Marks the slot of each returned column whose name is a ColumnFlags key. Names
                // match exactly and case-sensitively, since the dictionary uses the default string
                // comparer. Unknown columns are ignored, and a repeated name just sets the same
                // slot again.
                for (I = 0; I <= loopTo; I++)
                {
                    string str = TableData.Columns[I].ColumnName;
                    if (str == null)
                    {
                        continue;
                    }

                    // ColumnFlags is built while the first non-null column is examined and reused
                    // from then on, including in later RunSync calls. These entries alone decide
                    // which name sets which slot, and their keys must match the switch cases
                    // below.
                    if (ColumnFlags == null)
                        ColumnFlags = new Dictionary<string, int>(30)
                        {
                            { StringDecoder.Decode(-1076029917 ^ -1076004677), 0 },
                            { StringDecoder.Decode(-1944616155 ^ -1944588923), 1 },
                            { StringDecoder.Decode(-549623992 << 4 ^ -204062934), 2 },
                            { StringDecoder.Decode(1050486580 ^ 1050535272), 3 },
                            { StringDecoder.Decode(~-1508531829 ^ 1508538236), 4 },
                            { StringDecoder.Decode(-982309192 ^ -982300670), 5 },
                            { StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623780294), 6 },
                            { StringDecoder.Decode(~-1508531829 ^ 1508569384), 7 },
                            { StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264233599), 8 },
                            { StringDecoder.Decode(unchecked(-(224897777)) ^ -224904215), 9 },
                            { StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397334), 10 },
                            { StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149409303), 11 },
                            { StringDecoder.Decode(-1529850518 >> 1 ^ -764935183), 12 },
                            { StringDecoder.Decode(1241922757 ^ 1241928211), 14 },
                            { StringDecoder.Decode(-810081490 ^ -810078186), 15 },
                            { StringDecoder.Decode(1269474787 ^ 1269484305), 16 },
                            { StringDecoder.Decode(-908130927 ^ -908120863), 17 },
                            { StringDecoder.Decode(1241922757 ^ 1241945079), 20 },
                            { StringDecoder.Decode(-976626665 ^ -976695829), 21 },
                            { StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551388963), 22 },
                            { StringDecoder.Decode(unchecked(-(-551428635)) ^ 551455069), 23 },
                            { StringDecoder.Decode(-1833269755 ^ -1833293543), 24 },
                            { StringDecoder.Decode(1295153676 ^ 1295127838), 25 },
                            { StringDecoder.Decode(1050486580 ^ 1050535318), 26 },
                            { StringDecoder.Decode(936446317 << 2 ^ -549147396), 27 },
                            { StringDecoder.Decode(-1967494588 ^ -1967478550), 28 },
                            { StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232564856), 29 },
                            { StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591092428), 30 },
                            { StringDecoder.Decode(unchecked(-(247494372)) ^ -247519628), 31 },
                            { StringDecoder.Decode(539804118 ^ 539774466), 32 }
                        };

                    int cname;
                    // Only a name found in the map writes its slot; cname is not used on a miss.
                    if (ColumnFlags.TryGetValue(str, out cname))
                    {
                        blnColumns[cname] = true;
                    }
                }

                int I2 = 0;
                int loopTo2 = blnColumns.Length - 1;
                // Walks all 35 slots. Each still-false slot that has a case appends its own
                // decoded message to Txterr and clears blnTable. For example, if only the columns
                // for slots 2 and 20 are missing, two messages are appended and the run stops
                // after the loop.
                for (I2 = 0; I2 <= loopTo2; I2++)
                {
                    if (!blnColumns[I2])
                    {
                        switch (I2)
                        {
                            case 0:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(149741408 ^ 149729406);
                                blnTable = false;
                                break;
                            case 1:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136592473);
                                blnTable = false;
                                break;
                            case 2:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(672908641 ^ 672894627);
                                blnTable = false;
                                break;
                            case 3:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1295153676 ^ 1295169758);
                                blnTable = false;
                                break;
                            case 4:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222182378);
                                blnTable = false;
                                break;
                            case 5:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(2131130859 << 2 ^ -65435540);
                                blnTable = false;
                                break;
                            case 6:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1164412270 ^ 1164391814);
                                blnTable = false;
                                break;
                            case 7:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788241995);
                                blnTable = false;
                                break;
                            case 8:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-549623992 << 4 ^ -204060178);
                                blnTable = false;
                                break;
                            case 9:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1251109136 >> 6 ^ 19544360);
                                blnTable = false;
                                break;
                            case 10:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1411227564 ^ 1411247944);
                                blnTable = false;
                                break;
                            case 11:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1612404971 ^ 1612396413);
                                blnTable = false;
                                break;
                            case 12:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-853083340 ^ -853094076);
                                blnTable = false;
                                break;
                            case 14:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1241922757 ^ 1241926905);
                                blnTable = false;
                                break;
                            case 15:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-1025690180 ^ -1025695516);
                                blnTable = false;
                                break;
                            case 16:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1604961519 ^ 1604957271);
                                blnTable = false;
                                break;
                            case 17:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-122797193 ^ -122787445);
                                blnTable = false;
                                break;
                            case 20:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(~-836359424 ^ 836330559);
                                blnTable = false;
                                break;
                            case 21:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1164412270 ^ 1164351334);
                                blnTable = false;
                                break;
                            case 22:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(-551428635)) ^ 551457421);
                                blnTable = false;
                                break;
                            case 23:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-1223389719 ^ -1223416139);
                                blnTable = false;
                                break;
                            case 24:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-810081490 ^ -810052796);
                                blnTable = false;
                                break;
                            case 25:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(672908641 ^ 672904281);
                                blnTable = false;
                                break;
                            case 26:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-976626665 ^ -976674865);
                                blnTable = false;
                                break;
                            case 27:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264196411);
                                blnTable = false;
                                break;
                            case 28:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(2131130859 << 2 ^ -65461336);
                                blnTable = false;
                                break;
                            case 29:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275153523);
                                blnTable = false;
                                break;
                            case 30:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-9192908 >> 6 ^ -222912);
                                blnTable = false;
                                break;
                            case 31:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(-551428635)) ^ 551422059);
                                blnTable = false;
                                break;
                            case 32:
                                MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149477239);
                                blnTable = false;
                                break;
                        }
                    }
                }

                // Frees the table and reader before the finally block disposes the connection.
                TableData.Dispose();
                SQLReader00.Close();
            }
            finally
            {
                if (SQLConn00 != null)
                    ((IDisposable)SQLConn00).Dispose();
            }

            // Any missing column ends the run here with a message box. The status label is cleared
            // and tab 2 is selected so the Txterr messages are visible.
            if (!blnTable)
            {
                Interaction.MsgBox(StringDecoder.Decode(751647727 ^ 751645925), MsgBoxStyle.OkOnly, StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262130772));
                MainWindow.Lb.Text = "";
                MainWindow.Lb.Refresh();
                MainWindow.MainTabControl.SelectedIndex = 2;
                MainWindow.Refresh();
                return;
            }

            // From here blnTable records whether every lookup pass succeeded. It is true at this
            // point, since the false case has already returned.
            blnTable = true;

            // The nine lookup passes run only when SessionState.IsApproved is true. Otherwise the
            // import starts directly after the column check.
            if (SessionState.IsApproved)
            {
                // A fresh connection is created because the previous one was disposed in the
                // earlier finally block.
                SQLConn00 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    SQLConn00.Open();
                    // Each pass follows the same pattern: build a query from decoded fragments
                    // around SessionState.ClientVersion, run it, and check every row. Later passes
                    // reuse SQLCmd2 with new CommandText and close the previous reader first,
                    // since an OLE DB connection serves only one open reader at a time.
                    strSql = StringDecoder.Decode(1164412270 ^ 1164351322);
                    strSql = strSql + StringDecoder.Decode(308656770 ^ 308655582) + SessionState.ClientVersion + StringDecoder.Decode(751647727 ^ 751677645);
                    SQLCmd2 = new OleDbCommand(Convert.ToString(strSql), SQLConn00);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    // Lb shows which pass is running.
                    MainWindow.Lb.Text = StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222204454);
                    MainWindow.Lb.Refresh();
                    // Every row is checked even after a failure. A failure only clears blnTable,
                    // so one run reports all unresolved rows of all nine passes together.
                    while (SQLReader2.Read())
                    {
                        // Application.DoEvents lets the form repaint and handle input between
                        // lookups.
                        Application.DoEvents();
                        // TryLoadBill2 receives a decoded form string, two columns of the current
                        // row and, in this first pass, IntSettings2.MaxRetryCount. A false result
                        // counts as an unresolved row.
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(1604961519 ^ 1604946063), Convert.ToString(SQLReader2[StringDecoder.Decode(420268606 << 5 ^ 563678314)]), Convert.ToString(SQLReader2[StringDecoder.Decode(1513663460 ^ 1513619618)]), IntSettings2.MaxRetryCount);
                        if (!fieldOk)
                        {
                            // The message names the row by a third column of the same row, wrapped
                            // in decoded text. It is appended, so earlier messages remain.
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695264544) + Convert.ToString(SQLReader2[StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718701892)]) + StringDecoder.Decode(1612404971 ^ 1612437633);
                            MainWindow.Txterr.Refresh();
                            // Selecting tab 2, focusing Txterr and placing the caret at TextLength
                            // before ScrollToCaret keeps the newest message in view.
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Second pass: same pattern with another query and form string, passing the
                    // literal 1 as the last argument of TryLoadBill2.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(1651179206 ^ 1651240104);
                    strSql = strSql + StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144083945) + SessionState.ClientVersion + StringDecoder.Decode(951930285 ^ 951945555);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(425400566 ^ 425450970);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-459297281 ^ -459333979), Convert.ToString(SQLReader2[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735762758)]), Convert.ToString(SQLReader2[StringDecoder.Decode(1050486580 ^ 1050512498)]), 1);
                        if (!fieldOk)
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(2141654226 << 4 ^ -93273920) + Convert.ToString(SQLReader2[StringDecoder.Decode(-853083340 ^ -853132952)]) + StringDecoder.Decode(425400566 ^ 425450934);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Third pass, also passing the literal 1.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632132801);
                    strSql = strSql + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222174498) + SessionState.ClientVersion + StringDecoder.Decode(-1576200930 >> 6 ^ -24592522);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(1164412270 ^ 1164415512);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-140707255 ^ -140710449), Convert.ToString(SQLReader2[StringDecoder.Decode(1164646136 << 4 ^ 1454440830)]), Convert.ToString(SQLReader2[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727787765)]), 1);
                        if (!fieldOk)
                        {
                            // In this pass no decoded prefix precedes the column value in the
                            // message, only a decoded suffix follows it.
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + Convert.ToString(SQLReader2[StringDecoder.Decode(1295153676 ^ 1295127794)]) + StringDecoder.Decode(~-2086189176 ^ 2086193807);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Fourth pass, passing IntSettings2.TimeoutSeconds as the last argument.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(425400566 ^ 425331292);
                    strSql = strSql + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885078) + SessionState.ClientVersion + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222232730);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591012538);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(951930285 ^ 951961189), Convert.ToString(SQLReader2[StringDecoder.Decode(-1401177042 ^ -1401246254)]), Convert.ToString(SQLReader2[StringDecoder.Decode(300211582 >> 5 ^ 9407917)]), IntSettings2.TimeoutSeconds);
                        if (!fieldOk)
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-810081490 ^ -810078514) + Convert.ToString(SQLReader2[StringDecoder.Decode(1269474787 ^ 1269543967)]) + StringDecoder.Decode(1340944928 ^ 1340875058);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Fifth pass, again with IntSettings2.TimeoutSeconds.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275129377);
                    strSql = strSql + StringDecoder.Decode(1740485071 ^ 1740488339) + SessionState.ClientVersion + StringDecoder.Decode(751647727 ^ 751669177);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(~-1508531829 ^ 1508519850);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120637143), Convert.ToString(SQLReader2[StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487504450)]), Convert.ToString(SQLReader2[StringDecoder.Decode(-1804364295 ^ -1804386625)]), IntSettings2.TimeoutSeconds);
                        if (!fieldOk)
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1879443545 ^ 1879442873) + Convert.ToString(SQLReader2[StringDecoder.Decode(unchecked(-(-222785620)) ^ 222814024)]) + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551394447);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Sixth pass, which uses ErpGateway.QueryFirstValue instead of TryLoadBill2.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(-758617702 ^ -758594116);
                    strSql = strSql + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027260) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(224897777)) ^ -224909715);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222192120);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        // QueryFirstValue receives a column value, a decoded string and another
                        // column value. An empty-string result marks the row as unresolved.
                        fieldValue = ErpGateway.QueryFirstValue(Convert.ToString(SQLReader2[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626367325)]), StringDecoder.Decode(1508635977 ^ 1508607701), Convert.ToString(SQLReader2[StringDecoder.Decode(-908130927 ^ -908087593)]));
                        if (fieldValue == "")
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264229577) + Convert.ToString(SQLReader2[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922520050)]) + StringDecoder.Decode(760075001 >> 2 ^ 189990680);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Seventh pass, with the same QueryFirstValue check and the same decoded
                    // message prefix as the sixth.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591937509);
                    strSql = strSql + StringDecoder.Decode(-1529850518 >> 1 ^ -764926487) + SessionState.ClientVersion + StringDecoder.Decode(672908641 ^ 672887185);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(-12474357 ^ -12509933);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldValue = ErpGateway.QueryFirstValue(Convert.ToString(SQLReader2[StringDecoder.Decode(-810081490 ^ -810054650)]), StringDecoder.Decode(-1014904730 ^ -1014923956), Convert.ToString(SQLReader2[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548812739)]));
                        if (fieldValue == "")
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264229577) + Convert.ToString(SQLReader2[StringDecoder.Decode(1340944928 ^ 1340972296)]) + StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626344153);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Eighth pass, passing IntSettings2.ExtraCheckMode to TryLoadBill2.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(-908130927 ^ -908089197);
                    strSql = strSql + StringDecoder.Decode(unchecked(-(718374578)) ^ -718375406) + SessionState.ClientVersion + StringDecoder.Decode(565976776 ^ 565996250);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(-1066751833 ^ -1066749809);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-(224897777)) ^ -224899785), Convert.ToString(SQLReader2[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007019624)]), Convert.ToString(SQLReader2[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262107958)]), IntSettings2.ExtraCheckMode);
                        if (!fieldOk)
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(378943817 ^ 378942633) + Convert.ToString(SQLReader2[StringDecoder.Decode(751647727 ^ 751634105)]) + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591022892);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    // Ninth pass, passing IntSettings2.PollIntervalMs to TryLoadBill2.
                    SQLReader2.Close();
                    strSql = StringDecoder.Decode(1740485071 ^ 1740446963);
                    strSql = strSql + StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952926809) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883804793);
                    SQLCmd2.CommandText = Convert.ToString(strSql);
                    SQLReader2 = SQLCmd2.ExecuteReader();
                    MainWindow.Lb.Text = StringDecoder.Decode(~-836359424 ^ 836345945);
                    MainWindow.Lb.Refresh();
                    while (SQLReader2.Read())
                    {
                        Application.DoEvents();
                        fieldOk = ErpGateway.TryLoadBill2(StringDecoder.Decode(-9192908 >> 6 ^ -141112), Convert.ToString(SQLReader2[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623814644)]), Convert.ToString(SQLReader2[StringDecoder.Decode(-9192908 >> 6 ^ -170578)]), IntSettings2.PollIntervalMs);
                        if (!fieldOk)
                        {
                            MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(1340944928 ^ 1340948416) + Convert.ToString(SQLReader2[StringDecoder.Decode(1513663460 ^ 1513652972)]) + StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136598441);
                            MainWindow.Txterr.Refresh();
                            MainWindow.MainTabControl.SelectedIndex = 2;
                            MainWindow.Txterr.Focus();
                            MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            MainWindow.Txterr.ScrollToCaret();
                            blnTable = false;
                            Application.DoEvents();
                        }
                    }

                    SQLReader2.Close();
                    // Only after all nine passes does a failure stop the run: a closing line goes
                    // to Txterr, a message box is shown and tab 2 is selected. This return skips
                    // SQLCmd2.Dispose, while the finally block still disposes the connection.
                    if (!blnTable)
                    {
                        MainWindow.Lb.Text = "";
                        MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(437428798 ^ 437431790);
                        MainWindow.Txterr.Refresh();
                        Interaction.MsgBox(StringDecoder.Decode(-74199989 ^ -74202187), MsgBoxStyle.OkOnly, StringDecoder.Decode(~971459849 ^ -971459886));
                        MainWindow.MainTabControl.SelectedIndex = 2;
                        return;
                    }

                    SQLCmd2.Dispose();
                }
                finally
                {
                    if (SQLConn00 != null)
                        ((IDisposable)SQLConn00).Dispose();
                }
            }

            // TxtAbort is reset to a decoded text at the start of the import. SaveBill appends
            // each rejected bill number after it.
            MainWindow.TxtAbort.Text = StringDecoder.Decode(1560397665 ^ 1560393221);
            // Tab 1 is also the tab SaveBill selects to show txtlog.
            MainWindow.MainTabControl.SelectedIndex = 1;
            // Third connection, used for the import query. It stays open for the whole save loop
            // while SaveBill opens a separate connection for each bill.
            OleDbConnection SQLConn001 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                SQLConn001.Open();
                // The import query is made of decoded fragments around SessionState.ClientVersion
                // plus three further decoded clauses.
                strSql = StringDecoder.Decode(-12474357 ^ -12534739) + SessionState.ClientVersion + StringDecoder.Decode(~-2086189176 ^ 2086186393);
                strSql += StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895294860);
                strSql += StringDecoder.Decode(1340944928 ^ 1340950362);
                strSql += StringDecoder.Decode(-1014904730 ^ -1014930000);
                OleDbCommand SQLCmd00 = new OleDbCommand(strSql, SQLConn001);
                OleDbDataReader SQLReader00 = SQLCmd00.ExecuteReader();
                TableData = new DataTable();
                // The query runs twice. The first result is loaded into a DataTable only to count
                // its rows into TNum; the second execution lets SQLReader00 stream rows one at a
                // time while bills are saved.
                TableData.Load(SQLReader00);
                TNum = TableData.Rows.Count;
                TableData.Dispose();
                SQLReader00 = SQLCmd00.ExecuteReader();
                // With zero rows, the progress bar and label are left unchanged, the loop body
                // never runs, and only the elapsed time is reported.
                if (TNum > 0)
                {
                    MainWindow.ProgressIndicator.Maximum = TNum;
                    MainWindow.ProgressIndicator.Visible = true;
                    MainWindow.Lb.Visible = true;
                }
                // SessionState.IsDirty is cleared before the first bill is saved.
                SessionState.IsDirty = false;
                // ProcessCounter starts at 1 and is written to ProgressIndicator.Value before it
                // is incremented. The bar therefore steps 1, 2, … up to TNum, matching the Maximum
                // set above.
                ProcessCounter = 1;
                while (SQLReader00.Read())
                {
                    // The label shows the counter and the total between decoded texts; for the
                    // third of 120 bills it shows 3 and 120.
                    MainWindow.Lb.Text = StringDecoder.Decode(-1375058067 ^ -1375058223) + Convert.ToString(ProcessCounter) + StringDecoder.Decode(463176879 ^ 463204683) + Convert.ToString(TNum) + StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33224617);
                    MainWindow.Lb.Refresh();
                    MainWindow.ProgressIndicator.Value = ProcessCounter;
                    MainWindow.ProgressIndicator.Refresh();
                    // Each row passes five columns to SaveBill in the order sourceType,
                    // targetType, billNo, orgNumber, linkKey. A false result appends a message
                    // naming one more column of the row, and the loop moves on, so one rejected
                    // bill does not stop the rest. An exception from SaveBill is not caught and
                    // ends the run.
                    if (!SaveBill(Convert.ToString(SQLReader00[StringDecoder.Decode(-1223389719 ^ -1223416145)]), Convert.ToString(SQLReader00[StringDecoder.Decode(~-1186437358 ^ 1186461301)]), Convert.ToString(SQLReader00[StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535328356)]), Convert.ToString(SQLReader00[StringDecoder.Decode(420268606 << 5 ^ 563678314)]), Convert.ToString(SQLReader00[StringDecoder.Decode(2131130859 << 2 ^ -65435310)])))
                    {
                        Application.DoEvents();
                        MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683914) + Convert.ToString(SQLReader00[StringDecoder.Decode(-570659787 ^ -570686827)]) + StringDecoder.Decode(1897733698 << 4 ^ 298890204);
                        MainWindow.Txterr.Refresh();
                    }

                    MainWindow.Refresh();
                    ProcessCounter++;
                }

                // DateAndTime.DateDiff counts whole intervals of a decoded unit between TimeStart
                // and now. That count divided by 60.0 is formatted with a decoded format string
                // into StatusLabel.
                TimeDifInMinutes = DateAndTime.DateDiff(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487480176), TimeStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                MainWindow.StatusLabel.Text = StringDecoder.Decode(564799343 ^ 564799831) + Strings.Format(TimeDifInMinutes / 60.0, StringDecoder.Decode(~-1186437358 ^ 1186436783)) + StringDecoder.Decode(-1482642865 ^ -1482644459);
                // Hides the progress bar once every row has been processed.
                MainWindow.ProgressIndicator.Visible = false;
                MainWindow.Lb.Text = StringDecoder.Decode(990159936 >> 6 ^ 15492277);
                SQLReader00.Close();
            }
            finally
            {
                if (SQLConn001 != null)
                    ((IDisposable)SQLConn001).Dispose();
            }

            // The elapsed time is computed again after the import connection is disposed and
            // overwrites StatusLabel, using its own decoded unit and format strings. This line is
            // reached only when the import stage finished without an exception.
            TimeDifInMinutes = DateAndTime.DateDiff(StringDecoder.Decode(1456900792 ^ 1456899210), TimeStart, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            MainWindow.StatusLabel.Text = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007008010) + Strings.Format(TimeDifInMinutes / 60.0, StringDecoder.Decode(1251109136 >> 6 ^ 19548134)) + StringDecoder.Decode(1604961519 ^ 1604962997);
            MainWindow.Lb.Refresh();
        }

        /// <summary>
        /// Builds and sends one bill. It reads the detail rows matched by targetType, sourceType,
        /// billNo and orgNumber, turns them into a JSON model, and runs Save, Submit and Audit on a
        /// decoded form id. It returns true only when all three calls succeed, and false when login
        /// fails or any call fails. Parsing, conversion and client exceptions are not caught here
        /// and propagate to RunSync.
        /// </summary>
        private bool SaveBill(string sourceType, string targetType, string billNo, string orgNumber, string linkKey)
        {
            TextBox txtlog = MainWindow.txtlog;
            // Logs the current time and the bill number before any other work, so the log shows
            // which bill was being attempted if a later step throws.
            txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(unchecked(-(247494372)) ^ -247492436) + billNo + StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922514764);
            OleDbConnection SQLConn0 = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                SQLConn0.Open();
                // The detail query splices the four parameters into the SQL text between decoded
                // fragments, in the order targetType, sourceType, billNo, orgNumber, then adds one
                // more decoded clause.
                string strSql = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551367117);
                strSql = strSql + StringDecoder.Decode(-1529850518 >> 1 ^ -764923029) + SessionState.ClientVersion + StringDecoder.Decode(1241922757 ^ 1241916725);
                strSql = strSql + StringDecoder.Decode(~-2086189176 ^ 2086153473) + targetType + StringDecoder.Decode(-74199989 ^ -74262297) + sourceType + StringDecoder.Decode(378943817 ^ 378949393) + billNo + StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668901156) + orgNumber + StringDecoder.Decode(-936252426 ^ -936271486);
                strSql += StringDecoder.Decode(1824279551 ^ 1824300967);
                OleDbCommand SQLCmd = new OleDbCommand(strSql, SQLConn0);
                // The detail reader stays open while the JSON model is built, and its rows are
                // read one by one below.
                OleDbDataReader SQLReader = SQLCmd.ExecuteReader();
                // Each call creates its own API client and validates login with SessionState's
                // database, template, language and port settings, so no login is shared between
                // bills.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login response is parsed as JSON and one integer field is read from it. Only
                // the value 1 lets the save proceed.
                int loginType = JObject.Parse(loginResult)[StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683392)].Value<int>();
                if (loginType == 1)
                {
                    // formId names the target form for Save, Submit and Audit alike.
                    string formId = StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734117686);
                    // updateFields stays empty. returnFields carries one object holding a single
                    // decoded key/value pair.
                    JArray updateFields = new JArray();
                    JArray returnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807660), StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668917492));
                    returnFields.Add(returnField);
                    // Nine option values are sent at the top level of the request. option2,
                    // option8 and option9 are empty strings; the others are decoded constants.
                    string option1 = StringDecoder.Decode(-459297281 ^ -459296867);
                    string option2 = "";
                    string option3 = StringDecoder.Decode(-1482642865 ^ -1482643423);
                    string option4 = StringDecoder.Decode(~-836359424 ^ 836359837);
                    string option5 = StringDecoder.Decode(425400566 ^ 425400980);
                    string option6 = StringDecoder.Decode(420268606 << 5 ^ 563692962);
                    string option7 = StringDecoder.Decode(-1833269755 ^ -1833270169);
                    string option8 = "";
                    string option9 = "";
                    // data is the request envelope: the two arrays, the nine options and, once
                    // built, the model under its own decoded key.
                    JObject data = new JObject();
                    data.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511309392), updateFields);
                    data.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259706070), returnFields);
                    data.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930694), option1);
                    data.Add(StringDecoder.Decode(378943817 ^ 378944427), option2);
                    data.Add(StringDecoder.Decode(1241922757 ^ 1241923129), option3);
                    data.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734201910), option4);
                    data.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643146824), option5);
                    data.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718374364), option6);
                    data.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638924965), option7);
                    data.Add(StringDecoder.Decode(-1482642865 ^ -1482642973), option8);
                    data.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224897343), option9);
                    JObject model = new JObject();
                    // The model id is 0 for every bill sent here.
                    int billId = 0;
                    model.Add(StringDecoder.Decode(-122797193 ^ -122795933), billId);
                    // The bill number enters the model only when SessionState.Priority is 0. With
                    // any other value, no field is filled from billNo here.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(-1461891257 ^ -1461897109), billNo);
                    }
                    string formType = targetType;
                    // The model's form-type field is set straight from targetType. The next two
                    // keys take fixed decoded values.
                    model.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100543907), formType);
                    model.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36313906), StringDecoder.Decode(565976776 ^ 565981802));
                    model.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535261232), StringDecoder.Decode(-74199989 ^ -74201435));
                    // sourceRef wraps sourceType in an object with one decoded key. The same
                    // object is also attached to each entry further down.
                    JObject sourceRef = new JObject();
                    string text = sourceType;
                    sourceRef.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457543), text);
                    model.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845414442), sourceRef);
                    model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718620184), StringDecoder.Decode(unchecked(-(718374578)) ^ -718374112));
                    // orgRef wraps orgNumber and is attached under four decoded model keys, so all
                    // four carry the same organization number.
                    JObject orgRef = new JObject();
                    text = orgNumber;
                    orgRef.Add(StringDecoder.Decode(-9192908 >> 6 ^ -144668), text);
                    model.Add(StringDecoder.Decode(~-1186437358 ^ 1186369019), orgRef);
                    model.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511238428), orgRef);
                    model.Add(StringDecoder.Decode(-1066751833 ^ -1066684633), orgRef);
                    model.Add(StringDecoder.Decode(539804118 ^ 539874460), orgRef);
                    model.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120653289), StringDecoder.Decode(1879443545 ^ 1879450875));
                    // header collects the fields filled from the first detail row. entries
                    // collects one object per detail row.
                    JObject header = new JObject();
                    JArray entries = new JArray();
                    // rowNo is a short counter used only to recognise the first row.
                    short rowNo = 0;
                    while (SQLReader.Read())
                    {
                        rowNo++;
                        JObject entry = new JObject();
                        // Model-level fields come from the first row only. JObject.Add throws on a
                        // duplicate property name, so repeating these Adds on later rows would
                        // fail. Values of these columns on later rows are ignored.
                        if (rowNo == 1)
                        {
                            JObject headRef1 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(-936252426 ^ -936296272)]);
                            headRef1.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764924231), text);
                            // Each headRefN is a one-key object holding one column of the first
                            // row. headRef2 is attached under two model keys and two header keys.
                            model.Add(StringDecoder.Decode(586015962 ^ 585984982), headRef1);
                            JObject headRef2 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(-74199989 ^ -74225907)]);
                            headRef2.Add(StringDecoder.Decode(-1223389719 ^ -1223390747), text);
                            model.Add(StringDecoder.Decode(1604961519 ^ 1604930469), headRef2);
                            model.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218746664), StringDecoder.Decode(-976626665 ^ -976633027));
                            model.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136598681), headRef2);
                            JObject headRef3 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(1340944928 ^ 1340955954)]);
                            headRef3.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), text);
                            model.Add(StringDecoder.Decode(~-1186437358 ^ 1186459473), headRef3);
                            // This model field takes the raw column text directly rather than a
                            // reference object.
                            model.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551412501), Convert.ToString(SQLReader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264210823)]));
                            JObject headRef4 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(1295153676 ^ 1295215600)]);
                            headRef4.Add(StringDecoder.Decode(1050486580 ^ 1050485560), text);
                            model.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275127815), headRef4);
                            JObject headRef5 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(760075001 >> 2 ^ 189995534)]);
                            headRef5.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631603812), text);
                            model.Add(StringDecoder.Decode(-845747266 ^ -845767590), headRef5);
                            JObject headRef6 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(-853083340 ^ -853126104)]);
                            headRef6.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734202640), text);
                            model.Add(StringDecoder.Decode(-140707255 ^ -140641011), headRef6);
                            JObject headRef7 = new JObject();
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(unchecked(-(-222785620)) ^ 222814076)]);
                            headRef7.Add(StringDecoder.Decode(245029868 ^ 245030880), text);
                            model.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643132768), headRef7);
                            JObject headRef8 = new JObject();
                            // linkId comes from ErpGateway.QueryFirstInt applied to linkKey, the
                            // fifth column RunSync passed in. It is attached under two model keys.
                            int linkId = ErpGateway.QueryFirstInt(linkKey);
                            headRef8.Add(StringDecoder.Decode(-1076029917 ^ -1076032313), linkId);
                            model.Add(StringDecoder.Decode(1560397665 ^ 1560403351), headRef8);
                            model.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551367449), headRef8);
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136634691)]);
                            JObject headRef9 = new JObject();
                            headRef9.Add(StringDecoder.Decode(-1223389719 ^ -1223390747), text);
                            header.Add(StringDecoder.Decode(-1014904730 ^ -1014955378), headRef2);
                            header.Add(StringDecoder.Decode(300211582 >> 5 ^ 9319315), headRef2);
                            header.Add(StringDecoder.Decode(-1076029917 ^ -1076002759), headRef9);
                            // The header also receives fixed values: true, a decoded constant and,
                            // through headFlag, another true.
                            header.Add(StringDecoder.Decode(-891464673 ^ -891436299), true);
                            header.Add(StringDecoder.Decode(586015962 ^ 585953620), StringDecoder.Decode(-549623992 << 4 ^ -204053002));
                            // FindBillNumber(sourceType) supplies the value for one header
                            // reference.
                            text = ErpGateway.FindBillNumber(sourceType);
                            JObject headRef10 = new JObject();
                            headRef10.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), text);
                            header.Add(StringDecoder.Decode(308656770 ^ 308637736), headRef10);
                            text = Convert.ToString(SQLReader[StringDecoder.Decode(760075001 >> 2 ^ 190035484)]);
                            JObject headRef11 = new JObject();
                            headRef11.Add(StringDecoder.Decode(1508635977 ^ 1508634949), text);
                            header.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632157673), headRef11);
                            JObject headRef12 = new JObject();
                            headRef12.Add(StringDecoder.Decode(539804118 ^ 539774810), StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100586515));
                            header.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845375562), headRef12);
                            double headAmount = Convert.ToDouble(SQLReader[StringDecoder.Decode(-217439239 ^ -217412405)]);
                            header.Add(StringDecoder.Decode(1740485071 ^ 1740455689), headAmount);
                            bool headFlag = true;
                            header.Add(StringDecoder.Decode(-1967494588 ^ -1967456946), headFlag);
                            // The finished header object becomes a single property of the model.
                            model.Add(StringDecoder.Decode(-1482642865 ^ -1482558965), header);
                            // Extra model fields come from the query's own column names. A name
                            // whose first two characters equal one decoded prefix is added as a
                            // plain string under the rest of the name; a name matching the other
                            // prefix becomes a one-key reference object. For a four-character name
                            // with a matching prefix, the last two characters become the key.
                            // Names must be at least two characters long, or Substring(0, 2)
                            // throws, and a stripped name must not repeat an existing model key.
                            for (int i = 0; i < SQLReader.FieldCount; i++)
                            {
                                string fieldName = SQLReader.GetName(i);
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(1295153676 ^ 1295123030))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(SQLReader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(-853083340 ^ -853114026))
                                {
                                    JObject fieldRef = new JObject();
                                    string refKey = StringDecoder.Decode(-908130927 ^ -908131939);
                                    string refValue = Convert.ToString(SQLReader[fieldName]);
                                    fieldRef[refKey] = refValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                }
                            }
                        }
                        // Every row, the first included, becomes one entry, starting with a
                        // decoded entry-type constant.
                        string entryType = StringDecoder.Decode(unchecked(-(643147530)) ^ -643132470);
                        entry.Add(StringDecoder.Decode(1557292096 ^ 1557324468), entryType);
                        // materialRef wraps one column of the row.
                        text = Convert.ToString(SQLReader[StringDecoder.Decode(-936252426 ^ -936262914)]);
                        JObject materialRef = new JObject();
                        materialRef.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718373566), text);
                        entry.Add(StringDecoder.Decode(-958320926 ^ -958310764), materialRef);
                        // TryLoadBill2 is called for each row with two of its columns and
                        // IntSettings2.PollIntervalMs. Its result is not checked, so a false
                        // return does not stop the entry from being built.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(308656770 ^ 308653218), Convert.ToString(SQLReader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138875266)]), Convert.ToString(SQLReader[StringDecoder.Decode(-74199989 ^ -74225907)]), IntSettings2.PollIntervalMs);
                        // Three references come from StringSettings rather than from the row, so
                        // every entry of every bill carries the same three values. channelRef is
                        // attached under three keys in total, schemaRef under two.
                        text = StringSettings.ChannelName;
                        JObject channelRef = new JObject();
                        channelRef.Add(StringDecoder.Decode(308656770 ^ 308657806), text);
                        entry.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638955443), channelRef);
                        entry.Add(StringDecoder.Decode(-570659787 ^ -570624775), channelRef);
                        text = StringSettings.EndpointUrl;
                        JObject endpointRef = new JObject();
                        endpointRef.Add(StringDecoder.Decode(-1025690180 ^ -1025691216), text);
                        entry.Add(StringDecoder.Decode(-553220053 ^ -553242263), endpointRef);
                        text = StringSettings.SchemaName;
                        JObject schemaRef = new JObject();
                        schemaRef.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877225), text);
                        entry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -223064), schemaRef);
                        entry.Add(StringDecoder.Decode(271989741 << 2 ^ 1088010732), schemaRef);
                        // One quantity column is written under eight keys, and one price column
                        // under five (as unitPrice), so each value feeds several fields of the
                        // entry.
                        double quantity = Convert.ToDouble(SQLReader[StringDecoder.Decode(-217439239 ^ -217428669)]);
                        double price = Convert.ToDouble(SQLReader[StringDecoder.Decode(-516919413 ^ -516888893)]);
                        entry.Add(StringDecoder.Decode(1897733698 << 4 ^ 298906088), quantity);
                        entry.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845471520), quantity);
                        entry.Add(StringDecoder.Decode(1513663460 ^ 1513733658), quantity);
                        entry.Add(StringDecoder.Decode(1321775076 ^ 1321843198), quantity);
                        entry.Add(StringDecoder.Decode(446273902 ^ 446254266), quantity);
                        entry.Add(StringDecoder.Decode(1050486580 ^ 1050423564), quantity);
                        entry.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626335775), quantity);
                        entry.Add(StringDecoder.Decode(446273902 ^ 446205750), quantity);
                        text = Convert.ToString(SQLReader[StringDecoder.Decode(1164412270 ^ 1164425272)]);
                        // unitRef wraps the row's unit column in a one-key object.
                        JObject unitRef = new JObject();
                        unitRef.Add(StringDecoder.Decode(1612404971 ^ 1612405991), text);
                        entry.Add(StringDecoder.Decode(1889502137 ^ 1889532593), unitRef);
                        // These two amounts are copied as doubles straight from their columns.
                        entry.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631635410), Convert.ToDouble(SQLReader[StringDecoder.Decode(-459297281 ^ -459333077)]));
                        entry.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247527684), Convert.ToDouble(SQLReader[StringDecoder.Decode(564799343 ^ 564832443)]));
                        // typeRef holds a decoded constant, the same for every entry.
                        text = StringDecoder.Decode(-976626665 ^ -976624855);
                        JObject typeRef = new JObject();
                        typeRef.Add(StringDecoder.Decode(-459297281 ^ -459298317), text);
                        entry.Add(StringDecoder.Decode(-516919413 ^ -516906229), typeRef);
                        // The note column is written as plain text; DBNull becomes an empty string
                        // through Convert.ToString.
                        string note = Convert.ToString(SQLReader[StringDecoder.Decode(-845747266 ^ -845743994)]);
                        entry.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454491730), note);
                        // giftAmount decides a boolean. Exactly 0.0 adds true under a decoded key;
                        // any other value, even 0.001, adds false under a decoded key.
                        double giftAmount = Convert.ToDouble(SQLReader[StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035397332)]);
                        entry.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845412968), giftAmount);
                        if (giftAmount == 0.0)
                        {
                            entry.Add(StringDecoder.Decode(-810081490 ^ -810029462), true);
                        }
                        else
                        {
                            entry.Add(StringDecoder.Decode(446273902 ^ 446256170), false);
                        }
                        // Optional column. Convert.ToString returns an empty string for DBNull, so
                        // a null or empty value skips both keys, while a non-empty one is added
                        // together with a second column's value.
                        text = Convert.ToString(SQLReader[StringDecoder.Decode(1513663460 ^ 1513669910)]);
                        if (text != "")
                        {
                            entry.Add(StringDecoder.Decode(~971459849 ^ -971453916), text);
                            entry.Add(StringDecoder.Decode(-570659787 ^ -570682149), Convert.ToString(SQLReader[StringDecoder.Decode(565976776 ^ 565983160)]));
                        }
                        // Same rule for lotRef: the object is added only when its column is
                        // non-empty.
                        text = Convert.ToString(SQLReader[StringDecoder.Decode(-1967494588 ^ -1967520622)]);
                        if (text != "")
                        {
                            JObject lotRef = new JObject();
                            lotRef.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643146502), text);
                            entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632112715), lotRef);
                        }
                        // The row's price is written under five keys, and channelRef is attached a
                        // third time in between.
                        double unitPrice = price;
                        entry.Add(StringDecoder.Decode(446273902 ^ 446205716), unitPrice);
                        entry.Add(StringDecoder.Decode(-516919413 ^ -516906115), unitPrice);
                        entry.Add(StringDecoder.Decode(1050486580 ^ 1050536484), unitPrice);
                        entry.Add(StringDecoder.Decode(1264330365 ^ 1264398565), channelRef);
                        entry.Add(StringDecoder.Decode(1560397665 ^ 1560334805), unitPrice);
                        entry.Add(StringDecoder.Decode(1740485071 ^ 1740416773), unitPrice);
                        // A fixed false and a decoded owner-type constant follow for every entry.
                        entry.Add(StringDecoder.Decode(-1578886959 ^ -1578824141), false);
                        string ownerType = StringDecoder.Decode(-1066751833 ^ -1066748019);
                        entry.Add(StringDecoder.Decode(-12474357 ^ -12491605), ownerType);
                        // sourceRef from the model is attached to each entry as well.
                        entry.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218716466), sourceRef);
                        // taxRate is written under two keys.
                        double taxRate = Convert.ToDouble(SQLReader[StringDecoder.Decode(672908641 ^ 672885339)]);
                        entry.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100571027), taxRate);
                        entry.Add(StringDecoder.Decode(308656770 ^ 308587906), taxRate);
                        // rowType is converted with Convert.ToInt16, which throws for values
                        // outside -32768..32767 or for non-numeric text.
                        short rowType = Convert.ToInt16(SQLReader[StringDecoder.Decode(-1482642865 ^ -1482652917)]);
                        entry.Add(StringDecoder.Decode(565976776 ^ 566023058), rowType);
                        entry.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259668276), Convert.ToDouble(SQLReader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136550067)]));
                        // Three amounts are products of two columns rounded to 2 decimals with
                        // Math.Round's default round-half-to-even; for example, 2 × 1.2345 = 2.469
                        // becomes 2.47. The plain doubles between them are copied unchanged.
                        entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232505396), Math.Round(Convert.ToDouble(SQLReader[StringDecoder.Decode(-1375058067 ^ -1374990655)]) * Convert.ToDouble(SQLReader[StringDecoder.Decode(1277692173 << 3 ^ 1631643482)]), 2));
                        entry.Add(StringDecoder.Decode(1651179206 ^ 1651242762), Convert.ToDouble(SQLReader[StringDecoder.Decode(539804118 ^ 539782846)]));
                        entry.Add(StringDecoder.Decode(446273902 ^ 446221900), Math.Round(Convert.ToDouble(SQLReader[StringDecoder.Decode(437428798 ^ 437390678)]) * Convert.ToDouble(SQLReader[StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275155029)]), 2));
                        entry.Add(StringDecoder.Decode(378943817 ^ 379007813), Convert.ToDouble(SQLReader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727788783)]));
                        entry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511245832), Math.Round(Convert.ToDouble(SQLReader[StringDecoder.Decode(-1833269755 ^ -1833293479)]) * Convert.ToDouble(SQLReader[StringDecoder.Decode(-1375058067 ^ -1375016865)]), 2));
                        entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232504154), Convert.ToDouble(SQLReader[StringDecoder.Decode(-936252426 ^ -936295254)]));
                        entry.Add(StringDecoder.Decode(1740485071 ^ 1740433759), Convert.ToDouble(SQLReader[StringDecoder.Decode(245029868 ^ 245092928)]));
                        entry.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100598273), Convert.ToDouble(SQLReader[StringDecoder.Decode(463176879 ^ 463154163)]));
                        entry.Add(StringDecoder.Decode(-1384095688 ^ -1384040218), Convert.ToDouble(SQLReader[StringDecoder.Decode(-1076029917 ^ -1076093041)]));
                        // Same prefix handling as for the model fields, applied to every row and
                        // adding to the entry. The two prefixes tested here are decoded separately
                        // from those used for the model, and the same minimum-length and
                        // no-duplicate-key rules apply.
                        for (int i = 0; i < SQLReader.FieldCount; i++)
                        {
                            string fieldName = SQLReader.GetName(i);
                            if (fieldName.Substring(0, 2) == StringDecoder.Decode(-1401177042 ^ -1401175852))
                            {
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(SQLReader[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == StringDecoder.Decode(1340944928 ^ 1340952354))
                            {
                                JObject fieldRef = new JObject();
                                string refKey = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100556465);
                                string refValue = Convert.ToString(SQLReader[fieldName]);
                                fieldRef[refKey] = refValue;
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                            }
                        }
                        entries.Add(entry);
                    }
                    // After the last row, entries goes into the model and the model into data.
                    // With no detail rows, the first-row fields are never set and entries is
                    // empty, but the request is still sent.
                    model.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788166177), entries);
                    data.Add(StringDecoder.Decode(-516919413 ^ -516921309), model);
                    string json = data.ToString(Formatting.None);
                    // The request is serialised without indentation, and one decoded substring is
                    // replaced by another in the raw JSON text before sending.
                    json = json.Replace(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734192150), StringDecoder.Decode(~-2086189176 ^ 2086192455));
                    // Save returns a JSON string. Success is read as a boolean at a three-level
                    // path of decoded keys, and the same path is checked after Submit and Audit.
                    string result = client.Save(formId, json);
                    JObject saveresult = JObject.Parse(result);
                    bool vIsSuccess = saveresult[StringDecoder.Decode(1560397665 ^ 1560395919)][StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591552)][StringDecoder.Decode(1164412270 ^ 1164414320)].Value<bool>();
                    if (vIsSuccess)
                    {
                        // On success, the saved id and the first success entity's code are read.
                        // SuccessEntitys[0] requires at least one entity in the response.
                        int savedId = saveresult[StringDecoder.Decode(1879443545 ^ 1879445431)][StringDecoder.Decode(-908130927 ^ -908130357)].Value<int>();
                        // The token is turned back into text and parsed again as a JArray before
                        // indexing.
                        JArray SuccessEntitys = JArray.Parse(saveresult[StringDecoder.Decode(unchecked(-(247494372)) ^ -247492878)][StringDecoder.Decode(1251109136 >> 6 ^ 19551768)].ToString());
                        string UniqCode = SuccessEntitys[0][StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952957481)].ToString();
                        // Submit and Audit both take UniqCode wrapped in decoded JSON text.
                        // saveresult is overwritten by each call, so the check below sees the
                        // Audit result when Submit succeeded and the Submit result when it failed.
                        // A true result there therefore needs all three calls to succeed.
                        saveresult = JObject.Parse(client.Submit(formId, StringDecoder.Decode(760075001 >> 2 ^ 190020858) + UniqCode + StringDecoder.Decode(1889502137 ^ 1889504059)));
                        if (saveresult[StringDecoder.Decode(1560397665 ^ 1560395919)][StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591552)][StringDecoder.Decode(1164412270 ^ 1164414320)].Value<bool>())
                        {
                            saveresult = JObject.Parse(client.Audit(formId, StringDecoder.Decode(1508635977 ^ 1508637965) + UniqCode + StringDecoder.Decode(unchecked(-(-788213537)) ^ 788214013)));
                        }
                        if (saveresult[StringDecoder.Decode(1560397665 ^ 1560395919)][StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591552)][StringDecoder.Decode(1164412270 ^ 1164414320)].Value<bool>())
                        {
                            // Success is logged with savedId and UniqCode. When
                            // SessionState.IsPosted is set, the log is focused, scrolled to its
                            // end and tab 1 is selected.
                            MainWindow.txtlog.Text = string.Concat(MainWindow.txtlog.Text, StringDecoder.Decode(1651179206 ^ 1651176920), savedId, StringDecoder.Decode(565976776 ^ 565974520), UniqCode, StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786138));
                            if (SessionState.IsPosted)
                            {
                                MainWindow.txtlog.Focus();
                                MainWindow.txtlog.Select(MainWindow.txtlog.TextLength, 0);
                                MainWindow.txtlog.ScrollToCaret();
                                MainWindow.MainTabControl.SelectedIndex = 1;
                            }
                            return true;
                        }
                    }
                    // Failure path for Save, Submit or Audit. saveresult holds whichever response
                    // failed last, and only the first entry of its error array is shown; Errors[0]
                    // requires at least one error entry.
                    MainWindow.TxtAbort.Text = MainWindow.TxtAbort.Text + billNo + StringDecoder.Decode(-516919413 ^ -516919931);
                    JArray Errors = JArray.Parse(saveresult[StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275198089)][StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275198105)][StringDecoder.Decode(425400566 ^ 425399026)].ToString());
                    string message = Errors[0][StringDecoder.Decode(-1944616155 ^ -1944614607)].ToString();
                    MainWindow.Txterr.Text = MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511300860) + message + StringDecoder.Decode(-12474357 ^ -12473851);
                    // Tab 2 is selected so the appended Txterr message is visible after the save
                    // loop moves on.
                    MainWindow.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // A login result other than 1 returns false here without writing to TxtAbort or
                // Txterr, so RunSync's generic per-row message is the only trace.
                return false;
            }
            finally
            {
                // Disposes the per-bill connection whether the save succeeded, failed or threw.
                if (SQLConn0 != null)
                    ((IDisposable)SQLConn0).Dispose();
            }
        }

        /// <summary>
        /// Looks up one record of a decoded form by formKey, billId and fieldName. When exactly one
        /// row comes back, its four values are stored; zero rows or more than one both count as not
        /// found and reset all four to 0 or empty. A failed login returns false before anything is
        /// reset, so earlier values remain.
        /// </summary>
        public bool LoadBillRecord(string formKey, long billId, string fieldName)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // Same login rule as SaveBill: only the integer value 1 counts as a successful login.
            int loginType = JObject.Parse(loginResult)[StringDecoder.Decode(-122797193 ^ -122797727)].Value<int>();
            if (loginType != 1)
            {
                return false;
            }
            string formId = StringDecoder.Decode(-1066751833 ^ -1066763055);
            string fieldKeys = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120534815);
            // The filter splices formKey, billId (formatted by string concatenation) and fieldName
            // between decoded fragments.
            string filter = StringDecoder.Decode(1277692173 << 3 ^ 1631598010) + formKey + StringDecoder.Decode(1321775076 ^ 1321783806) + billId + StringDecoder.Decode(-1944616155 ^ -1944676025) + fieldName + StringDecoder.Decode(-217439239 ^ -217368229);
            // An empty order string and a zero top row count, start row and limit are sent as they
            // are. The query object is serialised without indentation for ExecuteBillQuery.
            string orderString = "";
            int topRowCount = 0;
            int startRow = 0;
            int limit = 0;
            JObject query = new JObject();
            query.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222760464), formId);
            query.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551376479), fieldKeys);
            query.Add(StringDecoder.Decode(760075001 >> 2 ^ 189991636), filter);
            query.Add(StringDecoder.Decode(1651179206 ^ 1651146816), orderString);
            query.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718403602), topRowCount);
            query.Add(StringDecoder.Decode(-122797193 ^ -122798643), startRow);
            query.Add(StringDecoder.Decode(-908130927 ^ -908100769), limit);
            List<List<object>> rows = client.ExecuteBillQuery(query.ToString(Formatting.None));
            // Exactly one row is required. Columns 0 and 1 go to SessionState.StartTicks and
            // EndTicks, column 2 to BillType and column 3 to NetFBillNo, each through Convert, so
            // a non-numeric value in columns 0, 1 or 3 throws.
            if (rows.Count == 1)
            {
                List<object> row = rows[0];
                SessionState.StartTicks = Convert.ToInt64(row[0]);
                SessionState.EndTicks = Convert.ToInt64(row[1]);
                BillType = Convert.ToString(row[2]);
                NetFBillNo = Convert.ToInt64(row[3]);
                return true;
            }
            // The not-found path clears the shared ticks too, so a caller reading SessionState
            // afterwards sees 0 rather than a previous bill's values.
            SessionState.StartTicks = 0L;
            SessionState.EndTicks = 0L;
            BillType = "";
            NetFBillNo = 0L;
            return false;
        }

        /// <summary>
        /// Same steps and outcomes as LoadBillRecord, but with its own decoded form id, field list,
        /// filter fragments and query keys. It writes the same four values, so whichever of the two
        /// methods ran last decides what SessionState and the fields hold.
        /// </summary>
        public bool FindBillRecord(string formKey, long billId, string fieldName)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // Only the integer value 1 in the decoded login field lets the query run; otherwise
            // the earlier values are kept and false is returned.
            int loginType = JObject.Parse(loginResult)[StringDecoder.Decode(-1384095688 ^ -1384095186)].Value<int>();
            if (loginType != 1)
            {
                return false;
            }
            string formId = StringDecoder.Decode(2141654226 << 4 ^ -93202132);
            string fieldKeys = StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474818483);
            // formKey, billId and fieldName are spliced between this method's own decoded
            // fragments.
            string filter = StringDecoder.Decode(-1944616155 ^ -1944584457) + formKey + StringDecoder.Decode(420268606 << 5 ^ 563633372) + billId + StringDecoder.Decode(2131130859 << 2 ^ -65471026) + fieldName + StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845470820);
            string orderString = "";
            int topRowCount = 0;
            int startRow = 0;
            int limit = 0;
            JObject query = new JObject();
            query.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718713006), formId);
            query.Add(StringDecoder.Decode(-1223389719 ^ -1223363651), fieldKeys);
            query.Add(StringDecoder.Decode(-982309192 ^ -982296366), filter);
            query.Add(StringDecoder.Decode(308656770 ^ 308659204), orderString);
            query.Add(StringDecoder.Decode(1411227564 ^ 1411244300), topRowCount);
            query.Add(StringDecoder.Decode(-1014904730 ^ -1014909220), startRow);
            query.Add(StringDecoder.Decode(300211582 >> 5 ^ 9394213), limit);
            // The rows come back as lists of objects, and only a result of exactly one row is
            // used.
            List<List<object>> rows = client.ExecuteBillQuery(query.ToString(Formatting.None));
            if (rows.Count == 1)
            {
                List<object> row = rows[0];
                SessionState.StartTicks = Convert.ToInt64(row[0]);
                SessionState.EndTicks = Convert.ToInt64(row[1]);
                BillType = Convert.ToString(row[2]);
                NetFBillNo = Convert.ToInt64(row[3]);
                return true;
            }
            // No row, several rows or an unmatched filter all end here with the four values reset
            // and false returned.
            SessionState.StartTicks = 0L;
            SessionState.EndTicks = 0L;
            BillType = "";
            NetFBillNo = 0L;
            return false;
        }
    }
}
