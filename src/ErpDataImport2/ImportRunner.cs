/*
 * Reads every row of the 户id table from SQL Server and, for each row whose 确认情况 value resolves to
 * zero, submits a bill through ErpGateway.SaveBill while reporting progress on the supplied
 * MainForm. The table is queried twice: once to count rows for the progress bar, then again to
 * stream them. Successful submissions are logged to Txterr and failures to txtlog, and the visible
 * tab switches to match. StatusLabel shows elapsed time. Form must be set before RunImport is
 * called, and all the work runs on the calling UI thread.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace ErpDataImport2
{
    internal sealed class ImportRunner
    {
        /// <summary>
        /// Target form whose controls are updated throughout; it must be assigned before RunImport,
        /// since every step dereferences it.
        /// </summary>
        public K3Cloud数据接口.MainForm Form;
        /// <summary>
        /// Row count from the first pass over the query; it sets the progress bar maximum and the
        /// "/total" part of the label.
        /// </summary>
        public int RowCount;

        public void RunImport()
        {
            DateTime e = new DateTime();
            double o = 0.0;
            e = DateTime.Now;
            this.Form.Lb.Visible = true;
            this.Form.Lb.Text = "读取用户配置文件";
            this.Form.Txterr.Text = "执行详细\n";
            this.Form.Txterr.Text = this.Form.Txterr.Text + "执行详细\n";
            this.Form.Txterr.Refresh();
            this.Form.txtlog.Text = "执行日志\n";
            this.Form.txtlog.Text = this.Form.txtlog.Text + "执行日志\n";
            this.Form.txtlog.Refresh();
            this.Form.Lb.Refresh();
            this.Form.Refresh();
            // SessionState.ServerVersion is used as the SQL Server connection string here.
            string connectionString = App.Records.SessionState.ServerVersion;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                string selectSQL = "SELECT * FROM  户id ";
                SqlCommand Command = new SqlCommand(selectSQL, connection);
                SqlDataReader reader = Command.ExecuteReader();
                DataTable myTable = new DataTable();
                // Loading the table drains the first reader only to learn the row count; the rows
                // themselves are read again below.
                myTable.Load(reader);
                this.RowCount = myTable.Rows.Count;
                myTable.Dispose();
                // Executing the same command again yields a new reader positioned before the first
                // row, which the loop streams.
                reader = Command.ExecuteReader();
                // With zero rows the bar stays hidden and the loop body never runs, so only the
                // completion messages appear.
                if (this.RowCount > 0)
                {
                    this.Form.ProgressIndicator.Maximum = this.RowCount;
                    this.Form.ProgressIndicator.Visible = true;
                    this.Form.Lb.Visible = true;
                }
                App.Records.SessionState.IsDirty = false;
                // Starts at 1 so the label and progress value read 1/N on the first row and N/N on
                // the last, matching Maximum = RowCount.
                int index = 1;
                while (reader.Read())
                {
                    // Lets the form handle pending messages between rows, because otherwise the
                    // loop blocks the UI thread.
                    Application.DoEvents();
                    this.Form.Lb.Text = "提交到金蝶数据 共" + System.Convert.ToString(index) + "/" + System.Convert.ToString(this.RowCount) + "条";
                    this.Form.Lb.Refresh();
                    this.Form.ProgressIndicator.Value = index;
                    this.Form.ProgressIndicator.Refresh();
                    TextBox txtlog = this.Form.txtlog;
                    string[] textArray2 = new string[] { this.Form.txtlog.Text, System.Convert.ToString(DateTime.Now), "提交到金蝶[", System.Convert.ToString(reader["单据编码"]), "-户主", System.Convert.ToString(reader["申请人姓名"]), "]\n" };
                    txtlog.Text = string.Concat(textArray2);
                    this.Form.Txterr.Refresh();
                    // The gateway turns the 打印次数 column text into an integer, which is passed back
                    // to SaveBill as a string.
                    int num2 = K3Cloud.Integration.ErpGateway.QueryFirstIntValue(System.Convert.ToString(reader["打印次数"]));
                    // Rows whose 确认情况 does not resolve to 0 are skipped, but they still advance
                    // the counter and the progress bar.
                    if (K3Cloud.Integration.ErpGateway.QueryFirstIntValue(System.Convert.ToString(reader["确认情况"])) == 0)
                    {
                        string str = K3Cloud.Integration.ErpGateway.SaveBill(System.Convert.ToString(num2), System.Convert.ToString(reader["打印方式"]), System.Convert.ToString(reader["负责人"]));
                        // An empty return from SaveBill counts as success; any other text is
                        // treated as a failure.
                        if (str == "")
                        {
                            TextBox txterr = this.Form.Txterr;
                            txterr.Text = txterr.Text + "[" + System.Convert.ToString(reader["单据编码"]) + "]提交成功" + "\n";
                            this.Form.Txterr.Focus();
                            this.Form.Txterr.Select(this.Form.Txterr.TextLength, 0);
                            this.Form.Txterr.ScrollToCaret();
                            this.Form.MainTabControl.SelectedIndex = 2;
                        }
                        else
                        {
                            // Only the record's code and applicant name are logged here; the text
                            // returned in str is not written.
                            string[] textArray3 = new string[] { this.Form.txtlog.Text, "错误信息：[", System.Convert.ToString(reader["单据编码"]), "]", System.Convert.ToString(reader["申请人姓名"]), "\n" };
                            this.Form.txtlog.Text = string.Concat(textArray3);
                            this.Form.txtlog.Focus();
                            this.Form.txtlog.Select(this.Form.txtlog.TextLength, 0);
                            this.Form.txtlog.ScrollToCaret();
                            this.Form.MainTabControl.SelectedIndex = 1;
                        }
                    }
                    // DateDiff with "n" counts the minute boundaries crossed since the start; that
                    // value divided by 60 is shown with three decimals, so 90 displays as 1.500.
                    o = DateAndTime.DateDiff("n", e, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    this.Form.StatusLabel.Text = "耗时：" + Strings.Format(o / 60.0, "0.000") + " 分钟";
                    this.Form.Refresh();
                    index++;
                }
                this.Form.ProgressIndicator.Visible = false;
                o = DateAndTime.DateDiff("n", e, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                this.Form.StatusLabel.Text = "执行完成耗时：" + Strings.Format(o / 60.0, "0.000") + " 分钟";
                this.Form.Lb.Text = "执行完成";
                // The reader is closed before the using block disposes the connection.
                reader.Close();
            }
        }
    }
}
