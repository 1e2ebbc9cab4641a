/*
 * Queries sales invoices from the K3Cloud Web API for a date range and exports them through the
 * grid to Excel, and also runs a login dialog followed by a sync. The query handler checks login
 * with the SessionState settings, then builds a JSON bill query whose filter joins the company
 * name, the two picked dates and optional FCP text matches. It copies each returned row into
 * resultGrid, writes the header row and sets column formats before exporting. The login handler
 * shows the shared FrmOpenA dialog and starts a SyncRunner only when the session then holds a
 * client version and was not cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Records;
using ErpSync2;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		private void OnQueryClick(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			// JObject.Parse needs the login reply to be JSON, and the indexer below needs a
			// LoginResultType property in it.
			JObject jobject = JObject.Parse(k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort));
			// Only a result type of 1 continues; any other value ends the handler with nothing
			// shown and no export.
			if (jobject["LoginResultType"].Value<int>() == 1)
			{
				string text = "SAL_INVOICE";
				// The query returns values in this key order, so result item k lands in grid
				// column k+1; the last two keys, at positions 30 and 31, are fetched but never
				// copied into the grid.
				string text2 = "SaveRecordId,BillTypeID,ID,FBillNo,FDateTime,billstatus,FBUSINESSTYPE,FCreatorId,FDate,FDeliveryDate,FPayCondition,FReceiveAddress,FSALEORGID,FSETTLEORGID,FCUSTOMERID,FReceiveId,FDeliveryId,FChargeId,FREDinvoiceTypeId,FIsPriceExcludeTax,FMATERIALID,FUNITID,FINVOICEDATE,FPAYBILLNO,FDetailID.FInvAmount_LC,FDetailID.FInvTax_LC,FDetailID.FSALEORDERNO,FDetailID.FDeliveryAmt,FDetailID.FIsBparty,FSALEORDERENTRYSEQ,FIsOffSetExistOk,FCP";
				// The filter starts as the comma-joined text "company,start,end"; .Date drops the
				// time, and ToShortDateString writes the date in the current culture's short
				// format.
				string text3 = "" + SessionState.CompanyName + ",";
				DateTime dateTime = StartDatePicker.Value;
				dateTime = dateTime.Date;
				text3 = text3 + dateTime.ToShortDateString() + ",";
				dateTime = EndDatePicker.Value;
				dateTime = dateTime.Date;
				text3 = text3 + dateTime.ToShortDateString() + "";
				string text4 = text3;
				if (FilterCodeBox.Text != "")
				{
					// Single quotes are doubled before the text is placed in the LIKE pattern, so
					// a code of a'b adds " and det.FCP like '%a''b%'".
					text4 = text4 + " and det.FCP like '%" + FilterCodeBox.Text.Replace("'", "''") + "%'";
				}
				if (FilterNameBox.Text != "")
				{
					// The name box matches the same FCP field as the code box, so with both filled
					// a row must contain both texts.
					text4 = text4 + " and det.FCP like '%" + FilterNameBox.Text.Replace("'", "''") + "%'";
				}
				string text5 = "";
				int startRow = 0;
				int limit = 0;
				int startRow2 = 0;
				JObject jobject2 = new JObject();
				jobject2.Add("FormId", text);
				jobject2.Add("FieldKeys", text2);
				jobject2.Add("FilterString", text4);
				jobject2.Add("OrderString", text5);
				// TopRowCount, StartRow and Limit are all sent as 0.
				jobject2.Add("TopRowCount", startRow);
				jobject2.Add("StartRow", startRow2);
				jobject2.Add("Limit", limit);
				// The request object is sent as compact JSON with no indentation.
				string text6 = jobject2.ToString(Formatting.None, new JsonConverter[0]);
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(text6);
				// Row 0 holds headers, so rows are count plus one; with no results only the header
				// row remains and the grid is still exported. Data fills columns 1 to 30.
				resultGrid.Rows = list.Count + 1;
				resultGrid.Cols = 30 + 1;
				if (list.Count > 0)
				{
					int num = 0;
					int num2 = list.Count - 1;
					for (int i = num; i <= num2; i++)
					{
						List<object> list2 = list[i];
						// Direct (string) casts need the item to be a string or null; other
						// columns go through Convert.ToString, which turns null into an empty
						// string, or ToString, which throws on null.
						resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
						resultGrid.Cell(i + 1, 2).Text = Convert.ToString(list2[1]);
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
						// Column 15 is always left blank, so result item 14 is never read.
						resultGrid.Cell(i + 1, 15).Text = "";
						resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(i + 1, 17).Text = (string)list2[16];
						resultGrid.Cell(i + 1, 18).Text = (string)list2[17];
						resultGrid.Cell(i + 1, 19).Text = (string)list2[18];
						resultGrid.Cell(i + 1, 20).Text = (string)list2[19];
						resultGrid.Cell(i + 1, 21).Text = list2[20].ToString();
						resultGrid.Cell(i + 1, 22).Text = (string)list2[21];
						resultGrid.Cell(i + 1, 23).Text = (string)list2[22];
						resultGrid.Cell(i + 1, 24).Text = (string)list2[23];
						resultGrid.Cell(i + 1, 25).Text = list2[24].ToString();
						resultGrid.Cell(i + 1, 26).Text = (string)list2[25];
						resultGrid.Cell(i + 1, 27).Text = Convert.ToString(list2[26]);
						resultGrid.Cell(i + 1, 28).Text = Convert.ToString(list2[27]);
						resultGrid.Cell(i + 1, 29).Text = Convert.ToString(list2[28]);
						resultGrid.Cell(i + 1, 30).Text = Convert.ToString(list2[29]);
					}
				}
				resultGrid.Cell(0, 1).Text = "单据编号";
				resultGrid.Cell(0, 2).Text = "单据日期";
				resultGrid.Cell(0, 3).Text = "单据类型";
				resultGrid.Cell(0, 4).Text = "业务类型";
				resultGrid.Cell(0, 5).Text = "单据状态";
				resultGrid.Cell(0, 6).Text = "开票日期";
				// Formatting is applied by grid column index, so a column added or moved above
				// must shift these indexes too. Only 价税合计 (column 27) is shown as a number; the
				// date, address, organisation, code and contract columns keep their text.
				Column column = resultGrid.Column(6);
				column.Mask = MaskEnum.General;
				column.DecimalLength = 6;
				column.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 7).Text = "账期";
				resultGrid.Cell(0, 8).Text = "签收日期";
				resultGrid.Cell(0, 9).Text = "付款条件";
				resultGrid.Cell(0, 10).Text = "收货地址";
				Column column2 = resultGrid.Column(10);
				column2.Mask = MaskEnum.General;
				column2.DecimalLength = 2;
				column2.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 11).Text = "销售组织";
				Column column3 = resultGrid.Column(11);
				column3.Mask = MaskEnum.General;
				column3.DecimalLength = 0;
				column3.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 12).Text = "结算组织";
				Column column4 = resultGrid.Column(12);
				column4.Mask = MaskEnum.General;
				column4.DecimalLength = 6;
				column4.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 13).Text = "客户的编码";
				Column column5 = resultGrid.Column(13);
				column5.Mask = MaskEnum.General;
				column5.DecimalLength = 2;
				column5.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 14).Text = "客户";
				resultGrid.Cell(0, 15).Text = "收货方";
				resultGrid.Cell(0, 16).Text = "开票方";
				resultGrid.Cell(0, 17).Text = "付款方";
				resultGrid.Cell(0, 18).Text = "应开票组织";
				resultGrid.Cell(0, 19).Text = "蓝字拔出单类型";
				resultGrid.Cell(0, 20).Text = "价税合计是否含税";
				resultGrid.Cell(0, 21).Text = "物料编码";
				Column column6 = resultGrid.Column(21);
				column6.Mask = MaskEnum.General;
				column6.DecimalLength = 0;
				column6.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 22).Text = "计价单位";
				resultGrid.Cell(0, 23).Text = "开票日期";
				resultGrid.Cell(0, 24).Text = "增票发票号";
				resultGrid.Cell(0, 25).Text = "计价单位";
				resultGrid.Cell(0, 26).Text = "物料名称";
				resultGrid.Cell(0, 27).Text = "价税合计";
				Column column7 = resultGrid.Column(27);
				column7.Mask = MaskEnum.Numeric;
				column7.DecimalLength = 6;
				column7.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 28).Text = "单价";
				resultGrid.Cell(0, 29).Text = "商机";
				resultGrid.Cell(0, 30).Text = "合同编号";
				Column column8 = resultGrid.Column(30);
				column8.Mask = MaskEnum.General;
				column8.DecimalLength = 0;
				column8.Alignment = AlignmentEnum.RightCenter;
				resultGrid.DisplayRowNumber = true;
				// The success message appears only when ExportToExcel returns true; a false result
				// shows nothing.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("数据导出成功!", "数据导出", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void OnLoginClick(object e, EventArgs o)
		{
			// The sort column is cleared before the dialog opens.
			SessionState.SortColumn = "";
			// ShowDialog blocks until the shared dialog closes; it is then hidden and the form
			// repainted before SessionState is read.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			// The sync runs only when a client version is set and the dialog was not cancelled.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsCanceled)
			{
				// The wait cursor stays on from the call to RunSync until it returns, and the
				// runner gets this form as its MainForm.
				Cursor = Cursors.WaitCursor;
				SyncRunner syncRunner = new SyncRunner();
				syncRunner.MainForm = this;
				syncRunner.RunSync();
				Cursor = Cursors.Default;
			}
		}
	}
}
