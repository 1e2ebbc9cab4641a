/*
 * Checks that a table read over OLE DB has three required columns and, if it does, sends its rows
 * one at a time to K3Cloud.Integration.ErpGateway while reporting progress on HostForm. ImportData
 * opens a connection from App.Records.SessionState.ServerVersion, runs a query built around
 * SessionState.ClientVersion and compares the column names it returns. Any missing column writes a
 * message to Txterr and ends the import. Otherwise a second query is counted, then read row by
 * row; only rows whose second QueryBillInt result is 0 go to SaveBillGroup2, and each outcome is
 * appended to Txterr or txtlog.
 */
#pragma warning disable 1591
namespace DataImport3 {
    using System;
    using System.Data;
    using System.Windows.Forms;
    
    /// <summary>
    /// Holds no state of its own beyond the two public fields, and everything runs synchronously
    /// inside ImportData on the calling thread.
    /// </summary>
    internal sealed class ImportValidator {
        /// <summary>
        /// Overwritten twice per import: first with the row count of the validation query, then
        /// with the row count of the import query, which is the value used for the progress bar.
        /// </summary>
        public int RowCount;
        /// <summary>
        /// Must be set before ImportData is called; every step reads or writes its controls, so a
        /// null form throws on the first line that uses it.
        /// </summary>
        public K3Cloud数据接口.MainForm HostForm;
        
        public void ImportData() {
            DateTime starttime;
            starttime = default(DateTime);
            // Elapsed time from starttime, in the unit named by the decoded interval text passed
            // to DateDiff; it is divided by 60 before display.
            double millisTimerTime = 0;
            bool Flag;
            
            // Sized for 25 columns, but only entries 0 to 2 are ever set, and only those three
            // have cases in the check below, so the rest add no message.
            bool[] columnFound = new Boolean[25];
            // Taken before validation, so the elapsed time shown later includes the column check
            // and both queries.
            starttime = DateTime.Now;
            this.HostForm.Lb.Visible = true;
            this.HostForm.Lb.Text = Resources.StringDecoder.Decode(-1025690180 ^ -1025690224);
            // Txterr and txtlog are reset to decoded header text here, so messages from an earlier
            // run are cleared before new ones are appended.
            this.HostForm.Txterr.Text = Resources.StringDecoder.Decode(-976626665 ^ -976625565);
            this.HostForm.Txterr.Text = this.HostForm.Txterr.Text + Resources.StringDecoder.Decode(1612404971 ^ 1612404915);
            // The explicit Refresh calls repaint the controls now, because the form does not get
            // to paint again until this method returns or DoEvents runs.
            this.HostForm.Txterr.Refresh();
            this.HostForm.txtlog.Text = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638939991);
            this.HostForm.txtlog.Text = this.HostForm.txtlog.Text + Resources.StringDecoder.Decode(~-1186437358 ^ 1186437301);
            this.HostForm.txtlog.Refresh();
            this.HostForm.Lb.Refresh();
            this.HostForm.Refresh();
            // Starts true; any one missing required column sets it to false.
            Flag = true;
            System.Data.OleDb.OleDbConnection OleDbConnection1 = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ServerVersion);
            try {
                OleDbConnection1.Open();
                // The validation query text is built in SessionState.BuildNumber, so this shared
                // value is overwritten on every call.
                App.Records.SessionState.BuildNumber = Resources.StringDecoder.Decode(-1025690180 ^ -1025688624);
                App.Records.SessionState.BuildNumber = App.Records.SessionState.BuildNumber + Resources.StringDecoder.Decode(550157192 - 516962601 ^ 33197275) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-1482642865 ^ -1482644263);
                System.Data.OleDb.OleDbCommand OleDbCommand1 = new System.Data.OleDb.OleDbCommand(App.Records.SessionState.BuildNumber, OleDbConnection1);
                System.Data.OleDb.OleDbDataReader OleDbDataReader1 = OleDbCommand1.ExecuteReader();
                DataTable DataTable0 = new DataTable();
                System.Data.DataTable dataTable = DataTable0;
                // Load pulls every row, yet only the column names and the row count are used from
                // this table.
                dataTable.Load(OleDbDataReader1);
                this.RowCount = DataTable0.Rows.Count;
                
