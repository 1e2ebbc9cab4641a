/*
 * These are the main form's handlers for importing purchase receipts, preparing an export and
 * exporting intake records. The import runs a BillImporter only after the FrmOpenA dialog leaves a
 * non-empty SessionState.ClientVersion while IsLogin is false. The export builds a query string
 * from a Config.mdb row and the filter fields, then hands it and a condition string to FrmK3Export
 * through SessionState. Two radio handlers store 1 or 0 in the blact_CellEntity column of
 * Config.mdb row 101 and mirror it in SessionState.IsPosted. LoadResultsToGrid reads t_sw_instock
 * from SQL Server into the FlexCell grid and saves it to Excel.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using FlexCell;
using App.Records;
using BillImport2;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		private void ImportPurchaseReceipts(object e, EventArgs o)
		{
			// SortColumn is cleared before the dialog opens, so the import starts without the
			// previous sort setting.
			SessionState.SortColumn = "";
			// ShowDialog blocks until FrmOpenA closes, so the test below sees whatever the dialog
			// left in SessionState.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			// The import runs only when the dialog left a ClientVersion and IsLogin is false; in
			// any other case the method ends without importing.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsLogin)
			{
				// The wait cursor stays up for the whole synchronous import and is reset once
				// ImportRecords returns.
				Cursor = Cursors.WaitCursor;
				BillImporter billImporter = new BillImporter();
				billImporter.ParentForm = this;
				billImporter.ImportRecords();
				Cursor = Cursors.Default;
			}
		}

		private void OnExportClick(object e, EventArgs o)
		{
			// The Config.mdb row is selected by this ID, which is stored in
			// SessionState.ReferenceNote first.
			SessionState.ReferenceNote = "b58e1d24-ae33-4b51-8c3f-ada0f58b953b";
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + currentDirectory + "\\Config.mdb";
			// The query string starts with the FormID taken from FilterTextBox, and later steps
			// append to it in order.
			string srv = "&FormID=" + FilterTextBox.Text + "&EntryKey=FEntity&InterID=&SelID=&PkEntryID=&PageId=";
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string commandText = "SELECT * FROM Cells WHERE ID=" + SessionState.ReferenceNote + "";
				OleDbCommand oleDbCommand = new OleDbCommand(commandText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// Only the first matching row is read, and its url_GUID value goes into the
				// string.
				oleDbDataReader.Read();
				srv = srv + oleDbDataReader["url_GUID"] + "&headName=过账状态&isFullscreen=true&pname=blact_CellEntity&funName=query&layout=55_100_100_50_300/45_137_100_50_300/25_0_100_25_97&maxcol=15&mintri=30&minint=300&isFlxGrid=True&colend=18&timeinterval=1000";
				// The picker values and text boxes are appended as they are, so changing any of
				// these fields changes the query FrmK3Export receives.
				srv = srv + "&startdate=" + ExportStartDatePicker.Value + "&enddate=" + ExportEndDatePicker.Value + "&name=" + CustomerBox.Text + "&pjno=" + ExportEndCodeBox.Text + "";
				oleDbDataReader.Close();
			}
			// The four field values are joined with a leading "$" before each one, so three filled
			// fields and an empty password still give four "$" separators.
			string text3 = "$" + AccountFilterBox.Text + "$" + CompanyFilterBox.Text + "$" + MiddleDbUserNameBox.Text + "$" + MiddleDbPasswordBox.Text;
			// FrmK3Export gets both strings through SessionState, so they must be set before it is
			// shown.
			SessionState.PostalCode = srv;
			SessionState.ConditionText = text3;
			FrmK3Export frmK3Export = new FrmK3Export();
			frmK3Export.ShowDialog();
		}

		/// <summary>
		/// Stores 1 in blact_CellEntity of Config.mdb row 101 and sets SessionState.IsPosted to
		/// true.
		/// </summary>
		private void OnExportYesChecked(object sender, EventArgs e)
		{
			string currentDirectory = Directory.GetCurrentDirectory();
			string text = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + currentDirectory + "\\Config.mdb";

			//连接数据库
			using (OleDbConnection oleDbConnection = new OleDbConnection(text))
			{
				oleDbConnection.Open();
				// Only acts when PostedRadio is checked, so the event raised when it is cleared
				// writes nothing.
				if (PostedRadio.Checked)
				{
					string cmdText = "update Cells set blact_CellEntity=1 where ID=101";
					OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
					oleDbCommand.ExecuteNonQuery();
					SessionState.IsPosted = true;
				}
			}
		}

		/// <summary>
		/// The counterpart of OnExportYesChecked, used when the unposted choice is selected.
		/// </summary>
		private void OnExportNoChecked(object sender, EventArgs e)
		{
			string currentDirectory = Directory.GetCurrentDirectory();
			string text = "Provider=Microsoft.Jet.OLEDB.4.0;User ID=Admin;Data Source=" + currentDirectory + "\\Config.mdb";
			using (OleDbConnection oleDbConnection = new OleDbConnection(text))
			{
				oleDbConnection.Open();
				// Only acts when UnpostedRadio is checked; the other handler stores 1 and this
				// one stores 0.
				if (UnpostedRadio.Checked)
				{
					string cmdText = "update Cells set blact_CellEntity=0 where ID=101";
					OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
					oleDbCommand.ExecuteNonQuery();
					SessionState.IsPosted = false;
				}
			}
		}

		/// <summary>
		/// Runs the intake query, fills resultGrid, writes the header row and saves the grid to
		/// Excel.
		/// </summary>
		private void LoadResultsToGrid(object sender, EventArgs e)
		{
			string connectionString = "Data Source=" + ServerTextBox.Text + ";Initial Catalog=" + DatabaseTextBox.Text + ";User ID=" + UserTextBox.Text + ";Password=" + PasswordTextBox.Text;
			// Style 120 truncated to ten characters gives year-month-day text, so the date filter
			// compares strings and the picker text must be in that same form to match. Each LIKE
			// wraps its value in '%', so an empty box matches any non-null value.
			string text = "select FOrderNo as '装车单号',convert(Nvarchar(10),FRCSJ,120) as '进厂日期',FCarNO as '车牌号',FMaoZhong as '毛重',FPiZhong as '皮重',F_YC as '余车',F_TH as '退货量',F_KDSL as '测试码量',FCustomerName as '供应商',convert(Nvarchar(10),F_CGSJ,120) as '采购时间',FContractNo as '采购合同号',FMaterialName as '物料名称',FSpecID as '物料规格',F_TXSM as '供应商送货单号',F_FJSHF as '非计划送货单号',F_PJHM as '票据号码' from t_sw_instock where CONVERT(Nvarchar(10),FRCSJ,120)>=@date1 and CONVERT(Nvarchar(10),FRCSJ,120)<=@date2 and FName like '%' + @name + '%' and FCustomerName like '%' + @customer + '%' and FMaterialName like '%' + @material + '%'";
			SqlConnection sqlConnection = new SqlConnection(Conversions.ToString(connectionString));
			try
			{
				sqlConnection.Open();
				SqlCommand sqlCommand = new SqlCommand(Conversions.ToString(text), sqlConnection);
				sqlCommand.Parameters.AddWithValue("@date1", PeriodStartDatePicker.Text);
				sqlCommand.Parameters.AddWithValue("@date2", PeriodEndDatePicker.Text);
				sqlCommand.Parameters.AddWithValue("@name", FilterTextBox.Text);
				sqlCommand.Parameters.AddWithValue("@customer", CustomerTextBox.Text);
				sqlCommand.Parameters.AddWithValue("@material", ItemNameTextBox.Text);
				SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(sqlDataReader);
				// The rows are counted first, only to size the grid before it is filled.
				int rows = dataTable.Rows.Count;
				dataTable.Dispose();
				// Row 0 holds the headers, so three records give four rows, with data in rows 1 to
				// 3.
				resultGrid.Rows = rows + 1;
				resultGrid.Cols = 20;
				// The same command runs a second time to read the values into cells.
				sqlDataReader = sqlCommand.ExecuteReader();
				int num = 0;
				while (sqlDataReader.Read())
				{
					// Row num + 1 skips the header row, and columns start at 1.
					resultGrid.Cell(num + 1, 1).Text = Convert.ToString(sqlDataReader["FOrderNo"]);
					resultGrid.Cell(num + 1, 2).Text = Convert.ToDateTime(sqlDataReader["FRCSJ"]).ToShortDateString();
					resultGrid.Cell(num + 1, 3).Text = (string)sqlDataReader["FCarNO"];
					resultGrid.Cell(num + 1, 4).Text = (string)sqlDataReader["FCustomerName"];
					resultGrid.Cell(num + 1, 5).Text = (string)sqlDataReader["FName"];
					resultGrid.Cell(num + 1, 6).Text = Convert.ToString(sqlDataReader["FMaoZhong"]);
					resultGrid.Cell(num + 1, 7).Text = Convert.ToString(sqlDataReader["FPiZhong"]);
					resultGrid.Cell(num + 1, 8).Text = Convert.ToString(sqlDataReader["FMaterialName"]);
					resultGrid.Cell(num + 1, 9).Text = Convert.ToDateTime(sqlDataReader["F_CGSJ"]).ToShortDateString();
					resultGrid.Cell(num + 1, 10).Text = Convert.ToString(sqlDataReader["FContractNo"]);
					resultGrid.Cell(num + 1, 11).Text = Convert.ToString(sqlDataReader["FSpecID"]);
					resultGrid.Cell(num + 1, 12).Text = Convert.ToString(sqlDataReader["FMaterialName"]);
					resultGrid.Cell(num + 1, 13).Text = Convert.ToString(sqlDataReader["F_TXSM"]);
					resultGrid.Cell(num + 1, 14).Text = Convert.ToString(sqlDataReader["F_FJSHF"]);
					resultGrid.Cell(num + 1, 15).Text = Convert.ToString(sqlDataReader["F_PJHM"]);
					resultGrid.Cell(num + 1, 16).Text = Convert.ToString(sqlDataReader["F_YC"]);
					num++;
				}
				sqlDataReader.Close();
				// The header row is written after the data loop; the grid is already sized, so the
				// order does not matter.
				resultGrid.Cell(0, 1).Text = "装车单号";
				resultGrid.Cell(0, 2).Text = "进厂日期";
				resultGrid.Cell(0, 3).Text = "车牌号";
				resultGrid.Cell(0, 4).Text = "发货单位";
				resultGrid.Cell(0, 5).Text = "收货单位";
				resultGrid.Cell(0, 6).Text = "数量（kg）";
				resultGrid.Cell(0, 7).Text = "";
				// Columns 7 and 14 get a numeric mask with six decimals and right alignment.
				Column column = resultGrid.Column(7);
				column.Mask = MaskEnum.Numeric;
				column.DecimalLength = 6;
				column.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 8).Text = "毛重";
				resultGrid.Cell(0, 9).Text = "皮重";
				resultGrid.Cell(0, 10).Text = "物料名称";
				resultGrid.Cell(0, 11).Text = "订单号";
				resultGrid.Cell(0, 12).Text = "规格";
				resultGrid.Cell(0, 13).Text = "";
				resultGrid.Cell(0, 14).Text = "";
				Column column2 = resultGrid.Column(14);
				column2.Mask = MaskEnum.Numeric;
				column2.DecimalLength = 6;
				column2.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 15).Text = "送货单号";
				resultGrid.Cell(0, 16).Text = "票据号码";
				Column column3 = resultGrid.Column(16);
				column3.Mask = MaskEnum.Numeric;
				// Column 16 uses the same mask but with no decimal places.
				column3.DecimalLength = 0;
				column3.Alignment = AlignmentEnum.RightCenter;
				resultGrid.DisplayRowNumber = true;
				// The success message appears only when ExportToExcel returns true; otherwise the
				// method ends without a message.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				// The finally block disposes the connection even when the query or the export
				// throws.
				if (sqlConnection != null)
				{
					sqlConnection.Dispose();
				}
			}
		}
	}
}
