/*
 * Exports receiving-bill lines from the Kingdee K3 Cloud web API to Excel, and starts a bill
 * import after a login dialog. ExportPurchaseReceiveBills logs in with the server, account and
 * credentials held in SessionState. It then queries form PUR_ReceiveBill with a status,
 * stock-organization and date filter, copies each returned row into resultGrid, sets headers and
 * number formats, and hands the grid to its Excel export. LoginAndLoad clears the pending file
 * path, shows the FrmOpenA dialog, and runs BillImportForm.ImportBills only when SessionState
 * holds a data source name and the login was not cancelled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FlexCell;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using BillImport4;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Runs synchronously on the UI thread. The login check, the query, the grid fill and the
        /// export all finish before it returns. The grid is resized and overwritten on each run, so
        /// results from an earlier run do not remain.
        /// </summary>
        private void ExportPurchaseReceiveBills(object e, EventArgs o)
        {

            // A new client is made on each call and is used for both the login and the later query
            // in this method.
            var client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerUrl);
            // ValidateLogin returns a JSON text whose LoginResultType field decides, on the next
            // line, whether the query runs at all.
            var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

            // Only the value 1 leads to the query. Any other value goes to the failure message. A
            // reply that is not JSON makes JObject.Parse throw, and nothing here catches it.
            if (JObject.Parse(loginResult)["LoginResultType"].Value<int>() == 1)
            {
                var FormId = "PUR_ReceiveBill";
                // The order of these keys fixes the index of each value in every returned row.
                // There are 27 keys, so the indexes run from 0 to 26, and value k is written to
                // grid column k+1. Inserting or reordering a key shifts every column after it.
                var FieldKeys = "FSupplierId.FNumber,FSupplierId.FName,FDate,FBillNo,FDocumentStatus,FTotalConvertQty,FMaterialId.FNumber,FMaterialId.FName,FMaterialId.FSpecification,FConvertNumerator,FDenominator,FBaseUnitId.FName,FPurchaseNumStr,FPurUnitId.FName,FAllowReturnNut,FStockInNutEntity.FStockId.FName,FStockInNutStr,FStockInNutEntity.FQty,FStockInNutEntity.FBaseQty,FStockInNutEntity.FUnitConvertRate,FStockInNutEntity.FStandHourBaseNum,FStockInNutEntity.FStandHourNum,FMustQty,FPOOrderDetailId.FITEMID,FPOOrderDateentity.FMtoNo,FPOOrderDate,FPOOrderDateentity.FProduceDate";
                var Filterstring = "";
                // Single quotes in the company id are doubled so the value stays inside its quoted
                // literal. A null company id becomes an empty string. The end is the day after
                // the picked end date, exclusive, so the whole end date is covered. The dates are
                // formatted with ToShortDateString, so the filter text follows the machine's short
                // date format.
                Filterstring = "FDocumentStatus!='C' AND FStockOrgId.FNumber='" + (SessionState.CompanyId ?? "").Replace("'", "''") + "' AND FDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' AND FDate<'" + EndDatePicker.Value.Date.AddDays(1).ToShortDateString() + "'";
                // 创建要执行操作的请求数据，并发起调用
                JObject jsonInfo = new JObject() {
                    {"FormId",FormId},
                {"FieldKeys",FieldKeys},
                {"FilterString",Filterstring},
                {"OrderString","FCreateDate DESC"},
                {"TopRowCount",0}, {"StartRow",0}, {"Limit",0}
                };


                // 转换请求数据为字符串
                string Data = jsonInfo.ToString(Formatting.None, null);
                // Each inner list is one bill line, with its values in FieldKeys order.
                List<List<dynamic>> resultData = client.ExecuteBillQuery(Data); // 动态类型列表
                // Row 0 is kept for the headers, so 5 returned lines give 6 grid rows.
                resultGrid.Rows = resultData.Count + 1;
                // Columns 1 to 30 hold data. FieldKeys lists only 27 fields, so columns 28 to 30
                // stay empty.
                resultGrid.Cols = 31;
                // With no rows the loop is skipped, but the headers are still written and the
                // export still runs, giving a file with only a header row.
                if (resultData.Count > 0)
                {
                    for (int i = 0; i < resultData.Count; i++)
                    {
                        List<dynamic> pageData1 = resultData[i];
                        // The dynamic value is assigned straight to Text, which needs it to be a
                        // string at run time. Columns that use Convert.ToString also accept
                        // numbers and other types.
                        resultGrid.Cell(i + 1, 1).Text = pageData1[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToString(pageData1[1]);
                        // The date column at index 2 goes through Convert.ToDateTime. Index 4
                        // holds FDocumentStatus, so it is shown as text.
                        resultGrid.Cell(i + 1, 3).Text = Convert.ToDateTime(pageData1[2]).ToShortDateString();
                        resultGrid.Cell(i + 1, 4).Text = pageData1[3];
                        resultGrid.Cell(i + 1, 5).Text = Convert.ToString(pageData1[4]);
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(pageData1[5]);
                        // The explicit string cast, like the direct assignments, fails at run time
                        // if the value is not a string.
                        resultGrid.Cell(i + 1, 7).Text = (string)pageData1[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)pageData1[7];

                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(pageData1[8]);
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(pageData1[9]);
                        // ToString is called on the value itself, so a null value here throws
                        // instead of giving empty text.
                        resultGrid.Cell(i + 1, 11).Text = pageData1[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = pageData1[11].ToString();
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(pageData1[12]);
                        resultGrid.Cell(i + 1, 14).Text = (string)pageData1[13];
                        resultGrid.Cell(i + 1, 15).Text = pageData1[14].ToString();
                        resultGrid.Cell(i + 1, 16).Text = Convert.ToString(pageData1[15]);
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(pageData1[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(pageData1[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(pageData1[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(pageData1[19]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(pageData1[20]);
                        resultGrid.Cell(i + 1, 22).Text = Convert.ToString(pageData1[21]);
                        resultGrid.Cell(i + 1, 23).Text = Convert.ToString(pageData1[22]);
                        resultGrid.Cell(i + 1, 24).Text = Convert.ToString(pageData1[23]);
                        resultGrid.Cell(i + 1, 25).Text = Convert.ToString(pageData1[24]);
                        resultGrid.Cell(i + 1, 26).Text = Convert.ToString(pageData1[25]);
                        resultGrid.Cell(i + 1, 27).Text = Convert.ToString(pageData1[26]);
                        // These three guards leave a cell blank when a row has fewer values, so
                        // the indexes never run past the end of the list.
                        resultGrid.Cell(i + 1, 28).Text = pageData1.Count > 27 ? Convert.ToString(pageData1[27]) : "";
                        resultGrid.Cell(i + 1, 29).Text = pageData1.Count > 28 ? Convert.ToString(pageData1[28]) : "";
                        resultGrid.Cell(i + 1, 30).Text = pageData1.Count > 29 ? Convert.ToString(pageData1[29]) : "";
                    }
                }

                // Headers go into row 0 after the data. Cells are independent, so this order only
                // affects when they are written, not what is shown.
                resultGrid.Cell(0, 1).Text = "供应商代码";
                resultGrid.Cell(0, 2).Text = "供应商";
                resultGrid.Cell(0, 3).Text = "日期";
                resultGrid.Cell(0, 4).Text = "收料单号";
                resultGrid.Cell(0, 5).Text = "审核日期";
                resultGrid.Cell(0, 6).Text = "合计重量";
                resultGrid.Cell(0, 7).Text = "物料代码";
                resultGrid.Cell(0, 8).Text = "物料名称";
                resultGrid.Cell(0, 9).Text = "规格型号";
                resultGrid.Cell(0, 10).Text = "换算率";
                resultGrid.Cell(0, 11).Text = "换算率除数";
                // Each formatted numeric column follows the same three steps: a Float mask, a
                // decimal count, and right alignment. The settings apply to the whole column,
                // header row included.
                var col1 = resultGrid.Column(11);
                col1.Mask = MaskEnum.Float;
                col1.DecimalLength = 6;
                col1.Alignment = AlignmentEnum.RightMiddle;

                resultGrid.Cell(0, 12).Text = "计价单位";
                resultGrid.Cell(0, 13).Text = "采购数量";
                resultGrid.Cell(0, 14).Text = "采购单位";
                resultGrid.Cell(0, 15).Text = "允收上限";

                resultGrid.Cell(0, 16).Text = "实收仓库";
                // DecimalLength differs per column, taking the values 0, 2 or 6. Changing it
                // changes how many decimals the grid, and so the export, shows for that column.
                var col2 = resultGrid.Column(16);
                col2.Mask = MaskEnum.Float;
                col2.DecimalLength = 0;
                col2.Alignment = AlignmentEnum.RightMiddle;
                // Quantity and rate columns use six decimals, while the later required and
                // write-off quantity columns use two.
                resultGrid.Cell(0, 17).Text = "实收数量";
                var col67 = resultGrid.Column(17);
                col67.Mask = MaskEnum.Float;
                col67.DecimalLength = 6;
                col67.Alignment = AlignmentEnum.RightMiddle;

                resultGrid.Cell(0, 18).Text = "实收基本数量";
                var col68 = resultGrid.Column(18);
                col68.Mask = MaskEnum.Float;
                col68.DecimalLength = 6;
                col68.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 19).Text = "换算率";
                var col69 = resultGrid.Column(19);
                col69.Mask = MaskEnum.Float;
                col69.DecimalLength = 6;
                col69.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 20).Text = "标准工时/基本数量";
                var col70 = resultGrid.Column(20);
                col70.Mask = MaskEnum.Float;
                col70.DecimalLength = 0;
                col70.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 21).Text = "标准工时/工时数量";
                var col71 = resultGrid.Column(21);
                col71.Mask = MaskEnum.Float;
                col71.DecimalLength = 2;
                col71.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 22).Text = "应收数量";
                var col72 = resultGrid.Column(22);
                col72.Mask = MaskEnum.Float;
                col72.DecimalLength = 2;
                col72.Alignment = AlignmentEnum.RightMiddle;

                resultGrid.Cell(0, 23).Text = "全部修约应收数量";
                var col73 = resultGrid.Column(23);
                col73.Mask = MaskEnum.Float;
                col73.DecimalLength = 2;
                col73.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 24).Text = "被冲销数量";
                var col74 = resultGrid.Column(24);
                col74.Mask = MaskEnum.Float;
                col74.DecimalLength = 2;
                col74.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 25).Text = "被冲销基本数量";
                var col75 = resultGrid.Column(25);
                col75.Mask = MaskEnum.Float;
                col75.DecimalLength = 2;
                col75.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 26).Text = "合计重量";
                var col76 = resultGrid.Column(26);
                col76.Mask = MaskEnum.Float;
                col76.DecimalLength = 2;
                col76.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 27).Text = "批准量";
                var col77 = resultGrid.Column(27);
                col77.Mask = MaskEnum.Float;
                col77.DecimalLength = 6;
                col77.Alignment = AlignmentEnum.RightMiddle;
                // Column 28 gets no mask, so it keeps the grid's default formatting.
                resultGrid.Cell(0, 28).Text = "关联计划跟踪号";
                resultGrid.Cell(0, 29).Text = "申购需求单ID";
                var col79 = resultGrid.Column(29);
                col79.Mask = MaskEnum.Float;
                col79.DecimalLength = 0;
                col79.Alignment = AlignmentEnum.RightMiddle;
                resultGrid.Cell(0, 30).Text = "收料需求日期";
                var col80 = resultGrid.Column(30);
                col80.Mask = MaskEnum.Float;
                col80.DecimalLength = 0;
                col80.Alignment = AlignmentEnum.RightMiddle;

                // Row numbers are turned on just before the export.
                resultGrid.DisplayRowNumber = true;
                // The success message appears only when ExportToExcel returns true. A false result
                // ends the method without any message.
                if ( resultGrid.ExportToExcel("",true,false))
                {
                    MessageBox.Show("导出成功！", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }
            else
            {
                // Reached when the login type is not 1. No query runs and the grid keeps whatever
                // it showed before.
                MessageBox.Show("获取收料单失败", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }

        }

        /// <summary>
        /// Event handler that shows the open dialog and then, if the session allows it, runs the
        /// bill import with this form as its parent.
        /// </summary>
        private void LoginAndLoad(object e, EventArgs o)
        {
            // Reset to empty before the dialog opens, so a value left from an earlier run is not
            // carried into this one.
            SessionState.PendingFilePath = "";
            // FrmOpenA.Default is a single shared instance. ShowDialog blocks until the dialog
            // closes, and it is then hidden, not disposed.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            // Repaints the main form after the modal dialog closes and before the import, which
            // can take a while.
            Refresh();
            // Both values are read from SessionState after the dialog returns. An empty data
            // source name or a cancelled login skips the import.
            if ((!string.IsNullOrEmpty(SessionState.DataSourceName)) && (!SessionState.LoginCancelled))
            {
                // The wait cursor is put back only after ImportBills returns.
                this.Cursor = Cursors.WaitCursor;
                var ar = new BillImportForm();
                // The parent is set before ImportBills is called, so the import form already
                // refers to this form when it runs.
                ar.ParentForm = this;
                ar.ImportBills();
                this.Cursor = Cursors.Default;
            }
        }
    }
}
