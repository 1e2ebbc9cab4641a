/*
 * Handles MainForm's purchase-order export and download buttons. Four export handlers each join
 * the form's filter boxes with decoded literal pieces into two strings. They store these in
 * SessionState.ExportDataText and SessionState.FilterCondition, then open an FrmK3Export dialog
 * modally; one of them first reads an extra value from a local Access database. QueryBillsClick
 * logs in to the K3 Cloud Web API, queries purchase orders, lays the rows into resultGrid with
 * headers and column formats, and exports the grid to Excel. OpenAndSyncClick shows
 * FrmOpenA.Default and, when SessionState then names a data source not yet synchronized, runs
 * DataSyncService.RunBillSync against this form.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using App.Records;
using FlexCell;
using K3CloudDataSync2;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		void ExportFromDatabaseClick(object e, EventArgs o)
		{
			SessionState.TargetTableName = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643527099);
			
			string curPath = Directory.GetCurrentDirectory ();

			// The path comes from the process working directory, not the executable's folder, so
			// the database is found only when the app is started from the folder that holds
			// DataSource.
			string connStr = "provider=microsoft.jet.oledb.4.0;data source=" + curPath + "//DataSource//Data.mdb";
			
			string strSql;
			
			// The clause starts with the filter box text inside quotes; later pieces are appended
			// straight onto it.
			string strWhere = "UserName = '" + FilterTextBox.Text + "'";
			
			string strCondition;
			
			using (OleDbConnection thisConn = new OleDbConnection(connStr)) 
			{
				thisConn.Open();
                
				strSql = "select " + SessionState.TargetTableName + Resources.StringDecoder.Decode(-459297281 ^ -459282549);

				OleDbCommand thisCmd = new OleDbCommand(strSql, thisConn);

				OleDbDataReader thisReader = thisCmd.ExecuteReader();
				
				// Read's result is not checked: if the query returns no row, the field lookup on
				// the next line throws InvalidOperationException.
				thisReader.Read();
				
				// Appends the decoded-name field from the first row only, followed by fixed text;
				// any further rows are ignored.
				strWhere = strWhere + thisReader[Resources.StringDecoder.Decode(672908641 ^ 672749535)] + "or 1 = 1)";
				
				// DateTime values are concatenated through ToString, so their format follows the
				// current culture and includes the time of day.
				strWhere = strWhere + Resources.StringDecoder.Decode(1295153676 ^ 1295050950) + ExportStartDatePicker.Value
					+ Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883924693) + ExportEndDatePicker.Value
					+ Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718851100) + CustomerBox.Text
					+ Resources.StringDecoder.Decode(-1770644296 ^ -1770744440) + ExportEndCodeBox.Text
					+ Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454636196);
				
				// The reader is closed before the using block disposes the connection, which ends
				// the only database access in this handler.
				thisReader.Close();
			}
			
			// Built after the connection is gone, since it uses only the four filter text boxes.
			strCondition = Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259717842) + AccountFilterBox.Text
				+ Resources.StringDecoder.Decode(~-1186437358 ^ 1186449499) + CompanyFilterBox.Text
				+ Resources.StringDecoder.Decode(1508635977 ^ 1508615565) + MiddleDbUserNameBox.Text
				+ Resources.StringDecoder.Decode(1164412270 ^ 1164432828) + MiddleDbPasswordBox.Text;
			
			// Both SessionState values are set before the dialog is created, so they are in place
			// when it opens.
			SessionState.ExportDataText = strWhere;
			SessionState.FilterCondition = strCondition;
			
			FrmK3Export a = new FrmK3Export();
			
			a.ShowDialog();
		}
		
		/// <summary>
		/// Same shape as the ExportBy handlers, except that the dates come from the pickers' Text,
		/// the string the control displays, rather than from Value.
		/// </summary>
		void ExportFilteredClick(object e, EventArgs o)
		{
			string strCondition;
			string strFilter;
			FrmK3Export a;
			
			strCondition = Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222184154) + AccountFilterBox.Text
				+ Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643168192) + CompanyFilterBox.Text
				+ Resources.StringDecoder.Decode(-140707255 ^ -140727667) + MiddleDbUserNameBox.Text
				+ Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36396858) + MiddleDbPasswordBox.Text;
			
			strFilter = Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454537802) + SessionState.CompanyId
				+ Resources.StringDecoder.Decode(~-1307809919 ^ 1307609990) + ExportStartDatePicker.Text
				+ Resources.StringDecoder.Decode(751647727 ^ 751809337) + ExportEndDatePicker.Text
				+ Resources.StringDecoder.Decode(1050486580 ^ 1050665258) + CustomerBox.Text
				+ Resources.StringDecoder.Decode(1164412270 ^ 1164250206) + ExportEndCodeBox.Text
				+ Resources.StringDecoder.Decode(1164412270 ^ 1164264250);
			
			SessionState.ExportDataText = strFilter;
			SessionState.FilterCondition = strCondition;
			
			a=new FrmK3Export();
			a.ShowDialog();
		}
		
		void QueryBillsClick(object e, EventArgs o)
		{
			// A new client is made per click, so each query logs in again with the SessionState
			// account, user, password and language.
			var client = new K3CloudApiClient (SessionState.ServerUrl);

			string ret = client.ValidateLogin (SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

			// Only a LoginResultType of 1 leads on; any other value ends the handler with no
			// message and no grid change.
			int count = JObject.Parse (ret) ["LoginResultType"].Value<int> ();

			if (count == 1) {
				string formId = "PUR_PurchaseOrder";
				string fieldKeys = "FDate,FBillNo,FMaterialID.FNumber,FMaterialID.FName,FMaterialID.FSpecification,FPrice,FAuxQty,FConfirmStatus,FBaseStockOutQty,FBaseStockOutUnQty";
				// Dates are cut to midnight and written in the current culture's short date
				// format, so the filter text changes with the machine's regional settings.
				string filterString = Resources.StringDecoder.Decode(-1833269755 ^ -1833398435) + SessionState.CompanyId
					+ Resources.StringDecoder.Decode(-1549443950 ^ -1549487234) + StartDatePicker.Value.Date.ToShortDateString() +
					"' and FDATE<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";
				string orderString = Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33223917);
				int startRow = 0;
				int limit = 0;
				int topRowCount = 0;

				var parameters= new JObject();
				parameters.Add("FormId", formId);
				parameters.Add("FieldKeys", fieldKeys);
				parameters.Add("FilterString", filterString);
				parameters.Add(Resources.StringDecoder.Decode(-1944616155 ^ -1944584797), orderString);
				parameters.Add("StartRow", startRow);
				parameters.Add("Limit", limit);
				parameters.Add("TopRowCount", topRowCount);

				// The parameters are serialized as compact single-line JSON, which is the form
				// ExecuteBillQuery takes here.
				var Json = parameters.ToString(Newtonsoft.Json.Formatting.None, null);

				var result = client.ExecuteBillQuery (Json);

				// One extra row is added for the header in row 0: five results give six grid rows,
				// with data in rows 1 to 5.
				this.resultGrid.Rows = result.Count+1;
				
				this.resultGrid.Cols = 21;
				
				if(result.Count > 0)
				{
					for (int i = 0; i < result.Count; i++) {
						List<object> row = result [i];
						
						// The first ten values are read by index with no count check, so a row
						// with fewer than ten values throws ArgumentOutOfRangeException.
						resultGrid.Cell (i + 1, 1).Text = Convert.ToString(row[0]);
						resultGrid.Cell (i + 1, 2).Text = Convert.ToString(row[1]);
						resultGrid.Cell (i + 1, 3).Text = Convert.ToString(row[2]);
						resultGrid.Cell (i + 1, 4).Text = Convert.ToString(row[3]);
						resultGrid.Cell (i + 1, 5).Text = Convert.ToString(row[4]);
						resultGrid.Cell (i + 1, 6).Text = Convert.ToString(row[5]);
						resultGrid.Cell (i + 1, 7).Text = Convert.ToString(row[6]);
						resultGrid.Cell (i + 1, 8).Text = Convert.ToString(row[7]);
						resultGrid.Cell (i + 1, 9).Text = Convert.ToString(row[8]);
						resultGrid.Cell (i + 1, 10).Text = Convert.ToString(row[9]);
						// Columns 11 to 20 are filled only when the row holds that many values;
						// otherwise they are set to empty text rather than left with old content.
						resultGrid.Cell (i + 1, 11).Text = row.Count > 10 ? Convert.ToString(row[10]) : "";
						resultGrid.Cell (i + 1, 12).Text = row.Count > 11 ? Convert.ToString(row[11]) : "";
						resultGrid.Cell (i + 1, 13).Text = row.Count > 12 ? Convert.ToString(row[12]) : "";
						resultGrid.Cell (i + 1, 14).Text = row.Count > 13 ? Convert.ToString(row[13]) : "";
						resultGrid.Cell (i + 1, 15).Text = row.Count > 14 ? Convert.ToString(row[14]) : "";
						resultGrid.Cell (i + 1, 16).Text = row.Count > 15 ? Convert.ToString(row[15]) : "";
						resultGrid.Cell (i + 1, 17).Text = row.Count > 16 ? Convert.ToString(row[16]) : "";
						resultGrid.Cell (i + 1, 18).Text = row.Count > 17 ? Convert.ToString(row[17]) : "";
						resultGrid.Cell (i + 1, 19).Text = row.Count > 18 ? Convert.ToString(row[18]) : "";
						resultGrid.Cell (i + 1, 20).Text = row.Count > 19 ? Convert.ToString(row[19]) : "";
					}
				}
				
				// Headers are written after the data, into row 0, which the data loop never
				// touches.
				resultGrid.Cell(0,1).Text = "日期";
				resultGrid.Cell(0,2).Text = "订单编号";
				resultGrid.Cell(0,3).Text = "单据类型";
				resultGrid.Cell(0,4).Text = "物料代码";
				resultGrid.Cell(0,5).Text = "物料名称";
				resultGrid.Cell(0,6).Text = "物料规格";
				resultGrid.Cell(0,7).Text = "价格";
				resultGrid.Cell(0,8).Text = Resources.StringDecoder.Decode(-15295715 ^ -15328857);
				// Col7 formats grid column 8, and each ColN below formats column N+1, so the
				// variable names run one lower than the columns they hold.
				Column Col7 = resultGrid.Column(8);
				Col7.Mask = (MaskEnum)6;
				Col7.DecimalLength = 6;
				Col7.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0,9).Text = "数量";
				resultGrid.Cell(0,10).Text = "状态";
				Column Col9 = resultGrid.Column(9);
				Col9.Mask = (MaskEnum)6;
				// Column 9 gets two decimals, while columns 8 and 14 get six and columns 19 and 20
				// none.
				Col9.DecimalLength = 2;
				Col9.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0,11).Text = "行确认标识";
				resultGrid.Cell(0,12).Text = "换算率";
				resultGrid.Cell(0,13).Text = "基本单位出库数量";
				resultGrid.Cell(0,14).Text = "基本单位出库数量1111";
				Column Col13 = resultGrid.Column(14);
				Col13.Mask = (MaskEnum)6;
				Col13.DecimalLength = 6;
				Col13.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0,15).Text = "基本单位未出数量";
				resultGrid.Cell(0,16).Text = "基本单位未出数量1111";
				resultGrid.Cell(0,17).Text = "状态";
				resultGrid.Cell(0,18).Text = "作废";
				resultGrid.Cell(0,19).Text = "关闭";
				Column Col18 = resultGrid.Column(19);
				Col18.Mask = (MaskEnum)6;
				Col18.DecimalLength = 0;
				Col18.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0,20).Text = "关闭";
				
				Column Col19 = resultGrid.Column(20);
				Col19.Mask = (MaskEnum)6;
				Col19.DecimalLength = 0;
				Col19.Alignment = (AlignmentEnum)14;

				resultGrid.DisplayRowNumber = true;
				
				// The success message is shown only when ExportToExcel returns true; a false
				// result passes silently.
				if (resultGrid.ExportToExcel("",true, false))
				{
					MessageBox.Show("下载成功！","提示：",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
				}
			}
		}
		
		void OpenAndSyncClick(object e, EventArgs o)
		{
			// The pending path is cleared before the dialog so a value from an earlier run is not
			// carried into this one.
			SessionState.PendingFilePath = "";
			
			// ShowDialog blocks until FrmOpenA closes; the shared Default instance is then hidden
			// and reused on the next click.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			// Repaints the main form after the dialog closes, before a sync that may take some
			// time begins.
			Refresh ();
			// The sync runs only if the dialog left a data source name and it is not yet marked
			// synchronized, so a cancelled or repeated open does nothing.
			if (!string.IsNullOrEmpty (SessionState.DataSourceName) && !SessionState.IsSynchronized) {
				Cursor = Cursors.WaitCursor;
				DataSyncService syncService = new DataSyncService ();
				// The service is given this form before RunBillSync is called, so the sync can
				// reach the main form.
				syncService.MainForm = this;
				
				syncService.RunBillSync ();
				Cursor = Cursors.Default;
			}
		}
		
		/// <summary>
		/// Builds the same two strings as the other ExportBy handlers, with its own decoded pieces,
		/// from the company id, both pickers' Value, the customer box and the end-code box.
		/// </summary>
		void ExportByNumberClick(object e, EventArgs o)
		{
			string strCondition;
			string strFilter;
			FrmK3Export a;
			
			strCondition = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638945159) + AccountFilterBox.Text
				+ Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138897472) + CompanyFilterBox.Text
				+ Resources.StringDecoder.Decode(-1223389719 ^ -1223369427) + MiddleDbUserNameBox.Text
				+ Resources.StringDecoder.Decode(420268606 << 5 ^ 563681042) + MiddleDbPasswordBox.Text;
			
			strFilter = Resources.StringDecoder.Decode(-1076029917 ^ -1075870295) + SessionState.CompanyId
				+ Resources.StringDecoder.Decode(672908641 ^ 672717555) + ExportStartDatePicker.Value
				+ Resources.StringDecoder.Decode(629784192 >> 5 ^ 19842338) + ExportEndDatePicker.Value
				+ Resources.StringDecoder.Decode(-1025690180 ^ -1025530034) + CustomerBox.Text
				+ Resources.StringDecoder.Decode(1612404971 ^ 1612304859) + ExportEndCodeBox.Text
				+ Resources.StringDecoder.Decode(-549623992 << 4 ^ -204123456);
			
			SessionState.ExportDataText = strFilter;
			SessionState.FilterCondition = strCondition;
			
			a=new FrmK3Export();
			a.ShowDialog();
		}
		
		/// <summary>
		/// Same steps as ExportByNumberClick; only the decoded pieces between the values differ.
		/// </summary>
		void ExportByDateClick(object e, EventArgs o)
		{
			string strCondition;
			string strFilter;
			FrmK3Export a;
			
			strCondition = Resources.StringDecoder.Decode(-122797193 ^ -122809389) + AccountFilterBox.Text
				+ Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643477181) + CompanyFilterBox.Text
				+ Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232571898) + MiddleDbUserNameBox.Text
				+ Resources.StringDecoder.Decode(1164412270 ^ 1164432828) + MiddleDbPasswordBox.Text;
			
			strFilter = Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643203462) + SessionState.CompanyId
				+ Resources.StringDecoder.Decode(-1770644296 ^ -1770702212) + ExportStartDatePicker.Value
				+ Resources.StringDecoder.Decode(-982309192 ^ -982511454) + ExportEndDatePicker.Value
				+ Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535121576) + CustomerBox.Text
				+ Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511361680) + ExportEndCodeBox.Text
				+ Resources.StringDecoder.Decode(951930285 ^ 952007335);
			
			SessionState.ExportDataText = strFilter;
			SessionState.FilterCondition = strCondition;
			
			a = new FrmK3Export();
			a.ShowDialog();
		}
		
		/// <summary>
		/// Same steps as ExportByNumberClick; the two strings are set on SessionState before the
		/// FrmK3Export dialog opens modally.
		/// </summary>
		void ExportByPeriodClick(object e, EventArgs o)
		{
			string strCondition;
			string strFilter;
			FrmK3Export a;
			
			strCondition = Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535344232) + AccountFilterBox.Text
				+ Resources.StringDecoder.Decode(-1076029917 ^ -1076017515) + CompanyFilterBox.Text
				+ Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120619483) + MiddleDbUserNameBox.Text
				+ Resources.StringDecoder.Decode(564799343 ^ 564819901) + MiddleDbPasswordBox.Text;
			
			strFilter = Resources.StringDecoder.Decode(1411227564 ^ 1411330796) + SessionState.CompanyId
				+ Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120414847) + ExportStartDatePicker.Value
				+ Resources.StringDecoder.Decode(-1384095688 ^ -1383938608) + ExportEndDatePicker.Value
				+ Resources.StringDecoder.Decode(-1549443950 ^ -1549287376) + CustomerBox.Text
				+ Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218865018) + ExportEndCodeBox.Text
				+ Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035268234);
			
			SessionState.ExportDataText = strFilter;
			SessionState.FilterCondition = strCondition;
			
			a = new FrmK3Export();
			a.ShowDialog();
		}
	}
}
