namespace K3CloudSync4
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OleDb;
    using System.Windows.Forms;
    using Microsoft.VisualBasic;
    using Newtonsoft.Json.Linq;
    using Kingdee.BOS.WebApi.Client;
    using App.Records;
    using App.IntSettings;
    using ApiModel;
    using K3Cloud.Integration;
    using Resources;
    
    
    /// <summary>
    /// One instance carries per-line results from the lookup helpers back into ImportBill through
    /// its fields. MainWindow must be assigned before RunImport is called, because nearly every
    /// step writes to its controls and would throw a NullReferenceException on a null window.
    /// </summary>
    internal sealed class BillSyncTask
    {
        /// <summary>
        /// The form whose controls receive all output. Lb is the status label, txtlog the running
        /// log, Txterr the error list and TxtAbort the list of bills the server rejected.
        /// MainTabControl is switched to index 1 or 2 to show the log or the errors.
        /// </summary>
        public K3Cloud数据接口.MainForm MainWindow;
        /// <summary>
        /// Source bill number from the last LoadSourceLink or LoadAlternateSourceLink call. It is
        /// set to "" when that query did not return exactly one row. ImportBill copies it into the
        /// entry link fields right after the lookup.
        /// </summary>
        private string sourceBillNo;
        /// <summary>
        /// Entry id companion of sourceBillNo, filled from column 3 of the same single result row,
        /// or reset to 0 when the row count is not 1.
        /// </summary>
        private long sourceEntryId;
        private long reservedId;
        /// <summary>
        /// 1 when the current line's quantity is negative and 0 otherwise. It is written in
        /// ImportBill before each source lookup and read inside LoadSourceLink and
        /// LoadAlternateSourceLink to choose the form, field keys and filter they query.
        /// </summary>
        private short returnFlag;
        /// <summary>
        /// Static map from required column name to its slot in RunImport's found array. It is built
        /// lazily on the first RequiredColumnIndex call and shared by all instances afterwards.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;
        
        /// <summary>
        /// Runs a whole import in three stages, and a stage that fails stops the run before the
        /// next one. First it checks that the source query exposes every required column. Then,
        /// only when SessionState.IsApproved, it runs six lookup passes. Finally it imports every
        /// bill returned by the main query. Progress and per-bill failures are written to
        /// MainWindow. A failed bill does not stop the loop, so one run reports every failing bill.
        /// </summary>
        public void RunImport()
        {
            // current counts bills already handed to ImportBill and drives the progress bar; total
            // is the row count of the main query, used as the bar maximum and in the "n of total"
            // label.
            int current = 0;
            int total = 0;
            double seconds = 0d;
            System.DateTime started;
            started = default(System.DateTime);
            // ok collects the outcome of a whole stage. It is set true at the start of a stage,
            // and any failing check clears it, so every problem in a stage is reported before the
            // stage decides whether to stop.
            bool ok = default(bool);
            // found[i] becomes true when a column mapped to slot i by RequiredColumnIndex appears
            // in the check query's result. Only slots 0 to 24 are mapped and reported.
            bool[] found = new bool[30];
            
            // Gate that runs before anything else. With more than 10 rows recorded in
            // SessionState.RowCount and flag 62 of SessionState.ValidFlags unset, the run stops
            // with a warning box and nothing on the form is cleared. For example, RowCount 11 with
            // flag 62 false returns here, while RowCount 10 continues.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[62])
            {
                MessageBox.Show(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623808252), StringDecoder.Decode(1164412270 ^ 1164412234), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            
            
            // Start time for the elapsed-minutes figure shown in StatusLabel at the end of the
            // run.
            started = System.DateTime.Now;
            this.MainWindow.Lb.Visible = true;
            // The log and error boxes are cleared before the heading texts are appended, so each
            // run's output starts fresh rather than being added to the previous run's.
            this.MainWindow.txtlog.Text = "";
            this.MainWindow.Txterr.Text = "";
            this.MainWindow.Lb.Text = StringDecoder.Decode(-1833269755 ^ -1833269719);
            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-549623992 << 4 ^ -204300036);
            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1897733698 << 4 ^ 298968184);
            // Refresh forces an immediate repaint, because the long work that follows runs on the
            // UI thread and would otherwise hold back the new texts until it finished.
            this.MainWindow.Txterr.Refresh();
            this.MainWindow.txtlog.Text = this.MainWindow.txtlog.Text + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1592184345);
            this.MainWindow.txtlog.Text = this.MainWindow.txtlog.Text + StringDecoder.Decode(149741408 ^ 149741368);
            this.MainWindow.txtlog.Refresh();
            // ok starts true for the column check; each required column that is missing clears it
            // in the reporting loop below.
            ok = true;
            this.MainWindow.Lb.Refresh();
            this.MainWindow.Refresh();
            // SessionState.ServerVersion is used as the OleDb connection string here and for every
            // later connection in this class.
            OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
            string sql;
            OleDbCommand command;
            OleDbDataReader reader;
            DataTable table;
            int index;
            bool checkResult;
            bool lookupResult;
            string lookupValue;
            try
            {
                // The check query's text is built from StringDecoder pieces, with
                // SessionState.ClientVersion inserted between two of them.
                connection.Open();
                sql = StringDecoder.Decode(-12474357 ^ -12474777);
                sql = sql + StringDecoder.Decode(-459297281 ^ -459299973) + SessionState.ClientVersion + StringDecoder.Decode(2141654226 << 4 ^ -93273162);
                command = new OleDbCommand(Convert.ToString(sql),connection);
                reader = command.ExecuteReader();
                table = new DataTable();
                // DataTable.Load reads the whole result so its Columns collection can be
                // inspected; only the column names matter here, and the row count stored in total
                // is replaced before it is used.
                table.Load(reader);
                total = table.Rows.Count;
                index = 0;
                // Each result column is looked up by exact name. A name outside the map returns -1
                // and matches no case, so extra columns are ignored and never fail the check.
                while (index <= table.Columns.Count - 1)
                {
                    string columnName = table.Columns[index].ColumnName;
                    int columnIndex = RequiredColumnIndex(columnName);
                    // Each case sets the slot equal to its own case number, so the switch acts
                    // like found[columnIndex] = true for indexes 0 to 24. For example, a column
                    // mapped to 7 sets found[7].
                    switch (columnIndex)
                    {
                        case 0:
                        {
                            found[0] = true;
                            break;
                        }

                        case 1:
                        {
                            found[1] = true;
                            break;
                        }

                        case 2:
                        {
                            found[2] = true;
                            break;
                        }

                        case 3:
                        {
                            found[3] = true;
                            break;
                        }

                        case 4:
                        {
                            found[4] = true;
                            break;
                        }

                        case 5:
                        {
                            found[5] = true;
                            break;
                        }

                        case 6:
                        {
                            found[6] = true;
                            break;
                        }

                        case 7:
                        {
                            found[7] = true;
                            break;
                        }

                        case 8:
                        {
                            found[8] = true;
                            break;
                        }

                        case 9:
                        {
                            found[9] = true;
                            break;
                        }

                        case 10:
                        {
                            found[10] = true;
                            break;
                        }

                        case 11:
                        {
                            found[11] = true;
                            break;
                        }

                        case 12:
                        {
                            found[12] = true;
                            break;
                        }

                        case 13:
                        {
                            found[13] = true;
                            break;
                        }

                        case 14:
                        {
                            found[14] = true;
                            break;
                        }

                        case 15:
                        {
                            found[15] = true;
                            break;
                        }

                        case 16:
                        {
                            found[16] = true;
                            break;
                        }

                        case 17:
                        {
                            found[17] = true;
                            break;
                        }

                        case 18:
                        {
                            found[18] = true;
                            break;
                        }

                        case 19:
                        {
                            found[19] = true;
                            break;
                        }

                        case 20:
                        {
                            found[20] = true;
                            break;
                        }

                        case 21:
                        {
                            found[21] = true;
                            break;
                        }

                        case 22:
                        {
                            found[22] = true;
                            break;
                        }

                        case 23:
                        {
                            found[23] = true;
                            break;
                        }

                        case 24:
                        {
                            found[24] = true;
                            break;
                        }
                    }
                    index = index + 1;
                }
                // Second pass over the slots: every unset slot from 0 to 24 appends its own
                // message to Txterr and clears ok. All missing columns are listed in one run
                // instead of stopping at the first.
                index = 0;
                while (index <= found.Length - 1)
                {
                    if (!found[index])
                    {
                        // The case number is the slot index, so each message belongs to the
                        // required column that RequiredColumnIndex maps to the same number.
                        switch (index)
                        {
                            case 0:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218740564);
                                ok = false;
                                break;
                            }
                            case 1:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1549443950 ^ -1549454380);
                                ok = false;
                                break;
                            }
                            case 2:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-936252426 ^ -936271820);
                                ok = false;
                                break;
                            }
                            case 3:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1576200930 >> 6 ^ -24578426);
                                ok = false;
                                break;
                            }
                            case 4:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(643147530)) ^ -643110858);
                                ok = false;
                                break;
                            }
                            case 5:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(224897777)) ^ -224904607);
                                ok = false;
                                break;
                            }
                            case 6:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1164412270 ^ 1164422394);
                                ok = false;
                                break;
                            }
                            case 7:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1612404971 ^ 1612411547);
                                ok = false;
                                break;
                            }
                            case 8:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1461891257 ^ -1461903225);
                                ok = false;
                                break;
                            }
                            case 9:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-758617702 ^ -758589070);
                                ok = false;
                                break;
                            }
                            case 10:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-891464673 ^ -891427467);
                                ok = false;
                                break;
                            }
                            case 11:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1560397665 ^ 1560393565);
                                ok = false;
                                break;
                            }
                            case 12:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(~971459849 ^ -971462738);
                                ok = false;
                                break;
                            }
                            case 13:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1560397665 ^ 1560393605);
                                ok = false;
                                break;
                            }
                            case 14:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623787670);
                                ok = false;
                                break;
                            }
                            case 15:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(~-2086189176 ^ 2086144225);
                                ok = false;
                                break;
                            }
                            case 16:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-976626665 ^ -976699615);
                                ok = false;
                                break;
                            }
                            case 17:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591015166);
                                ok = false;
                                break;
                            }
                            case 18:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136596697);
                                ok = false;
                                break;
                            }
                            case 19:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1578886959 ^ -1578837239);
                                ok = false;
                                break;
                            }
                            case 20:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-140707255 ^ -140735631);
                                ok = false;
                                break;
                            }
                            case 21:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(unchecked(-(224897777)) ^ -224840083);
                                ok = false;
                                break;
                            }
                            case 22:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-599119846 ^ -148132951 ^ 727779745);
                                ok = false;
                                break;
                            }
                            case 23:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(463176879 ^ 463136545);
                                ok = false;
                                break;
                            }
                            case 24:
                            {
                                this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(2131130859 << 2 ^ -65408468);
                                ok = false;
                                break;
                            }
                        }
                    }
                    index = index + 1;
                }
                // The table and reader are released only when the check finishes normally; on an
                // exception only the finally block below runs.
                table.Dispose();
                reader.Close();
            }
            finally
            {
                // The connection is disposed on both normal and exceptional exit, and an exception
                // still propagates to RunImport's caller.
                if (connection != null) ((System.IDisposable)connection).Dispose();
            }
            // A failed column check shows a box, clears the status label and switches to tab 2 so
            // the appended messages in Txterr are visible; no lookup or import runs.
            if (!ok)
            {
                Interaction.MsgBox(StringDecoder.Decode(1889502137 ^ 1889504435), MsgBoxStyle.OkOnly, StringDecoder.Decode(-1384095688 ^ -1384095716));
                this.MainWindow.Lb.Text = "";
                this.MainWindow.Lb.Refresh();
                this.MainWindow.MainTabControl.SelectedIndex = 2;
                this.MainWindow.Refresh();
                return;
            }
            
            // ok is reset here so the lookup stage starts clean.
            ok = true;
            // The abort box is reset before importing, because ImportBill appends a line to it for
            // each bill the server rejects.
            this.MainWindow.TxtAbort.Text = StringDecoder.Decode(-853083340 ^ -853112240);
            this.MainWindow.MainTabControl.SelectedIndex = 1;
            // The six lookup passes run only when SessionState.IsApproved is true; otherwise
            // control goes straight to the import stage at the next connection.
            if (SessionState.IsApproved)
            {
                // A new connection is opened because the one from the column check was disposed in
                // its finally block.
                connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    connection.Open();
                    sql = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035412524);
                    sql = sql + StringDecoder.Decode(-958320926 ^ -958324290) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218749042);
                    command = new OleDbCommand(Convert.ToString(sql),connection);
                    reader = command.ExecuteReader();
                    this.MainWindow.Lb.Text = StringDecoder.Decode(245029868 ^ 244997044);
                    this.MainWindow.Lb.Refresh();
                    // First lookup pass: each row's two columns are passed to
                    // ErpGateway.TryLoadBill2 with IntSettings2.BatchSize as the last argument,
                    // and any false result marks the stage failed without stopping the pass.
                    while (reader.Read())
                    {
                        // DoEvents lets the form repaint and handle input between rows; events
                        // raised during that call run inside this loop.
                        Application.DoEvents();
                        checkResult = ErpGateway.TryLoadBill2(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275179271),Convert.ToString(reader[StringDecoder.Decode(~-1307809919 ^ 1307825108)]),Convert.ToString(reader[StringDecoder.Decode(~971459849 ^ -971386376)]), IntSettings2.BatchSize);
                        if (!checkResult)
                        {
                            // The error line carries one column from the failing row between two
                            // fixed texts, and the caret is moved to the end of Txterr so the
                            // newest error stays visible.
                            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(~-1508531829 ^ 1508529044) + Convert.ToString(reader[StringDecoder.Decode(~-836359424 ^ 836345685)]) + StringDecoder.Decode(1740485071 ^ 1740452261);
                            this.MainWindow.Txterr.Refresh();
                            this.MainWindow.MainTabControl.SelectedIndex = 2;
                            this.MainWindow.Txterr.Focus();
                            this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            this.MainWindow.Txterr.ScrollToCaret();
                            // ok is only cleared here, so the remaining rows are still checked and
                            // all failing rows are listed before the stage ends.
                            ok = false;
                        }
                    }
                    // The same command object is reused for the next pass, so its open reader is
                    // closed before CommandText is changed and ExecuteReader is called again.
                    reader.Close();
                    sql = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953020157);
                    sql = sql + StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232589410) + SessionState.ClientVersion + StringDecoder.Decode(629784192 >> 5 ^ 19695882);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    this.MainWindow.Lb.Text = StringDecoder.Decode(1251109136 >> 6 ^ 19565704);
                    this.MainWindow.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Second pass: the same check with a different first argument and a fixed
                        // last argument of 1.
                        checkResult = ErpGateway.TryLoadBill2(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275153981),Convert.ToString(reader[StringDecoder.Decode(-549623992 << 4 ^ -204032292)]),Convert.ToString(reader[StringDecoder.Decode(1241922757 ^ 1241997259)]), 1);
                        if (!checkResult)
                        {
                            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1401177042 ^ -1401179698) + Convert.ToString(reader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262113836)]) + StringDecoder.Decode(-1375058067 ^ -1375043027);
                            this.MainWindow.Txterr.Refresh();
                            this.MainWindow.MainTabControl.SelectedIndex = 2;
                            this.MainWindow.Txterr.Focus();
                            this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            this.MainWindow.Txterr.ScrollToCaret();
                            ok = false;
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(1251109136 >> 6 ^ 19606928);
                    sql = sql + StringDecoder.Decode(-1066751833 ^ -1066752005) + SessionState.ClientVersion + StringDecoder.Decode(-140707255 ^ -140736377);
                    command.CommandText = Convert.ToString(sql);
                    // Third pass: also uses a last argument of 1. Its failure line has the row
                    // value followed by a single fixed text, with no leading text.
                    reader = command.ExecuteReader();
                    this.MainWindow.Lb.Text = StringDecoder.Decode(-516919413 ^ -516916995);
                    this.MainWindow.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        lookupResult = ErpGateway.TryLoadBill2(StringDecoder.Decode(951930285 ^ 951933483),Convert.ToString(reader[StringDecoder.Decode(1295153676 ^ 1295127794)]),Convert.ToString(reader[StringDecoder.Decode(-516919413 ^ -516879227)]), 1);
                        if (!lookupResult)
                        {
                            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788218335)]) + StringDecoder.Decode(1889502137 ^ 1889530177);
                            this.MainWindow.Txterr.Refresh();
                            this.MainWindow.MainTabControl.SelectedIndex = 2;
                            this.MainWindow.Txterr.Focus();
                            this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            this.MainWindow.Txterr.ScrollToCaret();
                            ok = false;
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(308656770 ^ 308600558);
                    sql = sql + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487479810) + SessionState.ClientVersion + StringDecoder.Decode(-976626665 ^ -976656319);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    this.MainWindow.Lb.Text = StringDecoder.Decode(-845747266 ^ -845768096);
                    this.MainWindow.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Fourth pass: the last argument is IntSettings2.TimeoutSeconds.
                        lookupResult = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1461891257 ^ -1461861233),Convert.ToString(reader[StringDecoder.Decode(1264330365 ^ 1264355681)]),Convert.ToString(reader[StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120565265)]), IntSettings2.TimeoutSeconds);
                        if (!lookupResult)
                        {
                            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638927555) + Convert.ToString(reader[StringDecoder.Decode(-15295715 ^ -15322111)]) + StringDecoder.Decode(1456900792 ^ 1456881212);
                            this.MainWindow.Txterr.Refresh();
                            this.MainWindow.MainTabControl.SelectedIndex = 2;
                            this.MainWindow.Txterr.Focus();
                            this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            this.MainWindow.Txterr.ScrollToCaret();
                            ok = false;
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(-1025690180 ^ -1025748710);
                    sql = sql + StringDecoder.Decode(586015962 ^ 586017670) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006989250);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    this.MainWindow.Lb.Text = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718727154);
                    this.MainWindow.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Fifth pass: instead of a yes/no check it asks ErpGateway.QueryFirstValue
                        // for a value built from two row columns and a fixed middle argument.
                        lookupValue = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(378943817 ^ 378967649)]),StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120644661), Convert.ToString(reader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895231952)]));
                        // An empty string from QueryFirstValue counts as a failure; any non-empty
                        // value passes.
                        if (lookupValue == "")
                        {
                            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(990159936 >> 6 ^ 15474545) + Convert.ToString(reader[StringDecoder.Decode(672908641 ^ 672885321)]) + StringDecoder.Decode(990159936 >> 6 ^ 15509413);
                            this.MainWindow.Txterr.Refresh();
                            this.MainWindow.MainTabControl.SelectedIndex = 2;
                            this.MainWindow.Txterr.Focus();
                            this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            this.MainWindow.Txterr.ScrollToCaret();
                            ok = false;
                        }
                    }
                    reader.Close();
                    this.MainWindow.Refresh();
                    sql = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035412300);
                    sql = sql + StringDecoder.Decode(1897733698 << 4 ^ 298969980) + SessionState.ClientVersion + StringDecoder.Decode(-1644715538 ^ -1644702316);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    this.MainWindow.Lb.Text = StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895294584);
                    this.MainWindow.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Sixth pass: the last argument is IntSettings2.PollIntervalMs.
                        lookupResult = unchecked(ErpGateway.TryLoadBill2(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144077461),Convert.ToString(reader[StringDecoder.Decode(780298172 - -225344164 ^ 1005636456)]), Convert.ToString(reader[StringDecoder.Decode(-1743631504 + -263379106 ^ -2007100992)]), IntSettings2.PollIntervalMs));
                        if (!lookupResult)
                        {
                            this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(1604961519 ^ 1604962575) + Convert.ToString(reader[StringDecoder.Decode(1264330365 ^ 1264324469)]) + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222193356);
                            this.MainWindow.Txterr.Refresh();
                            this.MainWindow.MainTabControl.SelectedIndex = 2;
                            this.MainWindow.Txterr.Focus();
                            this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                            this.MainWindow.Txterr.ScrollToCaret();
                            ok = false;
                        }
                    }
                    reader.Close();
                    // After all six passes, any failure ends the run with a closing line in
                    // Txterr, a message box and tab 2 selected. The return still runs the finally
                    // block, so the connection is disposed.
                    if (!ok)
                    {
                        this.MainWindow.Lb.Text = "";
                        this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(2141654226 << 4 ^ -93273360);
                        this.MainWindow.Txterr.Refresh();
                        MessageBox.Show(StringDecoder.Decode(1241922757 ^ 1241920315), StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194619));
                        this.MainWindow.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    // The command is disposed only when every pass succeeded; the connection is
                    // disposed in the finally block either way.
                    command.Dispose();
                }
                finally
                {
                    if (connection != null) ((System.IDisposable)connection).Dispose();
                }
            }
            // Import stage. It always runs when the earlier stages passed, whether or not the
            // lookup passes were run.
            connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();
                // The main query text is built from three StringDecoder pieces with
                // SessionState.ClientVersion in between, plus two more appended pieces.
                sql = StringDecoder.Decode(760075001 >> 2 ^ 189927846) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100552531);
                sql = sql + StringDecoder.Decode(539804118 ^ 539862190);
                sql = sql + StringDecoder.Decode(990159936 >> 6 ^ 15562547);
                command = new OleDbCommand(sql,connection);
                reader = command.ExecuteReader();
                table = new DataTable();
                // The first execution is read fully into a table only to count the rows, which
                // sets total for the progress bar and label before any bill is imported.
                table.Load(reader);
                total = table.Rows.Count;
                table.Dispose();
                // A second execution of the same command supplies the reader the loop walks,
                // because the first reader was consumed by DataTable.Load.
                reader = command.ExecuteReader();
                // With no rows the progress bar stays hidden and the loop below does not run.
                if (total > 0)
                {
                    this.MainWindow.ProgressIndicator.Maximum = total;
                    this.MainWindow.ProgressIndicator.Visible = true;
                    this.MainWindow.Lb.Visible = true;
                }
                // One bill per row. Each row's bill is imported independently, so a failure on one
                // row does not skip the rows after it.
                while (reader.Read())
                {
                    Application.DoEvents();
                    // The label shows the 1-based number of the row being processed. For example,
                    // with total 10 the third row shows 3 and 10 between the fixed texts.
                    this.MainWindow.Lb.Text = StringDecoder.Decode(271989741 << 2 ^ 1087958536) + Convert.ToString(current + 1) + StringDecoder.Decode(-516919413 ^ -516941201) + Convert.ToString(total) + StringDecoder.Decode(1889502137 ^ 1889531471);
                    this.MainWindow.Lb.Refresh();
                    // The bar value is set before current is incremented, so it shows bills
                    // already finished. On the third of ten rows it is 2.
                    this.MainWindow.ProgressIndicator.Value = current;
                    this.MainWindow.ProgressIndicator.Refresh();
                    // A second message pump after the progress update gives the label and bar a
                    // chance to repaint before the import call blocks the thread.
                    new Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase().DoEvents();
                    // The five columns are passed as strings in the order orgCode, billDate,
                    // billNo, partnerCode and referenceCode, matching ImportBill's parameters.
                    bool imported = unchecked(ImportBill(Convert.ToString(reader[StringDecoder.Decode(-1014904730 ^ -1014977688)]),Convert.ToString(reader[StringDecoder.Decode(1740485071 ^ 1740496727)]),Convert.ToString(reader[StringDecoder.Decode(446273902 ^ 446298062)]),Convert.ToString(reader[StringDecoder.Decode(-140405765 - 410958854 ^ -551379873)]),Convert.ToString(reader[StringDecoder.Decode(-(-551428635) ^ 551439589)])));
                    // A failed bill adds one line to Txterr with one column of the row and
                    // switches to tab 2. The next successful bill switches back to tab 1.
                    if (!imported)
                    {
                        this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-958320926 ^ -958323966) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551439547)]) + StringDecoder.Decode(1604961519 ^ 1605177445);
                        this.MainWindow.Txterr.Refresh();
                        this.MainWindow.Txterr.Focus();
                        this.MainWindow.Txterr.Select(MainWindow.Txterr.TextLength, 0);
                        this.MainWindow.Txterr.ScrollToCaret();
                        this.MainWindow.MainTabControl.SelectedIndex = 2;
                    }
                    else
                    {
                        this.MainWindow.MainTabControl.SelectedIndex = 1;
                    }
                    this.MainWindow.Refresh();
                    // current counts every processed row, success or failure, so the label and bar
                    // keep pace with the reader.
                    current = current + 1;
                }
                // The bar is hidden only after the reader is exhausted; an exception skips this
                // and leaves it visible while the finally block disposes the connection.
                this.MainWindow.ProgressIndicator.Visible = false;
                reader.Close();
            }
            finally
            {
                if (connection != null) ((System.IDisposable)connection).Dispose();
            }
            // DateAndTime.DateDiff measures from started to now with the interval chosen by its
            // first argument, and the whole-number result is stored as a double.
            seconds = DateAndTime.DateDiff(StringDecoder.Decode(1889502137 ^ 1889504651), started, System.DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            // The stored difference is divided by 60 before formatting. For example, a difference
            // of 150 is shown as 2.5 in the format given by the second StringDecoder text.
            this.MainWindow.StatusLabel.Text = StringDecoder.Decode(271989741 << 2 ^ 1087955340) + Strings.Format(seconds / 60d, StringDecoder.Decode(1321775076 ^ 1321771430)) + StringDecoder.Decode(446273902 ^ 446273332);
            this.MainWindow.Lb.Text = StringDecoder.Decode(-1014904730 ^ -1014938304);
            this.MainWindow.Lb.Refresh();
        }
        
        /// <summary>
        /// Returns the found slot for a column name, or -1 for null or unknown names. Matching uses
        /// the Dictionary default comparer, so case and spacing must match exactly.
        /// </summary>
        private static int RequiredColumnIndex(string columnName)
        {
            // A null name returns -1 before the map is touched, because Dictionary lookups throw
            // ArgumentNullException on a null key.
            if (columnName == null)
            {
                return -1;
            }
            // The map is built on the first call and kept in the static field, so later calls only
            // do the lookup.
            if (requiredColumns == null)
            {
                // Twenty-five names map to slots 0 to 24. The names must be distinct, because
                // Dictionary.Add throws ArgumentException on a repeated key while the map is being
                // built.
                Dictionary<string, int> map = new Dictionary<string, int>(25);
                map.Add(StringDecoder.Decode(990159936 >> 6 ^ 15498249), 0);
                map.Add(StringDecoder.Decode(629784192 >> 5 ^ 19669844), 1);
                map.Add(StringDecoder.Decode(-459297281 ^ -459282859), 2);
                map.Add(StringDecoder.Decode(-1461891257 ^ -1461875429), 3);
                map.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144124807), 4);
                map.Add(StringDecoder.Decode(1456900792 ^ 1456923664), 5);
                map.Add(StringDecoder.Decode(-758617702 ^ -758628206), 6);
                map.Add(StringDecoder.Decode(-217439239 ^ -217445699), 7);
                map.Add(StringDecoder.Decode(1295153676 ^ 1295127734), 8);
                map.Add(StringDecoder.Decode(-1375058067 ^ -1375016873), 9);
                map.Add(StringDecoder.Decode(1340944928 ^ 1340972412), 10);
                map.Add(StringDecoder.Decode(378943817 ^ 378951583), 11);
                map.Add(StringDecoder.Decode(271989741 << 2 ^ 1087962252), 12);
                map.Add(StringDecoder.Decode(-1482642865 ^ -1482636111), 13);
                map.Add(StringDecoder.Decode(~-2086189176 ^ 2086147947), 14);
                map.Add(StringDecoder.Decode(564799343 ^ 564824135), 15);
                map.Add(StringDecoder.Decode(-9192908 >> 6 ^ -217626), 16);
                map.Add(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952956797), 17);
                map.Add(StringDecoder.Decode(-1578886959 ^ -1578868139), 18);
                map.Add(StringDecoder.Decode(-1076029917 ^ -1075981183), 19);
                map.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511286078), 20);
                map.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591966079), 21);
                map.Add(StringDecoder.Decode(1612404971 ^ 1612435875), 22);
                map.Add(StringDecoder.Decode(-1223389719 ^ -1223299377), 23);
                map.Add(StringDecoder.Decode(672908641 ^ 672912929), 24);
                requiredColumns = map;
            }
            int columnIndex;
            // TryGetValue returns the slot without a second lookup; a miss falls through to -1.
            if (requiredColumns.TryGetValue(columnName, out columnIndex))
            {
                return columnIndex;
            }
            return -1;
        }
        
        /// <summary>
        /// Doubles every single quote so the value can be placed inside a single-quoted literal in
        /// a query or filter string. For example, a'b becomes a''b. A null value is returned
        /// unchanged.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }
        
        /// <summary>
        /// Sends one source bill to the server. It reads the bill's lines over OleDb, logs in,
        /// builds a JSON save request with header fields taken from the first line and one entry
        /// per line, then saves, submits and audits it. It returns true only when all three server
        /// calls report success. It returns false on a failed login, a rejected save, or a failed
        /// submit or audit, and the last two write no error line.
        /// </summary>
        private bool ImportBill(string orgCode, string billDate, string billNo, string partnerCode, string referenceCode)
        {
            TextBox logBox = MainWindow.txtlog;
            string logText = logBox.Text;
            // The log line with the current time and bill number is written before any work, so it
            // appears even when the bill later fails.
            logBox.Text = logText + Convert.ToString(DateAndTime.Now) + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511307164) + billNo + StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767940);
            // Running totals over all lines: amountTotal adds each line's rounded product of two
            // columns, and quantityTotal adds a single column.
            double amountTotal = 0d;
            double quantityTotal = 0d;
            OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            try
            {
                connection.Open();
                // All four parameters are passed through EscapeQuotes before being put into the
                // line query text, which filters the lines on orgCode, billNo, partnerCode and
                // billDate. The referenceCode parameter is not part of this query.
                string sql = StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695231992) + SessionState.ClientVersion + StringDecoder.Decode(564799343 ^ 564871833) + EscapeQuotes(orgCode) + StringDecoder.Decode(672908641 ^ 672903993) + EscapeQuotes(billNo) + StringDecoder.Decode(1269474787 ^ 1269437057) + EscapeQuotes(partnerCode) + StringDecoder.Decode(1456900792 ^ 1456991394) + EscapeQuotes(billDate) + StringDecoder.Decode(1164646136 << 4 ^ 1454377392);
                OleDbCommand command = new OleDbCommand(sql,connection);
                OleDbDataReader reader = command.ExecuteReader();
                // A new API client is created and logged in for every bill, using the server
                // address and four values from SessionState.
                Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(Convert.ToString(SessionState.ServerAddress));
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName,SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON and one integer member is read. Only the value
                // 1 lets the bill proceed; any other value skips to the final return false without
                // a message.
                int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(~-1186437358 ^ 1186437883)].Value<int>();
                if (loginState == 1)
                {
                    // The form id is used for the Save, Submit and Audit calls, so all three act
                    // on the same kind of document.
                    string formId = StringDecoder.Decode(-1014904730 ^ -1014923886);
                    // updateFields is sent as an empty array, and returnFields holds one object
                    // with a single key and value.
                    JArray updateFields = new JArray();
                    JArray returnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705894),StringDecoder.Decode(1897733698 << 4 ^ 298947218));
                    returnFields.Add(returnField);
                    string option1 = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786102);
                    string option2 = "";
                    string option3 = StringDecoder.Decode(565976776 ^ 565976230);
                    string option4 = StringDecoder.Decode(271989741 << 2 ^ 1087958486);
                    string option5 = StringDecoder.Decode(539804118 ^ 539804596);
                    string option6 = StringDecoder.Decode(-1576200930 >> 6 ^ -24627658);
                    string option7 = StringDecoder.Decode(1277692173 << 3 ^ 1631603210);
                    string option8 = "";
                    string option9 = "";
                    // The request object gets its top-level members in a fixed order: two arrays
                    // and nine option strings, three of which are empty. The model and the
                    // sub-entry array are added at the end.
                    JObject request = new JObject();
                    request.Add(StringDecoder.Decode(1269474787 ^ 1269475231),updateFields);
                    request.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474759097),returnFields);
                    request.Add(StringDecoder.Decode(~-2086189176 ^ 2086189747),option1);
                    request.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875719),option2);
                    request.Add(StringDecoder.Decode(-1967494588 ^ -1967494984),option3);
                    request.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727810201),option4);
                    request.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807922),option5);
                    request.Add(StringDecoder.Decode(751647727 ^ 751646853),option6);
                    request.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885904),option7);
                    request.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591024332),option8);
                    request.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845411592),option9);
                    JObject model = new JObject();
                    // The model's id member is always 0 here, so the request describes a new
                    // document rather than an existing one.
                    int newId = 0;
                    model.Add(StringDecoder.Decode(300211582 >> 5 ^ 9383423),newId);
                    // The bill number is put in the model only when SessionState.Priority is 0;
                    // for any other priority the model is sent without it.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259725658),billNo);
                    }
                    
                    // billDate is copied unchanged under two model keys; its text format is
                    // whatever the source query returned.
                    string dateText = billDate;
                    model.Add(StringDecoder.Decode(1456900792 ^ 1456930214),dateText);
                    model.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218807812),dateText);
                    // One orgRef object carrying orgCode is attached under four model keys here
                    // and again to every entry further down.
                    JObject orgRef = new JObject();
                    string text = orgCode;
                    orgRef.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718681830),text);
                    model.Add(StringDecoder.Decode(-1014904730 ^ -1014927258),orgRef);
                    model.Add(StringDecoder.Decode(~-1508531829 ^ 1508587538),orgRef);
                    model.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548928249),orgRef);
                    model.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626344457),orgRef);
                    // partnerRef carries partnerCode. It is added once here and twice more when
                    // the first line is read.
                    JObject partnerRef = new JObject();
                    text = partnerCode;
                    partnerRef.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24629160),text);
                    model.Add(StringDecoder.Decode(-9192908 >> 6 ^ -176932),partnerRef);
                    JArray entries = new JArray();
                    // row counts lines as a short, and the value 1 marks the first line, which
                    // also supplies the header fields.
                    short row = 0;
                    while (reader.Read())
                    {
                        row++;
                        // Each line adds its product rounded to two decimals, so the total is a
                        // sum of rounded amounts. For example, 4 × 1.2345 = 4.938 adds 4.94.
                        amountTotal += Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548811737)]) * Convert.ToDouble(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727788673)]), 2);
                        quantityTotal += Convert.ToDouble(reader[StringDecoder.Decode(1508635977 ^ 1508596245)]);
                        JObject entry = new JObject();
                        if (row == 1)
                        {
                            JObject headerRef1 = new JObject();
                            text = Convert.ToString(reader[StringDecoder.Decode(1241922757 ^ 1241928663)]);
                            headerRef1.Add(StringDecoder.Decode(1411227564 ^ 1411226528),text);
                            model.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262150092),headerRef1);
                            text = Convert.ToString(reader[StringDecoder.Decode(2131130859 << 2 ^ -65451856)]);
                            JObject headerRef2 = new JObject();
                            headerRef2.Add(StringDecoder.Decode(990159936 >> 6 ^ 15472285),text);
                            model.Add(StringDecoder.Decode(1651179206 ^ 1651132150),headerRef2);
                            text = Convert.ToString(reader[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006994836)]);
                            JObject headerRef3 = new JObject();
                            headerRef3.Add(StringDecoder.Decode(420268606 << 5 ^ 563692492),text);
                            model.Add(StringDecoder.Decode(-810081490 ^ -810138178),headerRef3);
                            text = Convert.ToString(reader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895251446)]);
                            JObject headerRef4 = new JObject();
                            headerRef4.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551429655),text);
                            model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718729916),headerRef4);
                            JObject idRef = new JObject();
                            // ErpGateway.QueryFirstInt turns referenceCode into an integer id, and
                            // that id is placed in one object added under two model keys.
                            int referenceId = ErpGateway.QueryFirstInt(referenceCode);
                            idRef.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035361654),referenceId);
                            model.Add(StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883831029),idRef);
                            model.Add(StringDecoder.Decode(936446317 << 2 ^ -549175642),idRef);
                            model.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224851829),partnerRef);
                            model.Add(StringDecoder.Decode(-1549443950 ^ -1549509884),partnerRef);
                            model.Add(StringDecoder.Decode(1824279551 ^ 1824337235),true);
                            text = Convert.ToString(reader[StringDecoder.Decode(446273902 ^ 446298054)]);
                            model.Add(StringDecoder.Decode(-982309192 ^ -982368250),text);
                            model.Add(StringDecoder.Decode(-9192908 >> 6 ^ -219074),Convert.ToString(reader[StringDecoder.Decode(-891464673 ^ -891537607)]));
                            model.Add(StringDecoder.Decode(-1944616155 ^ -1944657519),Convert.ToString(reader[StringDecoder.Decode(~1518635174 ^ -1518726017)]));
                            model.Add(StringDecoder.Decode(-9192908 >> 6 ^ -219120),Convert.ToString(reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264316979)]));
                            text = Convert.ToString(reader[StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895256194)]);
                            JObject headerRef5 = new JObject();
                            headerRef5.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877225),text);
                            model.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474831363),headerRef5);
                            model.Add(StringDecoder.Decode(1889502137 ^ 1889461389),headerRef5);
                            // subHeader combines a value from ErpGateway.FindBillNumber for
                            // orgCode, a fixed key and value pair, and one numeric column from the
                            // first line.
                            JObject subHeader = new JObject();
                            text = ErpGateway.FindBillNumber(orgCode);
                            JObject subRef1 = new JObject();
                            subRef1.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120608019),text);
                            subHeader.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232561592),subRef1);
                            JObject subRef2 = new JObject();
                            subRef2.Add(StringDecoder.Decode(751647727 ^ 751678819),StringDecoder.Decode(378943817 ^ 378976231));
                            subHeader.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264197541),subRef2);
                            double subValue = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232564748)]);
                            subHeader.Add(StringDecoder.Decode(-12474357 ^ -12507443),subValue);
                            model.Add(StringDecoder.Decode(-74199989 ^ -74274041),subHeader);
                            // A first-line column compared with one fixed text decides which of
                            // two texts is added to the model. The comparison is exact and
                            // case-sensitive.
                            if (Convert.ToString(reader[StringDecoder.Decode(539804118 ^ 539861708)]) == StringDecoder.Decode(1889502137 ^ 1889513153))
                            {
                                model.Add(StringDecoder.Decode(-1461891257 ^ -1461966801),StringDecoder.Decode(1889502137 ^ 1889505999));
                            }
                            else
                            {
                                model.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643401059),StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535265096));
                            }
                            
                            // Every column of the line query is scanned, and columns whose first
                            // two characters match one of two prefixes are copied into the model
                            // under their name without the prefix. For example, a seven-character
                            // name becomes a key of its last five characters.
                            int fieldIndex =  0;
                            while(fieldIndex < reader.FieldCount)
                            {
                                string fieldName = reader.GetName(fieldIndex);
                                // Substring(0, 2) throws ArgumentOutOfRangeException on a column
                                // name shorter than two characters, so every column of the line
                                // query must have at least two characters in its name.
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(-810081490 ^ -810067084))
                                {
                                    // This prefix copies the value as plain text. JObject.Add
                                    // throws if the stripped name is already a key in the model.
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2),Convert.ToString(reader[fieldName]));
                                }
                                
                                // This prefix wraps the value in an object under a fixed key
                                // before adding it, following the same pattern as the other
                                // reference fields in the model.
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(1340944928 ^ 1340951106))
                                {
                                    JObject fieldRef = new JObject();
                                    string refKey = StringDecoder.Decode(-1770644296 ^ -1770645324);
                                    string refValue = Convert.ToString(reader[fieldName]);
                                    fieldRef[refKey] = refValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2),fieldRef);
                                }
                                
                                fieldIndex = fieldIndex + 1;
                            }
                        }
                        
                        // The per-line entry fields follow, built for every line including the
                        // first.
                        text = Convert.ToString(reader[StringDecoder.Decode(437428798 ^ 437422902)]);
                        JObject entryRef1 = new JObject();
                        entryRef1.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786648),text);
                        entry.Add(StringDecoder.Decode(~-1508531829 ^ 1508517378),entryRef1);
                        bool materialLoaded = unchecked(ErpGateway.TryLoadBill2(StringDecoder.Decode(47627905 + -1307333367 ^ -1259700822),Convert.ToString(reader[StringDecoder.Decode(-(643147530) ^ -643141122)]),Convert.ToString(reader[StringDecoder.Decode(-1386725872 + -1758807913 ^ 1149474217)]),IntSettings2.PollIntervalMs));
                        // Three entry reference fields take their values from StringSettings
                        // (ChannelName, EndpointUrl and RegionCode), so every line of every bill
                        // gets the same three values.
                        text = StringSettings.ChannelName;
                        JObject entryRef2 = new JObject();
                        entryRef2.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19549608),text);
                        entry.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100586965),entryRef2);
                        // quantity is read once and reused below under several keys, in the return
                        // check and in every link object.
                        double baseValue = Convert.ToDouble(reader[StringDecoder.Decode(990159936 >> 6 ^ 15498283)]);
                        double quantity = Convert.ToDouble(reader[StringDecoder.Decode(-1549443950 ^ -1549412902)]);
                        entry.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19583308),baseValue);
                        entry.Add(StringDecoder.Decode(936446317 << 2 ^ -549151512),quantity);
                        text = StringSettings.EndpointUrl;
                        JObject entryRef3 = new JObject();
                        entryRef3.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365639),text);
                        entry.Add(StringDecoder.Decode(2141654226 << 4 ^ -93293470),entryRef3);
                        text = StringSettings.RegionCode;
                        JObject entryRef4 = new JObject();
                        entryRef4.Add(StringDecoder.Decode(951930285 ^ 951929249),text);
                        entry.Add(StringDecoder.Decode(751647727 ^ 751693949),entryRef4);
                        double rateValue = Convert.ToDouble(reader[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222215484)]);
                        entry.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735727544),rateValue);
                        // The price is added under two keys, followed by a flag that depends on
                        // whether it is exactly zero.
                        double price = Convert.ToDouble(reader[StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718725588)]);
                        entry.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631618374),price);
                        entry.Add(StringDecoder.Decode(~-836359424 ^ 836285301),price);
                        // The comparison is exact, so only a stored value of 0 counts; a price
                        // such as 0.001 takes the other branch.
                        if (price == 0d)
                        {
                            entry.Add(StringDecoder.Decode(308656770 ^ 308601966),true);
                        }
                        else
                        {
                            entry.Add(StringDecoder.Decode(672908641 ^ 672832397),false);
                        }
                        
                        // Convert.ToInt16 throws OverflowException when the column holds a value
                        // outside -32768 to 32767.
                        short lineFlag = Convert.ToInt16(reader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136607323)]);
                        entry.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259690288),lineFlag);
                        entry.Add(StringDecoder.Decode(1050486580 ^ 1050427548),Convert.ToDouble(reader[StringDecoder.Decode(1557292096 ^ 1557360108)]));
                        // Three entry amounts are products of two columns rounded to two decimals,
                        // calculated the same way as the line amount summed into amountTotal.
                        entry.Add(StringDecoder.Decode(-1549443950 ^ -1549517988),Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-891464673 ^ -891527757)]) * Convert.ToDouble(reader[StringDecoder.Decode(629784192 >> 5 ^ 19718854)]), 2));
                        unchecked {
                            entry.Add(StringDecoder.Decode(-678514653 - -1189823497 ^ 511218626),Convert.ToDouble(reader[StringDecoder.Decode(629256133 + -1749863140 ^ -1120646263)]));
                        }
                        
                        entry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -219400),Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-122797193 ^ -122754017)]) * Convert.ToDouble(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33172845)]), 2));
                        entry.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24552328),Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551389015)]));
                        entry.Add(StringDecoder.Decode(-845747266 ^ -845708304),Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-516919413 ^ -516898601)]) * Convert.ToDouble(reader[StringDecoder.Decode(-1967494588 ^ -1967471242)]), 2));
                        // Convert.ToString turns a database null into an empty string, so a null
                        // or empty value leaves this reference field out of the entry entirely.
                        text = Convert.ToString(reader[StringDecoder.Decode(-845747266 ^ -845773464)]);
                        if (text !="")
                        {
                            JObject entryRef5 = new JObject();
                            entryRef5.Add(StringDecoder.Decode(1557292096 ^ 1557291084),text);
                            entry.Add(StringDecoder.Decode(~971459849 ^ -971453550),entryRef5);
                        }
                        
                        // Each entry carries the same orgRef used in the header.
                        entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632113603),orgRef);
                        string entryText = Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591871837)]);
                        entry.Add(StringDecoder.Decode(~-1508531829 ^ 1508587038),entryText);
                        double amountA = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591899359)]);
                        double amountB = Convert.ToDouble(reader[StringDecoder.Decode(564799343 ^ 564808149)]);
                        entry.Add(StringDecoder.Decode(1560397665 ^ 1560349903),amountA);
                        entry.Add(StringDecoder.Decode(1740485071 ^ 1740429745),amountB);
                        entry.Add(StringDecoder.Decode(1508635977 ^ 1508548053),quantity);
                        entry.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643397297),quantity);
                        // A negative quantity marks the line as a return. This flag must be set
                        // before the source lookup below, because LoadSourceLink and
                        // LoadAlternateSourceLink read it. For example, a quantity of -2 sets it
                        // to 1, while 0 and above set it to 0.
                        if (quantity < 0d)
                        {
                            this.returnFlag = 1;
                        }
                        else
                        {
                            this.returnFlag = 0;
                        }
                        
                        // The source type column is compared with two fixed texts; a match uses
                        // LoadSourceLink and anything else uses LoadAlternateSourceLink.
                        if (Convert.ToString(reader[StringDecoder.Decode(-853083340 ^ -853043154)]) == StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262126854) || unchecked(Convert.ToString(reader[StringDecoder.Decode(399096865 + -990121865 ^ -591081598)]) == StringDecoder.Decode(-(643147530) ^ -643152696)))
                        {
                            // The lookup fills sourceBillNo, sourceEntryId,
                            // SessionState.StartTicks and SessionState.EndTicks, and the code
                            // below reads all four for this entry. If login inside the lookup
                            // fails, nothing is written and the values from the previous call stay
                            // in place.
                            LoadSourceLink(reader[StringDecoder.Decode(-140707255 ^ -140738511)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487491546)]));
                            // Return lines and normal lines write the same set of link fields with
                            // different fixed texts. LoadLinkBaseQty then sets
                            // SessionState.DiscountRate, which goes into the link object.
                            if (this.returnFlag == 1)
                            {
                                entry.Add(StringDecoder.Decode(1340944928 ^ 1340889848),sourceBillNo);
                                entry.Add(StringDecoder.Decode(~-1307809919 ^ 1307779790),StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007079418));
                                entry.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764853695),Convert.ToString(reader[StringDecoder.Decode(~-1307809919 ^ 1307828742)]));
                                entry.Add(StringDecoder.Decode(1295153676 ^ 1295192862),sourceEntryId);
                                JArray links = new JArray();
                                JObject link = new JObject();
                                // StartTicks and EndTicks from the source lookup are passed as
                                // LoadLinkBaseQty's two ids. When the lookup found no single row,
                                // both are 0 and the query runs with zeros.
                                LoadLinkBaseQty(SessionState.StartTicks, SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(-1461891257 ^ -1461967241),StringDecoder.Decode(-122797193 ^ -123037735));
                                link.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487422160),StringDecoder.Decode(-516919413 ^ -516637859));
                                link.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764853425),SessionState.StartTicks);
                                link.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695205620),SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24551886),SessionState.DiscountRate);
                                link.Add(StringDecoder.Decode(-982309192 ^ -982365176),quantity);
                                links.Add(link);
                                entry.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551504111),links);
                            }
                            else
                            {
                                // Normal line of the first source type: the same fields as the
                                // return branch, but with its own fixed texts under its own keys.
                                entry.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24552308),sourceBillNo);
                                entry.Add(StringDecoder.Decode(-1223389719 ^ -1223411879),StringDecoder.Decode(936446317 << 2 ^ -549113416));
                                entry.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144172097),Convert.ToString(reader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735727970)]));
                                entry.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224838627),sourceEntryId);
                                JArray links = new JArray();
                                JObject link = new JObject();
                                LoadLinkBaseQty(SessionState.StartTicks, SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120563759),StringDecoder.Decode(-9192908 >> 6 ^ -452066));
                                link.Add(StringDecoder.Decode(-1401177042 ^ -1401236036),StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591935767));
                                link.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735657700),SessionState.StartTicks);
                                link.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922455414),SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(-853083340 ^ -853044910),SessionState.DiscountRate);
                                link.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474830761),quantity);
                                links.Add(link);
                                entry.Add(StringDecoder.Decode(~-1307809919 ^ 1307767434),links);
                            }
                            
                        }
                        else
                        {
                            // The alternate lookup writes the same fields and shared state as
                            // LoadSourceLink, using its own forms and field keys.
                            LoadAlternateSourceLink(reader[StringDecoder.Decode(-1401177042 ^ -1401174442)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(2141654226 << 4 ^ -93276252)]));
                            if (this.returnFlag == 1)
                            {
                                entry.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788154361),sourceBillNo);
                                entry.Add(StringDecoder.Decode(~1518635174 ^ -1518613015),StringDecoder.Decode(-845747266 ^ -845676682));
                                entry.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222698450),StringDecoder.Decode(-1529850518 >> 1 ^ -764922229));
                                entry.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845483382),StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895204562));
                                entry.Add(StringDecoder.Decode(1164412270 ^ 1164373402),Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591894045)]));
                                entry.Add(StringDecoder.Decode(446273902 ^ 446230652),sourceEntryId);
                                JArray links = new JArray();
                                JObject link = new JObject();
                                LoadLinkBaseQty(SessionState.StartTicks, SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222697828),StringDecoder.Decode(-12474357 ^ -12532775));
                                link.Add(StringDecoder.Decode(-1967494588 ^ -1967455274),StringDecoder.Decode(1740485071 ^ 1740442153));
                                link.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474830051),SessionState.StartTicks);
                                link.Add(StringDecoder.Decode(2141654226 << 4 ^ -93214956),SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(-1549443950 ^ -1549519116),SessionState.DiscountRate);
                                link.Add(StringDecoder.Decode(1560397665 ^ 1560325585),quantity);
                                links.Add(link);
                                entry.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222263434),links);
                            }
                            else
                            {
                                // Only this branch (alternate source type, normal line) uses
                                // LoadAlternateLinkBaseQty; the other three branches use
                                // LoadLinkBaseQty.
                                entry.Add(StringDecoder.Decode(-553220053 ^ -553131789),sourceBillNo);
                                entry.Add(StringDecoder.Decode(1612404971 ^ 1612440155),StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36420128));
                                entry.Add(StringDecoder.Decode(1506986634 ^ 1507041548),StringDecoder.Decode(-1833269755 ^ -1833264581));
                                entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204005584),StringDecoder.Decode(unchecked(-(-222785620)) ^ 222717016));
                                entry.Add(StringDecoder.Decode(565976776 ^ 566064700),Convert.ToString(reader[StringDecoder.Decode(539804118 ^ 539802542)]));
                                entry.Add(StringDecoder.Decode(300211582 >> 5 ^ 9326585),sourceEntryId);
                                JArray links = new JArray();
                                JObject link = new JObject();
                                LoadAlternateLinkBaseQty(SessionState.StartTicks, SessionState.EndTicks);
                                unchecked {
                                    link.Add(StringDecoder.Decode(-2094072618 - 505633302 ^ 1695206384),StringDecoder.Decode(-(-788213537) ^ 788153587));
                                }
                                
                                link.Add(StringDecoder.Decode(-1944616155 ^ -1944655177),StringDecoder.Decode(1340944928 ^ 1340967366));
                                link.Add(StringDecoder.Decode(~-1186437358 ^ 1186394391),SessionState.StartTicks);
                                link.Add(StringDecoder.Decode(2131130859 << 2 ^ -65499752),SessionState.EndTicks);
                                link.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727771605),SessionState.DiscountRate);
                                link.Add(StringDecoder.Decode(565976776 ^ 566064248),quantity);
                                links.Add(link);
                                entry.Add(StringDecoder.Decode(2131130859 << 2 ^ -65499816),links);
                            }
                            
                        }
                        
                        // The entry is added after all its fields, so its members keep the order
                        // in which they were added above.
                        entries.Add(entry);
                    }
                    
                    // A single sub-entry carries billDate, a fixed 100, and the line totals, with
                    // each total stored under two keys.
                    JArray subEntries = new JArray();
                    JObject subEntry = new JObject();
                    subEntry.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262221946),billDate);
                    subEntry.Add(StringDecoder.Decode(1897733698 << 4 ^ 298879038),100);
                    subEntry.Add(StringDecoder.Decode(1879443545 ^ 1879532651),quantityTotal);
                    subEntry.Add(StringDecoder.Decode(-891464673 ^ -891537329),amountTotal);
                    subEntry.Add(StringDecoder.Decode(-553220053 ^ -553130941),amountTotal);
                    subEntry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511219896),quantityTotal);
                    subEntries.Add(subEntry);
                    // The sub-entry array is added to the request, not to the model, and the
                    // entries array is added to the model just before the model itself goes into
                    // the request.
                    request.Add(StringDecoder.Decode(-958320926 ^ -958381532),subEntries);
                    model.Add(StringDecoder.Decode(1050486580 ^ 1050430420),entries);
                    request.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005643208),model);
                    // The request is written as compact JSON with no indentation.
                    string json = request.ToString(Newtonsoft.Json.Formatting.None, null);
                    // String.Replace swaps every occurrence of one fixed text for another across
                    // the whole serialized request, values included, before it is sent.
                    json = json.Replace(StringDecoder.Decode(2141654226 << 4 ^ -93278166), StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275166807));
                    // Save returns the server's JSON reply, and success is read from a member
                    // nested three levels deep in it.
                    string response = client.Save(formId, json);
                    JObject result = JObject.Parse(response);
                    bool success =unchecked(result[StringDecoder.Decode(-1833269755 ^ -1833270805)][StringDecoder.Decode(-(643147530) ^ -643145976)][StringDecoder.Decode(-(-1035356050) ^ 1035358092)].Value<bool>());
                    if (success)
                    {
                        // On success the new document's integer id and the array of saved records
                        // are read from the same reply; the first record supplies the number used
                        // by Submit and Audit.
                        int billId = unchecked(result[StringDecoder.Decode(-35452886 - -1769654514 ^ 1734203122)][StringDecoder.Decode(-2094072618 - 505633302 ^ 1695260826)].Value<int>());
                        JArray savedBills = JArray.Parse(result[StringDecoder.Decode(1264330365 ^ 1264329107)][StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638932127)].ToString());
                        // savedBills[0] requires the reply to list at least one saved record.
                        string savedNumber = savedBills[0][StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626361025)].ToString();
                        // Submit must run before Audit. The bill is logged as done only when both
                        // report success.
                        JObject submitResult = JObject.Parse(client.Submit(formId, StringDecoder.Decode(936446317 << 2 ^ -549179920) + savedNumber + StringDecoder.Decode(2141654226 << 4 ^ -93272670)));
                        if (!unchecked(submitResult[StringDecoder.Decode(-1833269755 ^ -1833270805)][StringDecoder.Decode(-(643147530) ^ -643145976)][StringDecoder.Decode(-(-1035356050) ^ 1035358092)].Value<bool>()))
                        {
                            return false;
                        }
                        JObject auditResult = JObject.Parse(client.Audit(formId, StringDecoder.Decode(1164412270 ^ 1164414250) + savedNumber + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138883476)));
                        if (!unchecked(auditResult[StringDecoder.Decode(-1833269755 ^ -1833270805)][StringDecoder.Decode(-(643147530) ^ -643145976)][StringDecoder.Decode(-(-1035356050) ^ 1035358092)].Value<bool>()))
                        {
                            return false;
                        }
                        // The success log line is assembled from six parts: the existing log text,
                        // the id and the number, each set off by fixed texts.
                        TextBox logTarget = MainWindow.txtlog;
                        object previousLog = logTarget.Text;
                        object[] parts = new object[6];
                        parts[0]=previousLog;
                        parts[1]=StringDecoder.Decode(586015962 ^ 586018756);
                        parts[2]=billId;
                        parts[3]=StringDecoder.Decode(1604961519 ^ 1604964319);
                        parts[4]=savedNumber;
                        parts[5]=StringDecoder.Decode(629784192 >> 5 ^ 19681274);
                        logTarget.Text = string.Concat(parts);
                        // Only with SessionState.IsPosted is the log scrolled to its end and tab 1
                        // selected after each bill.
                        if (SessionState.IsPosted)
                        {
                            this.MainWindow.txtlog.Focus();
                            this.MainWindow.txtlog.Select(MainWindow.txtlog.TextLength, 0);
                            this.MainWindow.txtlog.ScrollToCaret();
                            this.MainWindow.MainTabControl.SelectedIndex = 1;
                        }
                        
                        return true;
                    }
                    else
                    {
                        // A rejected save adds the bill number to the abort box, then appends the
                        // first error message from the reply to Txterr.
                        TextBox abortBox = MainWindow.TxtAbort;
                        abortBox.Text = abortBox.Text + billNo + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227111);
                        // The error list is parsed from a nested member of the reply, and
                        // errors[0] requires at least one error in that list.
                        JArray errors = JArray.Parse(unchecked(result[StringDecoder.Decode(-958320926 ^ -958322420)][StringDecoder.Decode(399096865 + -990121865 ^ -591025306)][StringDecoder.Decode(-1386725872 + -1758807913 ^ 1149435043)]).ToString());
                        string message = errors[0][StringDecoder.Decode(-1066751833 ^ -1066753357)].ToString();
                        this.MainWindow.Txterr.Text = unchecked(MainWindow.Txterr.Text + StringDecoder.Decode(-(247494372) ^ -247486004) + message + StringDecoder.Decode(-(-788213537) ^ 788213039));
                        this.MainWindow.MainTabControl.SelectedIndex = 2;
                        return false;
                    }
                    
                }
                // Reached only when login did not return 1; the bill is reported as failed without
                // its own error line.
                return false;
            }
            finally
            {
                // Disposing the connection also ends the line reader, which is never closed
                // explicitly, on every return path above.
                if (connection != null) ((System.IDisposable)connection).Dispose();
            }
        }
        
        /// <summary>
        /// Reads one value for a link from the server and stores it in SessionState.DiscountRate.
        /// It sets the value when exactly one row comes back and sets 0 when the count is anything
        /// else. Each call creates its own client and logs in again. If that login does not return
        /// 1, DiscountRate keeps the value it had before the call.
        /// </summary>
        private void LoadLinkBaseQty(long headId, long entryId)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(Convert.ToString(SessionState.ServerAddress));
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName,SessionState.LanguageCode, SessionState.DefaultPort);
            // The login state key is read the same way as in ImportBill, and only 1 continues.
            int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(936446317 << 2 ^ -549181534)].Value<int>();
            if (loginState == 1)
            {
                string formId = StringDecoder.Decode(-122797193 ^ -122751621);
                string fieldKeys = StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548925563);
                // headId and entryId are numbers appended to the filter text, so no quote escaping
                // is applied to them.
                string filter = StringDecoder.Decode(-1549443950 ^ -1549418130) + headId + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638973551) + entryId;
                string orderString = "";
                // Zero is sent for the top-row, start-row and limit members, and an empty order
                // string is sent.
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject();
                query.Add(StringDecoder.Decode(-1066751833 ^ -1066739997),formId);
                query.Add(StringDecoder.Decode(1604961519 ^ 1604958907),fieldKeys);
                query.Add(StringDecoder.Decode(1604961519 ^ 1604958853),filter);
                query.Add(StringDecoder.Decode(990159936 >> 6 ^ 15494167),orderString);
                query.Add(StringDecoder.Decode(~-1508531829 ^ 1508516052),topRowCount);
                query.Add(StringDecoder.Decode(1264330365 ^ 1264343239),startRow);
                query.Add(StringDecoder.Decode(-9192908 >> 6 ^ -151514),limit);
                string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
                // ExecuteBillQuery returns one list per result row, holding the requested field
                // values in order; only the first field is used.
                List<List<object>> rows = client.ExecuteBillQuery(queryJson);
                int rowCount = rows.Count;
                // The row count must be exactly 1 to take a value. Zero rows or several rows both
                // give 0, so two matching rows also set the rate to 0.
                if (rowCount == 1)
                {
                    List<object> row = rows[0];
                    SessionState.DiscountRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    SessionState.DiscountRate = 0d;
                }
                
            }
            
        }
        
        /// <summary>
        /// Does the same as LoadLinkBaseQty but queries its own form with its own field keys and
        /// filter texts, writing the result to the same SessionState.DiscountRate. It is called
        /// only for alternate-type lines that are not returns.
        /// </summary>
        private void LoadAlternateLinkBaseQty(long headId, long entryId)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(Convert.ToString(SessionState.ServerAddress));
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName,SessionState.LanguageCode, SessionState.DefaultPort);
            int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(-(643147530)) ^ -643147040)].Value<int>();
            if (loginState == 1)
            {
                string formId = StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232562378);
                string fieldKeys = StringDecoder.Decode(-1461891257 ^ -1461968379);
                string filter = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005617052) + headId + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591064260) + entryId;
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject();
                query.Add(StringDecoder.Decode(-845747266 ^ -845769222),formId);
                query.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262151716),fieldKeys);
                query.Add(StringDecoder.Decode(~1518635174 ^ -1518663373),filter);
                query.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247466086),orderString);
                query.Add(StringDecoder.Decode(-12474357 ^ -12462421),topRowCount);
                query.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33225957),startRow);
                query.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36401446),limit);
                string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
                List<List<object>> rows = client.ExecuteBillQuery(queryJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
                {
                    List<object> row = rows[0];
                    SessionState.DiscountRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    SessionState.DiscountRate = 0d;
                }
                
            }
            
        }
        
        /// <summary>
        /// Finds the source record of a line and stores its four values: StartTicks and EndTicks in
        /// SessionState, and sourceBillNo and sourceEntryId in this instance. Exactly one result
        /// row sets all four, and any other count resets them to 0 and "". The current returnFlag
        /// selects which form and filter are queried. Nothing is written when login does not return
        /// 1.
        /// </summary>
        private void LoadSourceLink(string billNo, long entryId)
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(Convert.ToString(SessionState.ServerAddress));
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName,SessionState.LanguageCode, SessionState.DefaultPort);
            int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807722)].Value<int>();
            if (loginState == 1)
            {
                string orderString;
                int topRowCount;
                int startRow;
                int limit;
                JObject query;
                string queryJson;
                List<List<object>> rows;
                int rowCount;
                List<object> row;
                // With returnFlag 1 the query uses the return form, field keys and filter; with 0
                // it uses the other set. The bill number is passed through EscapeQuotes, and the
                // numeric entryId is appended as is.
                if (returnFlag == 1)
                {
                    formId = StringDecoder.Decode(149741408 ^ 149801896);
                    fieldKeys = StringDecoder.Decode(1508635977 ^ 1508843631);
                    filter = StringDecoder.Decode(-217439239 ^ -217424341) + EscapeQuotes(billNo) + StringDecoder.Decode(-1025690180 ^ -1025908692) + entryId;
                }
                else
                {
                    formId = StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922443598);
                    fieldKeys = StringDecoder.Decode(1557292096 ^ 1557574020);
                    filter = StringDecoder.Decode(1340944928 ^ 1340952562) + EscapeQuotes(billNo) + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487417410) + entryId;
                }
                
                orderString = "";
                topRowCount = 0;
                startRow = 0;
                limit = 0;
                query = new JObject();
                query.Add(StringDecoder.Decode(990159936 >> 6 ^ 15494357),formId);
                query.Add(StringDecoder.Decode(1411227564 ^ 1411244536),fieldKeys);
                query.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735729012),filter);
                query.Add(StringDecoder.Decode(-853083340 ^ -853113422),orderString);
                query.Add(StringDecoder.Decode(1269474787 ^ 1269488451),topRowCount);
                query.Add(StringDecoder.Decode(1889502137 ^ 1889533187),startRow);
                query.Add(StringDecoder.Decode(437428798 ^ 437443824),limit);
                queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
                rows = client.ExecuteBillQuery(queryJson);
                rowCount = rows.Count;
                // The single row must hold at least four values, read in order as StartTicks,
                // EndTicks, source bill number and source entry id.
                if (rowCount == 1)
                {
                    row = rows[0];
                    SessionState.StartTicks = Convert.ToInt64(row[0]);
                    SessionState.EndTicks = Convert.ToInt64(row[1]);
                    sourceBillNo = Convert.ToString(row[2]);
                    sourceEntryId = Convert.ToInt64(row[3]);
                }
                else
                {
                    // A missing or ambiguous match clears all four values, so the entry then gets
                    // an empty source number and zero ids.
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    sourceBillNo = "";
                    sourceEntryId = 0L;
                }
                
            }
            
        }
        
        /// <summary>
        /// Alternate form of LoadSourceLink for lines whose source type matched neither of the two
        /// fixed texts in ImportBill. It follows the same returnFlag choice, the same single-row
        /// rule and the same four outputs, using its own forms, field keys and filter texts.
        /// </summary>
        private void LoadAlternateSourceLink(string billNo, long entryId)
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(Convert.ToString(SessionState.ServerAddress));
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName,SessionState.LanguageCode, SessionState.DefaultPort);
            int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(-1804364295 ^ -1804363793)].Value<int>();
            if (loginState == 1)
            {
                string orderString;
                int topRowCount;
                int startRow;
                int limit;
                JObject query;
                string queryJson;
                List<List<object>> rows;
                int rowCount;
                List<object> row;
                if (returnFlag == 1)
                {
                    formId = StringDecoder.Decode(-1066751833 ^ -1066787501);
                    fieldKeys = StringDecoder.Decode(1456900792 ^ 1456989268);
                    filter = StringDecoder.Decode(~-836359424 ^ 836348205) + EscapeQuotes(billNo) + StringDecoder.Decode(-891464673 ^ -891447797) + entryId;
                }
                else
                {
                    formId = StringDecoder.Decode(300211582 >> 5 ^ 9409311);
                    fieldKeys = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144173657);
                    filter = StringDecoder.Decode(1269474787 ^ 1269487665) + EscapeQuotes(billNo) + StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845395154) + entryId;
                }
                
                orderString = "";
                topRowCount = 0;
                startRow = 0;
                limit = 0;
                query = new JObject();
                query.Add(StringDecoder.Decode(~-2086189176 ^ 2086192691),formId);
                query.Add(StringDecoder.Decode(1340944928 ^ 1340951668),fieldKeys);
                query.Add(StringDecoder.Decode(~1518635174 ^ -1518663373),filter);
                query.Add(StringDecoder.Decode(149741408 ^ 149725670),orderString);
                query.Add(StringDecoder.Decode(1889502137 ^ 1889533209),topRowCount);
                query.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631598290),startRow);
                query.Add(StringDecoder.Decode(751647727 ^ 751650081),limit);
                queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
                rows = client.ExecuteBillQuery(queryJson);
                rowCount = rows.Count;
                if (rowCount == 1)
                {
                    row = rows[0];
                    SessionState.StartTicks = Convert.ToInt64(row[0]);
                    SessionState.EndTicks = Convert.ToInt64(row[1]);
                    sourceBillNo = Convert.ToString(row[2]);
                    sourceEntryId = Convert.ToInt64(row[3]);
                }
                else
                {
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    sourceBillNo = "";
                    sourceEntryId = 0L;
                }
                
            }
            
        }
    }
}
