/*
 * Event handlers on the main form that build query or filter text from the form's text boxes and
 * date pickers. LoadGridFromSql runs a SQL Server query, fills PeriodGrid with the results,
 * formats its columns and exports the grid to Excel. The three ShowExportForSheet handlers open
 * the K3Cloud表格接口.xls workbook through Jet OLE DB and count the 明细 rows matching
 * SessionState.ReferenceNote. Each folds that count into a filter string. That string and the
 * handlers in ShowExportWithSettings write shared values into SessionState before opening
 * FrmK3Export modally.
 */
#pragma warning disable 1591

namespace K3Cloud数据接口
{
    using App.Records;
    using FlexCell;
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    
    public partial class MainForm : Form
    {
        /// <summary>
        /// Runs the command twice: the first result set is loaded into a DataTable only to count
        /// rows and size the grid, and the second is streamed into the grid cells. It then writes
        /// headers into row 0, formats the numeric columns and exports. Exceptions from opening,
        /// querying or exporting reach the caller.
        /// </summary>
        private void LoadGridFromSql(object e, EventArgs o)
        {
            // The connection string is assembled from the server, database, user and password
            // boxes, so the connection only works once all four are filled in.
            string mw = @"Data Source=" + ServerTextBox.Text + @";Initial Catalog=" + DatabaseTextBox.Text + @";User Id=" + UserTextBox.Text + @";Password=" + PasswordTextBox.Text;
            // The command text is the customer box text followed directly by the item name box
            // text, with nothing between them.
            string pc = "" + CustomerTextBox.Text + "" + ItemNameTextBox.Text + "";
            SqlConnection aps = new SqlConnection(mw);
            try
            {
                aps.Open();
                SqlCommand cmd = new SqlCommand(pc, aps);
                // This first reader is used only to count result rows.
                SqlDataReader myReader = cmd.ExecuteReader();
                DataTable myTable = new DataTable();
                myTable.Load(myReader);

                int count = myTable.Rows.Count;
                myTable.Dispose();
                // Row 0 holds the headers, so the grid needs one extra row; with 5 records it gets
                // 6 rows and the data lands in rows 1 to 5.
                PeriodGrid.Rows = count + 1;
                // The loop below fills columns 1 to 18, so columns 19 to 21 stay blank.
                PeriodGrid.Cols = 22;
                // The same command is run again to stream the rows into cells, since the first
                // result set was used up by the count.
                myReader = cmd.ExecuteReader();

                // m is the zero-based record index, and record m is written to grid row m + 1,
                // just below the header row.
                int m = 0;
                while (myReader.Read())
                {
                    PeriodGrid.Cell(m + 1, 1).Text = Convert.ToString(myReader["编码"]);
                    PeriodGrid.Cell(m + 1, 2).Text = Convert.ToString(myReader["ID"]);
                    PeriodGrid.Cell(m + 1, 3).Text = Convert.ToString(myReader["编码"]);
                    PeriodGrid.Cell(m + 1, 4).Text = Convert.ToString(myReader["名称"]);
                    PeriodGrid.Cell(m + 1, 5).Text = Convert.ToString(myReader["邮编"]);
                    PeriodGrid.Cell(m + 1, 6).Text = Convert.ToString(myReader["邮编"]);
                    PeriodGrid.Cell(m + 1, 7).Text = Convert.ToString(myReader["系统"]);
                    PeriodGrid.Cell(m + 1, 8).Text = Convert.ToString(myReader["是否出运仓库"]);
                    PeriodGrid.Cell(m + 1, 9).Text = Convert.ToString(myReader["标准价"]);
                    PeriodGrid.Cell(m + 1, 10).Text = Convert.ToString(myReader["金额"]);
                    PeriodGrid.Cell(m + 1, 11).Text = Convert.ToString(myReader["是否启用SN"]);
                    PeriodGrid.Cell(m + 1, 12).Text = Convert.ToString(myReader["邮编"]);
                    PeriodGrid.Cell(m + 1, 13).Text = Convert.ToString(myReader["是否启用批号"]);
                    PeriodGrid.Cell(m + 1, 14).Text = Convert.ToString(myReader["是否启用保质期"]);
                    PeriodGrid.Cell(m + 1, 15).Text = Convert.ToString(myReader["保质期"]);
                    PeriodGrid.Cell(m + 1, 16).Text = Convert.ToString(myReader["是否系统仓库"]);
                    PeriodGrid.Cell(m + 1, 17).Text = Convert.ToString(myReader["是否启用"]);
                    PeriodGrid.Cell(m + 1, 18).Text = Convert.ToString(myReader["系统"]);
                    m = m + 1;
                }

                myReader.Close();
                // Headers are written after the data rows, so the row count set above must already
                // include row 0.
                PeriodGrid.Cell(0, 1).Text = "*物料编码";
                PeriodGrid.Cell(0, 2).Text = "基本资料ID";

                PeriodGrid.Cell(0, 3).Text = "物料名称";
                PeriodGrid.Cell(0, 4).Text = "规格型号";
                PeriodGrid.Cell(0, 5).Text = "默认仓库编码";

                PeriodGrid.Cell(0, 6).Text = "默认仓库名称";
                PeriodGrid.Cell(0, 7).Text = "";
                var column = PeriodGrid.Column(7);
                // Each formatted column gets a numeric mask with a fixed number of decimals and
                // right alignment; this one shows whole numbers, while column 9 shows 6 decimals
                // and column 15 shows 4.
                column.Mask = MaskEnum.Numeric;
                column.DecimalLength = 0;
                column.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 8).Text = "系统";
                PeriodGrid.Cell(0, 9).Text = "适用零售价";
                var column1 = PeriodGrid.Column(9);
                column1.Mask = MaskEnum.Numeric;
                column1.DecimalLength = 6;
                column1.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 10).Text = "金额";
                PeriodGrid.Cell(0, 11).Text = "是否出运仓库";
                var column2 = PeriodGrid.Column(11);
                column2.Mask = MaskEnum.Numeric;
                column2.DecimalLength = 0;//整数
                column2.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 12).Text = "系统";
                var column3 = PeriodGrid.Column(12);
                column3.Mask = MaskEnum.Numeric;
                column3.DecimalLength = 0;
                column3.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 13).Text = "是否启用批号";
                PeriodGrid.Cell(0, 14).Text = "是否启用保质期";
                PeriodGrid.Cell(0, 15).Text = "保质期";
                var column4 = PeriodGrid.Column(15);
                column4.Mask = MaskEnum.Numeric;
                column4.DecimalLength = 4;
                column4.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 16).Text = "系统仓库";
                var column5 = PeriodGrid.Column(16);
                column5.Mask = MaskEnum.Numeric;
                column5.DecimalLength = 0;//整数
                column5.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 17).Text = "是否启用";
                var column6 = PeriodGrid.Column(17);
                column6.Mask = MaskEnum.Numeric;
                column6.DecimalLength = 0;//整数
                column6.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.Cell(0, 18).Text = "系统仓库";
                var column7 = PeriodGrid.Column(18);
                column7.Mask = MaskEnum.Numeric;
                column7.DecimalLength = 0;//整数
                column7.Alignment = AlignmentEnum.RightCenter;
                PeriodGrid.DisplayRowNumber = true;
                // The success message appears only when ExportToExcel returns true; on false the
                // method ends silently.
                if (PeriodGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                // Runs whether or not the query or export threw, so the connection is released on
                // every path.
                if (aps != null) aps.Dispose();
            }
        }

        /// <summary>
        /// Sets ReferenceNote before opening the workbook because the count query filters on it.
        /// The count and the picker and box values are then folded into a filter string.
        /// SessionState is filled in before the export dialog opens.
        /// </summary>
        private void ShowExportForSheetOne(object e, EventArgs o)
        {
            SessionState.ReferenceNote = "销售出库";
            string currentDir = System.IO.Directory.GetCurrentDirectory();
            // The workbook path comes from the process's current working directory. HDR=YES treats
            // the first sheet row as column names, and IMEX=1 reads mixed-type columns as text.
            string excelConn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + currentDir + @"\K3Cloud表格接口.xls;Extended Properties='Excel 8.0;HDR=YES;IMEX=1'";
            string exportData = "" + FilterTextBox.Text + "and 客户单号 = '";
            using (OleDbConnection excel = new OleDbConnection(excelConn))
            {
                excel.Open();
                // Counts 明细 rows whose 订单号 equals the reference note set just above.
                string countSql = @"select count(*) as 化验单数量 from [明细$] where (订单号 = '" + SessionState.ReferenceNote + @"')";
                OleDbCommand countCommand = new OleDbCommand(countSql, excel);
                OleDbDataReader myReader = countCommand.ExecuteReader();
                // count(*) yields a single row, so one Read positions the reader on it.
                myReader.Read();
                // The count closes the quoted comparison; a count of 3 gives "客户单号 = '3'".
                exportData = exportData + myReader["化验单数量"] + "'";
                // The DateTime values are turned into text with the current culture's default
                // format. The start and end pickers bound a range with >= and <=.
                exportData = exportData + " AND 应发日期 >='" + ExportStartDatePicker.Value + "' AND 订单日期<='" + ExportEndDatePicker.Value + "' and 质检时间='" + CustomerBox.Text + "' and 质检人='" + ExportEndCodeBox.Text + "'";
                myReader.Close();
            }
            // The four boxes are joined with no separator, so "ab" and "cd" become "abcd".
            string conditions = "" + AccountFilterBox.Text + "" + CompanyFilterBox.Text + "" + MiddleDbUserNameBox.Text + "" + MiddleDbPasswordBox.Text;
            SessionState.PostalCode = exportData;
            SessionState.ExportConditionText = conditions;
            FrmK3Export export = new FrmK3Export();
            export.ShowDialog();
        }

        private void ShowExportForSheetTwo(object e, EventArgs o)
        {
            // Overwrites any reference note left by ShowExportForSheetOne, so later readers of
            // SessionState no longer see that value.
            SessionState.ReferenceNote = "";
            string currentDir = System.IO.Directory.GetCurrentDirectory();
            string excelConn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + currentDir + @"\K3Cloud表格接口.xls;Extended Properties='Excel 8.0;HDR=YES;IMEX=1'";
            string exportData = "" + FilterTextBox.Text + "and 客户单号 = '";
            using (OleDbConnection excel = new OleDbConnection(excelConn))
            {
                excel.Open();
                string countSql = @"select count(*) as 化验单数量  from [明细$] where (订单号 = '" + SessionState.ReferenceNote + @"')";
                OleDbCommand countCommand = new OleDbCommand(countSql, excel);
                OleDbDataReader myReader = countCommand.ExecuteReader();
                myReader.Read();
                exportData = exportData + myReader["化验单数量"] + "'";
                // Unlike the first handler, the two dates are compared with = rather than forming
                // a range.
                exportData = exportData + "AND 应发日期 ='" + ExportStartDatePicker.Value + "' AND 订单日期='" + ExportEndDatePicker.Value + "' and 订单号='" + CustomerBox.Text + "'AND 物料代码n ='" + ExportEndCodeBox.Text + "'";
                myReader.Close();
            }
            string conditions = "" + AccountFilterBox.Text + "" + CompanyFilterBox.Text + "" + MiddleDbUserNameBox.Text + "" + MiddleDbPasswordBox.Text;
            SessionState.PostalCode = exportData;
            SessionState.ExportConditionText = conditions;
            FrmK3Export export = new FrmK3Export();
            export.ShowDialog();
        }

        private void ShowExportForSheetThree(object e, EventArgs o)
        {
            SessionState.ReferenceNote = "";
            string currentDir = System.IO.Directory.GetCurrentDirectory();
            string excelConn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + currentDir + @"\K3Cloud表格接口.xls;Extended Properties='Excel 8.0;HDR=YES;IMEX=1'";
            // The filter text, count and field values here are joined with no quotes or keywords
            // between them.
            string exportData = "" + FilterTextBox.Text + "";
            using (OleDbConnection excel = new OleDbConnection(excelConn))
            {
                excel.Open();
                string countSql = @"select count(*) as 化验单数量 from [明细$] where (订单号 = '" + SessionState.ReferenceNote + @"')";
                OleDbCommand countCommand = new OleDbCommand(countSql, excel);
                OleDbDataReader myReader = countCommand.ExecuteReader();
                myReader.Read();
                exportData = exportData + myReader["化验单数量"] + "";
                exportData = exportData + "" + ExportStartDatePicker.Value + "" + ExportEndDatePicker.Value + "" + CustomerBox.Text + "" + ExportEndCodeBox.Text + "";
                myReader.Close();
            }
            string conditions = "" + AccountFilterBox.Text + "" + CompanyFilterBox.Text + "" + MiddleDbUserNameBox.Text + "" + MiddleDbPasswordBox.Text;
            SessionState.PostalCode = exportData;
            SessionState.ExportConditionText = conditions;
            FrmK3Export export = new FrmK3Export();
            export.ShowDialog();
        }

        /// <summary>
        /// Skips the workbook and count step. It starts the filter text from
        /// SessionState.CompanyName, then sets the same two SessionState values before showing
        /// FrmK3Export.
        /// </summary>
        private void ShowExportWithSettings(object e, EventArgs o)
        {
            string conditions = "" + AccountFilterBox.Text + "" + CompanyFilterBox.Text + "" + MiddleDbUserNameBox.Text + "" + MiddleDbPasswordBox.Text;
            string exportData = "" + SessionState.CompanyName + "" + ExportStartDatePicker.Value + "" + ExportEndDatePicker.Value + "" + CustomerBox.Text + "" + ExportEndCodeBox.Text + "";
            SessionState.PostalCode = exportData;
            SessionState.ExportConditionText = conditions;
            FrmK3Export export = new FrmK3Export();
            export.ShowDialog();
        }
    }
}
