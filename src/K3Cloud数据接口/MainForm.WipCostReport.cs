/*
 * Builds a work-in-progress cost report from the K3Cloud_BAL_WIP table in SQL Server and saves it
 * to Excel. The filters come from the form's text boxes and date pickers. The query runs twice on
 * one open connection: the first run only counts rows so the FlexCell grid can be sized, and the
 * second streams values into cells. After the data is in, the header row and numeric masks are
 * set, and the grid is exported. The connection is disposed in a finally block.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using FlexCell;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
		/// <summary>
		/// Has an event-handler signature and does all its work in one synchronous call, from query
		/// to export.
		/// </summary>
		private void ExportWipCostReport(object e, EventArgs o)
		{
			string connectionString;
			string sql;
			SqlConnection connection;
			int rowCount;
			SqlCommand command;
			SqlDataReader reader;
			DataTable table;
			int row;
			FlexCell.Column levelColumn;
			FlexCell.Column quantityColumn;
			FlexCell.Column transferCostColumn;
			FlexCell.Column reworkQuantityColumn;
			FlexCell.Column reworkCostColumn;
			FlexCell.Column outsourcedCostColumn;
			FlexCell.Column receivedCostColumn;
			FlexCell.Column wipQuantityColumn;
			
			// SQL Server login (uid/password) is built by joining the four connection text boxes.
			connectionString = "server=" + ServerTextBox.Text + ";database=" + DatabaseTextBox.Text + ";uid=" + UserTextBox.Text + ";password=" + PasswordTextBox.Text;
			// Keeps DISTINCT rows where @filter occurs in 备注 (CHARINDEX > 0), 成本核算日期 lies in the
			// period, 关联公司 equals @customer, and 产品编码 contains @itemName. 累计完工在制量 sums 派工数量 minus
			// 累计验收数量 over all rows sharing the row's 编码, with nulls counted as 0. For example,
			// rows with (10, 4) and (5, null) give 6 + 5 = 11, cast to numeric(20,4).
			sql = "SELECT distinct 数据中心.业务生成.K3Cloud_BAL_WIP.编码,数据中心.业务生成.K3Cloud_BAL_WIP.书面成本发生日期,数据中心.业务生成.K3Cloud_BAL_WIP.关联公司,数据中心.业务生成.K3Cloud_BAL_WIP.成本核算日期,数据中心.业务生成.K3Cloud_BAL_WIP.派工单生产用途,数据中心.业务生成.K3Cloud_BAL_WIP.生产批量,数据中心.业务生成.K3Cloud_BAL_WIP.产品编码,数据中心.业务生成.K3Cloud_BAL_WIP.层次分类,数据中心.业务生成.K3Cloud_BAL_WIP.计量单位,数据中心.业务生成.K3Cloud_BAL_WIP.含损成本计算数量,数据中心.业务生成.K3Cloud_BAL_WIP.结转成本,数据中心.业务生成.K3Cloud_BAL_WIP.累计返工量,数据中心.业务生成.K3Cloud_BAL_WIP.累计返工成本,数据中心.业务生成.K3Cloud_BAL_WIP.累计返修量,数据中心.业务生成.K3Cloud_BAL_WIP.累计返修成本,数据中心.业务生成.K3Cloud_BAL_WIP.累计实际材料成本,数据中心.业务生成.K3Cloud_BAL_WIP.累计委外产量,数据中心.业务生成.K3Cloud_BAL_WIP.累计委外加工成本,数据中心.业务生成.K3Cloud_BAL_WIP.累计委外加工费,数据中心.业务生成.K3Cloud_BAL_WIP.累计验收入库量,数据中心.业务生成.K3Cloud_BAL_WIP.累计验收入库成本,数据中心.业务生成.K3Cloud_BAL_WIP.累计实际制造费用,数据中心.业务生成.K3Cloud_BAL_WIP.累计实际人工费,数据中心.业务生成.K3Cloud_BAL_WIP.生产部门,cast(((select sum(isnull(K3B.派工数量,0)-isnull(K3B.累计验收数量,0)) from 数据中心.业务生成.K3Cloud_BAL_WIP K3B WHERE K3B.编码=数据中心.业务生成.K3Cloud_BAL_WIP.编码)) as numeric(20,4)) AS 累计完工在制量,cast(((select sum(isnull(K3B.结转成本,0)) from 数据中心.业务生成.K3Cloud_BAL_WIP K3B WHERE K3B.编码=数据中心.业务生成.K3Cloud_BAL_WIP.编码)-(SELECT SUM(isnull(数据中心.业务生成.K3Cloud_BAL_WIP.累计验收入库成本,0)) AS Expr1 FROM 数据中心.业务生成.K3Cloud_BAL_WIP WHERE (数据中心.业务生成.K3Cloud_BAL_WIP.编码 =数据中心.业务生成.K3Cloud_BAL_WIP.编码))) as numeric(20,4)) AS 累计完工在制成本 FROM 数据中心.业务生成.K3Cloud_BAL_WIP WHERE((CHARINDEX(@filter,数据中心.业务生成.K3Cloud_BAL_WIP.备注)>0) and (数据中心.业务生成.K3Cloud_BAL_WIP.成本核算日期>=@fromDate AND 数据中心.业务生成.K3Cloud_BAL_WIP.成本核算日期<=@toDate) AND 数据中心.业务生成.K3Cloud_BAL_WIP.关联公司=@customer AND 数据中心.业务生成.K3Cloud_BAL_WIP.产品编码 LIKE '%' + @itemName + '%')";
			// Set to null first so the finally block can tell whether the connection object was
			// ever created.
			connection = null;
			try {
			connection = new SqlConnection(connectionString);
			connection.Open();
			command = new SqlCommand(sql, connection);
			// Filter values are sent as parameters, not spliced into the SQL text. AddWithValue
			// infers each type from the .NET value, so the picker values go as DateTime with
			// whatever time of day they hold.
			command.Parameters.AddWithValue("@filter", FilterTextBox.Text);
			command.Parameters.AddWithValue("@fromDate", PeriodStartDatePicker.Value);
			// @fromDate takes PeriodStartDatePicker and @toDate takes PeriodEndDatePicker; the query keeps
			// rows with @fromDate <= 成本核算日期 <= @toDate, so which picker feeds which bound decides
			// whether any row can match.
			command.Parameters.AddWithValue("@toDate", PeriodEndDatePicker.Value);
			command.Parameters.AddWithValue("@customer", CustomerTextBox.Text);
			command.Parameters.AddWithValue("@itemName", ItemNameTextBox.Text);
			// First pass: the rows are loaded into a DataTable only to read the count. The table
			// is then disposed.
			reader = command.ExecuteReader();
			table = new DataTable();
			table.Load(reader);
			rowCount = table.Rows.Count;
			table.Dispose();
			
			
			// One extra row for the header at row 0, with data in rows 1 to rowCount; three result
			// rows give Rows = 4.
			resultGrid.Rows = rowCount + 1;
			// 26 columns are indices 0 to 25. Data fills columns 1 to 25, leaving column 0 for the
			// row numbers enabled further down.
			resultGrid.Cols = System.Convert.ToInt16("26");
			
			// Second execution of the same command. The grid keeps the size fixed by the first
			// count.
			reader = command.ExecuteReader();
			row = 0;
			while(reader.Read()) {
				// Convert.ToString turns DBNull into an empty string, so those cells stay blank
				// for null values.
				resultGrid.Cell((row + 1), 1).Text = System.Convert.ToString((reader["编码"]));
				// Convert.ToDateTime needs a non-null date here. ToShortDateString then prints
				// only the date part, in the current culture.
				resultGrid.Cell((row + 1), 2).Text = System.Convert.ToDateTime((reader["书面成本发生日期"])).ToShortDateString();
				// A direct string cast, unlike the Convert.ToString calls, needs the column to
				// hold a non-null string; the same applies to column 16.
				resultGrid.Cell((row + 1), 3).Text = (string)reader["关联公司"];
				// Printed with Convert.ToString, so this date keeps its time part, unlike column
				// 2.
				resultGrid.Cell((row + 1), 4).Text = System.Convert.ToString((reader["成本核算日期"]));
				resultGrid.Cell((row + 1), 5).Text = System.Convert.ToString((reader["派工单生产用途"]));
				resultGrid.Cell((row + 1), 6).Text = System.Convert.ToString((reader["生产批量"]));
				resultGrid.Cell((row + 1), 7).Text = System.Convert.ToString((reader["产品编码"]));
				resultGrid.Cell((row + 1), 8).Text = System.Convert.ToString((reader["层次分类"]));
				resultGrid.Cell((row + 1), 9).Text = System.Convert.ToString((reader["计量单位"]));
				resultGrid.Cell((row + 1), 10).Text = System.Convert.ToString((reader["含损成本计算数量"]));
				resultGrid.Cell((row + 1), 11).Text = System.Convert.ToString((reader["结转成本"]));
				resultGrid.Cell((row + 1), 12).Text = System.Convert.ToString((reader["累计返工量"]));
				resultGrid.Cell((row + 1), 13).Text = System.Convert.ToString((reader["累计返工成本"]));
				resultGrid.Cell((row + 1), 14).Text = System.Convert.ToString((reader["累计返修量"]));
				resultGrid.Cell((row + 1), 15).Text = System.Convert.ToString((reader["累计返修成本"]));
				resultGrid.Cell((row + 1), 16).Text = (string)reader["累计实际材料成本"];
				resultGrid.Cell((row + 1), 17).Text = System.Convert.ToString((reader["累计委外产量"]));
				resultGrid.Cell((row + 1), 18).Text = System.Convert.ToString((reader["累计委外加工成本"]));
				resultGrid.Cell((row + 1), 19).Text = System.Convert.ToString((reader["累计委外加工费"]));
				resultGrid.Cell((row + 1), 20).Text = System.Convert.ToString((reader["累计验收入库量"]));
				resultGrid.Cell((row + 1), 21).Text = System.Convert.ToString((reader["累计验收入库成本"]));
				resultGrid.Cell((row + 1), 22).Text = System.Convert.ToString((reader["累计实际制造费用"]));
				resultGrid.Cell((row + 1), 23).Text = System.Convert.ToString((reader["累计实际人工费"]));
				resultGrid.Cell((row + 1), 24).Text = System.Convert.ToString((reader["生产部门"]));
				resultGrid.Cell((row + 1), 25).Text = System.Convert.ToString((reader["累计完工在制量"]));
				row++;
			}
			// The reader is closed once every row has been copied.
			reader.Close();
			// Headers go into row 0 after the data; since they occupy a separate row, the order
			// does not affect the values.
			resultGrid.Cell(0, 1).Text = "编码";
			resultGrid.Cell(0, 2).Text = "书面成本发生日期";
			resultGrid.Cell(0, 3).Text = "关联公司";
			resultGrid.Cell(0, 4).Text = "成本核算日期";
			resultGrid.Cell(0, 5).Text = "派工单生产用途";
			resultGrid.Cell(0, 6).Text = "生产批量";
			resultGrid.Cell(0, 7).Text = "产品编码";
			resultGrid.Cell(0, 8).Text = "层次分类";
			// The Numeric mask with DecimalLength sets how many decimals the column shows, here 6,
			// right-aligned.
			levelColumn = resultGrid.Column(8);
			levelColumn.Mask = FlexCell.MaskEnum.Numeric;
			levelColumn.DecimalLength = 6;
			levelColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 9).Text = "计量单位";
			resultGrid.Cell(0, 10).Text = "含损成本计算数量";
			quantityColumn = resultGrid.Column(10);
			quantityColumn.Mask = FlexCell.MaskEnum.Numeric;
			// Quantities in column 10 are shown with no decimals.
			quantityColumn.DecimalLength = 0;
			quantityColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 11).Text = "结转成本";
			transferCostColumn = resultGrid.Column(11);
			transferCostColumn.Mask = FlexCell.MaskEnum.Numeric;
			// Column 11 is shown with 4 decimals.
			transferCostColumn.DecimalLength = 4;
			transferCostColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 12).Text = "累计返工量";
			reworkQuantityColumn = resultGrid.Column(12);
			reworkQuantityColumn.Mask = FlexCell.MaskEnum.Numeric;
			// Column 12 is shown with 6 decimals.
			reworkQuantityColumn.DecimalLength = 6;
			reworkQuantityColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 13).Text = "累计返工成本";
			reworkCostColumn = resultGrid.Column(13);
			reworkCostColumn.Mask = FlexCell.MaskEnum.Numeric;
			// Column 13 is shown with 2 decimals.
			reworkCostColumn.DecimalLength = 2;
			reworkCostColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 14).Text = "累计返修量";
			resultGrid.Cell(0, 15).Text = "累计返修成本";
			resultGrid.Cell(0, 16).Text = "累计实际材料成本";
			resultGrid.Cell(0, 17).Text = "累计委外产量";
			resultGrid.Cell(0, 18).Text = "累计委外加工成本";
			resultGrid.Cell(0, 19).Text = "累计委外加工费";
			// This formatting applies to column 18 (累计委外加工成本), shown with no decimals.
			outsourcedCostColumn = resultGrid.Column(18);
			outsourcedCostColumn.Mask = FlexCell.MaskEnum.Numeric;
			outsourcedCostColumn.DecimalLength = 0;
			outsourcedCostColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 20).Text = "累计验收入库量";
			resultGrid.Cell(0, 21).Text = "累计验收入库成本";
			// Column 21 (累计验收入库成本) is shown with no decimals.
			receivedCostColumn = resultGrid.Column(21);
			receivedCostColumn.Mask = FlexCell.MaskEnum.Numeric;
			receivedCostColumn.DecimalLength = 0;
			receivedCostColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 22).Text = "累计实际制造费用";
			resultGrid.Cell(0, 23).Text = "累计实际人工费";
			resultGrid.Cell(0, 24).Text = "生产部门";
			// Column 25 is masked before its header text is set at the end.
			wipQuantityColumn = resultGrid.Column(25);
			wipQuantityColumn.Mask = FlexCell.MaskEnum.Numeric;
			wipQuantityColumn.DecimalLength = 0;
			wipQuantityColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;
			
			resultGrid.Cell(0, 25).Text = "累计完工在制量";
			// Row numbers are displayed in column 0.
			resultGrid.DisplayRowNumber = true;
			// The confirmation appears only when ExportToExcel returns true; otherwise the method
			// ends silently.
			if(resultGrid.ExportToExcel("", true, false))
				MessageBox.Show("导出成功！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
			} finally {
				// Runs on every exit, including exceptions from the query or the export. Those
				// exceptions still reach the caller after the connection is disposed.
				if(connection != null) ((IDisposable)connection).Dispose();
			}
		}
    }
}
