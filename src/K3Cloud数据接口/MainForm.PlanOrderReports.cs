/*
 * Two handlers build a plan-order report and two start file imports, all on this main form and all
 * reading connection and file details from the shared App.Records.SessionState. Each export
 * handler logs in to the server with the session credentials and queries one bill form for the
 * selected organisation and release-date range. It then writes each returned row into resultGrid
 * under a fixed header row, formats the numeric columns and saves the grid as Excel. Both exports
 * write into the same resultGrid, so whichever runs last replaces the earlier contents. Each
 * import handler opens the FrmOpenA dialog first and hands off to an importer only if the dialog
 * left a data source name and no cancel flag.
 */
using Kingdee.BOS.WebApi.Client;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using FlexCell;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Queries the ENG_PLANORDER form and exports it; the parameter names are swapped from the
        /// usual sender/args order but are never used.
        /// </summary>
        private void ExportEngineeringPlanOrders(object e, EventArgs o)
        {
            // A new client and login are made on every click, using the server address and
            // credentials already stored in SessionState.
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
            var loginResult = client.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            // The login reply is parsed as JSON; a reply without LoginResultType makes this line
            // throw before any query is sent.
            int loginState = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            // Convert.ToInt32(true) is 1, so only a LoginResultType of exactly 1 continues; any
            // other value ends the method with no message and no export.
            if (loginState == Convert.ToInt32(true))
            {
                var formId = "ENG_PLANORDER";
                var fieldKeys = "FReleaseDate";
                string queryJson;
                var topRowCount = 0;
                var startRow = 0;
                var limit = 0;
                JObject query = new JObject();
                query.Add("FormId", formId);
                query.Add("FieldKeys", fieldKeys);
                // The company id is null-coalesced to empty and has each single quote doubled, so
                // "A'B" is sent as 'A''B'. The dates are whole days written with the current
                // culture's short date format, so the server must read that format. Both bounds
                // are inclusive.
                query.Add("FilterString", "FOrgId.FNumber='" + (App.Records.SessionState.CompanyId ?? "").Replace("'", "''") + "' and " + "FReleaseDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and " + "FReleaseDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'");
                query.Add("OrderString", "FReleaseDate asc");
                query.Add("TopRowCount", topRowCount);
                query.Add("StartRow", startRow);
                query.Add("Limit", limit);
                // Serialises the query as compact single-line JSON, the string form
                // ExecuteBillQuery takes.
                queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null as Newtonsoft.Json.JsonConverter[]);
                List<List<Object>> rows = client.ExecuteBillQuery(queryJson);
                // One extra row is reserved because row 0 holds the headers written below; data
                // row i of the result lands in grid row i + 1, so 5 results give 6 grid rows.
                this.resultGrid.Rows = rows.Count + 1;
                // 24 columns cover column 0, left for the row numbers switched on below, plus data
                // columns 1 through 23.
                this.resultGrid.Cols = 24;
                if (rows.Count > 0)
                {
                    for (int i1 = 0; i1 < rows.Count; i1++)
                    {
                        List<Object> row = rows[i1];
                        // Each result row is read by fixed position, so every row must hold at
                        // least 23 values (indexes 0 to 22) or indexing throws.
                        this.resultGrid.Cell(i1 + 1, 1).Text = Convert.ToString(row[0]);
                        // Convert.ToDateTime turns a null release date into DateTime.MinValue
                        // rather than failing, and a non-date value throws.
                        this.resultGrid.Cell(i1 + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        // A direct string cast keeps a null as null but throws
                        // InvalidCastException if the server returns any non-string value here.
                        // Columns 4, 5 and 14 to 16 use the same cast.
                        this.resultGrid.Cell(i1 + 1, 3).Text = (String)row[2];
                        this.resultGrid.Cell(i1 + 1, 4).Text = (String)row[3];
                        this.resultGrid.Cell(i1 + 1, 5).Text = (String)row[4];
                        this.resultGrid.Cell(i1 + 1, 6).Text = Convert.ToString(row[5]);
                        this.resultGrid.Cell(i1 + 1, 7).Text = Convert.ToString(row[6]);
                        this.resultGrid.Cell(i1 + 1, 8).Text = Convert.ToString(row[7]);
                        this.resultGrid.Cell(i1 + 1, 9).Text = Convert.ToString(row[8]);
                        this.resultGrid.Cell(i1 + 1, 10).Text = Convert.ToString(row[9]);
                        this.resultGrid.Cell(i1 + 1, 11).Text = Convert.ToString(row[10]);
                        this.resultGrid.Cell(i1 + 1, 12).Text = Convert.ToString(row[11]);
                        // Column 13 is always left blank and value index 12 is never read, so
                        // later columns stay one index ahead of their grid column.
                        this.resultGrid.Cell(i1 + 1, 13).Text = "";
                        this.resultGrid.Cell(i1 + 1, 14).Text = (String)row[13];
                        this.resultGrid.Cell(i1 + 1, 15).Text = (String)row[14];
                        this.resultGrid.Cell(i1 + 1, 16).Text = (String)row[15];
                        this.resultGrid.Cell(i1 + 1, 17).Text = Convert.ToString(row[16]);
                        this.resultGrid.Cell(i1 + 1, 18).Text = Convert.ToString(row[17]);
                        this.resultGrid.Cell(i1 + 1, 19).Text = Convert.ToString(row[18]);
                        this.resultGrid.Cell(i1 + 1, 20).Text = Convert.ToString(row[19]);
                        this.resultGrid.Cell(i1 + 1, 21).Text = Convert.ToString(row[20]);
                        this.resultGrid.Cell(i1 + 1, 22).Text = Convert.ToString(row[21]);
                        this.resultGrid.Cell(i1 + 1, 23).Text = Convert.ToString(row[22]);
                    }
                }
                // Headers are written after the data loop; this order has no effect because
                // headers live only in row 0, which the loop never touches.
                this.resultGrid.Cell(0, 1).Text = "计划订单编号";
                this.resultGrid.Cell(0, 2).Text = "下达日期";
                this.resultGrid.Cell(0, 3).Text = "计划状态";
                this.resultGrid.Cell(0, 4).Text = "物料编码";
                this.resultGrid.Cell(0, 5).Text = "物料名称";
                this.resultGrid.Cell(0, 6).Text = "订单类型";
                this.resultGrid.Cell(0, 7).Text = "计划开工日期";
                FlexCell.Column column7 = this.resultGrid.Column(7);
                // Columns 7 and 8 get six decimal places, 9 gets two, 21 gets four, and 19 and 23
                // get none; the masks are applied after the cells are filled.
                column7.Mask = MaskEnum.Numeric;
                column7.DecimalLength = 6;
                column7.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 8).Text = "计划完工日期";
                FlexCell.Column column8 = this.resultGrid.Column(8);
                column8.Mask = MaskEnum.Numeric;
                column8.DecimalLength = 6;
                column8.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 9).Text = "计划生产数量";
                FlexCell.Column column9 = this.resultGrid.Column(9);
                column9.Mask = MaskEnum.Numeric;
                column9.DecimalLength = 2;
                column9.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 10).Text = "物料描述";
                this.resultGrid.Cell(0, 11).Text = "规格型号";
                this.resultGrid.Cell(0, 12).Text = "计划单号";
                this.resultGrid.Cell(0, 13).Text = "行号";
                this.resultGrid.Cell(0, 14).Text = "批号";
                this.resultGrid.Cell(0, 15).Text = "销售订单号";
                this.resultGrid.Cell(0, 16).Text = "所属工厂";
                this.resultGrid.Cell(0, 17).Text = "BOM版本";
                this.resultGrid.Cell(0, 18).Text = "工艺路线版本";
                this.resultGrid.Cell(0, 19).Text = "库存状态";
                FlexCell.Column column19 = this.resultGrid.Column(19);
                column19.Mask = MaskEnum.Numeric;
                column19.DecimalLength = 0;
                column19.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 20).Text = "单位";
                this.resultGrid.Cell(0, 21).Text = "需求量";
                FlexCell.Column column21 = this.resultGrid.Column(21);
                column21.Mask = MaskEnum.Numeric;
                column21.DecimalLength = 4;
                column21.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 22).Text = "计划开工时间";
                this.resultGrid.Cell(0, 23).Text = "计划完工时间";
                FlexCell.Column column23 = this.resultGrid.Column(23);
                column23.Mask = MaskEnum.Numeric;
                column23.DecimalLength = 0;
                column23.Alignment = AlignmentEnum.ScaleRight;
                // Row numbers are shown in column 0 before the export.
                this.resultGrid.DisplayRowNumber = true;
                // The success box appears only when ExportToExcel returns true; any other result
                // ends the method silently.
                if (this.resultGrid.ExportToExcel("", true, false) == true)
                {
                    MessageBox.Show("成功导出Excel文档", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        /// <summary>
        /// 打开文件
        /// </summary>
        private void RunPageTaskClick(object e, EventArgs o)
        {
            // Clears the pending path before the dialog opens, so a value from an earlier run is
            // not picked up by the importer.
            App.Records.SessionState.PendingFilePath = "";
            // ShowDialog blocks until the shared default FrmOpenA instance closes; it is then
            // hidden rather than disposed so the same instance can be shown again.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // Both checks are needed: the dialog can leave a data source name set while the cancel
            // flag is also set.
            if (!String.IsNullOrEmpty(App.Records.SessionState.DataSourceName) && !App.Records.SessionState.IsCancelled)
            {
                // The wait cursor is put back only after RunImport returns; if RunImport throws,
                // the line that restores the default cursor is skipped.
                this.Cursor = Cursors.WaitCursor;
                DataImport9.ImportWorker worker = new DataImport9.ImportWorker();
                worker.ParentForm = this;
                worker.RunImport();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Does the same as ExportEngineeringPlanOrders, but against PLN_PLANORDER and with one less column
        /// (22 instead of 23).
        /// </summary>
        private void ExportReportClick(object e, EventArgs o)
        {
            // From login through the query, this follows the same steps as
            // ExportEngineeringPlanOrders; only the form id differs.
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
            var loginResult = client.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int loginState = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            if (loginState == Convert.ToInt32(true))
            {
                var formId = "PLN_PLANORDER";
                var fieldKeys = "FReleaseDate";
                string queryJson;
                var topRowCount = 0;
                var startRow = 0;
                var limit = 0;
                JObject query = new JObject();
                query.Add("FormId", formId);
                query.Add("FieldKeys", fieldKeys);
                query.Add("FilterString", "FOrgId.FNumber='" + (App.Records.SessionState.CompanyId ?? "").Replace("'", "''") + "' and " + "FReleaseDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and " + "FReleaseDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'");
                query.Add("OrderString", "FReleaseDate asc");
                query.Add("TopRowCount", topRowCount);
                query.Add("StartRow", startRow);
                query.Add("Limit", limit);
                queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null as Newtonsoft.Json.JsonConverter[]);
                List<List<Object>> rows = client.ExecuteBillQuery(queryJson);
                // Grid row 0 again holds the headers, so a result of zero rows still produces a
                // header-only sheet that is exported.
                this.resultGrid.Rows = rows.Count + 1;
                // Columns 1 to 22 are used here, one fewer than in ExportEngineeringPlanOrders.
                this.resultGrid.Cols = 23;
                if (rows.Count > 0)
                {
                    for (int i1 = 0; i1 < rows.Count; i1++)
                    {
                        List<Object> row = rows[i1];
                        this.resultGrid.Cell(i1 + 1, 1).Text = Convert.ToString(row[0]);
                        this.resultGrid.Cell(i1 + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        this.resultGrid.Cell(i1 + 1, 3).Text = (String)row[2];
                        this.resultGrid.Cell(i1 + 1, 4).Text = (String)row[3];
                        this.resultGrid.Cell(i1 + 1, 5).Text = (String)row[4];
                        this.resultGrid.Cell(i1 + 1, 6).Text = Convert.ToString(row[5]);
                        this.resultGrid.Cell(i1 + 1, 7).Text = Convert.ToString(row[6]);
                        this.resultGrid.Cell(i1 + 1, 8).Text = Convert.ToString(row[7]);
                        this.resultGrid.Cell(i1 + 1, 9).Text = Convert.ToString(row[8]);
                        this.resultGrid.Cell(i1 + 1, 10).Text = Convert.ToString(row[9]);
                        // Unlike the Convert.ToString calls around it, ToString() is called
                        // directly here, so a null at index 10 throws NullReferenceException
                        // instead of giving an empty cell.
                        this.resultGrid.Cell(i1 + 1, 11).Text = row[10].ToString();
                        this.resultGrid.Cell(i1 + 1, 12).Text = Convert.ToString(row[11]);
                        // As in the other export, column 13 is blank and index 12 is skipped, so
                        // grid column n reads index n - 1 for every column after it.
                        this.resultGrid.Cell(i1 + 1, 13).Text = "";
                        this.resultGrid.Cell(i1 + 1, 14).Text = (String)row[13];
                        this.resultGrid.Cell(i1 + 1, 15).Text = (String)row[14];
                        this.resultGrid.Cell(i1 + 1, 16).Text = (String)row[15];
                        this.resultGrid.Cell(i1 + 1, 17).Text = Convert.ToString(row[16]);
                        this.resultGrid.Cell(i1 + 1, 18).Text = Convert.ToString(row[17]);
                        this.resultGrid.Cell(i1 + 1, 19).Text = Convert.ToString(row[18]);
                        this.resultGrid.Cell(i1 + 1, 20).Text = Convert.ToString(row[19]);
                        this.resultGrid.Cell(i1 + 1, 21).Text = Convert.ToString(row[20]);
                        this.resultGrid.Cell(i1 + 1, 22).Text = Convert.ToString(row[21]);
                    }
                }
                // Column 3's header says 订单状态 here, where ExportEngineeringPlanOrders uses 计划状态.
                this.resultGrid.Cell(0, 1).Text = "计划订单编号";
                this.resultGrid.Cell(0, 2).Text = "下达日期";
                this.resultGrid.Cell(0, 3).Text = "订单状态";
                this.resultGrid.Cell(0, 4).Text = "物料编码";
                this.resultGrid.Cell(0, 5).Text = "物料名称";
                this.resultGrid.Cell(0, 6).Text = "订单类型";
                this.resultGrid.Cell(0, 7).Text = "计划开工日期";
                FlexCell.Column column7 = this.resultGrid.Column(7);
                column7.Mask = MaskEnum.Numeric;
                column7.DecimalLength = 6;
                column7.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 8).Text = "计划完工日期";
                FlexCell.Column column8 = this.resultGrid.Column(8);
                column8.Mask = MaskEnum.Numeric;
                column8.DecimalLength = 6;
                column8.Alignment = AlignmentEnum.ScaleRight;
                // Column 9's header here is 计划数量 (planned quantity), where the other export uses
                // 计划生产数量 (planned production quantity).
                this.resultGrid.Cell(0, 9).Text = "计划数量";
                FlexCell.Column column9 = this.resultGrid.Column(9);
                column9.Mask = MaskEnum.Numeric;
                column9.DecimalLength = 2;
                column9.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 10).Text = "物料描述";
                this.resultGrid.Cell(0, 11).Text = "规格型号";
                this.resultGrid.Cell(0, 12).Text = "计划单号";
                this.resultGrid.Cell(0, 13).Text = "行号";
                this.resultGrid.Cell(0, 14).Text = "批号";
                this.resultGrid.Cell(0, 15).Text = "销售订单号";
                this.resultGrid.Cell(0, 16).Text = "所属工厂";
                this.resultGrid.Cell(0, 17).Text = "BOM版本";
                this.resultGrid.Cell(0, 18).Text = "工艺路线版本";
                this.resultGrid.Cell(0, 19).Text = "库存状态";
                FlexCell.Column column19 = this.resultGrid.Column(19);
                column19.Mask = MaskEnum.Numeric;
                column19.DecimalLength = 0;
                column19.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 20).Text = "单位";
                this.resultGrid.Cell(0, 21).Text = "需求量";
                FlexCell.Column column21 = this.resultGrid.Column(21);
                column21.Mask = MaskEnum.Numeric;
                column21.DecimalLength = 4;
                column21.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.Cell(0, 22).Text = "计划开工时间";
                // Column 22 is the last column in this report and gets the zero-decimal numeric
                // mask that column 23 gets in ExportEngineeringPlanOrders.
                FlexCell.Column column22 = this.resultGrid.Column(22);
                column22.Mask = MaskEnum.Numeric;
                column22.DecimalLength = 0;
                column22.Alignment = AlignmentEnum.ScaleRight;
                this.resultGrid.DisplayRowNumber = true;
                if (this.resultGrid.ExportToExcel("", true, false) == true)
                {
                    MessageBox.Show("成功导出Excel文档", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Follows the same dialog and cancel check as RunPageTaskClick but hands the import to a
        /// different importer class.
        /// </summary>
        private void RunSheetTaskClick(object e, EventArgs o)
        {
            App.Records.SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!String.IsNullOrEmpty(App.Records.SessionState.DataSourceName) && !App.Records.SessionState.IsCancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                // The importer is given this form through its OwnerForm property before RunImport
                // is called; ImportWorker in RunPageTaskClick is given it through ParentForm
                // instead.
                DataImport11.BillImporter importer = new DataImport11.BillImporter();
                importer.OwnerForm = this;
                importer.RunImport();
                // As with the other import, the cursor is restored only when RunImport completes
                // without throwing.
                this.Cursor = Cursors.Default;
            }
        }
    }
}
