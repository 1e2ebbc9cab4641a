/*
 * Streams the rows of 应收汇总表_SalOutStock from a SQL Server database named by the form's text boxes.
 * For each row it asks ErpGateway to save and audit one document and submit another, then stamps
 * the row's 本次提交时间 with its 单据收款日期. As in the import runner, a first query pass counts rows to
 * size the progress bar and a second pass reads them. Each update uses its own connection while
 * the outer reader stays open. Form must be set before RunRefresh is called.
 */
using Microsoft.VisualBasic;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace ErpDataRefresh
{
    internal sealed class ConnectionRefreshRunner
    {
        /// <summary>
        /// Must be assigned before RunRefresh; the connection string and all progress output come
        /// from its controls.
        /// </summary>
        public K3Cloud数据接口.MainForm Form;
        public int RowCount;

        public void RunRefresh()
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
            // Built by joining four form fields. The same string is reused for each per-row update
            // connection below.
            string connectionString = "User ID=" + this.Form.AccountFilterBox.Text + ";Initial Catalog=" + this.Form.CompanyFilterBox.Text + ";Data Source=" + this.Form.MiddleDbUserNameBox.Text + ";Password=" + this.Form.MiddleDbPasswordBox.Text;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                connection.Open();
                string selectSQL = "SELECT * FROM 应收汇总表_SalOutStock";
                SqlCommand Command = new SqlCommand(selectSQL, connection);
                SqlDataReader reader = Command.ExecuteReader();
                DataTable myTable = new DataTable();
                myTable.Load(reader);
                this.RowCount = myTable.Rows.Count;
                myTable.Dispose();
                // Second execution of the same query; the first reader was consumed by
                // DataTable.Load only to fill RowCount.
                reader = Command.ExecuteReader();
                if (this.RowCount > 0)
                {
                    this.Form.ProgressIndicator.Maximum = this.RowCount;
                    this.Form.ProgressIndicator.Visible = true;
                    this.Form.Lb.Visible = true;
                }
                App.Records.SessionState.IsDirty = false;
                int index = 1;
                while (reader.Read())
                {
                    // Keeps the form responsive between rows, since the loop runs on the UI
                    // thread.
                    Application.DoEvents();
                    this.Form.Lb.Text = "执行中  " + System.Convert.ToString(index) + "/" + System.Convert.ToString(this.RowCount) + "条";
                    this.Form.Lb.Refresh();
                    this.Form.ProgressIndicator.Value = index;
                    this.Form.ProgressIndicator.Refresh();
                    TextBox txtlog = this.Form.txtlog;
                    string[] textArray2 = new string[] { this.Form.txtlog.Text, System.Convert.ToString(DateTime.Now), "参考2025.02月成本保障源头追溯优化的调价调整单处理[", System.Convert.ToString(reader["FDocumentStatus"]), "]\n" };
                    txtlog.Text = string.Concat(textArray2);
                    this.Form.Txterr.Refresh();
                    // Neither gateway call's return value is checked, so the row is stamped below
                    // whatever their outcome.
                    K3Cloud.Integration.ErpGateway.SaveAndAuditDocument(System.Convert.ToString(reader["FBillNo"]), System.Convert.ToString(reader["FDocumentStatus"]));
                    // Convert.ToInt16 throws if 收款状态 is DBNull or outside the Int16 range, which
                    // ends the whole run at that row.
                    K3Cloud.Integration.ErpGateway.SubmitDocument(System.Convert.ToString(reader["单据编码"]), System.Convert.ToString(reader["单据收款日期"]), System.Convert.ToInt16(reader["收款状态"]));
                    // The date text is placed inline with each single quote doubled, while the
                    // code is bound through the @code parameter.
                    string cmdText = "update 应收汇总表_SalOutStock set 本次提交时间='" + System.Convert.ToString(reader["单据收款日期"]).Replace("'", "''") + "' where 单据编码=@code";
                    // A separate connection is needed because the outer connection still has the
                    // reader open; it is opened and disposed again for every row.
                    using (SqlConnection updateConnection = new SqlConnection(connectionString))
                    {
                        updateConnection.Open();
                        SqlCommand update = new SqlCommand(cmdText, updateConnection);
                        update.Parameters.AddWithValue("@code", System.Convert.ToString(reader["单据编码"]));
                        update.ExecuteNonQuery();
                    }
                    // Counts the whole minutes since the start; that value divided by 60 is
                    // formatted to three decimals for the label.
                    double num2 = DateAndTime.DateDiff("n", e, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    this.Form.StatusLabel.Text = "耗时：" + Strings.Format(num2 / 60.0, "0.000") + " 分钟";
                    this.Form.Refresh();
                    index++;
                }
                this.Form.ProgressIndicator.Visible = false;
                // The final elapsed figure is computed the same way as the per-row one and
                // replaces it in StatusLabel.
                o = DateAndTime.DateDiff("n", e, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                this.Form.StatusLabel.Text = "执行完成耗时：" + Strings.Format(o / 60.0, "0.000") + " 分钟";
                this.Form.Lb.Text = "执行完成";
                reader.Close();
            }
        }
    }
}
