/*
 * Pulls sales order rows from the K3Cloud Web API into the FlexCell grid and exports them to
 * Excel, and opens the export and sync dialogs with filter text built from the form's inputs. The
 * grid export logs in, queries the sales order form between the two date pickers, fills rows from
 * index 1 with row 0 as the header, formats the numeric columns, and then calls ExportToExcel. The
 * three export handlers each put a condition string and a combined account, company and
 * middle-database credential string into SessionState before opening FrmK3Export modally. The
 * login handler syncs vouchers only after its dialog leaves a data source set and was not
 * cancelled.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Runtime;
using System.IO;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using App.Records;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		private void ExportSalesOrderBom(object sender, EventArgs e)
		{
			var client = new K3CloudApiClient(SessionState.ServerUrl);
			// Each export logs in again with the SessionState credentials; the reply is a JSON
			// string that is parsed for its LoginResultType.
			string sResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			//解析返回结果
			int loginResult = JObject.Parse(sResult)["LoginResultType"].Value<int>();
			// Only a result type of 1 continues; any other value ends the handler with no message,
			// so a failed login shows nothing to the user.
			if (loginResult == 1)
			{
				string formId = "SAL_SaleOrder"; //销售订单标识
				//定义查询的字段键，多个以逗号分隔
				string fieldKeys = "FID"
				+ "," + "FDate"    //日期
				+ "," + "FSaleOrgId.FNumber"	  //销售组织编码
				+ "," + "FSaleOrgId.FName"		  //销售组织名称
				+ "," + "FDocumentStatus"    //单据关闭状态
				+ "," + "F_TALVIVEL_GCTZDZB"
				+ "," + "FMaterialId.FName" //物料名称
				+ "," + "FMaterialId.FSpecification" //物料型号
				+ "," + "FUnitID.FName" //物料单位
				+ "," + "FMaterialId.FAuxUnitID.FName" //物料辅助单位
				+ "," + "F_TALVIVEL_Remark" //备注
				;

				// The filter joins decoded fragments with the company id and the two picker dates;
				// ToShortDateString follows the current culture, so the date text sent to the
				// server changes with regional settings.
				string fitler = Resources.StringDecoder.Decode(134502) + SessionState.CompanyId + Resources.StringDecoder.Decode(127650) + StartDatePicker.Value.Date.ToShortDateString() + "' and FDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";
				string orderby = "";
				// The three zero values go into the query unchanged; the last of them is stored
				// under a decoded key rather than a literal one.
				int topRowCount = 0;
				int startRow = 0;
				int rowLimit = 0;

				JObject jsonObject = new JObject();
				jsonObject.Add("FormId", formId);
				jsonObject.Add("FieldKeys", fieldKeys);
				jsonObject.Add("FilterString", fitler);
				jsonObject.Add("OrderString", orderby);
				jsonObject.Add("TopRowCount", topRowCount);
				jsonObject.Add("StartRow", startRow);
				jsonObject.Add(Resources.StringDecoder.Decode(32462), rowLimit);

				string para = jsonObject.ToString(Formatting.None);

				List<List<object>> dataQuery = client.ExecuteBillQuery(para);
				// Row 0 holds the headers, so the grid gets one more row than the query returned;
				// an empty result leaves only the header row.
				resultGrid.Rows = dataQuery.Count + 1;//定义Grid的行数
				// Thirty columns give indexes 0 to 29; column 0 shows row numbers once
				// DisplayRowNumber is set, and data fills 1 to 29.
				resultGrid.Cols = 30;
				if (dataQuery.Count > 0)
				{
					for (int i = 0; i < dataQuery.Count; i++)
					{
						List<object> dataRow = dataQuery[i];
						// Query value k goes to grid column k+1. Each row must carry at least 11
						// values, because indexes 0 to 10 are read with no count check.
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(dataRow[0]);
						// Convert.ToDateTime throws if the second value is not a parseable date,
						// and this stops the whole export.
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(dataRow[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = Convert.ToString(dataRow[2]);
						resultGrid.Cell(i + 1, 4).Text = Convert.ToString(dataRow[3]);
						resultGrid.Cell(i + 1, 5).Text = Convert.ToString(dataRow[4]);
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(dataRow[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(dataRow[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(dataRow[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(dataRow[8]);
						resultGrid.Cell(i + 1, 10).Text = Convert.ToString(dataRow[9]);
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(dataRow[10]);
						// Columns 12 to 29 are filled only when a row has 29 or more values (index
						// 28 is the last one read); shorter rows leave those cells blank.
						if (dataRow.Count > 28)
						{
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(dataRow[11]);
						resultGrid.Cell(i + 1, 13).Text = Convert.ToString(dataRow[12]);
						resultGrid.Cell(i + 1, 14).Text = Convert.ToString(dataRow[13]);
						resultGrid.Cell(i + 1, 15).Text = Convert.ToString(dataRow[14]);
						resultGrid.Cell(i + 1, 16).Text = Convert.ToString(dataRow[15]);
						resultGrid.Cell(i + 1, 17).Text = Convert.ToString(dataRow[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(dataRow[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(dataRow[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(dataRow[19]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(dataRow[20]);
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(dataRow[21]);
						resultGrid.Cell(i + 1, 23).Text = Convert.ToString(dataRow[22]);
						resultGrid.Cell(i + 1, 24).Text = Convert.ToString(dataRow[23]);
						resultGrid.Cell(i + 1, 25).Text = Convert.ToString(dataRow[24]);
						resultGrid.Cell(i + 1, 26).Text = Convert.ToString(dataRow[25]);
						resultGrid.Cell(i + 1, 27).Text = Convert.ToString(dataRow[26]);
						resultGrid.Cell(i + 1, 28).Text = Convert.ToString(dataRow[27]);
						resultGrid.Cell(i + 1, 29).Text = Convert.ToString(dataRow[28]);
						}
					}
				}
				//定义表头
				resultGrid.Cell(0, 1).Text = "单据编号";
				resultGrid.Cell(0, 2).Text = "日期";
				resultGrid.Cell(0, 3).Text = "销售组织编码";
				resultGrid.Cell(0, 4).Text = "销售组织名称";
				resultGrid.Cell(0, 5).Text = "单据状态";
				resultGrid.Cell(0, 6).Text = "投资标识";
				resultGrid.Cell(0, 7).Text = "重量";
				Column col_7 = resultGrid.Column(7);
				// The numeric columns use a decimal mask with 6 places and right alignment, so a
				// value such as 1.5 shows as 1.500000.
				col_7.Mask = MaskEnum.Decimal;
				col_7.DecimalLength = 6;
				col_7.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 8).Text = "数量";
				Column col_8 = resultGrid.Column(8);
				col_8.Mask = MaskEnum.Decimal;
				col_8.DecimalLength = 6;
				col_8.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 9).Text = "数量";
				Column col_9 = resultGrid.Column(9);
				col_9.Mask = MaskEnum.Decimal;
				col_9.DecimalLength = 6;
				col_9.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 10).Text = "主数量";
				Column col_10 = resultGrid.Column(10);
				col_10.Mask = MaskEnum.Decimal;
				col_10.DecimalLength = 6;
				col_10.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 11).Text = "辅助数量";
				Column col_11 = resultGrid.Column(11);
				col_11.Mask = MaskEnum.Decimal;
				col_11.DecimalLength = 6;
				col_11.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 12).Text = "赠送数量";
				Column col_12 = resultGrid.Column(12);
				col_12.Mask = MaskEnum.Decimal;
				col_12.DecimalLength = 6;
				col_12.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 13).Text = "揽收率";
				resultGrid.Cell(0, 14).Text = "开票组织";
				resultGrid.Cell(0, 15).Text = "货品编码";
				resultGrid.Cell(0, 16).Text = "货品名称";
				resultGrid.Cell(0, 17).Text = "货品规格";
				resultGrid.Cell(0, 18).Text = "基本单位";
				resultGrid.Cell(0, 19).Text = "辅助属性";
				resultGrid.Cell(0, 20).Text = "销售类型";
				resultGrid.Cell(0, 21).Text = "配货方式";
				resultGrid.Cell(0, 22).Text = "是否赠品";
				Column col_22 = resultGrid.Column(22);
				col_22.Mask = MaskEnum.Decimal;
				// Column 22 and column 29 use zero decimal places, so they show whole numbers
				// only.
				col_22.DecimalLength = 0;
				col_22.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 23).Text = "含运费";
				resultGrid.Cell(0, 24).Text = "含税单价";
				Column col_24 = resultGrid.Column(24);
				col_24.Mask = MaskEnum.Decimal;
				col_24.DecimalLength = 6;
				col_24.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 25).Text = "发货数量";
				Column col_25 = resultGrid.Column(25);
				col_25.Mask = MaskEnum.Decimal;
				col_25.DecimalLength = 6;
				col_25.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 26).Text = "生产领料";
				Column col_26 = resultGrid.Column(26);
				col_26.Mask = MaskEnum.Decimal;
				col_26.DecimalLength = 6;
				col_26.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 27).Text = "发货出库";
				Column col_27 = resultGrid.Column(27);
				col_27.Mask = MaskEnum.Decimal;
				col_27.DecimalLength = 6;
				col_27.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 28).Text = "随货同行数量";
				Column col_28 = resultGrid.Column(28);
				col_28.Mask = MaskEnum.Decimal;
				col_28.DecimalLength = 6;
				col_28.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 29).Text = "随货附件数量";
				Column col_29 = resultGrid.Column(29);
				col_29.Mask = MaskEnum.Decimal;
				col_29.DecimalLength = 0;
				col_29.Alignment = AlignmentEnum.RightCenter;

				resultGrid.DisplayRowNumber = true;
				// The success message appears only when ExportToExcel returns true; a false result
				// closes the handler silently.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("导出复杂BOM成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

        private void LoginAndLoadData(object sender, EventArgs e)
        {
            // PendingFilePath is cleared before the dialog opens, so nothing from an earlier run
            // carries into it.
            SessionState.PendingFilePath = "";
            // The shared Default dialog is shown modally and then hidden, so the same instance can
            // be shown again next time.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;

            this.Refresh();
            // The sync runs only when the dialog has left a data source name and did not set the
            // cancel flag.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.LoginCancelled)
            {
                // The wait cursor covers the whole synchronous RunSync call and is reset once it
                // returns.
                this.Cursor = Cursors.WaitCursor;
                SyncTasks.VoucherSyncer syncer = new SyncTasks.VoucherSyncer();
                // The syncer is given this form as its owner before RunSync is called.
                syncer.OwnerForm = this;
                syncer.RunSync();
                this.Cursor = Cursors.Default;
            }
        }

		private void OpenExportWithFilters(object sender, EventArgs e)
        {
            // This string combines the account and company filters with the middle-database user
            // name and password; all three export handlers build it the same way.
            string sHWBM = Resources.StringDecoder.Decode(20644) + AccountFilterBox.Text + Resources.StringDecoder.Decode(20662) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(20676) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(20690) + MiddleDbPasswordBox.Text;

            // The picker Value is a DateTime, so its default ToString includes a time part, unlike
            // the Text used by the detail handler.
            string sCondition = Resources.StringDecoder.Decode(186888) + SessionState.CompanyId + Resources.StringDecoder.Decode(186932) + ExportStartDatePicker.Value + Resources.StringDecoder.Decode(189570) + ExportEndDatePicker.Value + Resources.StringDecoder.Decode(189610) + CustomerBox.Text + Resources.StringDecoder.Decode(189660) + ExportEndCodeBox.Text + Resources.StringDecoder.Decode(189702);
            // Both strings are written to SessionState before FrmK3Export is created, so they are
            // already set when the form opens.
            SessionState.ExportDataText = sCondition;
            SessionState.MaterialRangeText = sHWBM;
            FrmK3Export fr = new FrmK3Export();
            fr.ShowDialog();
        }

        private void OpenExportWithDetail(object sender, EventArgs e)
        {
            string sHWBM = Resources.StringDecoder.Decode(20644) + AccountFilterBox.Text + Resources.StringDecoder.Decode(20662) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(20676) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(20690) + MiddleDbPasswordBox.Text;

            // Same flow as the filtered export, but it uses different decoded fragments and the
            // pickers' displayed Text.
            string sCondition = Resources.StringDecoder.Decode(181924) + SessionState.CompanyId + Resources.StringDecoder.Decode(189782) + ExportStartDatePicker.Text + Resources.StringDecoder.Decode(166102) + ExportEndDatePicker.Text + Resources.StringDecoder.Decode(181790) + CustomerBox.Text + Resources.StringDecoder.Decode(166192) + ExportEndCodeBox.Text + Resources.StringDecoder.Decode(181844);
            SessionState.ExportDataText = sCondition;
            SessionState.MaterialRangeText = sHWBM;
            FrmK3Export fr = new FrmK3Export();
            fr.ShowDialog();
        }

        private void OpenExportFromDatabase(object sender, EventArgs e)
        {
            // The table name is stored in SessionState first, because the query below reads it
            // back from there.
            SessionState.TargetTableName = Resources.StringDecoder.Decode(54390);
            string currentDirectory = Directory.GetCurrentDirectory();
            // The connection string embeds the process's current working directory, which may
            // differ from the executable's folder.
            string connectionString = Resources.StringDecoder.Decode(84644) + currentDirectory + Resources.StringDecoder.Decode(84740);
            // The condition starts with the free text from FilterTextBox.
            string sCondition = Resources.StringDecoder.Decode(168376) + FilterTextBox.Text + Resources.StringDecoder.Decode(168812);

            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                // The using block disposes the connection even if the query or the column read
                // throws.
                connection.Open();
                string sql = Resources.StringDecoder.Decode(168548) + SessionState.TargetTableName + Resources.StringDecoder.Decode(19060);
                OleDbCommand command = new OleDbCommand(sql, connection);
                OleDbDataReader reader = command.ExecuteReader();
                // The result of Read is not checked, so the table must return at least one row or
                // the column lookup below throws.
                reader.Read();
                // Only the first row's value for the decoded column name is added to the
                // condition.
                sCondition = sCondition + reader[Resources.StringDecoder.Decode(168638)] + Resources.StringDecoder.Decode(526);
                sCondition = sCondition + Resources.StringDecoder.Decode(168650) + ExportStartDatePicker.Value + Resources.StringDecoder.Decode(166102) + ExportEndDatePicker.Value + Resources.StringDecoder.Decode(168690) + CustomerBox.Text + Resources.StringDecoder.Decode(166192) + ExportEndCodeBox.Text + Resources.StringDecoder.Decode(168740);
                reader.Close();
            }

            string sHWBM = Resources.StringDecoder.Decode(20644) + AccountFilterBox.Text + Resources.StringDecoder.Decode(20662) + CompanyFilterBox.Text + Resources.StringDecoder.Decode(20676) + MiddleDbUserNameBox.Text + Resources.StringDecoder.Decode(20690) + MiddleDbPasswordBox.Text;
            // The database-derived condition replaces any earlier ExportDataText before the export
            // form opens.
            SessionState.ExportDataText = sCondition;
            SessionState.MaterialRangeText = sHWBM;
            FrmK3Export fr = new FrmK3Export();
            fr.ShowDialog();
        }
    }
}
