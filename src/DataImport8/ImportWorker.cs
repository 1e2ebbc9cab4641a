/*
 * Reads the rows still marked as pending from a distribution table and, for each task name with no
 * bill id yet, asks the ERP gateway to save a bill group. Progress, successes and failures are
 * shown on the owner form as the rows go by. RunImport runs on the calling thread and keeps the
 * form responsive with Application.DoEvents between rows. OwnerForm must be set before RunImport
 * is called, since every step writes to its controls.
 */
namespace DataImport8
{
    using K3Cloud数据接口;
    using Microsoft.VisualBasic;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using App.Records;
    using K3Cloud.Integration;

    internal sealed class ImportWorker
    {
        /// <summary>
        /// Count of pending rows from the first query; it sets the progress bar maximum and the
        /// "n/total" label text.
        /// </summary>
        public int TotalRows;

        public MainForm OwnerForm;

        public void RunImport()
        {
            DateTime dateTime;
            dateTime = DateTime.Now;
            double total_minutes;
           
            this.OwnerForm.Lb.Visible = true;
            this.OwnerForm.Lb.Text = "0";
            this.OwnerForm.Txterr.Text="";
            this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + ("");
            this.OwnerForm.Txterr.Refresh();
            this.OwnerForm.txtlog.Text = "";
            this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + ("");
            this.OwnerForm.txtlog.Refresh();
            this.OwnerForm.Lb.Refresh();
            this.OwnerForm.Refresh();
            using (SqlConnection sqlConnection = new SqlConnection(SessionState.ServerVersion))
            {
                sqlConnection.Open();
                string cmdText = "select * from Rep_distribution_temp where 下载状态='待下载' order by 导出任务名称 desc";
                SqlCommand sqlCommand = new SqlCommand(cmdText, sqlConnection);
                // The same command is executed twice: this first reader is drained by
                // DataTable.Load only to count rows, and the second reader on the later line
                // streams the rows for processing.
                SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
               
				DataTable dataTable = new DataTable();
                dataTable.Load(sqlDataReader);
                this.TotalRows = dataTable.Rows.Count;
                dataTable.Dispose();
                sqlDataReader = sqlCommand.ExecuteReader();
                // With zero pending rows the progress bar is not shown and the loop below does not
                // run.
                if (this.TotalRows > 0)
                {
                    this.OwnerForm.ProgressIndicator.Maximum = this.TotalRows;
                    this.OwnerForm.ProgressIndicator.Visible = true;
                    this.OwnerForm.Lb.Visible = true;
                }

                SessionState.IsDirty = false;
                // Starts at 1 so the label reads "1/N" on the first row and the progress value
                // equals the number of rows reached.
                int row_index = 1;
                
                while (sqlDataReader.Read())
                {
                    // Lets the form repaint and handle input while this long loop holds the UI
                    // thread.
                    Application.DoEvents();
                    this.OwnerForm.Lb.Text = "正在导出：" + Convert.ToString(row_index) + "/" + Convert.ToString(this.TotalRows) + "行";
                    this.OwnerForm.Lb.Refresh();
                    this.OwnerForm.ProgressIndicator.Value = row_index;
                    this.OwnerForm.ProgressIndicator.Refresh();
                    this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + Convert.ToString(DateTime.Now) + "  " + Convert.ToString(sqlDataReader["任务名称"])
                        + " " + Convert.ToString(sqlDataReader["流水号"]) + "\r\n";
                    this.OwnerForm.Txterr.Refresh();

                    // The export task name is resolved to the bill type passed to SaveBillGroup,
                    // while the task name's own id decides whether a save is needed.
                    int bill_type = ErpGateway.QueryBillId(Convert.ToString(sqlDataReader["导出任务名称"]));
                    int bill_id = ErpGateway.QueryBillId(Convert.ToString(sqlDataReader["任务名称"]));
                    // Only rows whose task name resolves to 0 are saved; other rows are skipped
                    // but still advance the counter and progress bar.
                    if (bill_id == 0)
                    {
                        string result = ErpGateway.SaveBillGroup(bill_type, Convert.ToString(sqlDataReader["任务名称"]), Convert.ToString(sqlDataReader["流水号"]));
                        // An empty result means success and sends the name to the error box on tab
                        // 2; any other text is a failure, logged with name and serial number to
                        // the log box on tab 1.
                        if (result == "")
                        {
                            this.OwnerForm.Txterr.Text = this.OwnerForm.Txterr.Text + "\r\n" + Convert.ToString(sqlDataReader["任务名称"]) + " 成功";
                            this.OwnerForm.Txterr.Focus();
                            this.OwnerForm.Txterr.Select(this.OwnerForm.Txterr.TextLength, 0);
                            this.OwnerForm.Txterr.ScrollToCaret();
                            this.OwnerForm.MainTabControl.SelectedIndex = 2;
                        }
                        else
                        {
                            this.OwnerForm.txtlog.Text = this.OwnerForm.txtlog.Text + "  " + Convert.ToString(sqlDataReader["任务名称"]) //任务失败
                                 + "  " + Convert.ToString(sqlDataReader["流水号"]) + "\r\n";
                            this.OwnerForm.txtlog.Focus();
                            this.OwnerForm.txtlog.Select(this.OwnerForm.txtlog.TextLength, 0);
                            this.OwnerForm.txtlog.ScrollToCaret();
                            this.OwnerForm.MainTabControl.SelectedIndex = 1;
                        }
                    }
                    // DateDiff with "n" counts whole minute boundaries since the start, so the
                    // status label is refreshed after every row.
                    total_minutes = DateAndTime.DateDiff("n", dateTime, DateTime.Now);
                    this.OwnerForm.StatusLabel.Text = "总用时：" + Strings.Format(total_minutes / 60.0, "00") + "分钟";
                    this.OwnerForm.Refresh();
                    row_index++;
                }
                this.OwnerForm.ProgressIndicator.Visible = false;
                total_minutes = DateAndTime.DateDiff("n", dateTime, DateTime.Now);
                this.OwnerForm.StatusLabel.Text = "总用时：" + Strings.Format(total_minutes / 60.0, "00") + "分钟";
                // Resets the label, and closing the reader here comes before the using block
                // disposes the connection.
                this.OwnerForm.Lb.Text = "0";
                sqlDataReader.Close();
            }
        }
    }
}