                int num = 0;
                // Matching is exact string equality, so a column whose name differs only in case
                // or spacing does not count as found.
                while (num <= DataTable0.Columns.Count - 1)
                {
                    string columnName = DataTable0.Columns[num].ColumnName;
                    if (columnName != null)
                    {
                        if (columnName == Resources.StringDecoder.Decode(47627905 + -1307333367 ^ -1259713672))
                        {
                            columnFound[0] = true;
                        }
                        else
                        {
                            if (columnName == Resources.StringDecoder.Decode(~1518635174 ^ -1518646307))
                            {
                                columnFound[1] = true;
                            }
                            else
                            {
                                if (columnName == Resources.StringDecoder.Decode(-1833269755 ^ -1833261291))
                                {
                                    columnFound[2] = true;
                                }
                            }
                        }
                    }

                    num++;
                }
                // Each missing column appends its own message, so with columns 0 and 2 absent
                // Txterr gets two messages and Flag ends false.
                for (int j = 0, loopTo2 = columnFound.Length - 1; j <= loopTo2; j++)
                    {
                        if (!columnFound[j])
                        {
                            switch (j)
                            {
                                case 0:
                                    {
                                        this.HostForm.Txterr.Text += Resources.StringDecoder.Decode(1340944928 ^ 1340937020);
                                        Flag = false;
                                        break;
                                    }

                                case 1:
                                    {
                                        this.HostForm.Txterr.Text += Resources.StringDecoder.Decode(1560397665 ^ 1560411125);
                                        Flag = false;

                                        break;
                                    }

                                case 2:
                                    {
                                        this.HostForm.Txterr.Text += Resources.StringDecoder.Decode(629784192 >> 5 ^ 19688590);
                                        Flag = false;

                                        break;
                                    }
                            }
                        }
                    }

