/*
 * Runs two approved-document queries through the web API client for the selected sales
 * organisation and date range, writes each result into resultGrid, and exports that grid to Excel.
 * Two import handlers open the shared FrmOpenA dialog and then start a sync job or an ImportForm
 * run. Every handler reads its connection, credentials, company and file choices from
 * SessionState. The report handlers log in again on each click, and they only do anything when the
 * login result type is 1. Each query overwrites resultGrid's size, cells, headers and column
 * formats, so only the latest report stays in the grid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FlexCell;
using System.Data.SqlClient;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using App.Records;
using K3CloudSync11;
using DataImport;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds a query for the 生产订单 form with 19 field keys and loads the rows into a 23-column
        /// grid. Row 0 holds headers and rows 1..n hold results. Then it formats the numeric
        /// columns and asks the grid to export to Excel.
        /// </summary>
        private void ExportFullReportClick(object sender, EventArgs e)
        {
            // A new client is created and validated on every click. If the login result type is
            // anything other than 1, the method returns with no message and leaves the grid
            // unchanged.
            var client = new K3CloudApiClient(SessionState.ServerUrl);
            var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            //判断是否登录成功
            var iResult = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (iResult == 1)
            {
                string tuBa = "生产订单";

                // The order of these keys fixes the row layout. dd[0] is FBillNo, dd[10] is
                // FOrderSEQ.BF_OrderDate, and dd[18] is FNote. Any change here must be matched in
                // the cell mapping below.
                string field = "FBillNo,FDate,FMaterialId.FNumber,FMaterialId.FName,FMaterialId.FModel,FMaterialId.FBaseUnitId,FActualQty,FBillId,FPaAmount,FSalAmount,FOrderSEQ.BF_OrderDate,FOrderSEQ.FORDERID.FNumber,FSaleorgId.FNumber,FCustId.FNumber,FCustId.FName,FOrderSEQ.FORDERNO,FENTRYID,FOrderSEQ.FORDERENTERY,FNote";

                // Limits rows to the session's sales organisation and to an approval date within
                // the two pickers, both ends inclusive. Each date is written as its short date
                // string in single quotes. For example, a range from 1 to 31 March gives two
                // quoted date strings joined by "and".
                string filter = "FSaleorgId.FNumber = '" + SessionState.CompanyId + "' and FApproveDate >= "+ "'"+StartDatePicker.Value.Date.ToShortDateString()+"'" +" and FApproveDate <= "+"'"+ EndDatePicker.Value.Date.ToShortDateString()+"'";

                string order = "";
                int Limit = 0;
                int StartRow = 0;
                int TopRowCount = 0;

                var para = new JObject();
                para.Add("FormId", tuBa);
                para.Add("FieldKeys", field);
                para.Add("FilterString", filter);
                para.Add("OrderString", order);
                para.Add("TopRowCount", TopRowCount);
                para.Add("StartRow", StartRow);
                para.Add("Limit", Limit);
                // The parameters are sent as one compact JSON string, which is the form
                // ExecuteBillQuery takes here.
                string kk = para.ToString(Formatting.None);

                // Each inner list is one result row, with values in the same order as the
                // FieldKeys.
                List<List<object>> dr = client.ExecuteBillQuery(kk);
                // One extra row is reserved for the header at row 0, so 5 results give Rows = 6.
                resultGrid.Rows = dr.Count + 1;
                // Columns 1..22 hold data and column 0 is left for the row numbers turned on
                // below.
                resultGrid.Cols = 23;
                if (dr.Count > 0)
                {
                    for (int i = 0; i < dr.Count; i++)
                    {
                        var dd = dr[i];
                        // Columns 1..19 take dd[0]..dd[18] in order. Convert.ToString turns a null
                        // into an empty string. The (string) casts accept null but throw if the
                        // value is of another type, such as a number.
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(dd[0]);
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(dd[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)dd[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)dd[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)dd[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(dd[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(dd[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(dd[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(dd[8]);
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(dd[9]);
                        // Unlike Convert.ToString, ToString() here throws if the order date comes
                        // back null.
                        resultGrid.Cell(i + 1, 11).Text = dd[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(dd[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(dd[12]);
                        resultGrid.Cell(i + 1, 14).Text = (string)dd[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)dd[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)dd[15];
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(dd[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(dd[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(dd[18]);
                        // Columns 20..22 are only filled when a row has more than 19 values. With
                        // the 19 keys requested above, they stay blank.
                        resultGrid.Cell(i + 1, 20).Text = dd.Count > 19 ? Convert.ToDateTime(dd[19]).ToShortDateString() : "";
                        resultGrid.Cell(i + 1, 21).Text = dd.Count > 20 ? Convert.ToString(dd[20]) : "";
                        resultGrid.Cell(i + 1, 22).Text = dd.Count > 21 ? Convert.ToString(dd[21]) : "";
                    }
                }
                // Headers are written after the data. Column 1 holds the bill number but gets an
                // empty header.
                resultGrid.Cell(0, 1).Text = "";
                resultGrid.Cell(0, 2).Text = "交货单日期";
                resultGrid.Cell(0, 3).Text = "物料代码";
                resultGrid.Cell(0, 4).Text = "物料名称";
                resultGrid.Cell(0, 5).Text = "规格型号";
                resultGrid.Cell(0, 6).Text = "单位";
                resultGrid.Cell(0, 7).Text = "实发数量";
                // Columns 7 and 8 show quantities to 6 decimals, and column 9 shows price to 2
                // decimals. All three are right-aligned.
                resultGrid.Column(7).Mask = MaskEnum.Number;
                resultGrid.Column(7).DecimalLength = 6;
                resultGrid.Column(7).Alignment = AlignmentEnum.BottomRight;
                resultGrid.Cell(0, 8).Text = "实发数量（入库）";
                resultGrid.Column(8).Mask = MaskEnum.Number;
                resultGrid.Column(8).DecimalLength = 6;
                resultGrid.Column(8).Alignment = AlignmentEnum.BottomRight;
                resultGrid.Cell(0, 9).Text = "含税净价";
                resultGrid.Column(9).Mask = MaskEnum.Number;
                resultGrid.Column(9).DecimalLength = 2;
                resultGrid.Column(9).Alignment = AlignmentEnum.BottomRight;
                resultGrid.Cell(0, 10).Text = "价税合计";
                resultGrid.Cell(0, 11).Text = "销售单日期";
                resultGrid.Cell(0, 12).Text = "销售单";
                resultGrid.Cell(0, 13).Text = "销售组织";
                resultGrid.Cell(0, 14).Text = "客户代码";
                resultGrid.Cell(0, 15).Text = "客户名称";
                resultGrid.Cell(0, 16).Text = "销售单号";
                resultGrid.Cell(0, 17).Text = "单据体ID";
                resultGrid.Cell(0, 18).Text = "前序单据体ID";
                resultGrid.Cell(0, 19).Text = "备注";
                resultGrid.Cell(0, 20).Text = "审核日期";
                resultGrid.Cell(0, 21).Text = "DNDetailEntity_Link_FRuleId";
                resultGrid.Cell(0, 22).Text = "DNDetailEntity_Link_FSTableId";

                // Column 22 is shown as a whole number with no decimals.
                resultGrid.Column(22).Mask = MaskEnum.Number;
                resultGrid.Column(22).DecimalLength = 0;
                resultGrid.Column(22).Alignment = AlignmentEnum.BottomRight;

                // Row numbers fill column 0, which no data is written to.
                resultGrid.DisplayRowNumber = true;
                // The success box is only shown when the export returns true. A false result shows
                // nothing.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("保存成功!", "系统提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Clears the pending file path, then shows the file-selection dialog modally. After it
        /// closes, the handler starts a K3CloudSyncJob unless no data source name is set or
        /// SkipImport is true.
        /// </summary>
        private void ImportPrimaryClick(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            // ShowDialog blocks until the dialog closes. The SessionState values are read only
            // after that.
            FrmOpenA.Default.ShowDialog();
            // The dialog is hidden explicitly and the form repainted, so the dialog does not stay
            // visible during the import.
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // Both conditions must pass: an empty DataSourceName or a set SkipImport skips the
            // import entirely.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.SkipImport)
            {

                // The wait cursor covers the whole Execute call. It is reset to the default only
                // after Execute returns.
                this.Cursor = Cursors.WaitCursor;
                K3CloudSyncJob form2con = new K3CloudSyncJob();
                // Owner is set before Execute runs.
                form2con.Owner = this;
                form2con.Execute();
                this.Cursor = Cursors.Default;
            }

        }

        /// <summary>
        /// Uses the same login, filter, query and export sequence as ExportFullReportClick, but
        /// reads the 采购订单 form into a 19-column grid with purchase-oriented headers.
        /// </summary>
        private void ExportSummaryReportClick(object sender, EventArgs e)
        {
            var client = new K3CloudApiClient(SessionState.ServerUrl);
            var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            //判断是否登录成功
            var iResult = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (iResult == 1)
            {
                string tuBa = "采购订单";

                // The field keys match the full report's list exactly. Any change to the order
                // must be matched by the cell mapping below.
                string field = "FBillNo,FDate,FMaterialId.FNumber,FMaterialId.FName,FMaterialId.FModel,FMaterialId.FBaseUnitId,FActualQty,FBillId,FPaAmount,FSalAmount,FOrderSEQ.BF_OrderDate,FOrderSEQ.FORDERID.FNumber,FSaleorgId.FNumber,FCustId.FNumber,FCustId.FName,FOrderSEQ.FORDERNO,FENTRYID,FOrderSEQ.FORDERENTERY,FNote";

                string filter = "FSaleorgId.FNumber = '" + SessionState.CompanyId + "' and FApproveDate >= " + "'" + StartDatePicker.Value.Date.ToShortDateString() + "'" + " and FApproveDate <= " + "'" + EndDatePicker.Value.Date.ToShortDateString() + "'";

                string order = "";
                int Limit = 0;
                int StartRow = 0;
                int TopRowCount = 0;

                var para = new JObject();
                para.Add("FormId", tuBa);
                para.Add("FieldKeys", field);
                para.Add("FilterString", filter);
                para.Add("OrderString", order);
                para.Add("TopRowCount", TopRowCount);
                para.Add("StartRow", StartRow);
                para.Add("Limit", Limit);
                string kk = para.ToString(Formatting.None);

                List<List<object>> dr = client.ExecuteBillQuery(kk);
                resultGrid.Rows = dr.Count + 1;
                // Columns 1..18 hold data and column 0 holds row numbers. dd[18], the last
                // requested key, is never placed in the grid.
                resultGrid.Cols = 19;
                if (dr.Count > 0)
                {
                    for (int i = 0; i < dr.Count; i++)
                    {
                        var dd = dr[i];
                        // Columns 1..18 take dd[0]..dd[17] in order, with the same null and cast
                        // rules as the full report. There is no length check here, so every row
                        // must have at least 18 values.
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(dd[0]);
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(dd[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)dd[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)dd[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)dd[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(dd[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(dd[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(dd[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(dd[8]);
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(dd[9]);
                        resultGrid.Cell(i + 1, 11).Text = dd[10].ToString();//采购日期
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(dd[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(dd[12]);

                        resultGrid.Cell(i + 1, 14).Text = (string)dd[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)dd[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)dd[15];
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(dd[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(dd[17]);

                    }
                }
                // The header layout mirrors the full report up to column 10. From column 11 the
                // labels name purchase date, order, organisation, supplier and order number.
                resultGrid.Cell(0, 1).Text = "";
                resultGrid.Cell(0, 2).Text = "交货单日期";
                resultGrid.Cell(0, 3).Text = "物料代码";
                resultGrid.Cell(0, 4).Text = "物料名称";
                resultGrid.Cell(0, 5).Text = "规格型号";
                resultGrid.Cell(0, 6).Text = "单位";
                resultGrid.Cell(0, 7).Text = "实发数量";
                resultGrid.Column(7).Mask = MaskEnum.Number;
                resultGrid.Column(7).DecimalLength = 6;
                resultGrid.Column(7).Alignment = AlignmentEnum.BottomRight;
                resultGrid.Cell(0, 8).Text = "实发出库数量";
                resultGrid.Column(8).Mask = MaskEnum.Number;
                resultGrid.Column(8).DecimalLength = 6;
                resultGrid.Column(8).Alignment = AlignmentEnum.BottomRight;
                resultGrid.Cell(0, 9).Text = "含税净价";
                resultGrid.Column(9).Mask = MaskEnum.Number;
                resultGrid.Column(9).DecimalLength = 2;
                resultGrid.Column(9).Alignment = AlignmentEnum.BottomRight;
                resultGrid.Cell(0, 10).Text = "价税合计";
                resultGrid.Cell(0, 11).Text = "采购日期";
                resultGrid.Cell(0, 12).Text = "采购单";
                resultGrid.Cell(0, 13).Text = "采购组织";
                resultGrid.Cell(0, 14).Text = "供应商代码";
                resultGrid.Cell(0, 15).Text = "供应商名称";
                resultGrid.Cell(0, 16).Text = "采购单号";
                resultGrid.Cell(0, 17).Text = "单据体ID";
                resultGrid.Cell(0, 18).Text = "前序单据体ID";

                // Column 18 is shown as a whole number with no decimals, right-aligned.
                resultGrid.Column(18).Mask = MaskEnum.Number;
                resultGrid.Column(18).DecimalLength = 0;
                resultGrid.Column(18).Alignment = AlignmentEnum.BottomRight;

                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("保存成功!", "系统提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Follows the same dialog and gating steps as ImportPrimaryClick, but hands the work to
        /// ImportForm instead of the sync job.
        /// </summary>
        private void ImportSecondaryClick(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.SkipImport)
            {

                this.Cursor = Cursors.WaitCursor;
                // HostForm is assigned before RunImport, so the import can refer back to this form
                // while it runs.
                ImportForm importForm = new ImportForm();
                importForm.HostForm = this;
                importForm.RunImport();
                this.Cursor = Cursors.Default;
            }

        }
    }
}
