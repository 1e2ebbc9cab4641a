/*
 * Exports rows from an OleDb table into ERP bills through the Web API client, driven from a
 * WinForms form on the UI thread. RunSync first checks that the table has the required columns.
 * When SessionState.IsApproved is set, it also checks each row through ErpGateway.TryLoadBill2 and
 * LookupMaterial. It then calls ExportBill for each row with Use_YN 'Y'; ExportBill groups all
 * rows of the same Type and table name into one bill, then saves, submits and audits it.
 * LookupMaterial and LoadTaxRate return their findings through static SessionState fields, which
 * the caller reads right after each call, so each lookup must run before the code that reads its
 * results. All progress, logs and errors go to OwnerForm's controls.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Collections.Generic;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Microsoft.VisualBasic;

namespace SyncTasks
{
    /// <summary>
    /// Keeps no state of its own apart from OwnerForm. Lookup results pass between methods through
    /// static SessionState members, so two runs at once, on one instance or two, would overwrite
    /// each other's lookup values.
    /// </summary>
    internal sealed class VoucherSyncer
    {
        /// <summary>
        /// Receives every status, log and error message and must be assigned before RunSync runs,
        /// since each phase writes to it without a null check. Txterr collects errors, txtlog the
        /// per-bill log, TxtAbort the table names of failed bills, Lb the current phase,
        /// StatusLabel the elapsed time, and MainTabControl switches between the log page (1) and
        /// the error page (2).
        /// </summary>
        public K3Cloud数据接口.MainForm OwnerForm;

        /// <summary>
        /// Runs the whole job on the calling UI thread and keeps the window responsive by calling
        /// Application.DoEvents inside the long loops. The run stops early at the row limit, at a
        /// missing column, or, when validation is on, after any failed row check. Otherwise it
        /// exports every enabled row and reports each failure without stopping.
        /// </summary>
        public void RunSync()
        {
            // Holds whole minutes, because every DateDiff below uses the "n" interval. The status
            // text shows elapsed / 60 formatted with two decimals, so 90 minutes displays as 1.50.
            double elapsed = 0.0;
            DateTime startTime = default(DateTime);
            bool isValid = false;
            // One flag per required column, set while scanning the table's column names. The array
            // has 28 slots, but only indices 0 to 24 have a matching case in either switch, so
            // slots 25 to 27 stay false and never produce a message.
            bool[] columnFound = new bool[]
            {
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false
            };
            // Row-limit gate. With RowCount 10 the run goes ahead; with 11 it stops here unless
            // ValidFlags[87] is true. This branch only shows the message box, so earlier screen
            // text is left as it was.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[87])
            {
                MessageBox.Show("演示版只允许10条数据传输。", "抱歉", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // startTime anchors every elapsed-time readout written to StatusLabel for the rest
                // of the run.
                startTime = DateTime.Now;
                // Lb is shown from the start and serves as the phase label for every later step.
                this.OwnerForm.Lb.Visible = true;
                this.OwnerForm.Lb.Text = "正在检查数据...";
                // Both text boxes are emptied so each run shows only its own messages; every later
                // step only appends to them.
                this.OwnerForm.Txterr.Text = "";
                this.OwnerForm.txtlog.Text = "";
                this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "检查参数配置表的数据供传输使用。";
                this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "\r\n";
                // Each Refresh repaints the control at once, because the UI thread does not return
                // to the message loop until the run ends or DoEvents is called.
                this.OwnerForm.Txterr.Refresh();
                this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + "检查参数配置表的数据。";
                this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + "\r\n";
                this.OwnerForm.txtlog.Refresh();
                // isValid starts true and the checks below only ever set it to false, so any
                // single failed check is enough to stop the run.
                isValid = true;
                this.OwnerForm.Lb.Refresh();
                this.OwnerForm.Refresh();
                // SessionState.ServerVersion serves as the OleDb connection string and
                // SessionState.ClientVersion as the table name joined into the SQL text. Every
                // query in this file uses the same pair.
                using (OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                {
                    oleDbConnection.Open();
                    string cmdText = "select * ";
                    // Ordering by cs_id means the query fails outright if the table has no cs_id
                    // column, even though cs_id is not among the columns checked below.
                    cmdText = cmdText + " FROM " + SessionState.ClientVersion + " order by cs_id ";
                    OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText), oleDbConnection);
                    // CommandTimeout 0 lets this first read wait without a time limit; the later
                    // commands keep the provider's default timeout.
                    oleDbCommand.CommandTimeout = 0;
                    OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                    DataTable dataTable = new DataTable();
                    // Loading the result into a DataTable gives its column set even when the table
                    // has no rows, so the header check also works on an empty table.
                    dataTable.Load(oleDbDataReader);
                    // The switch matches names exactly and with case, so a column named "type"
                    // does not count as "Type". Columns with no case are ignored.
                    for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
                    {
                        string columnName = dataTable.Columns[i].ColumnName;
                        if (columnName != null)
                        {
                            switch (columnName)
                            {
                                case "Type":
                                    columnFound[0] = true;
                                    break;
                                case "CHName":
                                    columnFound[1] = true;
                                    break;
                                case "NAME":
                                    columnFound[2] = true;
                                    break;
                                case "有效期为空则取消传输附表":
                                    columnFound[3] = true;
                                    break;
                                case "有效期为空则取消传输附件":
                                    columnFound[4] = true;
                                    break;
                                case "Data_Org":
                                    columnFound[5] = true;
                                    break;
                                case "NeedTime":
                                    columnFound[6] = true;
                                    break;
                                case "NeedFJ":
                                    columnFound[7] = true;
                                    break;
                                case "NeedFL2":
                                    columnFound[8] = true;
                                    break;
                                case "HaveFJ":
                                    columnFound[9] = true;
                                    break;
                                case "HaveFL2":
                                    columnFound[10] = true;
                                    break;
                                case "FL21":
                                    columnFound[11] = true;
                                    break;
                                case "FL22":
                                    columnFound[12] = true;
                                    break;
                                case "Use_YN":
                                    columnFound[13] = true;
                                    break;
                                case "Margin":
                                    columnFound[14] = true;
                                    break;
                                case "Sel_View":
                                    columnFound[15] = true;
                                    break;
                                case "Column_View":
                                    columnFound[16] = true;
                                    break;
                                case "UserID":
                                    columnFound[17] = true;
                                    break;
                                case "Pass":
                                    columnFound[18] = true;
                                    break;
                                case "AcctID":
                                    columnFound[19] = true;
                                    break;
                                case "LCID":
                                    columnFound[20] = true;
                                    break;
                                case "BusinessType":
                                    columnFound[21] = true;
                                    break;
                                case "Version":
                                    columnFound[22] = true;
                                    break;
                                case "Session_ID":
                                    columnFound[23] = true;
                                    break;
                                case "Net_4":
                                    columnFound[24] = true;
                                    break;
                            }
                        }
                    }
                    // Turns each unset flag into its own line in Txterr, so all missing columns
                    // are reported together rather than only the first.
                    for (int i = 0; i <= columnFound.Length - 1; i++)
                    {
                        if (!columnFound[i])
                        {
                            switch (i)
                            {
                                case 0:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Type列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 1:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少CHName列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 2:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少NAME列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 3:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少有效期为空则取消传输附表。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 4:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少有效期为空则取消传输附件。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 5:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Data_Org列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 6:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少NeedTime列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 7:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少NeedFJ列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 8:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少NeedFL2列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 9:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少HaveFJ列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 10:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少HaveFL2列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 11:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少FL21列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 12:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少FL22列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 13:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Use_YN列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 14:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Margin列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 15:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Sel_View列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 16:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Column_View列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 17:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少UserID列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 18:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Pass列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 19:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少AcctID列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 20:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少LCID列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 21:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少BusinessType列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 22:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Version列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 23:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Session_ID列。" + "\r\n";
                                    isValid = false;
                                    break;
                                case 24:
                                    this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "缺少Net_4列。" + "\r\n";
                                    isValid = false;
                                    break;
                            }
                        }
                    }
                    dataTable.Dispose();
                    oleDbDataReader.Close();
                }
                // A missing column stops the run before any ERP call is made. MainTabControl page 2
                // is the page that holds the error text box.
                if (!isValid)
                {
                    Interaction.MsgBox("参数配置表的数据有错,导出中止。", MsgBoxStyle.OkOnly, "抱歉");
                    this.OwnerForm.Lb.Text = "";
                    this.OwnerForm.Lb.Refresh();
                    this.OwnerForm.MainTabControl.SelectedIndex = 2;
                    this.OwnerForm.Refresh();
                }
                else
                {
                    isValid = true;
                    // When IsApproved is true, five more passes run over the whole table before
                    // anything is exported. When it is false, only the column check above has been
                    // done before export starts.
                    if (SessionState.IsApproved)
                    {
                        // Validation opens its own connection and re-runs the same ordered query
                        // for each pass, so each pass starts again at the first row in cs_id
                        // order.
                        using (OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                        {
                            oleDbConnection.Open();
                            string cmdText = "select * ";
                            cmdText = cmdText + " FROM " + SessionState.ClientVersion + " order by cs_id ";
                            OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText), oleDbConnection);
                            OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = "正在检查映射列配置...";
                            this.OwnerForm.Lb.Refresh();
                            // First pass sends each row's CHName and Type to
                            // ErpGateway.TryLoadBill2, with IntSettings2.TimeoutSeconds as the
                            // last argument. A false result adds a line naming the row and marks
                            // the run invalid, but the loop goes on so every bad row is listed.
                            while (oleDbDataReader.Read())
                            {
                                // Lets the form repaint and handle input between calls, since this
                                // loop blocks the UI thread.
                                Application.DoEvents();
                                bool flag = ErpGateway.TryLoadBill2("select (", Convert.ToString(oleDbDataReader["CHName"]), Convert.ToString(oleDbDataReader["Type"]), IntSettings2.TimeoutSeconds);
                                if (!flag)
                                {
                                    OwnerForm.Txterr.Text += "映射列字段类型配置错误:" + Convert.ToString(oleDbDataReader["CHName"]) + "\r\n";
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.Txterr.Focus();
                                    // Moving the caret to the end and scrolling keeps the newest
                                    // error line in view.
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    isValid = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            oleDbCommand.CommandText = "select * ";
                            oleDbCommand.CommandText = oleDbCommand.CommandText + " FROM " + SessionState.ClientVersion + " order by cs_id ";
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = "正在检查映射列字段...";
                            this.OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                Application.DoEvents();
                                // Second pass repeats the check with the same CHName and Type, but
                                // with 1 as the last argument.
                                bool flag = ErpGateway.TryLoadBill2("select (", Convert.ToString(oleDbDataReader["CHName"]), Convert.ToString(oleDbDataReader["Type"]), 1);
                                if (!flag)
                                {
                                    OwnerForm.Txterr.Text += Convert.ToString(oleDbDataReader["CHName"]) + " 映射列字段配置错误。" + "\r\n";
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    isValid = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            oleDbCommand.CommandText = "select * ";
                            oleDbCommand.CommandText = oleDbCommand.CommandText + " FROM " + SessionState.ClientVersion + " order by cs_id ";
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            this.OwnerForm.Lb.Text = "正在检查映射列Factory_Org配置...";
                            this.OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                Application.DoEvents();
                                // Third pass sends the Factory_Org column instead of CHName, with
                                // IntSettings2.CheckMode as the last argument. Factory_Org is read
                                // here but is not among the columns confirmed by the header check.
                                bool flag = ErpGateway.TryLoadBill2("select (", Convert.ToString(oleDbDataReader["Factory_Org"]), Convert.ToString(oleDbDataReader["Type"]), IntSettings2.CheckMode);
                                if (!flag)
                                {
                                    OwnerForm.Txterr.Text += "映射列字段配置错误:" + Convert.ToString(oleDbDataReader["Factory_Org"]) + "\r\n";
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    isValid = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            oleDbCommand.CommandText = "select * ";
                            oleDbCommand.CommandText = oleDbCommand.CommandText + " FROM " + SessionState.ClientVersion + " order by cs_id ";
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            // The reader is drained into a DataTable only to get Rows.Count; the
                            // command is then run again to get a fresh reader for the loop. The
                            // count only sizes the progress bar.
                            DataTable dataTable = new DataTable();
                            dataTable.Load(oleDbDataReader);
                            int rows = dataTable.Rows.Count;
                            dataTable.Dispose();
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            // With zero rows the progress bar keeps its previous maximum and
                            // visibility, and the loop below does not run.
                            if (rows > 0)
                            {
                                this.OwnerForm.ProgressIndicator.Maximum = rows;
                                this.OwnerForm.ProgressIndicator.Visible = true;
                                this.OwnerForm.Lb.Visible = true;
                            }
                            int num3 = 0;
                            this.OwnerForm.Lb.Text = "正在检查映射列源表是否存在...";
                            this.OwnerForm.Lb.Refresh();
                            while (oleDbDataReader.Read())
                            {
                                // num3 counts from 1, so on the last row ProgressIndicator.Value
                                // reaches exactly the Maximum set from the same count.
                                num3++;
                                Application.DoEvents();
                                OwnerForm.ProgressIndicator.Value = num3;
                                OwnerForm.ProgressIndicator.Refresh();
                                // Fourth pass checks CHName and Type once more, with
                                // IntSettings2.PollIntervalMs as the last argument.
                                bool flag = ErpGateway.TryLoadBill2("select (", Convert.ToString(oleDbDataReader["CHName"]), Convert.ToString(oleDbDataReader["Type"]), IntSettings2.PollIntervalMs);
                                if (!flag)
                                {
                                    OwnerForm.Txterr.Text += "映射列字段类型配置错误:" + Convert.ToString(oleDbDataReader["CHName"]) + "\r\n";
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    isValid = false;
                                    Application.DoEvents();
                                }
                            }
                            oleDbDataReader.Close();
                            oleDbCommand.CommandText = "select * ";
                            oleDbCommand.CommandText = oleDbCommand.CommandText + " FROM " + SessionState.ClientVersion + " order by cs_id ";
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            // Same count-then-requery step as above, sizing the progress bar for
                            // the old-code pass.
                            dataTable = new DataTable();
                            dataTable.Load(oleDbDataReader);
                            rows = dataTable.Rows.Count;
                            dataTable.Dispose();
                            oleDbDataReader = oleDbCommand.ExecuteReader();
                            if (rows > 0)
                            {
                                this.OwnerForm.ProgressIndicator.Maximum = rows;
                                this.OwnerForm.ProgressIndicator.Visible = true;
                                this.OwnerForm.Lb.Visible = true;
                            }
                            // The counter restarts so the progress bar runs from 1 again for this
                            // pass.
                            num3 = 0;
                            this.OwnerForm.Lb.Text = "正在检查旧编码对照...";
                            this.OwnerForm.Lb.Refresh();
                            // Fifth pass sends each row's Data_Type, Data_Org and Old_Code to
                            // LookupMaterial, which logs in and needs exactly one matching ERP
                            // record. Old_Code goes through Convert.ToInt64, so an empty, NULL or
                            // non-numeric value throws instead of being reported as a miss.
                            while (oleDbDataReader.Read())
                            {
                                num3++;
                                Application.DoEvents();
                                OwnerForm.ProgressIndicator.Value = num3;
                                OwnerForm.ProgressIndicator.Refresh();
                                bool flag = LookupMaterial(oleDbDataReader["Data_Type"].ToString(), oleDbDataReader["Data_Org"].ToString(), Convert.ToInt64(oleDbDataReader["Old_Code"]));
                                if (!flag)
                                {
                                    // Unlike the earlier passes, a miss here also switches to the
                                    // error page at once, and the message names both CHName and
                                    // Data_Org.
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + "旧编码不存在:" + Convert.ToString(oleDbDataReader["CHName"]) + " " + Convert.ToString(oleDbDataReader["Data_Org"]) + "\r\n";
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    isValid = false;
                                    Application.DoEvents();
                                }
                                // The elapsed readout is refreshed after every row, whether it
                                // passed or not.
                                elapsed = DateAndTime.DateDiff("n", startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                                this.OwnerForm.StatusLabel.Text = "了解目前进度了没?\r\n是谁让电脑工作,是你\r\n已经过了" + Strings.Format(elapsed / 60.0, "0.00") + "分钟";
                                this.OwnerForm.Refresh();
                            }
                            oleDbDataReader.Close();
                            // A failure in any of the five passes ends the run here with a message
                            // box. Nothing has been exported yet at this point.
                            if (!isValid)
                            {
                                this.OwnerForm.Lb.Text = "";
                                this.OwnerForm.Txterr.Text += "映射列配置检查时,有错不能运行。处理后重新运行。";
                                this.OwnerForm.Txterr.Refresh();
                                Interaction.MsgBox("映射列配置配置有问题,导出中止。", MsgBoxStyle.OkOnly, "抱歉");
                                this.OwnerForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            oleDbCommand.Dispose();
                        }
                    }
                    // Export phase: TxtAbort is emptied and the log page is shown before the first
                    // bill is built.
                    this.OwnerForm.TxtAbort.Text = "";
                    this.OwnerForm.MainTabControl.SelectedIndex = 1;
                    using (OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion))
                    {
                        oleDbConnection.Open();
                        // Only rows whose Use_YN is 'Y' are exported, in cs_id order.
                        string cmdText = "select * FROM " + SessionState.ClientVersion + " ";
                        cmdText += "where ";
                        cmdText += "Use_YN='Y' ";
                        cmdText += "order by cs_id ";
                        OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
                        OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                        DataTable dataTable = new DataTable();
                        dataTable.Load(oleDbDataReader);
                        int rows = dataTable.Rows.Count;
                        dataTable.Dispose();
                        // The count comes from the same filtered query, so the total in the label
                        // and the progress maximum equal the number of ExportBill calls.
                        oleDbDataReader = oleDbCommand.ExecuteReader();
                        if (rows > 0)
                        {
                            this.OwnerForm.ProgressIndicator.Maximum = rows;
                            this.OwnerForm.ProgressIndicator.Visible = true;
                            this.OwnerForm.Lb.Visible = true;
                        }
                        SessionState.IsDirty = false;
                        // num is the 1-based position of the current row, used for both the label
                        // and the progress value; the third of eight rows shows 3\8.
                        int num = 1;
                        while (oleDbDataReader.Read())
                        {
                            this.OwnerForm.Lb.Text = "正在导出文件:" + Convert.ToString(num) + "\\" + Convert.ToString(rows) + "...";
                            this.OwnerForm.Lb.Refresh();
                            this.OwnerForm.ProgressIndicator.Value = num;
                            this.OwnerForm.ProgressIndicator.Refresh();
                            // Each enabled row leads to one ExportBill call with its Type, CHName,
                            // 广义表里面指定表名 and 导出路径 values. ExportBill selects every row with the
                            // same Type and table name, so two enabled rows that share both values
                            // lead to that bill being built and sent twice.
                            bool flag8 = this.ExportBill(Convert.ToString(oleDbDataReader["Type"]), Convert.ToString(oleDbDataReader["CHName"]), Convert.ToString(oleDbDataReader["广义表里面指定表名"]), Convert.ToString(oleDbDataReader["导出路径"]));
                            // A failed export is logged and the error page is shown, but the loop
                            // goes on to the next row. The method returns nothing, so callers
                            // cannot tell from RunSync whether any bill failed.
                            if (!flag8)
                            {
                                Application.DoEvents();
                                this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "导出文件时:" + Convert.ToString(oleDbDataReader["CHName"]) + "\r\n";
                                this.OwnerForm.Txterr.Refresh();
                                this.OwnerForm.Txterr.Focus();
                                this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                                this.OwnerForm.Txterr.ScrollToCaret();
                                this.OwnerForm.MainTabControl.SelectedIndex = 2;
                            }
                            elapsed = DateAndTime.DateDiff("n", startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                            this.OwnerForm.StatusLabel.Text = "了解目前进度了没?\r\n是谁让电脑工作,是你\r\n已经过了" + Strings.Format(elapsed / 60.0, "0.00") + "分钟";
                            this.OwnerForm.Refresh();
                            num++;
                        }
                        elapsed = DateAndTime.DateDiff("n", startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        this.OwnerForm.StatusLabel.Text = "了解目前结果了没?\r\n是谁让电脑工作,是你\r\n总共已经过了" + Strings.Format(elapsed / 60.0, "0.00") + "分钟";
                        // Once every row has been processed, the progress bar is hidden and the
                        // phase label cleared.
                        this.OwnerForm.ProgressIndicator.Visible = false;
                        this.OwnerForm.Lb.Text = "";
                        oleDbDataReader.Close();
                    }
                    // Written after the connection closes; it replaces the total-time text set
                    // just above with the progress wording.
                    elapsed = DateAndTime.DateDiff("n", startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    this.OwnerForm.StatusLabel.Text = "了解目前进度了没?\r\n是谁让电脑工作,是你\r\n已经过了" + Strings.Format(elapsed / 60.0, "0.00") + "分钟";
                    this.OwnerForm.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds one ERP document from all source rows that share this Type and table name, then
        /// saves, submits and audits it. Returns true only when the save, submit and audit report
        /// success. A login failure returns false without writing anything to the screen.
        /// </summary>
        private bool ExportBill(string billType, string billName, string tableName, string exportPath)
        {
            // The log line is written before any query or login, so an attempt appears in the log
            // even when it later fails.
            this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + Convert.ToString(DateTime.Now) + " 正在导出文件:" + tableName + "\r\n";
            bool result;
            using (OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion))
            {
                oleDbConnection.Open();
                string cmdText = "select * ";
                cmdText = cmdText + " FROM " + SessionState.ClientVersion + " where ";
                // OleDb binds ? placeholders by position, not by name, so the two AddWithValue
                // calls must stay in this order; the @ names play no part in matching. A null
                // argument is sent as DBNull, and an '=' comparison with NULL matches no row.
                cmdText = cmdText + "Type=? and 广义表里面指定表名=?";
                // Ordering by NO fixes the entry order in the bill and decides which row supplies
                // the header fields.
                cmdText += " order by NO ";
                OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
                oleDbCommand.Parameters.AddWithValue("@Type", (object)billType ?? DBNull.Value);
                oleDbCommand.Parameters.AddWithValue("@TableName", (object)tableName ?? DBNull.Value);
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                // Every ExportBill call logs in again with connection settings from SessionState.
                // LoginResultType 1 is the only value treated as success.
                K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                string json = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                int num = JObject.Parse(json).Value<int>("LoginResultType");
                if (num == 1)
                {
                    // arg is the form id passed to Save, Submit and Audit, so all three calls act
                    // on the same form.
                    string arg = "IRV_SAVE_SLH";
                    JArray jarray = new JArray();
                    // NeedUpDateFields stays empty, while NeedReturnFields gets a single object
                    // {"Row":"0"}. The saved bill's Number is later read from the first element of
                    // NeedReturnData.
                    JArray jarray2 = new JArray();
                    JObject jobject = new JObject();
                    jobject.Add("Row", "0");
                    jarray2.Add(jobject);
                    // The save options are sent as the strings "true" and "false", not as JSON
                    // booleans. IsAutoSubmitAndAudit is "false", and Submit and Audit are called
                    // separately after a successful save.
                    string isDeleteEntry = "true";
                    string subSystemId = "";
                    string verifyBaseData = "false";
                    string batchFill = "true";
                    string validateFlag = "true";
                    string numberSearch = "true";
                    string autoSubmit = "false";
                    string interationFlags = "";
                    string ignoreFlag = "true";
                    JObject jobject2 = new JObject();
                    jobject2.Add("NeedUpDateFields", jarray);
                    jobject2.Add("NeedReturnFields", jarray2);
                    jobject2.Add("IsDeleteEntry", isDeleteEntry);
                    jobject2.Add("SubSystemId", subSystemId);
                    jobject2.Add("IsVerifyBaseDataField", verifyBaseData);
                    jobject2.Add("IsEntryBatchFill", batchFill);
                    jobject2.Add("ValidateFlag", validateFlag);
                    jobject2.Add("NumberSearch", numberSearch);
                    jobject2.Add("IsAutoSubmitAndAudit", autoSubmit);
                    jobject2.Add("InterationFlags", interationFlags);
                    jobject2.Add("IgnoreInterationFlag", ignoreFlag);
                    JObject jobject3 = new JObject();
                    int id = 0;
                    // FID is fixed at 0 for every bill built here.
                    jobject3.Add("FID", id);
                    // FBillNo is sent only when SessionState.Priority is 0, and then carries the
                    // table name. For any other Priority the key is left out of the model.
                    if (SessionState.Priority == 0)
                    {
                        jobject3.Add("FBillNo", tableName);
                    }
                    // billName fills FName, FDescription and FNote alike, and FDocumentStatus is
                    // fixed at "Z".
                    string name = billName;
                    jobject3.Add("FName", name);
                    jobject3.Add("FDescription", name);
                    jobject3.Add("FNote", name);
                    jobject3.Add("FDocumentStatus", "Z");
                    // billTypeRef, {"FNumber": billType}, is placed under FBillTypeID,
                    // FBusinessType and every entry's FEntryBillTypeId. billType is also used as
                    // the number for each entry's FKeeperId.
                    JObject billTypeRef = new JObject();
                    string text = billType;
                    billTypeRef.Add("FNumber", text);
                    jobject3.Add("FBillTypeID", billTypeRef);
                    jobject3.Add("FBusinessType", billTypeRef);
                    JArray entries = new JArray();
                    // Only the value 1 of this counter matters: it marks the row that supplies the
                    // header fields.
                    short rowIndex = 0;
                    while (oleDbDataReader.Read())
                    {
                        rowIndex++;
                        JObject entry = new JObject();
                        // Header fields come from the first row only; the same columns in later
                        // rows are ignored. If the query returns no rows, no header org, date or
                        // creator is set and FEntity goes out as an empty array.
                        if (rowIndex == 1)
                        {
                            JObject orgRef = new JObject();
                            text = Convert.ToString(oleDbDataReader["Data_Org"]);
                            orgRef.Add("FNumber", text);
                            jobject3.Add("FStockOrgId", orgRef);
                            jobject3.Add("FDate", Convert.ToString(oleDbDataReader["FDate"]));
                            JObject userRef = new JObject();
                            // One user id, taken from ErpGateway.QueryFirstInt(exportPath), fills
                            // both FCreatorId and FModifierId.
                            int userId = ErpGateway.QueryFirstInt(exportPath);
                            userRef.Add("FUserID", userId);
                            jobject3.Add("FCreatorId", userRef);
                            jobject3.Add("FModifierId", userRef);
                            // Column names drive extra header fields: 甲列 plus a key adds that key
                            // as a plain string, and 乙列 plus a key adds it as {"FNumber": value}.
                            // For example, a column 乙列FSupplierId holding S01 adds "FSupplierId":
                            // {"FNumber": "S01"}. Every column name needs at least two characters,
                            // or Substring(0, 2) throws, and a key already in the model makes
                            // JObject.Add throw.
                            for (int i = 0; i < oleDbDataReader.FieldCount; i++)
                            {
                                string fieldName = oleDbDataReader.GetName(i);
                                if (fieldName.Substring(0, 2) == "甲列")
                                {
                                    jobject3.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(oleDbDataReader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == "乙列")
                                {
                                    JObject reference = new JObject();
                                    string key = "FNumber";
                                    string value = Convert.ToString(oleDbDataReader[fieldName]);
                                    reference[key] = value;
                                    jobject3.Add(fieldName.Substring(2, fieldName.Length - 2), reference);
                                }
                            }
                        }
                        // Every entry gets the fixed row type "Standard", material and unit
                        // references from FMaterialId and FUnitID, FIsFree "false" and
                        // FEntryStatus "A".
                        entry.Add("FRowType", "Standard");
                        text = Convert.ToString(oleDbDataReader["FMaterialId"]);
                        JObject materialRef = new JObject();
                        materialRef.Add("FNumber", text);
                        entry.Add("FMaterialId", materialRef);
                        text = Convert.ToString(oleDbDataReader["FUnitID"]);
                        JObject unitRef = new JObject();
                        unitRef.Add("FNumber", text);
                        entry.Add("FUnitID", unitRef);
                        entry.Add("FIsFree", "false");
                        entry.Add("FEntryStatus", "A");
                        ErpGateway.TryLoadBill2("select (", Convert.ToString(oleDbDataReader["FMaterialId"]), billType, IntSettings2.PollIntervalMs);
                        // FStockId and FStockStatusId take their numbers from
                        // StringSettings.RegionCode and StringSettings.EndpointUrl, which are the
                        // same for every entry of every bill.
                        text = StringSettings.RegionCode;
                        JObject stockRef = new JObject();
                        stockRef.Add("FNumber", text);
                        entry.Add("FStockId", stockRef);
                        text = StringSettings.EndpointUrl;
                        JObject stockStatusRef = new JObject();
                        stockStatusRef.Add("FNumber", text);
                        entry.Add("FStockStatusId", stockStatusRef);
                        double qty = Convert.ToDouble(oleDbDataReader["FQty"]);
                        double price = Convert.ToDouble(oleDbDataReader["FPrice"]);
                        entry.Add("FQty", qty);
                        entry.Add("FPrice", price);
                        entry.Add("FTaxPrice", Convert.ToDouble(oleDbDataReader["FTaxPrice"]));
                        entry.Add("FEntryTaxRate", Convert.ToDouble(oleDbDataReader["FEntryTaxRate"]));
                        entry.Add("FAmount", Convert.ToDouble(oleDbDataReader["FAmount"]));
                        entry.Add("FAllAmount", Convert.ToDouble(oleDbDataReader["FAllAmount"]));
                        entry.Add("FTaxAmount", Convert.ToDouble(oleDbDataReader["FTaxAmount"]));
                        entry.Add("FDiscountRate", Convert.ToDouble(oleDbDataReader["FDiscountRate"]));
                        entry.Add("FDiscount", Convert.ToDouble(oleDbDataReader["FDiscount"]));
                        entry.Add("FBaseQty", Convert.ToDouble(oleDbDataReader["FBaseQty"]));
                        entry.Add("FPriceBaseQty", Convert.ToDouble(oleDbDataReader["FPriceBaseQty"]));
                        entry.Add("FStockQty", Convert.ToDouble(oleDbDataReader["FStockQty"]));
                        entry.Add("FSalQty", Convert.ToDouble(oleDbDataReader["FSalQty"]));
                        entry.Add("FSalBaseQty", Convert.ToDouble(oleDbDataReader["FSalBaseQty"]));
                        // FLeadTime is the constant 3600 for every entry.
                        entry.Add("FLeadTime", 3600);
                        text = Convert.ToString(oleDbDataReader["FLot"]);
                        // An empty FLot leaves both FLot and FProduceDate out of the entry, so a
                        // production date is only sent together with a lot number.
                        // Convert.ToString turns a NULL into an empty string, so a NULL lot counts
                        // as empty.
                        if (text != "")
                        {
                            entry.Add("FLot", text);
                            entry.Add("FProduceDate", Convert.ToString(oleDbDataReader["FProduceDate"]));
                        }
                        entry.Add("FEntryBillTypeId", billTypeRef);
                        // The entry's FStockOrgId comes from each row's own FStockOrgId column,
                        // while the header's FStockOrgId came from the first row's Data_Org.
                        text = Convert.ToString(oleDbDataReader["FStockOrgId"]);
                        JObject stockOrgRef = new JObject();
                        stockOrgRef.Add("FNumber", text);
                        entry.Add("FStockOrgId", stockOrgRef);
                        text = Convert.ToString(oleDbDataReader["FStockLocId"]);
                        // FStockLocId is sent only when its column is non-empty, the same rule as
                        // for FLot.
                        if (text != "")
                        {
                            JObject locationRef = new JObject();
                            locationRef.Add("FNumber", text);
                            entry.Add("FStockLocId", locationRef);
                        }
                        text = Convert.ToString(oleDbDataReader["FOwnerId"]);
                        JObject ownerRef = new JObject();
                        ownerRef.Add("FNumber", text);
                        entry.Add("FOwnerId", ownerRef);
                        string note = Convert.ToString(oleDbDataReader["FEntryNote"]);
                        entry.Add("FEntryNote", note);
                        // FOwnerTypeId is fixed at "BD_OwnerOrg", and the owner number comes from
                        // the FOwnerId column.
                        entry.Add("FOwnerTypeId", "BD_OwnerOrg");
                        JObject keeperRef = new JObject();
                        text = billType;
                        keeperRef.Add("FNumber", text);
                        entry.Add("FKeeperId", keeperRef);
                        // Called for the values it leaves in SessionState: the matched record's
                        // seven columns, or zeros and empty strings after a miss. Those values
                        // drive the source-link block below, so this call must come before it.
                        LookupMaterial(oleDbDataReader["Data_Type"].ToString(), oleDbDataReader["Data_Org"].ToString(), Convert.ToInt64(oleDbDataReader["Old_Code"]));
                        // StartTicks is non-zero only after a single-match lookup, so source-link
                        // fields and the price list are added only for rows whose old code was
                        // found. If the login inside LookupMaterial fails, the fields keep their
                        // values from the previous call.
                        if (SessionState.StartTicks != 0L)
                        {
                            // Lookup columns map to entry fields as follows: FSrcId gets column 0,
                            // FSrcEntryId column 1, FSrcBillId column 2, FSrcOrgId and FSrcOwnerId
                            // both column 3, FSrcFormId column 4, FSrcStockId column 5, and
                            // FSrcUnitId's number column 6. FSrcBillNo, FSrcEntryNo and FSrcSeq
                            // come from the row itself.
                            entry.Add("FSrcBillNo", oleDbDataReader["FSrcBillNo"].ToString());
                            entry.Add("FSrcId", SessionState.StartTicks);
                            entry.Add("FSrcEntryNo", oleDbDataReader["FSrcEntryNo"].ToString());
                            entry.Add("FSrcEntryId", SessionState.EndTicks);
                            entry.Add("FSrcSeq", Convert.ToInt32(oleDbDataReader["FSrcSeq"]));
                            entry.Add("FSrcBillId", SessionState.LastSyncTicks);
                            entry.Add("FSrcFormId", SessionState.EntryStatus);
                            entry.Add("FSrcOrgId", SessionState.CreatedTicks);
                            entry.Add("FSrcStockId", SessionState.ModifiedTicks);
                            entry.Add("FSrcOwnerId", SessionState.CreatedTicks);
                            JObject srcUnitRef = new JObject();
                            srcUnitRef.Add("FNumber", SessionState.WarningMessage);
                            entry.Add("FSrcUnitId", srcUnitRef);
                            JArray jarray3 = new JArray();
                            JObject jobject4 = new JObject();
                            // Uses the same two ids to fill SessionState.DiscountRate and TaxRate
                            // before the price list is built. Only the second branch below reads
                            // TaxRate.
                            this.LoadTaxRate(SessionState.StartTicks, SessionState.EndTicks);
                            // The row's Margin and 注册类型 pair picks the price flags. "NT" with "中国"
                            // sets list-price mode "1" with a tax rate of "0". "TWDOL" with "台湾"
                            // sets mode "2", tax included, with the looked-up TaxRate and the
                            // row's FPrice as FListPrice. Any other pair adds an empty object, so
                            // ListPriceList always holds exactly one element.
                            bool flag5 = oleDbDataReader["Margin"].ToString() == "NT" && oleDbDataReader["注册类型"].ToString() == "中国";
                            if (flag5)
                            {
                                jobject4.Add("FISOTHER", "0");
                                jobject4.Add("FisListPrice", "1");
                                jobject4.Add("FLISTTAXRATE", "0");
                                jobject4.Add("FISTAXZERO", "0");
                                jobject4.Add("FListPriceBillId", SessionState.StartTicks);
                                jobject4.Add("FListPriceEntry", SessionState.EndTicks);
                            }
                            else
                            {
                                flag5 = (oleDbDataReader["Margin"].ToString() == "TWDOL" && oleDbDataReader["注册类型"].ToString() == "台湾");
                                if (flag5)
                                {
                                    jobject4.Add("FISOTHER", "0");
                                    jobject4.Add("FisListPrice", "2");
                                    jobject4.Add("FISTAXZERO", "0");
                                    jobject4.Add("FLISTINCLUDETAX", "1");
                                    jobject4.Add("FListPriceBillId", SessionState.StartTicks);
                                    jobject4.Add("FListPriceEntry", SessionState.EndTicks);
                                    jobject4.Add("FLISTTAXRATE", SessionState.TaxRate);
                                    jobject4.Add("FListPrice", price);
                                }
                            }
                            jarray3.Add(jobject4);
                            entry.Add("ListPriceList", jarray3);
                        }
                        // Entry-level version of the header columns: 丙列 plus a key adds a plain
                        // string, and 丁列 plus a key adds {"FNumber": value}. These are read on
                        // every row, so each entry can carry its own values; the two-character and
                        // duplicate-key rules apply here too.
                        for (int i = 0; i < oleDbDataReader.FieldCount; i++)
                        {
                            string fieldName = oleDbDataReader.GetName(i);
                            if (fieldName.Substring(0, 2) == "丙列")
                            {
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(oleDbDataReader[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == "丁列")
                            {
                                JObject reference = new JObject();
                                string key = "FNumber";
                                string value = Convert.ToString(oleDbDataReader[fieldName]);
                                reference[key] = value;
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), reference);
                            }
                        }
                        entries.Add(entry);
                    }
                    // FEntity is attached only after every row has been read, and Model is added
                    // last to the outer options object, so the payload is complete before it is
                    // serialized.
                    jobject3.Add("FEntity", entries);
                    jobject2.Add("Model", jobject3);
                    // Formatting.None gives compact JSON. Afterwards every occurrence of a fixed
                    // marker string in the text is replaced by a double quote; this changes only
                    // the string sent to Save, not the JObject.
                    string text2 = jobject2.ToString(Formatting.None);
                    text2 = text2.Replace("xuba@sa;.klej,.n/lm1NGK@Bfuga]oip<CBW#", "\"");
                    string json2 = k3CloudApiClient.Save(arg, text2);
                    JObject jobject5 = JObject.Parse(json2);
                    // Result.ResponseStatus.IsSuccess picks the branch. On success, Result.Id and
                    // the Number from the first NeedReturnData element identify the saved bill for
                    // the follow-up calls and the log.
                    bool flag7 = jobject5["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                    if (flag7)
                    {
                        int num2 = jobject5["Result"]["Id"].Value<int>();
                        JArray jarray4 = JArray.Parse(jobject5["Result"]["NeedReturnData"].ToString());
                        string text3 = jarray4[0]["Number"].ToString();
                        // The bill counts as exported only when Submit and Audit succeed as well.
                        JObject jobject6 = JObject.Parse(k3CloudApiClient.Submit(arg, "[ \"" + text3 + "\"]"));
                        if (jobject6["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                        {
                            // Audit takes an object with a Numbers array, while the Submit call
                            // above takes a bare JSON array; both carry only the number just
                            // saved.
                            jobject6 = JObject.Parse(k3CloudApiClient.Audit(arg, "{ \"Numbers\": [ \"" + text3 + "\"]}"));
                        }
                        // jobject6 holds the Audit response when Submit succeeded, and still holds
                        // the failed Submit response otherwise, so this one test covers both
                        // calls. A rejected Submit therefore leaves IsSuccess false here, and the
                        // bill goes to TxtAbort even though it was saved.
                        if (jobject6["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                        {
                            this.OwnerForm.txtlog.Text = string.Concat(new object[]
                            {
                                this.OwnerForm.txtlog.Text,
                                "  单据ID: ",
                                num2,
                                "  单据号: ",
                                text3,
                                System.Environment.NewLine
                            });
                            // IsPosted only decides whether the log page is shown and scrolled to
                            // the new line; the log text is written either way.
                            if (SessionState.IsPosted)
                            {
                                this.OwnerForm.txtlog.Focus();
                                this.OwnerForm.txtlog.Select(this.OwnerForm.txtlog.TextLength, 0);
                                this.OwnerForm.txtlog.ScrollToCaret();
                                this.OwnerForm.MainTabControl.SelectedIndex = 1;
                            }
                            result = true;
                        }
                        else
                        {
                            // A saved bill whose Submit or Audit fails is recorded in TxtAbort by
                            // table name only. No ERP message is added to Txterr on this path.
                            this.OwnerForm.TxtAbort.Text = this.OwnerForm.TxtAbort.Text + tableName + "处理失败:\r\n";
                            this.OwnerForm.MainTabControl.SelectedIndex = 2;
                            result = false;
                        }
                    }
                    else
                    {
                        // Save failure: the table name goes to TxtAbort and the first message in
                        // ResponseStatus.Errors goes to Txterr; any further messages in that array
                        // are not shown.
                        this.OwnerForm.TxtAbort.Text = this.OwnerForm.TxtAbort.Text + tableName + "处理失败:\r\n";
                        JArray jarray5 = JArray.Parse(jobject5["Result"]["ResponseStatus"]["Errors"].ToString());
                        string str = jarray5[0]["Message"].ToString();
                        this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "处理失败: " + str + System.Environment.NewLine;
                        this.OwnerForm.Txterr.Focus();
                        this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                        this.OwnerForm.Txterr.ScrollToCaret();
                        this.OwnerForm.MainTabControl.SelectedIndex = 2;
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Looks up one ERP record by organization and old code. When exactly one row comes back,
        /// it publishes the first seven columns through SessionState for the caller to read next.
        /// It logs in on every call and returns false on login failure, on no match and on several
        /// matches. Only the two query outcomes write the SessionState fields.
        /// </summary>
        private static bool LookupMaterial(string kind, string orgNumber, long oldNumber)
        {
            K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string json = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num = JObject.Parse(json).Value<int>("LoginResultType");
            bool result;
            if (num == 1)
            {
                string text;
                string fieldKeys;
                string arg;
                // Single quotes in the organization number are doubled before it goes into the
                // filter, so A'B becomes 'A''B', and a null org becomes an empty string. oldNumber
                // is a long, so it is inserted unquoted.
                string safeOrg = (orgNumber ?? "").Replace("'", "''");
                // kind "甲列" selects the BD_Material form with a From_Old_Code filter; any other
                // value, null included, selects CN_ORG with an OldNumber filter. Both use the same
                // field list. For example, "甲列", org 100 and old code 42 give "Data_Org = '100'
                // and From_Old_Code=42".
                bool flag = kind == "甲列";
                if (flag)
                {
                    text = "BD_Material";
                    fieldKeys = "ID,CreateOrgId,BillNo,DocumentStatus,Calculatetype,FInvPriceEntry,FInvPriceEntry_Link,FInvPriceEntry_Link_FRuleId,BillQua,Billmoney,OrderDetails,StockOrgId,CurrencyId,UsedStatus";
                    arg = "Data_Org = '" + safeOrg + "' and From_Old_Code=" + Convert.ToString(oldNumber);
                }
                else
                {
                    text = "CN_ORG";
                    fieldKeys = "ID,CreateOrgId,BillNo,DocumentStatus,Calculatetype,FInvPriceEntry,FInvPriceEntry_Link,FInvPriceEntry_Link_FRuleId,BillQua,Billmoney,OrderDetails,StockOrgId,CurrencyId,UsedStatus";
                    arg = "Data_Org = '" + safeOrg + "' and OldNumber=" + Convert.ToString(oldNumber);
                }
                string @string = "";
                int num2 = 0;
                int num3 = 0;
                int num4 = 0;
                JObject jobject = new JObject();
                jobject.Add("FormId", text);
                jobject.Add("FieldKeys", fieldKeys);
                jobject.Add("FilterString", arg);
                jobject.Add("OrderString", @string);
                // TopRowCount, StartRow and Limit are all sent as 0 and OrderString is empty, so
                // which rows come back depends on the filter alone.
                jobject.Add("TopRowCount", num2);
                jobject.Add("StartRow", num3);
                jobject.Add("Limit", num4);
                string @string2 = jobject.ToString(Formatting.None);
                List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(@string2);
                int count = list.Count;
                // Only exactly one row counts as found. Zero rows and several rows are both
                // treated as a miss, so an old code that matches twice is reported the same way as
                // one that matches nothing.
                bool flag2 = count == 1;
                if (flag2)
                {
                    List<object> list2 = list[0];
                    // Column positions follow the FieldKeys order. Positions 0 to 3 and 5 go
                    // through Convert.ToInt64 and positions 4 and 6 through Convert.ToString, so a
                    // non-numeric value at a numeric position throws.
                    SessionState.StartTicks = Convert.ToInt64(list2[0]);
                    SessionState.EndTicks = Convert.ToInt64(list2[1]);
                    SessionState.LastSyncTicks = Convert.ToInt64(list2[2]);
                    SessionState.CreatedTicks = Convert.ToInt64(list2[3]);
                    SessionState.EntryStatus = Convert.ToString(list2[4]);
                    SessionState.ModifiedTicks = Convert.ToInt64(list2[5]);
                    SessionState.WarningMessage = Convert.ToString(list2[6]);
                    result = true;
                }
                else
                {
                    // Zeroing StartTicks here is what makes ExportBill leave out the source-link
                    // block for a row without a match.
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.LastSyncTicks = 0L;
                    SessionState.CreatedTicks = 0L;
                    SessionState.EntryStatus = "";
                    SessionState.ModifiedTicks = 0L;
                    SessionState.WarningMessage = "";
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reads one tax-rate row for the given ids and stores its two columns in
        /// SessionState.DiscountRate and TaxRate, or 0.0 in both when the query does not return
        /// exactly one row. On login failure it returns without touching either field. The ids go
        /// in as numbers: headId 1001 and entryId 5 give "FID=1001 and FPUPRICETAXRATE=5".
        /// </summary>
        private void LoadTaxRate(long headId, long entryId)
        {
            K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string json = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num = JObject.Parse(json).Value<int>("LoginResultType");
            bool flag = num == 1;
            if (flag)
            {
                string text = "BD_PUPlatTaxRate";
                string text2 = "FLISTINCLUDETAX,FLISTTAXRATE";
                string @string = "FID=" + headId + " and FPUPRICETAXRATE=" + entryId;
                string value = "";
                int topRowCount = 0;
                int startRow = 0;
                int num2 = 0;
                JObject jobject = new JObject();
                jobject.Add("FormId", text);
                jobject.Add("FieldKeys", text2);
                jobject.Add("FilterString", @string);
                jobject.Add("OrderString", value);
                jobject.Add("TopRowCount", topRowCount);
                jobject.Add("StartRow", startRow);
                jobject.Add("Limit", num2);
                string @string2 = jobject.ToString(Formatting.None);
                List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(@string2);
                int count = list.Count;
                bool flag2 = count == 1;
                if (flag2)
                {
                    List<object> list2 = list[0];
                    // Follows the FieldKeys order: column 0 (FLISTINCLUDETAX) goes to DiscountRate
                    // and column 1 (FLISTTAXRATE) to TaxRate.
                    SessionState.DiscountRate = Convert.ToDouble(list2[0]);
                    SessionState.TaxRate = Convert.ToDouble(list2[1]);
                }
                else
                {
                    SessionState.DiscountRate = 0.0;
                    SessionState.TaxRate = 0.0;
                }
            }
        }

        private static void SaveUnitConversion(string number, string unitName)
        {
            K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            string json = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num = JObject.Parse(json).Value<int>("LoginResultType");
            bool flag = num == 1;
            if (flag)
            {
                string text = k3CloudApiClient.View("BD_UnitConvertRate", "{\"CreateOrgId\":0,\"Numbers\":[\"" + number + "\"],\"Ids\":\"\"}");
                JObject jobject = JObject.Parse(text);
                bool flag2 = jobject["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                int num2;
                if (flag2)
                {
                    num2 = jobject["Result"]["Result"]["Id"].Value<int>();
                }
                else
                {
                    num2 = 0;
                }
                string arg = "SAVE";
                JArray jarray = new JArray();
                JArray jarray2 = new JArray();
                string deleteEntry = ";dUqw0ymwJ2SQYND12$q5&8hu#zJ8>SCw1SQ@aEp";
                string subSystemId = "";
                string arg2 = "ConvertFormula";
                string arg3 = "AUTO NEW";
                string arg4 = "SimpleConvertFormula";
                string arg5 = "";
                string arg6 = "";
                string arg7 = "";
                string arg8 = "";
                JObject jobject3 = new JObject();
                jobject3.Add("NeedUpDateFields", jarray);
                jobject3.Add("NeedReturnFields", jarray2);
                jobject3.Add("IsDeleteEntry", deleteEntry);
                jobject3.Add("SubSystemId", subSystemId);
                jobject3.Add("IsVerifyBaseDataField", arg2);
                jobject3.Add("IsEntryBatchFill", arg3);
                jobject3.Add("ValidateFlag", arg4);
                jobject3.Add("NumberSearch", arg5);
                jobject3.Add("IsAutoSubmitAndAudit", arg6);
                jobject3.Add("InterationFlags", arg7);
                jobject3.Add("IgnoreInterationFlag", arg8);
                JObject jobject4 = new JObject();
                int arg9 = num2;
                jobject4.Add("CreateOrgId", arg9);
                jobject4.Add("Numbers", "");
                jobject3.Add("Model", jobject4);
                string text2 = jobject3.ToString(Formatting.None);
                k3CloudApiClient.Save(arg, text2);
            }
        }
    }
}
