/*
 * Handlers on the main form that log into a K3 Cloud server with the SessionState credentials, run
 * one bill query, fill resultGrid with a header row plus one row per result, and export the grid
 * to Excel. The three export handlers differ only in form ID, filter, field list and column
 * layout. The other two handlers show the FrmOpenA dialog, then run a sync or an import worker if
 * a data source was chosen and not cancelled. resultGrid is shared: each export resizes it and
 * overwrites its cells, so it holds only the latest export.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using App.IntSettings;
using K3CloudDataSync5;
using K3CloudSync6;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FlexCell;

namespace K3Cloud数据接口
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		private void ExportDetailReport(Object e, System.EventArgs o)
		{
			string reqJson;

			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);

			//登录
			var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

			JObject jsons = JObject.Parse(loginResult);

			// Only a LoginResultType of 1 goes on to query; any other value makes the handler
			// return without a message or export.
			var loginResultType = jsons["LoginResultType"].Value<int>();


			if (loginResultType == 1)
			{
				string formid = "IV_INVENTORY";//表单ID

				// Quotes in the company ID are doubled so they stay inside the SQL literal, and a
				// null ID becomes empty. The date range is half-open: start 1 March and end 3
				// March give FModifyDate >= 1 March and < 4 March, so all of the end day is
				// included. Dates are written in the current culture's short format.
				string filterString = "FDataSetID = '" + (SessionState.CompanyId ?? "").Replace("'", "''") + "' AND FModifyDate >= '" + StartDatePicker.Value.Date.ToShortDateString() + "' AND FModifyDate < '" + EndDatePicker.Value.Date.AddDays(1).ToShortDateString() + "'";

				//设置查询的字段名，不可留空;业务对象表单标识字符串，区分大小写（必填项）

				string fieldKeys = "FMATERIALID,FModifyDate,FNumber,FName,FSpecification,FBaseUnitId.FNumber,FInventoryQty,FSCCJNumber,FSCCJName,FBRANDIDNumber,FBRANDID,FShopNumber,FShopName";
				// All three paging values are sent as zero; l_skip fills TopRowCount.
				int l_skip = 0;
				int startRow1 = 0;
				int l_limit = 0;

				//构建完请求json
				JObject requsetObj = new JObject();
				requsetObj.Add("FormId", formid);
				requsetObj.Add("FieldKeys", fieldKeys);
				requsetObj.Add("FilterString", filterString);
				requsetObj.Add("OrderString", "");
				requsetObj.Add("TopRowCount", l_skip);
				requsetObj.Add("StartRow", startRow1);
				requsetObj.Add("Limit", l_limit);
				reqJson = requsetObj.ToString(Formatting.None, null);

				// Each inner list is one result row, with values in FieldKeys order.
				List<List<object>> data = client.ExecuteBillQuery(reqJson);

				// Row 0 holds the headers, so data rows start at 1 and the grid needs one row more
				// than the result count.
				resultGrid.Rows = data.Count + 1;
				resultGrid.Cols = 32;

				if (data.Count > 0)
				{
					// Grid column n takes rowdata[n-1], but columns 8 and 10 are not written. The
					// (string) casts need a string or null; any other type throws
					// InvalidCastException.
					for (int i = 0; i < data.Count; i++)
					{
						List<object> rowdata = data[i];
						//为每行的单元格赋值
						resultGrid.Cell(i + 1, 1).Text = (string)rowdata[0];
						// The modify date is converted and shown as a short date only, without the
						// time.
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(rowdata[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)rowdata[2];
						resultGrid.Cell(i + 1, 4).Text = (string)rowdata[3];
						resultGrid.Cell(i + 1, 5).Text = (string)rowdata[4];
						resultGrid.Cell(i + 1, 6).Text = (string)rowdata[5];
						resultGrid.Cell(i + 1, 7).Text = (string)rowdata[6];
						resultGrid.Cell(i + 1, 9).Text = (string)rowdata[8];
						// These three use ToString, so numeric values are accepted, but a null
						// value throws.
						resultGrid.Cell(i + 1, 11).Text = rowdata[10].ToString();
						resultGrid.Cell(i + 1, 12).Text = rowdata[11].ToString();
						resultGrid.Cell(i + 1, 13).Text = rowdata[12].ToString();
						// A row of 13 values or fewer leaves columns 14 to 26 blank. Longer rows
						// fill them with the same n-1 mapping.
						if (rowdata.Count <= 13) continue;
						resultGrid.Cell(i + 1, 14).Text = (string)rowdata[13];
						resultGrid.Cell(i + 1, 15).Text = (string)rowdata[14];
						resultGrid.Cell(i + 1, 16).Text = (string)rowdata[15];
						resultGrid.Cell(i + 1, 17).Text = (string)rowdata[16];
						resultGrid.Cell(i + 1, 18).Text = (string)rowdata[17];
						resultGrid.Cell(i + 1, 19).Text = (string)rowdata[18];
						resultGrid.Cell(i + 1, 20).Text = (string)rowdata[19];
						resultGrid.Cell(i + 1, 21).Text = (string)rowdata[20];
						resultGrid.Cell(i + 1, 22).Text = (string)rowdata[21];
						resultGrid.Cell(i + 1, 23).Text = (string)rowdata[22];
						resultGrid.Cell(i + 1, 24).Text = (string)rowdata[23];
						// Convert.ToString turns null into an empty string, so these two cells
						// cannot throw on null.
						resultGrid.Cell(i + 1, 25).Text = Convert.ToString(rowdata[24]);
						resultGrid.Cell(i + 1, 26).Text = Convert.ToString(rowdata[25]);
					}
				}

				//表头信息

				resultGrid.Cell(0, 1).Text = "物料内码";
				// The headers go in after the data. The loop never writes row 0, so this order is
				// not required.
				resultGrid.Cell(0, 2).Text = "最后修改日期";
				resultGrid.Cell(0, 3).Text = "物料编码";
				resultGrid.Cell(0, 4).Text = "物料名称";

				resultGrid.Cell(0, 5).Text = "规格型号";
				resultGrid.Cell(0, 6).Text = "计量单位编码";

				resultGrid.Cell(0, 7).Text = "库存数量";
				resultGrid.Cell(0, 8).Text = "生产车间编码";
				resultGrid.Cell(0, 9).Text = "生产车间名称";


				resultGrid.Cell(0, 10).Text = "品牌编码";
				resultGrid.Cell(0, 11).Text = "单价";
				// Columns 11 to 13 get numeric masks with 4, 6 and 2 decimals and are
				// right-aligned. This changes how their text values are displayed.
				FlexCell.Column column1 = resultGrid.Column(11);
				column1.Mask = FlexCell.MaskEnum.Numeric;
				column1.DecimalLength = 4;
				column1.Alignment = AlignmentEnum.RightCenter;


				resultGrid.Cell(0, 12).Text = "品牌名称";
				FlexCell.Column column2 = resultGrid.Column(12);
				column2.Mask = FlexCell.MaskEnum.Numeric;
				column2.DecimalLength = 6;
				column2.Alignment = AlignmentEnum.RightCenter;


				resultGrid.Cell(0, 13).Text = "车间编码";
				FlexCell.Column column3 = resultGrid.Column(13);
				column3.Mask = FlexCell.MaskEnum.Numeric;
				column3.DecimalLength = 2;
				column3.Alignment = AlignmentEnum.RightCenter;

				resultGrid.Cell(0, 14).Text = "车间名称";

				resultGrid.Cell(0, 15).Text = "物料编码1";
				resultGrid.Cell(0, 16).Text = "物料名称1";

				resultGrid.Cell(0, 17).Text = "物料编码2";
				resultGrid.Cell(0, 18).Text = "物料名称2";

				resultGrid.Cell(0, 19).Text = "物料编码3";
				resultGrid.Cell(0, 20).Text = "物料名称3";

				resultGrid.Cell(0, 21).Text = "批号编码";
				resultGrid.Cell(0, 22).Text = "批号数量";
				// Columns 22 and 26 use numeric masks with no decimals.
				FlexCell.Column column4 = resultGrid.Column(22);
				column4.Mask = FlexCell.MaskEnum.Numeric;
				column4.DecimalLength = 0;
				column4.Alignment = AlignmentEnum.RightCenter;

				resultGrid.Cell(0, 23).Text = "批次状态名称";
				resultGrid.Cell(0, 24).Text = "批次状态";
				resultGrid.Cell(0, 25).Text = "账存数量";
				resultGrid.Cell(0, 26).Text = "可用库存数量";
				FlexCell.Column column5 = resultGrid.Column(26);
				column5.Mask = FlexCell.MaskEnum.Numeric;
				column5.DecimalLength = 0;
				column5.Alignment = AlignmentEnum.RightCenter;

				resultGrid.DisplayRowNumber = true;

				// The confirmation appears only when ExportToExcel returns true. A false result
				// shows nothing.
				if (resultGrid.ExportToExcel("", true, false) == true)
				{
					MessageBox.Show("文件已导出", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				}

			}
		}

		private void OpenFormAndRefresh(System.Object e, System.EventArgs o)
		{
			// PendingFilePath is cleared before the modal dialog opens. ShowDialog blocks until
			// the dialog closes, and then the shared instance is hidden.
			SessionState.PendingFilePath = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;

			this.Refresh();
			// DataSourceName and IsCancelled are read only after the dialog closes. An empty name
			// or a cancel skips the sync.
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsCancelled == false)
			{
				// The wait cursor covers the synchronous RunSync call and is reset after it
				// returns.
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				var newform = new K3CloudDataSync5.DataSyncWorker();
				// ParentForm is set before RunSync so the worker has this form when it runs.
				newform.ParentForm = this;
				newform.RunSync();
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		/// <summary>
		/// Same dialog flow as OpenFormAndRefresh, but a K3CloudImporter is run with this form as
		/// ImportForm.
		/// </summary>
		private void OpenFormAndReload(System.Object e, System.EventArgs o)
		{
			SessionState.PendingFilePath = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;

			this.Refresh();
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsCancelled == false)
			{
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
				var newform = new K3CloudImporter();
				newform.ImportForm = this;
				newform.Import();
				this.Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		private void ExportSupplierList(Object e, System.EventArgs o)
		{
			var reqJson = "";

			//建立连接
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);

			//登录
			var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

			JObject jsons = JObject.Parse(loginResult);

			var loginResultType = jsons["LoginResultType"].Value<int>();

			if (loginResultType == 1)
			{

				string formid = "BD_Supplier";//表单ID

				// Every query keeps the FSTATUS='C' clause. The company clause is added only when
				// IntSettings2.BatchSize is not 1.
				string filterString = "FSTATUS='C'";
				if (IntSettings2.BatchSize != 1)
				{
					filterString = filterString + " and FDataSetID = '" + (SessionState.CompanyId ?? "").Replace("'", "''") + "'";
				}

				//构建完请求json
				JObject requsetObj = new JObject();
				requsetObj.Add("FormId", formid);

				// Three fields are requested, but only the first two are placed in the grid, so
				// FAPPROVETIME is not exported.
				requsetObj.Add("FieldKeys", "FSupplierId,FName,FAPPROVETIME");

				requsetObj.Add("FilterString", filterString);
				requsetObj.Add("OrderString", "");
				requsetObj.Add("TopRowCount", 0);
				requsetObj.Add("StartRow", 0);
				requsetObj.Add("Limit", 0);
				reqJson = requsetObj.ToString(Formatting.None, null);

				List<List<object>> data = client.ExecuteBillQuery(reqJson);
				//导出一个excel值为data数据
				resultGrid.Rows = data.Count + 1;
				// Three columns are allocated and only columns 1 and 2 are filled. Both casts need
				// string or null values.
				resultGrid.Cols = 3;

				for (int i = 0; i < data.Count; i++)
				{
					List<object> rowdata = data[i];
					//为每行的单元格赋值
					resultGrid.Cell(i + 1, 1).Text = (string)rowdata[0];
					resultGrid.Cell(i + 1, 2).Text = (string)rowdata[1];
				}

				//表头信息
				resultGrid.Cell(0, 1).Text = "供应商编码";
				resultGrid.Cell(0, 2).Text = "供应商名称";

				resultGrid.DisplayRowNumber = true;

				if (resultGrid.ExportToExcel("", true, false) == true)
				{
					MessageBox.Show("文件已导出", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				}
			}
		}

		private void ExportListReport(Object e, System.EventArgs o)
		{
			//建立连接
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);

			//登录
			var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

			JObject jsons = JObject.Parse(loginResult);

			var loginResultType = jsons["LoginResultType"].Value<int>();

			if (loginResultType == 1)
			{

				string formid = "BAS_ASSISTANTDATAENTRY";//表单ID

				// "1 = 1" lets the optional company clause always be joined with " and".
				string filterString = "1 = 1";
				// The company clause depends on IntSettings2.MaxRetryCount being other than 1, not
				// on BatchSize as in the supplier export.
				if (IntSettings2.MaxRetryCount != 1)
				{
					filterString = filterString + " and FDataSetID = '" + (SessionState.CompanyId ?? "").Replace("'", "''") + "'";
				}

				//设置查询的字段名，不可留空;业务对象表单标识字符串，区分大小写（必填项）

				string fieldKeys = "FID,FNUMBER";
				int l_skip = 0;
				int startRow1 = 0;
				int l_limit = 0;

				//构建完请求json
				JObject requsetObj = new JObject();
				requsetObj.Add("FormId", formid);
				requsetObj.Add("FieldKeys", fieldKeys);
				requsetObj.Add("FilterString", filterString);
				requsetObj.Add("OrderString", "");
				requsetObj.Add("TopRowCount", l_skip);
				requsetObj.Add("StartRow", startRow1);
				requsetObj.Add("Limit", l_limit);
				string reqJson = requsetObj.ToString(Formatting.None, null);

				List<List<object>> data = client.ExecuteBillQuery(reqJson);

				// As in the other exports, row 0 holds the headers and each result row goes to row
				// i + 1.
				resultGrid.Rows = data.Count + 1;
				resultGrid.Cols = 3;


				for (int i = 0; i < data.Count; i++)
				{
					List<object> rowdata = data[i];
					//为每行的单元格赋值
					resultGrid.Cell(i + 1, 1).Text = (string)rowdata[0];
					resultGrid.Cell(i + 1, 2).Text = (string)rowdata[1];
				}

				resultGrid.Cell(0, 1).Text = "ID";
				resultGrid.Cell(0, 2).Text = "编码";

				resultGrid.DisplayRowNumber = true;

				if (resultGrid.ExportToExcel("", true, false) == true)
				{
					MessageBox.Show("文件已导出", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);

				}

			}
		}
	}
}
