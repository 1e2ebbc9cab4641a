/*
 * Works through the rows of A_Flow_RetData whose flag is -1, oldest cDatetime first, and shows
 * progress, logs and elapsed time in controls of the MainForm held in Form. ImportRecords runs the
 * query once to count the rows, then runs it again and walks the rows. For each row it looks up
 * two integers through ErpGateway, and calls SaveGroupRecordWithFallback only when the value from
 * ID is 0. Form must be set before the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace App.Import
{
    internal sealed class RecordImporter
    {
		/// <summary>
		/// Set by the counting pass on each run, and then used as both the loop bound and the
		/// progress bar Maximum.
		/// </summary>
		public int RowCount;
		public K3Cloud数据接口.MainForm Form;

		public void ImportRecords()
		{
			// d holds the start time, and num holds the seconds elapsed since d, which the status
			// label shows as minutes.
			System.DateTime d;
			double num = 0.0;
			d = System.DateTime.Now;
			this.Form.Lb.Visible = true;
			this.Form.Lb.Text = "";
			this.Form.Txterr.Text = "";
			TextBox txterr;
			(txterr = this.Form.Txterr).Text += "正在加载初始化！";
			this.Form.Txterr.Refresh();
			this.Form.txtlog.Text = "";
			TextBox txtlog;
			(txtlog = this.Form.txtlog).Text += "正在加载初始化！";
			this.Form.txtlog.Refresh();
			this.Form.Lb.Refresh();
			this.Form.Refresh();

			using (SqlConnection connection = new SqlConnection(App.Records.SessionState.ServerVersion))
			{
				connection.Open();
				string command = "SELECT ID,billno,flag,BillID,BillFormID FROM A_Flow_RetData where flag=-1 order by cDatetime ";
				SqlCommand sqlCommand = new SqlCommand(command, connection);
				SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(sqlDataReader);
				this.RowCount = dataTable.Rows.Count;
				dataTable.Dispose();
				// The query runs a second time because the first reader was consumed by
				// DataTable.Load to get the count; rows inserted in between can make the reader
				// return more rows than RowCount, so the loop stops after RowCount rows to keep
				// ProgressIndicator.Value within Maximum.
				sqlDataReader = sqlCommand.ExecuteReader();
				// With zero rows the progress bar keeps its earlier state and the loop body never
				// runs.
				if (this.RowCount > 0)
				{
					this.Form.ProgressIndicator.Maximum = this.RowCount;
					this.Form.ProgressIndicator.Visible = true;
					this.Form.Lb.Visible = true;
				}
				App.Records.SessionState.IsDirty = false;
				int num2 = 1;
				while (num2 <= this.RowCount && sqlDataReader.Read())
				{
					// Lets pending window messages run between rows so the form stays responsive
					// during the long loop.
					Application.DoEvents();
					TextBox lb = this.Form.Lb;
					lb.Text = "正在处理第:" + Convert.ToString(num2) + "/" + Convert.ToString(this.RowCount) + " 个！";
					this.Form.Lb.Refresh();
					this.Form.ProgressIndicator.Value = num2;
					this.Form.ProgressIndicator.Refresh();
					TextBox txtlog2;
					(txtlog2 = this.Form.txtlog).Text = string.Concat(this.Form.txtlog.Text, Convert.ToString(DateTime.Now), "--正在处理 单据编号：", Convert.ToString(sqlDataReader["BillFormId"]), "  内码：", Convert.ToString(sqlDataReader["BillId"]), "\r\n");
					this.Form.Txterr.Refresh();
					
					// Ordinals follow the SELECT list: 0 is ID, 1 is billno, 3 is BillID and 4 is
					// BillFormID. The value from billno becomes the first argument of the save
					// call, and the value from ID decides whether the row is saved.
					int num3 = K3Cloud.Integration.ErpGateway.QueryFirstIntValue(Convert.ToString(sqlDataReader[1]));
					int num4 = K3Cloud.Integration.ErpGateway.QueryFirstIntValue(Convert.ToString(sqlDataReader[0]));
					if (num4 == 0)
					{
						string text = K3Cloud.Integration.ErpGateway.SaveGroupRecordWithFallback(num3, Convert.ToString(sqlDataReader[4]), Convert.ToString(sqlDataReader[3]));
						// An empty result counts as failure. The message goes to Txterr, which is
						// scrolled to its end, and tab 2 is selected. Success writes to txtlog and
						// selects tab 1.
						if (text == "")
						{
							TextBox txterr2;
							(txterr2 = this.Form.Txterr).Text = txterr2.Text + "单据内码[" + Convert.ToString(sqlDataReader[3]) + "]处理失败。\r\n";
							this.Form.Txterr.Focus();
							this.Form.Txterr.Select(this.Form.Txterr.TextLength, 0);
							this.Form.Txterr.ScrollToCaret();
							this.Form.MainTabControl.SelectedIndex = 2;
						}
						else
						{
							txtlog2 = this.Form.txtlog;
							string[] array = new string[6];
							array[0]=txtlog2.Text;
							array[1] = "单据编号[";
							array[2] = Convert.ToString(sqlDataReader[4]);
							array[3] = "]处理成功。  FID = ";
							array[4] = Convert.ToString(sqlDataReader[3]);
                            array[5] = "\r\n";
							txtlog2.Text = string.Concat(array);
							this.Form.txtlog.Focus();
							this.Form.txtlog.Select(this.Form.txtlog.TextLength, 0);
							this.Form.txtlog.ScrollToCaret();
							this.Form.MainTabControl.SelectedIndex = 1;
						}
					}
					// DateDiff with "s" gives whole seconds since d, so 150 seconds shows as "2.5"
					// minutes with the "0.0" format.
					num = (double)Microsoft.VisualBasic.DateAndTime.DateDiff("s", d, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
					this.Form.StatusLabel.Text = "更新数据,ID:" + Microsoft.VisualBasic.Strings.Format(num / 60.0, "0.0") + "分钟";
					this.Form.Refresh(); 
					num2++;
				}
				// Hides the progress bar and shows the final elapsed time. The using block then
				// closes the connection.
				this.Form.ProgressIndicator.Visible = false;
				num = (double)Microsoft.VisualBasic.DateAndTime.DateDiff("s", d, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
				
				this.Form.StatusLabel.Text = "更新数据,ID:" + Microsoft.VisualBasic.Strings.Format(num / 60.0, "0.0") + "分钟";
				this.Form.Lb.Text = "";
				sqlDataReader.Close();
			}
		}
    }
}
