/*
 * Runs a report query against a SQL Server database named by the form's connection fields and
 * writes the rows into a FlexCell grid, which is then exported to Excel. The query runs twice on
 * one open connection: once to count rows so the grid can be sized, then again to fill it. Header
 * text and number formats are set after the data, and export comes last.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using FlexCell;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Builds the query by joining fixed SQL text with the filter, date-range, customer and
		/// item text boxes, in that order.
		/// </summary>
		private void ExportQueryResult(object sender, EventArgs e)
		{
			// Connection settings come straight from the four login text boxes, so an empty server
			// or database name fails at Open.
			string sSql = new SqlConnectionStringBuilder
			{
				DataSource = ServerTextBox.Text,
				InitialCatalog = DatabaseTextBox.Text,
				UserID = UserTextBox.Text,
				Password = PasswordTextBox.Text
			}.ConnectionString;
			// The two date picker values are appended using DateTime's default string form, so
			// their text follows the current culture.
			string sSql2 = "select O.*,M.FNAME CPZMC,M.FSPECIFICATION CPZGGXH ,W.FNAME CW"
				+ FilterTextBox.Text + PeriodStartDatePicker.Value + " and '" + PeriodEndDatePicker.Value + "' "
				+ CustomerTextBox.Text + ItemNameTextBox.Text + "";
			using (SqlConnection cn = new SqlConnection(sSql))
			{
				cn.Open();
				SqlCommand cmd = new SqlCommand(sSql2, cn);
				SqlDataReader dr = cmd.ExecuteReader();
				// Loads the first result only to learn its row count; the table is then disposed
				// and its data is not used.
				DataTable DT = new DataTable();
				DT.Load(dr);
				int nCount = DT.Rows.Count;
				DT.Dispose();
				// Row 0 holds the headers and data starts at row 1, so 5 result rows give Rows =
				// 6.
				resultGrid.Rows = nCount + 1;
				// Thirty-one columns are declared, but only columns 1 to 30 are filled.
				resultGrid.Cols = 31;

				// Re-executes the same command; the fill loop relies on it returning the same rows
				// as the count did.
				dr = cmd.ExecuteReader();
				int i = 0;
				while (dr.Read())
				{
					// Each reader row i is written to grid row i + 1. Convert.ToString turns a
					// DBNull field into an empty string.
					resultGrid.Cell(i + 1, 1).Text = Convert.ToString(dr["产品名称"]);
					// Convert.ToDateTime throws on a DBNull value, so a row with no date stops the
					// fill.
					resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(dr["日期"]).ToShortDateString();
					resultGrid.Cell(i + 1, 3).Text = Convert.ToString(dr["合同号"]);
					resultGrid.Cell(i + 1, 4).Text = Convert.ToString(dr["货主"]);
					resultGrid.Cell(i + 1, 5).Text = Convert.ToString(dr["物料编码"]);
					resultGrid.Cell(i + 1, 6).Text = Convert.ToString(dr["数量"]);
					resultGrid.Cell(i + 1, 7).Text = Convert.ToString(dr["规格型号"]);
					resultGrid.Cell(i + 1, 8).Text = Convert.ToString(dr["仓位"]);
					resultGrid.Cell(i + 1, 9).Text = Convert.ToString(dr["单位"]);
					resultGrid.Cell(i + 1, 10).Text = Convert.ToString(dr["实验通知编号"]);
					resultGrid.Cell(i + 1, 11).Text = Convert.ToString(dr["业务产品名称"]);
					resultGrid.Cell(i + 1, 12).Text = Convert.ToString(dr["发票号码"]);
					resultGrid.Cell(i + 1, 13).Text = Convert.ToString(dr["表头子表ID"]);
					resultGrid.Cell(i + 1, 14).Text = Convert.ToString(dr["单据号"]);
					resultGrid.Cell(i + 1, 15).Text = Convert.ToString(dr["投加分录ID"]);
					resultGrid.Cell(i + 1, 16).Text = Convert.ToString(dr["业务子表ID"]);
					resultGrid.Cell(i + 1, 17).Text = Convert.ToString(dr["倒仓的"]);
					resultGrid.Cell(i + 1, 18).Text = Convert.ToString(dr["仓位"]);
					resultGrid.Cell(i + 1, 19).Text = Convert.ToString(dr["仓位"]);
					resultGrid.Cell(i + 1, 20).Text = Convert.ToString(dr["历史检测id"]);
					resultGrid.Cell(i + 1, 21).Text = Convert.ToString(dr["物料编码"]);
					resultGrid.Cell(i + 1, 22).Text = Convert.ToString(dr["物料名称"]);
					resultGrid.Cell(i + 1, 23).Text = Convert.ToString(dr["原业务表头产品"]);
					resultGrid.Cell(i + 1, 24).Text = Convert.ToString(dr["规格型号"]);
					resultGrid.Cell(i + 1, 25).Text = Convert.ToString(dr["数量"]);
					resultGrid.Cell(i + 1, 26).Text = Convert.ToString(dr["投加"]);
					resultGrid.Cell(i + 1, 27).Text = Convert.ToString(dr["投料人"]);
					resultGrid.Cell(i + 1, 28).Text = Convert.ToString(dr["部门"]);
					resultGrid.Cell(i + 1, 29).Text = Convert.ToString(dr["BOS_TMXID"]);
					resultGrid.Cell(i + 1, 30).Text = Convert.ToString(dr["车号"]);
					i++;
				}
				// The reader must be closed before the connection's using block ends.
				dr.Close();
				// Headers are written after the data and do not depend on it, so an empty result
				// still gets a labelled header row.
				resultGrid.Cell(0, 1).Text = "产品名称";
				resultGrid.Cell(0, 2).Text = "日期";
				resultGrid.Cell(0, 3).Text = "合同号";
				resultGrid.Cell(0, 4).Text = "货主";
				resultGrid.Cell(0, 5).Text = "物料编码";
				resultGrid.Cell(0, 6).Text = "数量";
				// Each formatted column gets the same cast mask and alignment values, varying only
				// in decimal length.
				Column c = resultGrid.Column(6);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 6;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 7).Text = "规格型号";
				resultGrid.Cell(0, 8).Text = "仓位";
				resultGrid.Cell(0, 9).Text = "单位";
				resultGrid.Cell(0, 10).Text = "实验通知编号";
				c = resultGrid.Column(10);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 2;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 11).Text = "业务产品名称";
				c = resultGrid.Column(11);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 0;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 12).Text = "发票号码";
				c = resultGrid.Column(12);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 6;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 13).Text = "表头子表ID";
				c = resultGrid.Column(13);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 2;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 14).Text = "单据号";
				resultGrid.Cell(0, 15).Text = "投加分录ID";
				resultGrid.Cell(0, 16).Text = "业务子表ID";
				resultGrid.Cell(0, 17).Text = "倒仓的";
				resultGrid.Cell(0, 18).Text = "仓位";
				resultGrid.Cell(0, 19).Text = "仓位";
				resultGrid.Cell(0, 20).Text = "历史检测id";
				resultGrid.Cell(0, 21).Text = "物料编码";
				c = resultGrid.Column(21);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 0;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 22).Text = "物料名称";
				resultGrid.Cell(0, 23).Text = "原业务表头产品";
				resultGrid.Cell(0, 24).Text = "规格型号";
				resultGrid.Cell(0, 25).Text = "数量";
				resultGrid.Cell(0, 26).Text = "投加";
				resultGrid.Cell(0, 27).Text = "投料人";
				c = resultGrid.Column(27);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 6;
				c.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 28).Text = "部门";
				resultGrid.Cell(0, 29).Text = "BOS_TMXID";
				resultGrid.Cell(0, 30).Text = "车号";
				c = resultGrid.Column(30);
				c.Mask = (MaskEnum)6;
				c.DecimalLength = 0;
				c.Alignment = (AlignmentEnum)14;
				// Turns on the grid's row-number display before export.
				resultGrid.DisplayRowNumber = true;
				// The success message appears only when ExportToExcel returns true; a false result
				// shows nothing.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("导出Excel文件成功。", "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}
	}
}
