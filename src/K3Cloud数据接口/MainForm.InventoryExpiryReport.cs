/*
 * Two handlers on the main form, both reading connection and login details from SessionState. One
 * logs in to the K3Cloud Web API and queries the STK_Inventory form for the chosen stock
 * organisation and date range. It then lays the returned records out in a FlexCell grid with
 * Chinese headers and numeric column masks, and exports the grid to Excel. The other shows a modal
 * dialog and then, when a data source is set and no sync is flagged as running, runs a new
 * CloudSyncWorker.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Records;
using DataSyncBridge;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {

        private void Button3_Click(object sender, EventArgs e)
        {
            // The client is built for SessionState.ServerUrl, and ValidateLogin returns JSON text
            // whose LoginResultType field is read next.
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerUrl);
            string result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

            // 解析返回结果
            int loginResult = JObject.Parse(result)["LoginResultType"].Value<int>();
            // Only a LoginResultType of 1 goes on; any other value ends the handler with no
            // message and no change to the grid.
            if (loginResult == 1)
            {
                // The variable names do not match what they hold. FBillNo is the form id, FFormId
                // is the empty field key list, FFieldKeys is the filter and FFilterString is the
                // sort order, as the para.Add calls below show.
                string FBillNo = "STK_Inventory";
                string FFormId = String.Empty;
                // The stock organisation and the date range, as the inventory report filters the
                // same form. Single quotes in the company id are doubled so it cannot end the
                // quoted literal early. The dates use the current culture's short date format, so
                // the filter text changes with the machine's regional settings.
                string FFieldKeys = "FStockOrgId.FNumber='" + (SessionState.CompanyId ?? String.Empty).Replace("'", "''") + "' And FDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' And FDate<='" + EndDatePicker.Value.Date.ToShortDateString() + " '";
                string FFilterString = "FMaterialId.FNumber DESC";
                // The zeros for TopRowCount, StartRow and Limit are sent as they are, and the loop
                // takes however many records ExecuteBillQuery returns.
                int FTopRowCount = 0;
                int FLimit = 0;
                int FStartRow = 0;
                JObject para = new JObject();
                para.Add("FormId", FBillNo);
                para.Add("FieldKeys", FFormId);
                para.Add("FilterString", FFieldKeys);
                para.Add("OrderString", FFilterString);
                para.Add("TopRowCount", FTopRowCount);
                para.Add("StartRow", FStartRow);
                para.Add("Limit", FLimit);

                // The request is serialised as compact JSON with no extra converters. Each
                // returned record comes back as a list of values in the server's field order.
                var rawQueryData = para.ToString(Newtonsoft.Json.Formatting.None, null);
                List<List<object>> queryData = client.ExecuteBillQuery(rawQueryData);

                // 如果查询结果大于0，则需要进行数据处理（设置单元格值）
                resultGrid.Rows = queryData.Count + 1;
                // Row 0 holds the headers, so there is one more row than records; for example, 12
                // records give 13 rows. Headers and data use columns 1 to 30 only.
                resultGrid.Cols = 31;
                // With no records the grid keeps only the header row, and it is still given
                // headers and exported.
                if (queryData.Count > 0)
                {
                    for (int i = 0; i < queryData.Count; i++)
                    {
                        // Grid column k takes row[k-1], so each record must hold at least 30
                        // values. A (string) cast accepts only a string or null, Convert.ToString
                        // turns null into an empty string, and a bare ToString needs a non-null
                        // value.
                        List<object> row = queryData[i];
                        resultGrid.Cell(i + 1, 1).Text = (string)row[0];
                        // row[1] is converted to a DateTime and shown in the current culture's
                        // short date format.
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)row[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)row[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)row[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)row[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)row[7];
                        resultGrid.Cell(i + 1, 9).Text = (string)row[8];
                        resultGrid.Cell(i + 1, 10).Text = row[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = row[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = row[11].ToString();
                        resultGrid.Cell(i + 1, 13).Text = row[12].ToString();
                        resultGrid.Cell(i + 1, 14).Text = (string)row[13];
                        // Column 15 is always written empty, so row[14] is never read.
                        resultGrid.Cell(i + 1, 15).Text = "";
                        resultGrid.Cell(i + 1, 16).Text = (string)row[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)row[16];
                        resultGrid.Cell(i + 1, 18).Text = (string)row[17];
                        resultGrid.Cell(i + 1, 19).Text = (string)row[18];
                        resultGrid.Cell(i + 1, 20).Text = (string)row[19];
                        resultGrid.Cell(i + 1, 21).Text = row[20].ToString();
                        resultGrid.Cell(i + 1, 22).Text = (string)row[21];
                        resultGrid.Cell(i + 1, 23).Text = (string)row[22];
                        resultGrid.Cell(i + 1, 24).Text = (string)row[23];
                        resultGrid.Cell(i + 1, 25).Text = (string)row[24];
                        resultGrid.Cell(i + 1, 26).Text = (string)row[25];
                        resultGrid.Cell(i + 1, 27).Text = Convert.ToString(row[26]);
                        resultGrid.Cell(i + 1, 28).Text = (string)row[27];
                        resultGrid.Cell(i + 1, 29).Text = (string)row[28];
                        resultGrid.Cell(i + 1, 30).Text = Convert.ToString(row[29]);
                    }
                }

                // 字段标题
                resultGrid.Cell(0, 1).Text = "物料编码";
                resultGrid.Cell(0, 2).Text = "仓存日期";
                resultGrid.Cell(0, 3).Text = "仓位";
                resultGrid.Cell(0, 4).Text = "物料编码";
                resultGrid.Cell(0, 5).Text = "批号";
                resultGrid.Cell(0, 6).Text = "保质天数";


                // Decimal masks with a fixed number of places and right alignment are set on seven
                // columns: 6 (six places), 10 (two), 11 (none), 12 (six), 13 (two), 27 (four) and
                // 30 (none).
                FlexCell.Column c = resultGrid.Column(6);
                c.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c.DecimalLength = 6;
                c.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                resultGrid.Cell(0, 7).Text = "基本单位";
                resultGrid.Cell(0, 8).Text = "生产日期";
                resultGrid.Cell(0, 9).Text = "有效期";
                resultGrid.Cell(0, 10).Text = "即期判断";

                FlexCell.Column c1 = resultGrid.Column(10);
                c1.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c1.DecimalLength = 2;
                c1.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                resultGrid.Cell(0, 11).Text = "即期判断剩余天数";
                FlexCell.Column c2 = resultGrid.Column(11);
                c2.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c2.DecimalLength = 0;
                c2.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                resultGrid.Cell(0, 12).Text = "即期判断实际天数";
                FlexCell.Column c3 = resultGrid.Column(12);
                c3.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c3.DecimalLength = 6;
                c3.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                resultGrid.Cell(0, 13).Text = "库存数量";
                FlexCell.Column c4 = resultGrid.Column(13);
                c4.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c4.DecimalLength = 2;
                c4.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                resultGrid.Cell(0, 14).Text = "件数";
                resultGrid.Cell(0, 15).Text = "物料属性";
                resultGrid.Cell(0, 16).Text = "BOM内部编码";
                resultGrid.Cell(0, 17).Text = "批号管理";
                resultGrid.Cell(0, 18).Text = "停用";
                resultGrid.Cell(0, 19).Text = "统计批";
                resultGrid.Cell(0, 20).Text = "品牌";
                resultGrid.Cell(0, 21).Text = "是否易耗品";
                resultGrid.Cell(0, 22).Text = "物料分组";
                resultGrid.Cell(0, 23).Text = "物料分组描述";
                resultGrid.Cell(0, 24).Text = "物料种类";
                resultGrid.Cell(0, 25).Text = "种类名称";
                resultGrid.Cell(0, 26).Text = "医疗器械注册证号";
                resultGrid.Cell(0, 27).Text = "注册有效期";
                FlexCell.Column c5 = resultGrid.Column(27);
                c5.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c5.DecimalLength = 4;
                c5.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                resultGrid.Cell(0, 28).Text = "注册人中文";
                resultGrid.Cell(0, 29).Text = "冷链标识";
                resultGrid.Cell(0, 30).Text = "冷藏区域";
                FlexCell.Column c6 = resultGrid.Column(30);
                c6.Mask = FlexCell.MaskEnum.Decimal_Mask;
                c6.DecimalLength = 0;
                c6.Alignment = FlexCell.AlignmentEnum.ALPHA_RIGHT;
                // Row numbers are turned on just before export.
                resultGrid.DisplayRowNumber = true;
                // ExportToExcel is called with an empty file name. The success message appears
                // only when it returns true; a false return shows nothing.
                if (resultGrid.ExportToExcel("", true, false))
                    MessageBox.Show("导出成功", "信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void LoginAndSync_Click(object sender, EventArgs e)
        {
            // The pending file path is reset to empty before the dialog is shown.
            SessionState.PendingFilePath = "";
            // FrmOpenA.Default is one shared instance. ShowDialog blocks until it closes, after
            // which it is hidden and this form is repainted.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // The sync runs only when the dialog has left a non-empty DataSourceName and
            // IsSyncRunning is false; otherwise the handler does nothing more.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.IsSyncRunning)
            {
                this.Cursor = Cursors.WaitCursor;
                {
                    // Each click creates a new worker, and OwnerForm is set before
                    // RunSynchronization is called.
                    var withBlock = new CloudSyncWorker();
                    withBlock.OwnerForm = this;
                    withBlock.RunSynchronization();
                }

                // The wait cursor is cleared once RunSynchronization returns.
                this.Cursor = Cursors.Default;
            }
        }

    }
}
