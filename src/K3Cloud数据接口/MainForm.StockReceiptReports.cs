/*
 * Runs bill synchronizers and exports stock receipt bills from the web API to Excel. The sync
 * handlers can show a modal login dialog first and check SessionState before they start. Both
 * export handlers follow the same path. They log in with the credentials in SessionState and send
 * one JSON bill query filtered by company and the two date pickers. They then fill resultGrid with
 * a header row plus one row per record, set number masks on some columns and call Excel export.
 * resultGrid is shared, so each export resizes and overwrites whatever layout the last handler
 * left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FlexCell;
using App.Records;
using BillSync2;
using ErpSync3;

namespace K3Cloud数据接口
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Runs the bill synchronizer with whatever SessionState already holds, without showing the
		/// login dialog.
		/// </summary>
		private void RunSync(object e, EventArgs o)
		{
			// The wait cursor stays until Synchronize returns, because the call runs on the UI
			// thread.
			Cursor = Cursors.WaitCursor;
			BillSynchronizer synchronizer = new BillSynchronizer();
			synchronizer.Owner = this;
			synchronizer.Synchronize();
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Builds a 23-column grid, columns 0 to 22, and fills data columns 1 to 22 from row[0] to
		/// row[21].
		/// </summary>
		private void QueryAndExportBillsDetailed(object e, EventArgs o)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
			string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			// Only LoginResultType 1 continues; any other value ends the handler silently.
			int resultType = (int)JObject.Parse(loginResult)["LoginResultType"];
			if (resultType == 1)
			{
				string filterPrefix = "rQHXUe4FYmAjY7i.9Js6OY6N1C";
				string formId = "J3NmjL5UEpsYннMDuur";
				// The filter is pipe-separated: prefix, two fixed bounds, the company id, then
				// both picker dates and a trailing pipe. .Date drops the time of day, and
				// ToShortDateString formats each date with the current culture.
				string filter = filterPrefix + "|2019-12-31|2021-12-31|" + SessionState.CompanyId + "|" + StartDatePicker.Value.Date.ToShortDateString() + "|" + EndDatePicker.Value.Date.ToShortDateString() + "|";
				string fieldKeys = "99";
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add("FormId", formId);
				query.Add("FieldKeys", fieldKeys);
				query.Add("FilterString", filter);
				// Sorting by date, then bill number, then entry id keeps each bill's entries
				// together within a day.
				query.Add("OrderString", "FDATE,FBILLNO,FENTRYID");
				query.Add("TopRowCount", topRowCount);
				query.Add("StartRow", startRow);
				query.Add("Limit", limit);
				string queryJson = query.ToString(Formatting.None);
				// Each inner list is one record, and its position k is written to grid column k+1.
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				// Row 0 holds the headers, so N records need N+1 rows; for example, 5 records give
				// rows 0 to 5 with data in rows 1 to 5. Column 0 is left for the row numbers
				// enabled before export.
				resultGrid.Rows = rows.Count + 1;
				resultGrid.Cols = 23;
				if (rows.Count > 0)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						List<object> row = rows[i];
						// Convert.ToString turns null into an empty string. A direct (string) cast
						// passes null through but throws for a non-string value. ToString() on
						// row[10] needs a non-null value.
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(row[0]);
						// Convert.ToDateTime turns null into DateTime.MinValue, so a missing date
						// still yields a date string rather than an empty cell.
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)row[2];
						resultGrid.Cell(i + 1, 4).Text = (string)row[3];
						resultGrid.Cell(i + 1, 5).Text = (string)row[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(row[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(row[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(row[8]);
						resultGrid.Cell(i + 1, 10).Text = (string)row[9];
						resultGrid.Cell(i + 1, 11).Text = row[10].ToString();
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(row[11]);
						resultGrid.Cell(i + 1, 13).Text = "";
						resultGrid.Cell(i + 1, 14).Text = (string)row[13];
						resultGrid.Cell(i + 1, 15).Text = (string)row[14];
						resultGrid.Cell(i + 1, 16).Text = (string)row[15];
						resultGrid.Cell(i + 1, 17).Text = Convert.ToString(row[16]);
						resultGrid.Cell(i + 1, 18).Text = Convert.ToString(row[17]);
						resultGrid.Cell(i + 1, 19).Text = Convert.ToString(row[18]);
						resultGrid.Cell(i + 1, 20).Text = Convert.ToString(row[19]);
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(row[20]);
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(row[21]);
					}
				}
				// Headers are written after the data loop, so they appear even with zero records,
				// and the export then holds only the header row.
				resultGrid.Cell(0, 1).Text = "单据编号";
				resultGrid.Cell(0, 2).Text = "入库日期";
				resultGrid.Cell(0, 3).Text = "供应商";
				resultGrid.Cell(0, 4).Text = "客户物料编码";
				resultGrid.Cell(0, 5).Text = "物料名称";
				resultGrid.Cell(0, 6).Text = "规格型号";
				resultGrid.Cell(0, 7).Text = "单位";
				FlexCell.Column column7 = resultGrid.Column(7);
				// The Currency mask with DecimalLength sets how many decimals the column displays;
				// here it is six.
				column7.Mask = FlexCell.MaskEnum.Currency;
				column7.DecimalLength = 6;
				column7.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 8).Text = "批号";
				FlexCell.Column column8 = resultGrid.Column(8);
				column8.Mask = FlexCell.MaskEnum.Currency;
				column8.DecimalLength = 6;
				column8.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 9).Text = "数量";
				FlexCell.Column column9 = resultGrid.Column(9);
				column9.Mask = FlexCell.MaskEnum.Currency;
				column9.DecimalLength = 2;
				column9.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 10).Text = "定额单位";
				resultGrid.Cell(0, 11).Text = "定额量";
				resultGrid.Cell(0, 12).Text = "仓库";
				resultGrid.Cell(0, 13).Text = "单价";
				resultGrid.Cell(0, 14).Text = "客户批号";
				resultGrid.Cell(0, 15).Text = "供应商批号";
				resultGrid.Cell(0, 16).Text = "制单人";
				resultGrid.Cell(0, 17).Text = "供应商";
				resultGrid.Cell(0, 18).Text = "采购部门";
				resultGrid.Cell(0, 19).Text = "应付单价";
				FlexCell.Column column19 = resultGrid.Column(19);
				column19.Mask = FlexCell.MaskEnum.Currency;
				column19.DecimalLength = 0;
				column19.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 20).Text = "合计";
				resultGrid.Cell(0, 21).Text = "退货方式";
				FlexCell.Column column21 = resultGrid.Column(21);
				column21.Mask = FlexCell.MaskEnum.Currency;
				column21.DecimalLength = 6;
				column21.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 22).Text = "备注";
				FlexCell.Column column22 = resultGrid.Column(22);
				column22.Mask = FlexCell.MaskEnum.Currency;
				column22.DecimalLength = 0;
				column22.Alignment = FlexCell.AlignmentEnum.RightCenter;
				// Row numbers fill column 0, which no data cell uses.
				resultGrid.DisplayRowNumber = true;
				// The confirmation appears only when ExportToExcel returns true; otherwise the
				// handler ends without a message.
				if (resultGrid.ExportToExcel(string.Empty, true, false))
				{
					MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Clears PendingFilePath, then shows the shared dialog instance modally, so the code below
		/// runs only after it closes.
		/// </summary>
		private void ShowLoginAndImport(object e, EventArgs o)
		{
			SessionState.PendingFilePath = "";
			FrmOpenA.Default.ShowDialog();
			// Hiding the Default instance and repainting this form happen before the synchronous
			// sync starts holding the UI thread.
			FrmOpenA.Default.Visible = false;
			Refresh();
			// Proceeds only when the dialog leaves a non-null, non-empty DataSourceName and
			// LoginCancelled is false.
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.LoginCancelled)
			{
				Cursor = Cursors.WaitCursor;
				ErpSyncer syncer = new ErpSyncer();
				syncer.Owner = this;
				syncer.RunSync();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Same login flow as ShowLoginAndImport, but it runs BillSynchronizer instead of
		/// ErpSyncer.
		/// </summary>
		private void ShowLoginAndRunSync(object e, EventArgs o)
		{
			SessionState.PendingFilePath = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.LoginCancelled)
			{
				Cursor = Cursors.WaitCursor;
				BillSynchronizer synchronizer = new BillSynchronizer();
				synchronizer.Owner = this;
				synchronizer.Synchronize();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Sends the same query as QueryAndExportBillsDetailed but lays the result out in 22
		/// columns. It also casts several fields directly to string instead of using
		/// Convert.ToString.
		/// </summary>
		private void ExportStockReceiptBills(object e, EventArgs o)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
			string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			int resultType = (int)JObject.Parse(loginResult)["LoginResultType"];
			if (resultType == 1)
			{
				string filterPrefix = "rQHXUe4FYmAjY7i.9Js6OY6N1C";
				string formId = "J3NmjL5UEpsYннMDuur";
				string filter = filterPrefix + "|2019-12-31|2021-12-31|" + SessionState.CompanyId + "|" + StartDatePicker.Value.Date.ToShortDateString() + "|" + EndDatePicker.Value.Date.ToShortDateString() + "|";
				string fieldKeys = "99";
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add("FormId", formId);
				query.Add("FieldKeys", fieldKeys);
				query.Add("FilterString", filter);
				query.Add("OrderString", "FDATE,FBILLNO,FENTRYID");
				query.Add("TopRowCount", topRowCount);
				query.Add("StartRow", startRow);
				query.Add("Limit", limit);
				string queryJson = query.ToString(Formatting.None);
				List<List<object>> rows = client.ExecuteBillQuery(queryJson);
				resultGrid.Rows = rows.Count + 1;
				// Columns 0 to 21 leave room for 21 data fields, row[0] to row[20], so the loop
				// never reads row[21].
				resultGrid.Cols = 22;
				if (rows.Count > 0)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						List<object> row = rows[i];
						resultGrid.Cell(i + 1, 1).Text = (string)row[0];
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)row[2];
						resultGrid.Cell(i + 1, 4).Text = (string)row[3];
						resultGrid.Cell(i + 1, 5).Text = (string)row[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
						resultGrid.Cell(i + 1, 7).Text = (string)row[6];
						resultGrid.Cell(i + 1, 8).Text = (string)row[7];
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(row[8]);
						// row[9] and row[10] use ToString(), so both must be non-null for every
						// record.
						resultGrid.Cell(i + 1, 10).Text = row[9].ToString();
						resultGrid.Cell(i + 1, 11).Text = row[10].ToString();
						resultGrid.Cell(i + 1, 12).Text = (string)row[11];
						resultGrid.Cell(i + 1, 13).Text = Convert.ToString(row[12]);
						resultGrid.Cell(i + 1, 14).Text = (string)row[13];
						resultGrid.Cell(i + 1, 15).Text = (string)row[14];
						resultGrid.Cell(i + 1, 16).Text = (string)row[15];
						resultGrid.Cell(i + 1, 17).Text = (string)row[16];
						resultGrid.Cell(i + 1, 18).Text = (string)row[17];
						resultGrid.Cell(i + 1, 19).Text = Convert.ToString(row[18]);
						resultGrid.Cell(i + 1, 20).Text = Convert.ToString(row[19]);
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(row[20]);
					}
				}
				resultGrid.Cell(0, 1).Text = "单据编号";
				resultGrid.Cell(0, 2).Text = "入库日期";
				resultGrid.Cell(0, 3).Text = "供应商";
				resultGrid.Cell(0, 4).Text = "客户物料编码";
				resultGrid.Cell(0, 5).Text = "物料名称";
				resultGrid.Cell(0, 6).Text = "规格型号";
				resultGrid.Cell(0, 7).Text = "单位";
				resultGrid.Cell(0, 8).Text = "批号";
				resultGrid.Cell(0, 9).Text = "数量";
				resultGrid.Cell(0, 10).Text = "定额单位";
				resultGrid.Cell(0, 11).Text = "定额量";
				resultGrid.Cell(0, 12).Text = "仓库";
				// Column 13 shows two decimals here; columns 19 and 21 show none and column 20
				// shows two.
				FlexCell.Column unitPriceColumn = resultGrid.Column(13);
				unitPriceColumn.Mask = FlexCell.MaskEnum.Currency;
				unitPriceColumn.DecimalLength = 2;
				unitPriceColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 13).Text = "单价";
				resultGrid.Cell(0, 14).Text = "客户批号";
				resultGrid.Cell(0, 15).Text = "供应商批号";
				resultGrid.Cell(0, 16).Text = "制单人";
				resultGrid.Cell(0, 17).Text = "供应商";
				resultGrid.Cell(0, 18).Text = "采购部门";
				resultGrid.Cell(0, 19).Text = "应付单价";
				FlexCell.Column payablePriceColumn = resultGrid.Column(19);
				payablePriceColumn.Mask = FlexCell.MaskEnum.Currency;
				payablePriceColumn.DecimalLength = 0;
				payablePriceColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 20).Text = "合计";
				FlexCell.Column totalColumn = resultGrid.Column(20);
				totalColumn.Mask = FlexCell.MaskEnum.Currency;
				totalColumn.DecimalLength = 2;
				totalColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 21).Text = "退货方式";
				FlexCell.Column returnColumn = resultGrid.Column(21);
				returnColumn.Mask = FlexCell.MaskEnum.Currency;
				returnColumn.DecimalLength = 0;
				returnColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.DisplayRowNumber = true;
				// The same success-only message as the detailed export; a false result gives no
				// feedback.
				if (resultGrid.ExportToExcel(string.Empty, true, false))
				{
					MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}
	}
}