                // The table and reader are released before the finally block disposes the
                // connection.
                DataTable0.Dispose();
                OleDbDataReader1.Close();
            }
            finally {
                // Runs on success and on any exception from Open or the query, so the connection
                // is released either way and the exception still propagates.
                if (OleDbConnection1 != null) ((IDisposable)OleDbConnection1).Dispose();
            }
            // Stops before any row is sent to the ERP gateway; MainTabControl index 2 is the same
            // tab selected when a save returns an empty result.
            if (!Flag)
            {
                System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.Decode(378943817 ^ 378943043), Resources.StringDecoder.Decode(1057489755 - -204641045 ^ 1262130772));
                this.HostForm.MainTabControl.SelectedIndex = 2;
                this.HostForm.Lb.Text    = "";
                this.HostForm.Lb.Refresh();
                this.HostForm.Refresh();
                return;
            }
            // A new connection is needed because the first one was disposed in the finally block
            // above.
            OleDbConnection1 = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ServerVersion);
            try
            {
                OleDbConnection1.Open();
                // The import query is assembled from three pieces of decoded text around
                // SessionState.ClientVersion, plus two more appended below.
                string text = Resources.StringDecoder.Decode(-1384095688 ^ -1384095482) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(~-1186437358 ^ 1186437513);
                text += Resources.StringDecoder.Decode(437428798 ^ 437427962);
                text += Resources.StringDecoder.Decode(-2039083828 + 1938528375 ^ -100558413);
                System.Data.OleDb.OleDbCommand OleDbCommand1 = new System.Data.OleDb.OleDbCommand(text, OleDbConnection1);
                System.Data.OleDb.OleDbDataReader OleDbDataReader1 = OleDbCommand1.ExecuteReader();
                DataTable DataTable0 = new DataTable();
                System.Data.DataTable dataTable = DataTable0;
                dataTable.Load(OleDbDataReader1);
                // This first execution only counts rows; the command is executed again below to
                // stream them. With 40 rows the bar's Maximum becomes 40 and num runs from 1 to
                // 40.
                this.RowCount = DataTable0.Rows.Count;
                DataTable0.Dispose();
                OleDbDataReader1 = OleDbCommand1.ExecuteReader();
                // With zero rows the progress bar stays hidden, the loop body never runs and only
                // the final status text is set.
                if (this.RowCount > 0)
                {
                    this.HostForm.ProgressIndicator.Maximum = this.RowCount;
                    this.HostForm.ProgressIndicator.Visible = true;
                    this.HostForm.Lb.Visible = true;
                }
                // Cleared once before the loop; nothing in this method sets it again.
                App.Records.SessionState.IsDirty = false;
                // One-based row counter, shown in Lb as num of RowCount and used directly as the
                // progress value.
                int num = 1;
                while (OleDbDataReader1.Read())
                {
                    // Lets the form handle pending messages between rows, so the window repaints
                    // and accepts input during a long import.
                    System.Windows.Forms.Application.DoEvents();
                    TextBox lb = this.HostForm.Lb;
                    string[] values = new string[5];
                    values[0] = Resources.StringDecoder.Decode(-958320926 ^ -958320802);
                    values[1] = Convert.ToString(num);
                    values[2] = Resources.StringDecoder.Decode(300211582 >> 5 ^ 9381677);
                    values[3] = Convert.ToString(this.RowCount);
                    values[4] = Resources.StringDecoder.Decode(1411227564 ^ 1411227252);
                    lb.Text = string.Concat(values);
                    this.HostForm.Lb.Refresh();
                    this.HostForm.ProgressIndicator.Value = num;
                    this.HostForm.ProgressIndicator.Refresh();
                    TextBox txtlog = this.HostForm.txtlog;
                    // Appends the current time and two column values of this row to the existing
                    // txtlog text, so the log grows by one entry per row.
                    string[] array = new string[7];
                    array[0] = this.HostForm.txtlog.Text;
                    array[1] = Convert.ToString(DateTime.Now);
                    array[2] = Resources.StringDecoder.Decode(-958320926 ^ -958320836);
                    array[3] = Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(-9192908 >> 6 ^ -134548)]);
                    array[4] = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -146600);
                    array[5] = Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(-2039083828 + 1938528375 ^ -100563885)]);
                    array[6] = Resources.StringDecoder.Decode(565976776 ^ 565976262);
                    txtlog.Text = string.Concat(array);
                    this.HostForm.Txterr.Refresh();
                    // Both lookups take a column value converted to a string; rdtype is passed on
                    // to SaveBillGroup2, errtype only gates the save.
                    int rdtype = K3Cloud.Integration.ErpGateway.QueryBillInt(Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(-958320926 ^ -958329328)]));
                    int errtype = K3Cloud.Integration.ErpGateway.QueryBillInt(Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668932294)]));
                    // Rows with a nonzero errtype are skipped without any message but still
                    // advance num, the progress bar and the elapsed time.
                    if (errtype == 0)
                    {
                        string fromCloud = K3Cloud.Integration.ErpGateway.SaveBillGroup2(rdtype, Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(1889502137 ^ 1889517373)]), Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(1560397665 ^ 1560405617)]));
                        // An empty result from SaveBillGroup2 is the only case that writes to
                        // Txterr; any other string counts as success and goes to txtlog.
                        if (fromCloud == "")
                        {
                            TextBox txterr = this.HostForm.Txterr;
                            txterr.Text = txterr.Text + Resources.StringDecoder.Decode(-1076029917 ^ -1076028477) + Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(-891464673 ^ -891459429)]) + Resources.StringDecoder.Decode(539804118 ^ 539819212);
                            this.HostForm.Txterr.Focus();
                            // Putting a zero-length selection at TextLength and scrolling to the
                            // caret keeps the newest message in view.
                            this.HostForm.Txterr.Select(this.HostForm.Txterr.TextLength, 0);
                            this.HostForm.Txterr.ScrollToCaret();
                            this.HostForm.MainTabControl.SelectedIndex = 2;
                        }
                        else
                        {
                            TextBox txtlog2 = this.HostForm.txtlog;
                            string text2 = txtlog2.Text;
                            string[] array2 = new string[6];
                            array2[0] = text2;
                            array2[1] = Resources.StringDecoder.Decode(-908130927 ^ -908129377);
                            array2[2] = Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(-678514653 - -1189823497 ^ 511297704)]);
                            array2[3] = Resources.StringDecoder.Decode(-(1591876197) ^ -1591875541);
                            array2[4] = Convert.ToString(OleDbDataReader1[Resources.StringDecoder.Decode(1314915865 ^ 1314924297)]);
                            array2[5] = Resources.StringDecoder.Decode(550157192 - 516962601 ^ 33210217);
                            txtlog2.Text = string.Concat(array2);
                            this.HostForm.txtlog.Focus();
                            this.HostForm.txtlog.Select(this.HostForm.txtlog.TextLength, 0);
                            this.HostForm.txtlog.ScrollToCaret();
                            // A successful save switches MainTabControl to index 1, so the tab
                            // shown after the loop follows the last row that reached a save.
                            this.HostForm.MainTabControl.SelectedIndex = 1;
                        }
                    }
                    // Recomputed after every row so StatusLabel shows a running elapsed time,
                    // formatted with decoded format text after dividing by 60.
                    millisTimerTime = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.Decode(1050486580 ^ 1050487046), starttime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                    this.HostForm.StatusLabel.Text = Resources.StringDecoder.Decode(308656770 ^ 308655290) + Microsoft.VisualBasic.Strings.Format((millisTimerTime / 60.0), Resources.StringDecoder.Decode(-1833269755 ^ -1833269177)) + Resources.StringDecoder.Decode(990159936 >> 6 ^ 15473867);
                    this.HostForm.Refresh();
                    num++;
                }
                // After the last row the bar is hidden and the final elapsed time is written the
                // same way as inside the loop.
                this.HostForm.ProgressIndicator.Visible = false;
                millisTimerTime = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.Decode(550157192 - 516962601 ^ 33197165), starttime, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                this.HostForm.StatusLabel.Text = Resources.StringDecoder.Decode(-(247494372) ^ -247494876) + Microsoft.VisualBasic.Strings.Format((millisTimerTime / 60.0), Resources.StringDecoder.Decode(-853083340 ^ -853084810)) + Resources.StringDecoder.Decode(1740485071 ^ 1740488597);
                this.HostForm.Lb.Text = Resources.StringDecoder.Decode(1411227564 ^ 1411224984);
                // The reader is closed here on success, while the finally block below disposes the
                // connection whether or not an exception was thrown.
                OleDbDataReader1.Close();
            }
            finally
            {
                if (OleDbConnection1 != null)
                {
                    OleDbConnection1.Dispose();
                }
            }
        }
    }
}
