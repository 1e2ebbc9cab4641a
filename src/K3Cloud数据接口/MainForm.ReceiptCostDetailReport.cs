/*
 * Runs a SQL query built from the form's connection and filter boxes, copies each returned row
 * into resultGrid as text, then labels the header row, formats some columns and exports the grid
 * to Excel. The same command is executed twice on one open connection. The first pass loads a
 * DataTable only to count the rows, so the grid can be sized before any cell is written. The
 * second pass streams the rows into cells. The connection is disposed in the finally block whether
 * the query, the grid work or the export succeeds or throws.
 */
#pragma warning disable
using System.Data;
using System.Data.SqlClient;

namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Has an event-handler signature, but neither argument is read; every input comes from the
        /// form's controls.
        /// </summary>
        private void ExportReceiptCostDetail(object e, System.EventArgs o) {string @as, by; SqlConnection de;int df; SqlCommand dg;SqlDataReader dh;DataTable di;int dj;FlexCell.Column dk, dl, dm, dn, @do, dp, dq, dr;
                         // The ORDER BY column is the raw text of ItemNameTextBox. QuoteIdentifier
                         // wraps it in square brackets and doubles any closing bracket, so fdate
                         // becomes [fdate] and the text stays one identifier name. A row must fall
                         // inside both date ranges, so only the overlap of the two ranges is
                         // returned.
                         @as = "Data source=" + ServerTextBox.Text + ";Initial Catalog=" + 
                            DatabaseTextBox.Text + ";uid=" + UserTextBox.Text + ";pwd=" + 
                            PasswordTextBox.Text; by = "select fitemid,FDate,fbillno,fnumber,fname,FRealQty,fmodel,fqty,fstdallamount,funitid,FUnitConvertRate,fauxqty,fallamount,fauxprice,fsecunitid,fzydh," + 
                "FAdjustPrice,fallinprice,FInPrice,fdc,fNoTaxAmount,FStockQty,fcondition,fcardnumber,FDiffDate,FConsignQty,FCostAmount,Describe from fah rtbb where fdate between " + 
                "@filterDate and @endDate and fdate between " + 
                "@startDate and @customerDate order by " + 
                new SqlCommandBuilder().QuoteIdentifier(ItemNameTextBox.Text) + ""; de = new SqlConnection(@as);  try {de.Open(); dg = new SqlCommand(by, de);
                // The first range runs from FilterTextBox's text to PeriodStartDatePicker's value,
                // and the second from PeriodEndDatePicker's value to CustomerTextBox's text. Text
                // boxes are sent as strings and pickers as DateTime values, so text SQL Server
                // cannot convert to the fdate column's type makes ExecuteReader throw before the
                // grid is touched.
                dg.Parameters.AddWithValue("@filterDate", FilterTextBox.Text); dg.Parameters.AddWithValue("@endDate", PeriodStartDatePicker.Value);
                dg.Parameters.AddWithValue("@startDate", PeriodEndDatePicker.Value); dg.Parameters.AddWithValue("@customerDate", CustomerTextBox.Text);
                // The row count from the first pass sets the grid size. For 50 records the grid
                // gets 51 rows: row 0 for headers and rows 1 to 50 for data. With no records only
                // the header row remains. Cols = 28 leaves column 0 outside the 27 data columns.
                dh = dg.ExecuteReader();di = new DataTable();di.Load(dh);df = di.Rows.Count;di.Dispose(); resultGrid.Rows = df + 1;resultGrid.Cols = 28;dh = dg.ExecuteReader();
                // dj is the zero-based record index, so record dj is written to grid row dj + 1,
                // below the header row.
                dj = 0;
                while (dh.Read()) { resultGrid.Cell(dj + 1, 1).Text = System.Convert.ToString(dh["fitemid"]); resultGrid.Cell(dj + 1, 2).Text = (System.Convert.ToDateTime(dh["FDate"])).ToShortDateString();
                                                                    // These three columns, like the others, go through
                                                                    // Convert.ToString, which turns DBNull into an empty
                                                                    // string.
                                                                    resultGrid.Cell(dj + 1, 3).Text = System.Convert.ToString(dh["fbillno"]); resultGrid.Cell(dj + 1, 4).Text = System.Convert.ToString(dh["fnumber"]); resultGrid.Cell(dj + 1, 5).Text = System.Convert.ToString(dh["fname"]);
                                                                    // Each field is read by column name, so renaming a
                                                                    // column in the select list without updating it here
                                                                    // makes the reader throw.
                                                                    resultGrid.Cell(dj + 1, 6).Text = System.Convert.ToString(dh["FRealQty"]); resultGrid.Cell(dj + 1, 7).Text = System.Convert.ToString(dh["fmodel"]); resultGrid.Cell(dj + 1, 8).Text = System.Convert.ToString(dh["fqty"]);
                                                                    resultGrid.Cell(dj + 1, 9).Text = System.Convert.ToString(dh["fstdallamount"]); resultGrid.Cell(dj + 1, 10).Text = System.Convert.ToString(dh["funitid"]); resultGrid.Cell(dj + 1, 11).Text = System.Convert.ToString(dh["FUnitConvertRate"]);
                                                                    resultGrid.Cell(dj + 1, 12).Text = System.Convert.ToString(dh["fauxqty"]); resultGrid.Cell(dj + 1, 13).Text = System.Convert.ToString(dh["fallamount"]); resultGrid.Cell(dj + 1, 14).Text = System.Convert.ToString(dh["fauxprice"]);
                                                                    resultGrid.Cell(dj + 1, 15).Text = System.Convert.ToString(dh["fsecunitid"]); resultGrid.Cell(dj + 1, 16).Text = System.Convert.ToString(dh["fzydh"]); resultGrid.Cell(dj + 1, 17).Text = System.Convert.ToString(dh["FAdjustPrice"]);
                                                                    resultGrid.Cell(dj + 1, 18).Text = System.Convert.ToString(dh["fallinprice"]); resultGrid.Cell(dj + 1, 19).Text = System.Convert.ToString(dh["FInPrice"]); resultGrid.Cell(dj + 1, 20).Text = System.Convert.ToString(dh["fdc"]);
                                                                    resultGrid.Cell(dj + 1, 21).Text = System.Convert.ToString(dh["fNoTaxAmount"]); resultGrid.Cell(dj + 1, 22).Text = System.Convert.ToString(dh["FStockQty"]); resultGrid.Cell(dj + 1, 23).Text = System.Convert.ToString(dh["fcondition"]);
                                                                    resultGrid.Cell(dj + 1, 24).Text = System.Convert.ToString(dh["fcardnumber"]); resultGrid.Cell(dj + 1, 25).Text = System.Convert.ToString(dh["FDiffDate"]); resultGrid.Cell(dj + 1, 26).Text = System.Convert.ToString(dh["FConsignQty"]);
                                                                    resultGrid.Cell(dj + 1, 27).Text = System.Convert.ToString(dh["FCostAmount"]);
                    // This stays in step with the row count only if the second execution returns
                    // the same rows as the first.
                    dj++;
                }
                // Headers are written after the reader is closed and all data rows are filled.
                // They go into row 0, which the data loop never writes.
                dh.Close(); resultGrid.Cell(0, 1).Text = "物料id"; resultGrid.Cell(0, 2).Text = "日期"; resultGrid.Cell(0, 3).Text = "单号"; resultGrid.Cell(0, 4).Text = "物料代码";
                // Each formatted column gets a Currency mask, a DecimalLength for its shown
                // decimals and right-center alignment. Columns left unformatted keep the grid
                // defaults.
                resultGrid.Cell(0, 5).Text = "物料名称"; resultGrid.Cell(0, 6).Text = "成本数量"; dk = resultGrid.Column(6); dk.Mask = FlexCell.MaskEnum.Currency;
                dk.DecimalLength = 6; dk.Alignment = FlexCell.AlignmentEnum.RightCenter; resultGrid.Cell(0, 7).Text = "规格型号"; resultGrid.Cell(0, 8).Text = "数量"; resultGrid.Cell(0, 9).Text = "本位币执行汇率";
                resultGrid.Cell(0, 10).Text = "成本金额"; dl = resultGrid.Column(10); dl.Mask = FlexCell.MaskEnum.Currency; dl.DecimalLength = 2; dl.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = "单位编码"; dm = resultGrid.Column(11); dm.Mask = FlexCell.MaskEnum.Currency; dm.DecimalLength = 0; dm.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = "辅助数量"; dn = resultGrid.Column(12); dn.Mask = FlexCell.MaskEnum.Currency; dn.DecimalLength = 6; dn.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = "账面金额"; @do = resultGrid.Column(13); @do.Mask = FlexCell.MaskEnum.Currency; @do.DecimalLength = 2; @do.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = "账面单价"; resultGrid.Cell(0, 15).Text = "辅助单位"; resultGrid.Cell(0, 16).Text = "源单号"; resultGrid.Cell(0, 17).Text = "价格调整";
                resultGrid.Cell(0, 18).Text = "入库价格"; resultGrid.Cell(0, 19).Text = "入库单位成本"; resultGrid.Cell(0, 20).Text = "错包编码"; resultGrid.Cell(0, 21).Text = "未出含税金额";
                resultGrid.Cell(0, 22).Text = "未出数量"; dp = resultGrid.Column(22); dp.Mask = FlexCell.MaskEnum.Currency; dp.DecimalLength = 0; dp.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 23).Text = "状态"; resultGrid.Cell(0, 24).Text = "卡号"; resultGrid.Cell(0, 25).Text = "时间差";
                resultGrid.Cell(0, 26).Text = "在途"; dq = resultGrid.Column(25); dq.Mask = FlexCell.MaskEnum.Currency; dq.DecimalLength = 4; dq.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 27).Text = "成本差异"; dr = resultGrid.Column(27); dr.Mask = FlexCell.MaskEnum.Currency; dr.DecimalLength = 0; dr.Alignment = FlexCell.AlignmentEnum.RightCenter;
                
                // Row numbering is switched on just before export, so it applies to the exported
                // sheet.
                resultGrid.DisplayRowNumber = true;
                // The confirmation box appears only when ExportToExcel returns true. A false
                // return ends the method silently, and an exception still passes through the
                // finally that disposes the connection.
                if (resultGrid.ExportToExcel("", true, false)) System.Windows.Forms.MessageBox.Show("表格导出完成!", "", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            finally { if (de != null) de.Dispose(); } }
    }
}
#pragma warning restore
