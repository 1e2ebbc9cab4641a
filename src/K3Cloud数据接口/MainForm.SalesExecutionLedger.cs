/*
 * Builds a sales order execution ledger and prepares two related tasks, all sharing state through
 * App.Records.SessionState. QueryBillsToExcel logs in to the K3Cloud Web API, queries sales order
 * rows for the selected company and date range, and fills resultGrid with headers in row 0 and
 * data from row 1. It then applies numeric column formats and exports the grid to Excel.
 * SelectAccountAndLoad shows an account dialog and runs a bill sync only if that dialog leaves a
 * client version set and is not cancelled. OpenK3Export builds a query string from a local Access
 * database and the form inputs, stores it and a connection string in session state, then opens
 * FrmK3Export.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using FlexCell;

using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Works only after ValidateLogin returns JSON whose LoginResultType is 1. Any other value
		/// ends the method silently, with no message and no grid change.
		/// </summary>
		private void QueryBillsToExcel(object e, EventArgs o)
		{
			K3CloudApiClient apiClient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
			string value = apiClient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
			int num = JObject.Parse(value)["LoginResultType"].Value<int>();
			if (num != 1)
			{
				return;
			}
			string text = "ICSaleOrderQuery";
			string text2 = "5ea22caa29fc4e";
			// The filter is the company name, start date and end date joined by commas. The dates
			// are in the current culture's short date format, with the time of day dropped.
			string text3 = App.Records.SessionState.CompanyName + "," + StartDatePicker.Value.Date.ToShortDateString() + "," + EndDatePicker.Value.Date.ToShortDateString();
			string text4 = "FSALEORDERENTRY";
			// Limit, StartRow and TopRowCount are all sent as 0.
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			JObject jObject = new JObject();
			jObject.Add("FormId", text);
			jObject.Add("FieldKeys", text2);
			jObject.Add("FilterString", text3);
			jObject.Add("OrderString", text4);
			jObject.Add("Limit", num2);
			jObject.Add("StartRow", num3);
			jObject.Add("TopRowCount", num4);
			// The query parameters are sent as compact single-line JSON.
			string parameters = jObject.ToString(Formatting.None, new JsonConverter[0]);
			// Each inner list is one result row, and its values are read by position in the order
			// of FieldKeys.
			List<List<object>> list = apiClient.ExecuteBillQuery(parameters);
			// Row 0 holds the headers, so N results need N+1 rows. With no results only the header
			// row remains, and the export below still runs.
			resultGrid.Rows = list.Count + 1;
			// Column 0 shows row numbers (see DisplayRowNumber below), so data columns run from 1
			// to 35.
			resultGrid.Cols = 36;
			if (list.Count > 0)
			{
				for (int i = 0; i < list.Count; i++)
				{
					List<object> list2 = list[i];
					// A (string) cast throws InvalidCastException if the value is not a string,
					// and .ToString() throws on null. Convert.ToString returns an empty string for
					// null, and Convert.ToDateTime(null) gives DateTime.MinValue.
					resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
					resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
					resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
					resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
					resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
					resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
					resultGrid.Cell(i + 1, 7).Text = (string)list2[6];
					resultGrid.Cell(i + 1, 8).Text = (string)list2[7];
					resultGrid.Cell(i + 1, 9).Text = (string)list2[8];
					resultGrid.Cell(i + 1, 10).Text = list2[9].ToString();
					resultGrid.Cell(i + 1, 11).Text = list2[10].ToString();
					resultGrid.Cell(i + 1, 12).Text = list2[11].ToString();
					resultGrid.Cell(i + 1, 13).Text = list2[12].ToString();
					resultGrid.Cell(i + 1, 14).Text = (string)list2[13];
					resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
					resultGrid.Cell(i + 1, 17).Text = (string)list2[16];
					resultGrid.Cell(i + 1, 18).Text = (string)list2[17];
					resultGrid.Cell(i + 1, 19).Text = (string)list2[18];
					resultGrid.Cell(i + 1, 20).Text = (string)list2[19];
					resultGrid.Cell(i + 1, 21).Text = (string)list2[20];
					resultGrid.Cell(i + 1, 23).Text = (string)list2[21];
					resultGrid.Cell(i + 1, 24).Text = (string)list2[22];
					resultGrid.Cell(i + 1, 25).Text = (string)list2[23];
					resultGrid.Cell(i + 1, 26).Text = Convert.ToString(list2[24]);
					resultGrid.Cell(i + 1, 27).Text = (string)list2[25];
					resultGrid.Cell(i + 1, 28).Text = (string)list2[26];
					resultGrid.Cell(i + 1, 29).Text = Convert.ToString(list2[27]);
					resultGrid.Cell(i + 1, 30).Text = Convert.ToString(list2[28]);
					resultGrid.Cell(i + 1, 31).Text = Convert.ToString(list2[29]);
					resultGrid.Cell(i + 1, 32).Text = Convert.ToString(list2[30]);
					resultGrid.Cell(i + 1, 33).Text = Convert.ToString(list2[31]);
					resultGrid.Cell(i + 1, 34).Text = Convert.ToString(list2[32]);
					resultGrid.Cell(i + 1, 35).Text = Convert.ToString(list2[33]);
				}
			}
			// Headers and column formats are set after the data has been written.
			resultGrid.Cell(0, 1).Text = "单据编码";
			resultGrid.Cell(0, 2).Text = "单据日期";
			resultGrid.Cell(0, 3).Text = "销售组织";
			resultGrid.Cell(0, 4).Text = "客户";
			resultGrid.Cell(0, 5).Text = "交货日期";
			resultGrid.Cell(0, 6).Text = "订单数量";
			// The quantity columns (6, 12, 30, 32) show 6 decimals, amounts and prices 2, the
			// exchange rate 4, and columns 11 and 29 none. All of these are right-aligned.
			Column column = resultGrid.Column(6);
			column.Mask = MaskEnum.Numeric;
			column.DecimalLength = 6;
			column.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 7).Text = "产品编码";
			resultGrid.Cell(0, 8).Text = "产品名称";
			resultGrid.Cell(0, 9).Text = "产品型号";
			resultGrid.Cell(0, 10).Text = "含税单价";
			Column column2 = resultGrid.Column(10);
			column2.Mask = MaskEnum.Numeric;
			column2.DecimalLength = 2;
			column2.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 11).Text = "税额";
			Column column3 = resultGrid.Column(11);
			column3.Mask = MaskEnum.Numeric;
			column3.DecimalLength = 0;
			column3.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 12).Text = "基本数量";
			Column column4 = resultGrid.Column(12);
			column4.Mask = MaskEnum.Numeric;
			column4.DecimalLength = 6;
			column4.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 13).Text = "价税合计";
			Column column5 = resultGrid.Column(13);
			column5.Mask = MaskEnum.Numeric;
			column5.DecimalLength = 2;
			column5.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 14).Text = "行备注";
			resultGrid.Cell(0, 15).Text = "行关闭";
			resultGrid.Cell(0, 16).Text = "备注";
			resultGrid.Cell(0, 17).Text = "客户物料编码";
			resultGrid.Cell(0, 18).Text = "法人签保";
			resultGrid.Cell(0, 19).Text = "客户型号";
			resultGrid.Cell(0, 20).Text = "关联订单号";
			resultGrid.Cell(0, 21).Text = "组织";
			resultGrid.Cell(0, 22).Text = "内陆产品";
			resultGrid.Cell(0, 23).Text = "单据编号";
			resultGrid.Cell(0, 24).Text = "交货地点";
			resultGrid.Cell(0, 25).Text = "销售合同号";
			resultGrid.Cell(0, 26).Text = "汇率";
			Column column6 = resultGrid.Column(26);
			column6.Mask = MaskEnum.Numeric;
			column6.DecimalLength = 4;
			column6.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 27).Text = "客户订单号";
			resultGrid.Cell(0, 28).Text = "客户ERP编码";
			resultGrid.Cell(0, 29).Text = "是否赠品";
			Column column7 = resultGrid.Column(29);
			column7.Mask = MaskEnum.Numeric;
			column7.DecimalLength = 0;
			column7.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 30).Text = "累计出库数量";
			Column column8 = resultGrid.Column(30);
			column8.Mask = MaskEnum.Numeric;
			column8.DecimalLength = 6;
			column8.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 31).Text = "含税金额";
			Column column9 = resultGrid.Column(31);
			column9.Mask = MaskEnum.Numeric;
			column9.DecimalLength = 2;
			column9.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 32).Text = "关联数量";
			Column column10 = resultGrid.Column(32);
			column10.Mask = MaskEnum.Numeric;
			column10.DecimalLength = 6;
			column10.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 33).Text = "不含税单价";
			Column column11 = resultGrid.Column(33);
			column11.Mask = MaskEnum.Numeric;
			column11.DecimalLength = 2;
			column11.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 34).Text = "不含税金额";
			Column column12 = resultGrid.Column(34);
			column12.Mask = MaskEnum.Numeric;
			column12.DecimalLength = 2;
			column12.Alignment = AlignmentEnum.RightCenter;
			resultGrid.Cell(0, 35).Text = "客户物料名称";
			// The last column is set to the general mask so it is not formatted as a number.
			Column column13 = resultGrid.Column(35);
			column13.Mask = MaskEnum.General;
			column13.DecimalLength = 0;
			resultGrid.DisplayRowNumber = true;
			// The success message appears only when ExportToExcel returns true. If it returns
			// false, nothing is shown.
			if (resultGrid.ExportToExcel("", true, false))
			{
				MessageBox.Show("销售订单执行台账导出成功!", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		/// <summary>
		/// Clears SortColumn before the modal FrmOpenA dialog. Afterwards the form is hidden and
		/// repainted, and the sync depends on the session values left after the dialog closes.
		/// </summary>
		private void SelectAccountAndLoad(object e, EventArgs o)
		{
			App.Records.SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			this.Refresh();
			if (!string.IsNullOrEmpty(App.Records.SessionState.ClientVersion) && !App.Records.SessionState.DialogCancelled)
			{
				// RunSync is called on the UI thread, so the wait cursor stays until it returns.
				this.Cursor = Cursors.WaitCursor;
				BillSyncTool.BillSyncRunner billSyncRunner = new BillSyncTool.BillSyncRunner();
				billSyncRunner.Form = this;
				billSyncRunner.RunSync();
				this.Cursor = Cursors.Default;
			}
		}

		private void OpenK3Export(object e, EventArgs o)
		{
			// ReferenceNote is also the table name used in the max ID query below.
			App.Records.SessionState.ReferenceNote = "SalOrder";
			string currentDirectory = Directory.GetCurrentDirectory();
			// The .mdb path is built from the process's current working directory, not from the
			// executable's folder.
			string text = "provider = Microsoft.Jet.OLEDB.4.0;Persist Security Info = False;Data Source = " + currentDirectory + "/web/中间数据库.mdb";
			// Single quotes in the filter text are doubled so they stay inside the SQL string
			// literal.
			string text2 = "SELECT * FROM WEB服务器信息 WHERE 地址 = '" + FilterTextBox.Text.Replace("'", "''") + "'";
			string text3;
			using (OleDbConnection oleDbConnection = new OleDbConnection(text))
			{
				oleDbConnection.Open();
				// Takes the highest ID among rows where m2 >= -1. If no row matches, Maxid is
				// DBNull and adds an empty segment to the string.
				text3 = "SELECT max(ID) AS Maxid FROM " + App.Records.SessionState.ReferenceNote + " WHERE (m2>=-1)";
				OleDbCommand oleDbCommand = new OleDbCommand(text3, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				// The resulting value looks like SELECT … WHERE 地址 =
				// 'x'&42&start&end&customer&code&, with the trailing '&' included.
				text2 = text2 + "&" + oleDbDataReader["Maxid"] + "&" + ExportStartDatePicker.Value.ToShortDateString() + "&" + ExportEndDatePicker.Value.ToShortDateString() + "&" + this.CustomerBox.Text + "&" + this.ExportEndCodeBox.Text + "&";
				oleDbDataReader.Close();
			}
			// Account, company, user name and password are joined with dots.
			text3 = this.AccountFilterBox.Text + "." + CompanyFilterBox.Text + "." + MiddleDbUserNameBox.Text + "." + MiddleDbPasswordBox.Text;
			// Both values must be stored before FrmK3Export is shown, and that form is opened
			// modally.
			App.Records.SessionState.PostalCode = text2;
			App.Records.SessionState.ExportCondition = text3;
			FrmK3Export frmK3Export = new FrmK3Export();
			frmK3Export.ShowDialog();
		}
	}
}
