/*
 * Handlers on the main form either pull bills from a K3 Cloud server into the shared resultGrid
 * and export it to Excel, or run an account dialog and then a sync or import job. Both export
 * handlers follow the same path: validate the login from SessionState, send one JSON bill query,
 * write headers into grid row 0 and results into rows 1 to N, then call ExportToExcel. The account
 * handlers read SessionState values only after the FrmOpenA dialog has closed. One handler drops a
 * named table from a workbook through OLE DB.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FlexCell;
using App.Records;
using System.Data.OleDb;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Queries OIS_DELIVERY bills with an empty filter and loads them into resultGrid before
		/// exporting. The field order in FSelect fixes the model indexes: model[0] is FInterID,
		/// model[1] is FDate, and so on up to model[15] (FCancellation), which lands in grid column
		/// 16.
		/// </summary>
		private void ExportPickingList(object e, EventArgs o)
		{
			K3CloudApiClient K3 = new K3CloudApiClient(SessionState.ServerAddress);
			string LoginResultType = K3.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			var k3Result = JObject.Parse(LoginResultType);
			// Only a LoginResultType of 1 continues; any other value returns without touching the
			// grid or showing a message.
			int LoginResultValue = k3Result["LoginResultType"].Value<int>();
			if (LoginResultValue == 1)
			{
				string FBillTypeID = ("OIS_DELIVERY");
				string FBillNo = ("");
				string FFormIds = ("");
				string FSelect = ("FInterID,FDate,FStockerName,FCustomerID.Fname AS customer, FEmpID.FName AS EmpName,FSaleStyle.FName AS SaleStyleName,FDeliveryStyle.FName AS Delivery, FCustomerTel.FItemID AS HandUser, FOrgID.FName AS Org, FUsedCheckDate, FYiZhiCaiGou.FItemID AS YiZhiCaiGou, FNote, FCheckerID.FName AS Checkerd, FsaleId.Fname AS Sale, FChcekDate1, FCancellation");
				// The three paging variables are all zero, so TopRowCount, Limit and StartRow each
				// receive 0.
				int FLimit = 0;
				int FStartRow = 0;
				int FTopRowCount = 0;
				JObject QueryPara = new JObject();
				QueryPara.Add("FormId", FBillTypeID);

				QueryPara.Add("FilterString", FBillNo);
				QueryPara.Add("FieldKeys", FSelect);
				QueryPara.Add("OrderString", FFormIds);
				QueryPara.Add("TopRowCount", FStartRow);
				QueryPara.Add("Limit", FLimit);
				QueryPara.Add("StartRow", FTopRowCount);
				// The JSON is serialized without indentation into the single string that
				// ExecuteBillQuery takes.
				string QueryJson = QueryPara.ToString(Newtonsoft.Json.Formatting.None, null);

				var models = K3.ExecuteBillQuery(QueryJson);

				//设置行列数
				resultGrid.Rows = models.Count + 1;
				// Rows is the record count plus one header row, so 3 records give rows 0 to 3 with
				// data in rows 1 to 3. Seventeen columns give indexes 0 to 16; column 0 holds row
				// numbers, and data fills columns 1 to 16.
				resultGrid.Cols = 17;
				//读取数据集并显示
				if (models.Count > 0)
				{
					for (int i = 0; i < models.Count; i++)
					{
						List<object> model = models[i];
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(model[0]);
						// Convert.ToDateTime turns a null into DateTime.MinValue instead of
						// throwing; the short date text follows the current culture.
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(model[1]).ToShortDateString();
						// A direct (String) cast needs the field to arrive as a string or null and
						// throws for any other type, while Convert.ToString accepts any value.
						resultGrid.Cell(i + 1, 3).Text = (String)(model[2]);
						resultGrid.Cell(i + 1, 4).Text = (String)(model[3]);
						resultGrid.Cell(i + 1, 5).Text = (String)(model[4]);
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(model[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(model[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(model[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(model[8]);
						resultGrid.Cell(i + 1, 10).Text = Convert.ToString(model[9]);
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(model[10]);
						resultGrid.Cell(i + 1, 12).Text = (String)(model[11]);
						resultGrid.Cell(i + 1, 13).Text = (String)(model[12]);
						resultGrid.Cell(i + 1, 14).Text = Convert.ToString(model[13]);
						resultGrid.Cell(i + 1, 15).Text = Convert.ToString(model[14]);
						resultGrid.Cell(i + 1, 16).Text = Convert.ToString(model[15]);
					}
				}
				resultGrid.Cell(0, 1).Text = ("拣货单编号");
				resultGrid.Cell(0, 2).Text = ("日期");
				resultGrid.Cell(0, 3).Text = ("发货仓库");
				resultGrid.Cell(0, 4).Text = ("客户");
				resultGrid.Cell(0, 5).Text = ("客户经办负责人");
				resultGrid.Cell(0, 6).Text = ("销售方式");
				resultGrid.Cell(0, 7).Text = ("运输方式");
				// Mask, decimal length and alignment are set on the whole column, so they cover
				// the data rows as well as the header.
				resultGrid.Column(7).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(7).DecimalLength = 6;
				resultGrid.Column(7).Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 8).Text = ("经办电话");
				resultGrid.Cell(0, 9).Text = ("拣货日期");
				resultGrid.Cell(0, 10).Text = ("是否已指采购");
				resultGrid.Cell(0, 11).Text = ("备注");
				resultGrid.Cell(0, 12).Text = ("审核人");
				resultGrid.Cell(0, 13).Text = ("销售员");
				resultGrid.Cell(0, 14).Text = ("审核日期");
				resultGrid.Column(14).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(14).DecimalLength = 6;
				resultGrid.Column(14).Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 15).Text = ("是否取消");
				resultGrid.Cell(0, 16).Text = ("结算公司");
				resultGrid.Column(16).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(16).DecimalLength = 0;
				resultGrid.Column(16).Alignment = AlignmentEnum.RightCenter;




				//显示序列号
				resultGrid.DisplayRowNumber = true;
				//导出
				bool branchsheet = resultGrid.ExportToExcel("", true, false);
				// The success box appears only when ExportToExcel returns true; a false return
				// shows nothing.
				if (branchsheet)
				{
					MessageBox.Show("数据导出成功！", "成功", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				}


			}
		}

		/// <summary>
		/// SortColumn is cleared before the dialog opens. ShowDialog blocks until FrmOpenA closes,
		/// and only then is SessionState read for the values the dialog left.
		/// </summary>
		private void SelectAccountAndRun(object e, EventArgs o)
		{
			SessionState.SortColumn = ("");
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			this.Refresh();
			//在此开始具体操作
			if (!string.IsNullOrEmpty(SessionState.ClientVersion))
			{
				// A sync runs only when ClientVersion is non-empty and IsCancelled is false. The
				// wait cursor stays up for the whole synchronous RunDataSync call.
				if (SessionState.IsCancelled == false)
				{
					Cursor = Cursors.WaitCursor;
					K3CloudDataSync.DataSyncTask syncTask = new K3CloudDataSync.DataSyncTask();
					// The task gets this form through mainForm before it runs.
					syncTask.mainForm = this;
					syncTask.RunDataSync();
					Cursor = Cursors.Default;
				}
			}
		}

		private void ClearAccessRecords(object e, EventArgs o)
		{
			// This is the process working directory, not the executable's folder, so the workbook
			// path depends on where the program was started.
			string pth = Directory.GetCurrentDirectory();
			// Jet opens ExcelData\kingdee.xls with the first row as headers and IMEX=1, which
			// makes it treat mixed columns as text.
			string connString = ("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pth + ("\\ExcelData\\kingdee.xls;Extended Properties=\"Excel 8.0;Hdr=Yes;IMEX=1\""));
			// The using block closes the connection even if the drop throws. The exception still
			// propagates, so ColumnWidth is not reset in that case.
			using (OleDbConnection conn = new OleDbConnection(connString))
			{
				conn.Open();
				// Closing brackets are doubled so the name stays inside the bracket quoting: a]b
				// becomes [a]]b].
				string sql = ("drop table [") + SearchBox.Text.Replace("]", "]]") + ("]");
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			SessionState.ColumnWidth = 0;
		}

		/// <summary>
		/// Queries STK_DELIVERYNOTICE bills, filtered by SessionState.CompanyName and by the dates
		/// in StartDatePicker and EndDatePicker, then fills and exports the grid the same way as
		/// ExportPickingList.
		/// </summary>
		private void ExportDetailClick(object e, EventArgs o)
		{

			K3CloudApiClient K3 = new K3CloudApiClient(SessionState.ServerAddress);
			string LoginResultType = K3.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			var k3Result = JObject.Parse(LoginResultType);
			int LoginResultValue = k3Result["LoginResultType"].Value<int>();
			if (LoginResultValue == 1)
			{
				string FBillTypeID = ("STK_DELIVERYNOTICE");
				string FBillNo = ("");
				// Both bounds use >= and <= on the short date text, so picking the same day twice
				// gives a one-day range. The text format follows the current culture.
				string FFilter = (">") + SessionState.CompanyName + ("' and FDate>='") + StartDatePicker.Value.Date.ToShortDateString() + ("' and FDate<='") + EndDatePicker.Value.Date.ToShortDateString() + ("'");
				string FSelect = ("FInterID,FDate,FCustomerID.Fname AS customer,FSupplyID.Fname AS Fsupply,FStockerName,FEmpID.FName AS EmpName,FSaleDeptID.FName,FSaleStyle.FName AS SaleStyleName,FDeliveryStyle.FName AS Delivery, FCustomerTel.FItemID AS HandUser, FOrgID.FName AS Org, FUsedCheckDate, FNote, FCheckerID.FName AS Checkerd, FsaleId.Fname AS Sale");
				int FLimit = 0;
				int FStartRow = 0;
				int FTopRowCount = 0;
				JObject QueryPara = new JObject();
				QueryPara.Add("FormId", FBillTypeID);

				QueryPara.Add("FilterString", FFilter);
				QueryPara.Add("FieldKeys", FSelect);
				QueryPara.Add("OrderString", FBillNo);
				QueryPara.Add("TopRowCount", FStartRow);
				QueryPara.Add("Limit", FLimit);
				QueryPara.Add("StartRow", FTopRowCount);
				string QueryJson = QueryPara.ToString(Formatting.None, null);

				var models = K3.ExecuteBillQuery(QueryJson);

				//设置行列数
				resultGrid.Rows = models.Count + 1;
				// Twenty-one columns give indexes 0 to 20, with data in columns 1 to 20.
				resultGrid.Cols = 21;
				//读取数据集并显示
				if (models.Count > 0)
				{
					for (int i = 0; i < models.Count; i++)
					{
						List<object> model = models[i];
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(model[0]);
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(model[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (String)(model[2]);
						resultGrid.Cell(i + 1, 4).Text = (String)(model[3]);
						resultGrid.Cell(i + 1, 5).Text = (String)(model[4]);
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(model[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(model[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(model[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(model[8]);
						resultGrid.Cell(i + 1, 10).Text = Convert.ToString(model[9]);
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(model[10]);
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(model[11]);
						// Column 13 is always written as blank, and model[12] is never read.
						resultGrid.Cell(i + 1, 13).Text = ("");
						resultGrid.Cell(i + 1, 14).Text = (String)(model[13]);
						resultGrid.Cell(i + 1, 15).Text = (String)(model[14]);
						// FSelect lists 15 fields (indexes 0 to 14). Values past index 14 exist
						// only if the server returns extra fields, and each Count check leaves its
						// column empty otherwise.
						resultGrid.Cell(i + 1, 16).Text = model.Count > 15 ? (String)(model[15]) : ("");
						resultGrid.Cell(i + 1, 17).Text = model.Count > 16 ? Convert.ToString(model[16]) : ("");
						resultGrid.Cell(i + 1, 18).Text = model.Count > 17 ? Convert.ToString(model[17]) : ("");
						resultGrid.Cell(i + 1, 19).Text = model.Count > 18 ? Convert.ToString(model[18]) : ("");
						resultGrid.Cell(i + 1, 20).Text = model.Count > 19 ? Convert.ToString(model[19]) : ("");
					}
				}
				resultGrid.Cell(0, 1).Text = ("发货通知单编号");
				resultGrid.Cell(0, 2).Text = ("日期");
				resultGrid.Cell(0, 3).Text = ("客户名称");
				resultGrid.Cell(0, 4).Text = ("供应商名称");
				resultGrid.Cell(0, 5).Text = ("发货仓库");
				resultGrid.Cell(0, 6).Text = ("客户经办负责人");
				resultGrid.Cell(0, 7).Text = ("销售部门");
				resultGrid.Column(7).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(7).DecimalLength = 6;
				resultGrid.Column(7).Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 8).Text = ("销售方式");
				resultGrid.Column(8).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(8).DecimalLength = 6;
				resultGrid.Column(8).Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 9).Text = ("运输方式");
				resultGrid.Column(9).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(9).DecimalLength = 2;
				resultGrid.Column(9).Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 10).Text = ("经办电话");
				resultGrid.Cell(0, 11).Text = ("经办人");
				resultGrid.Cell(0, 12).Text = ("审核部门");
				resultGrid.Cell(0, 13).Text = ("备注");
				resultGrid.Cell(0, 14).Text = ("审核人");
				resultGrid.Cell(0, 15).Text = ("销售员");
				resultGrid.Cell(0, 16).Text = ("审核日期");
				resultGrid.Cell(0, 17).Text = ("是否已指采购");
				resultGrid.Cell(0, 18).Text = ("销售组织");
				resultGrid.Cell(0, 19).Text = ("对外承运结算公");
				resultGrid.Cell(0, 20).Text = ("仓库状态");
				resultGrid.Column(20).Mask = MaskEnum.FloatGeneral;
				resultGrid.Column(20).DecimalLength = 0;
				resultGrid.Column(20).Alignment = AlignmentEnum.RightCenter;

				//显示序列号
				resultGrid.DisplayRowNumber = true;
				//导出
				bool branchsheet = resultGrid.ExportToExcel("", true, false);
				if (branchsheet)
				{
					MessageBox.Show("数据导出成功！", "成功", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				}


			}
		}

		/// <summary>
		/// This uses the same dialog and SessionState checks as SelectAccountAndRun, but runs
		/// DataImporter.RunImport instead of the sync task.
		/// </summary>
		private void SelectAccountAndSync(object e, EventArgs o)
		{
			SessionState.SortColumn = ("");
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			this.Refresh();
			//在此开始具体操作
			if (!string.IsNullOrEmpty(SessionState.ClientVersion))
			{
				if (SessionState.IsCancelled == false)
				{
					Cursor = Cursors.WaitCursor;
					DataImport4.DataImporter importer = new DataImport4.DataImporter();
					// The importer gets this form through HostForm before RunImport is called.
					importer.HostForm = this;
					importer.RunImport();
					Cursor = Cursors.Default;
				}
			}
		}
	}
}
