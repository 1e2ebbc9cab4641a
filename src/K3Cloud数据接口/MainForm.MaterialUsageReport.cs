/*
 * Two button handlers on the main form. The query handler checks the saved session's login against
 * the cloud server and sends a single bill query for material rows matching a company-name pattern
 * and the chosen date range. It then copies the returned values into the FlexCell grid under a
 * header row, sets number formats on several columns and exports the grid to Excel. The open
 * handler shows a modal dialog and, unless it was cancelled or left no client version, runs a bill
 * sync job while a wait cursor shows.
 */
using FlexCell;
using App.Records;
using K3CloudBillSync;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Login, query, fill, format and export all run in order on the UI thread, so the form
        /// stays unresponsive until the server replies and the export returns.
        /// </summary>
        private void QueryClick(object e, EventArgs o)
        {
            K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
            // The login reply is a JSON text. Only a LoginResultType of 1 counts as success; any
            // other value shows a warning and returns before any query is sent.
            string result = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int num = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (num != 1)
            {
                MessageBox.Show("用户名密码错误，请确认", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            string text = "BD_MATERIAL";
            // The loop below reads each returned row by position, so the order of these keys fixes
            // the grid columns: key 0 fills column 1, key 1 fills column 2, and so on. Reordering
            // or inserting a key shifts every later column.
            string text2 = "FMaterialId.FNumber,FMaterialId.FName,FDocumentDate,FBillNo,FDate,FQty,FMaterialId.FSpecification,FMaterialId.F_YCCP_Text,FCausetitle,FBusinessTypeDate,FColor.FDataValue,FLot.FNumber,FMaterialId.F_COPASYG_ZDYSSL,FMaterialId.F_YCCP_Text2,FQty2,FUnitConvertRate,FConsumeByQty,FConsumeByQty2,FDispatchBillType,FDispatchQty,FRemainReturnQty2,FRemainReturnQty,FRemainDispatchQty,FRemainDispatchQty2,FDcStockQty,FReceiveAmount,FReceiveAmount2,FReceiveQty2,FReceiveQty,FSrbQty,FSrbQty2";
            // Single quotes in the company name are doubled so the value stays inside its quoted
            // literal, e.g. A'B becomes A''B and the clause reads like '%A''B%'. A null name
            // becomes empty, giving '%%'. Both date bounds use >= and <= on the date part, so the
            // start and end days are included. ToShortDateString follows the current culture, so
            // the date text sent depends on the machine's settings.
            string text3 = "FMaterialId.FNumber like '%" + (SessionState.CompanyName ?? "").Replace("'", "''") + "%' and FDocumentDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and FDocumentDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";
            string text4 = "FMaterialId.FNumber,FDocumentDate,FDate,FBillNo";
            // These three zero values are sent as they are. No loop follows, so the grid holds
            // whatever this one call returns.
            int topRowCount = 0;
            int startRow = 0;
            int limit = 0;
            JObject jObject = new JObject();
            jObject.Add("FormId", text);
            jObject.Add("FieldKeys", text2);
            jObject.Add("FilterString", text3);
            jObject.Add("OrderString", text4);
            jObject.Add("TopRowCount", topRowCount);
            jObject.Add("StartRow", startRow);
            jObject.Add("Limit", limit);
            string content2 = jObject.ToString(Formatting.None);
            List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(content2);
            // Row 0 is kept for headers, so data row i goes to grid row 1+i; for example, 3
            // records give 4 rows, with data in rows 1 to 3. With no records, only the header row
            // remains.
            resultGrid.Rows = list.Count + 1;
            resultGrid.Cols = 32;
            if (list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    List<object> list2 = list[i];
                    // A (string) cast gives null for a null value but throws InvalidCastException
                    // for a number or other non-string value. Convert.ToString turns null into an
                    // empty string.
                    resultGrid.Cell(1 + i, 1).Text = (string)list2[0];
                    resultGrid.Cell(1 + i, 2).Text = Convert.ToString(list2[1]);
                    // Convert.ToDateTime(null) returns DateTime.MinValue, so an empty date shows
                    // as the minimum date, not a blank.
                    resultGrid.Cell(1 + i, 3).Text = Convert.ToDateTime(list2[2]).ToShortDateString();
                    resultGrid.Cell(1 + i, 4).Text = (string)list2[3];
                    resultGrid.Cell(1 + i, 5).Text = Convert.ToDateTime(list2[4]).ToShortDateString();
                    resultGrid.Cell(1 + i, 6).Text = Convert.ToString(list2[5]);
                    resultGrid.Cell(1 + i, 7).Text = (string)list2[6];
                    resultGrid.Cell(1 + i, 8).Text = (string)list2[7];
                    resultGrid.Cell(1 + i, 9).Text = Convert.ToString(list2[8]);
                    resultGrid.Cell(1 + i, 10).Text = Convert.ToString(list2[9]);
                    // Calling ToString on the value itself throws NullReferenceException if the
                    // server returns null here; columns 12 and 15 behave the same way.
                    resultGrid.Cell(1 + i, 11).Text = list2[10].ToString();
                    resultGrid.Cell(1 + i, 12).Text = list2[11].ToString();
                    resultGrid.Cell(1 + i, 13).Text = Convert.ToString(list2[12]);
                    resultGrid.Cell(1 + i, 14).Text = (string)list2[13];
                    resultGrid.Cell(1 + i, 15).Text = list2[14].ToString();
                    resultGrid.Cell(1 + i, 16).Text = Convert.ToString(list2[15]);
                    resultGrid.Cell(1 + i, 17).Text = Convert.ToString(list2[16]);
                    resultGrid.Cell(1 + i, 18).Text = Convert.ToString(list2[17]);
                    resultGrid.Cell(1 + i, 19).Text = Convert.ToString(list2[18]);
                    resultGrid.Cell(1 + i, 20).Text = Convert.ToString(list2[19]);
                    resultGrid.Cell(1 + i, 21).Text = Convert.ToString(list2[20]);
                    resultGrid.Cell(1 + i, 22).Text = Convert.ToString(list2[21]);
                    resultGrid.Cell(1 + i, 23).Text = Convert.ToString(list2[22]);
                    resultGrid.Cell(1 + i, 24).Text = Convert.ToString(list2[23]);
                    resultGrid.Cell(1 + i, 25).Text = Convert.ToString(list2[24]);
                    resultGrid.Cell(1 + i, 26).Text = Convert.ToString(list2[25]);
                    resultGrid.Cell(1 + i, 27).Text = Convert.ToString(list2[26]);
                    resultGrid.Cell(1 + i, 28).Text = Convert.ToString(list2[27]);
                    resultGrid.Cell(1 + i, 29).Text = Convert.ToString(list2[28]);
                    resultGrid.Cell(1 + i, 30).Text = Convert.ToString(list2[29]);
                }
            }
            // Headers are written after the data, but they only touch row 0, so running this block
            // before the loop gives the same grid.
            resultGrid.Cell(0, 1).Text = "料号";
            resultGrid.Cell(0, 2).Text = "品名";
            resultGrid.Cell(0, 3).Text = "日期";
            resultGrid.Cell(0, 4).Text = "单据类型";
            resultGrid.Cell(0, 5).Text = "业务日期";
            resultGrid.Cell(0, 6).Text = "领料数量";
            resultGrid.Cell(0, 7).Text = "规格型号";
            resultGrid.Cell(0, 8).Text = "产品名称";
            resultGrid.Cell(0, 9).Text = "领料事由";
            resultGrid.Cell(0, 10).Text = "颜色";
            resultGrid.Cell(0, 11).Text = "母卷批号";
            Column column = resultGrid.Column(11);
            // The same mask and alignment settings repeat for each numeric column below. Only
            // DecimalLength changes (0, 2 or 6 places), and it sets how many decimals that column
            // shows and exports.
            column.Mask = (MaskEnum)6;
            column.DecimalLength = 6;
            column.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 12).Text = "母卷批号";
            resultGrid.Cell(0, 13).Text = "定额单位";
            resultGrid.Cell(0, 14).Text = "用料定额";
            resultGrid.Cell(0, 15).Text = "基础用料定额";
            resultGrid.Cell(0, 16).Text = "单位换算率";
            Column column2 = resultGrid.Column(16);
            column2.Mask = (MaskEnum)6;
            column2.DecimalLength = 0;
            column2.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 17).Text = "单位用量";
            Column column3 = resultGrid.Column(17);
            column3.Mask = (MaskEnum)6;
            column3.DecimalLength = 6;
            column3.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 18).Text = "基本单位用量";
            Column column4 = resultGrid.Column(18);
            column4.Mask = (MaskEnum)6;
            column4.DecimalLength = 6;
            column4.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 19).Text = "发料数量下限";
            Column column5 = resultGrid.Column(19);
            column5.Mask = (MaskEnum)6;
            column5.DecimalLength = 6;
            column5.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 20).Text = "发料数量上限";
            Column column6 = resultGrid.Column(20);
            column6.Mask = (MaskEnum)6;
            column6.DecimalLength = 0;
            column6.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 21).Text = "发料单类型";
            Column column7 = resultGrid.Column(21);
            column7.Mask = (MaskEnum)6;
            column7.DecimalLength = 2;
            column7.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 22).Text = "发料数";
            Column column8 = resultGrid.Column(22);
            column8.Mask = (MaskEnum)6;
            column8.DecimalLength = 2;
            column8.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 23).Text = "应退料数量（基本";
            Column column9 = resultGrid.Column(23);
            column9.Mask = (MaskEnum)6;
            column9.DecimalLength = 2;
            column9.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 24).Text = "应退料数量（辅";
            Column column10 = resultGrid.Column(24);
            column10.Mask = (MaskEnum)6;
            column10.DecimalLength = 2;
            column10.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 25).Text = "剩余应发数量（基本";
            Column column11 = resultGrid.Column(25);
            column11.Mask = (MaskEnum)6;
            column11.DecimalLength = 2;
            column11.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 26).Text = "剩余应发数量（辅";
            Column column12 = resultGrid.Column(26);
            column12.Mask = (MaskEnum)6;
            column12.DecimalLength = 2;
            column12.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 27).Text = "库存账存数量2";
            Column column13 = resultGrid.Column(27);
            column13.Mask = (MaskEnum)6;
            column13.DecimalLength = 6;
            column13.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 28).Text = "累计退料数量";
            resultGrid.Cell(0, 29).Text = "累计退料数量2";
            Column column14 = resultGrid.Column(29);
            column14.Mask = (MaskEnum)6;
            column14.DecimalLength = 0;
            column14.Alignment = (AlignmentEnum)14;
            resultGrid.Cell(0, 30).Text = "已领出数量2";
            Column column15 = resultGrid.Column(30);
            column15.Mask = (MaskEnum)6;
            column15.DecimalLength = 0;
            column15.Alignment = (AlignmentEnum)14;
            resultGrid.DisplayRowNumber = true;
            // The completion message appears only when ExportToExcel returns true; when it returns
            // false, nothing is reported.
            if (resultGrid.ExportToExcel("", true, false))
            {
                MessageBox.Show("导出完成！", "K3Cloud数据接口", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void OpenClick(object e, EventArgs o)
        {
            // The shared sort column is cleared before the dialog opens, so the dialog and the
            // later sync start without a sort column left over from earlier.
            SessionState.SortColumn = "";
            // ShowDialog blocks until the dialog closes. The shared Default instance is then
            // hidden instead of disposed, and Refresh repaints this form before any sync work
            // starts.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            // Both conditions read values the dialog leaves in SessionState: a non-empty client
            // version and a cancel flag that is false. If either fails, nothing runs.
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsCancelled)
            {
                Cursor = Cursors.WaitCursor;
                // The job gets this form as its owner and runs synchronously, so the cursor is set
                // back to default only after RunSync returns.
                new BillSyncJob
                {
                    OwnerForm = this
                }.RunSync();
                Cursor = Cursors.Default;
            }
        }
    }
}
