/*
 * Builds a material master report from SQL Server, shows it in the form's grid and exports the
 * grid to Excel. ExportReportToExcel reads the connection settings and filter values from text
 * boxes and date pickers when it runs. It runs a two-part UNION query once to count rows and again
 * to fill the grid row by row. After the loop it writes the headers and numeric formats into row
 * 0, then calls the grid's export. The remaining handlers have empty bodies and share no state
 * with the export beyond the form itself.
 */
using System;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Kingdee.BOS.WebApi.Client;


namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Click-style handler that does the whole report in one pass. The grid must be sized
		/// before any cell is written, so the row count is taken first. Headers and formats go in
		/// after the data rows.
		/// </summary>
		void ExportReportToExcel(object e, EventArgs o)
		{

			string connetionString;
			string  sql;

			// Uses SQL Server login authentication, with the user id and password taken straight
			// from the form, so edits to those boxes apply on the next click.
			connetionString = "Data Source=" + ServerTextBox.Text + ";Initial Catalog=" + DatabaseTextBox.Text + ";uid=" + UserTextBox.Text + ";pwd=" + PasswordTextBox.Text;

			// Two SELECTs with identical column lists and joins, differing only in WHERE. The
			// first keeps material numbers starting with JI or C6. The second keeps materials
			// created by the organization whose FNUMBER is '333' and used by an organization with
			// a larger id. Both also require document status 'C' and forbid status 'A' and apply
			// the same five parameters. UNION drops identical rows. A material with several
			// matching inspection, safe stock or purchase rows can still appear more than once
			// when those rows differ.
			sql = "SELECT TRIM(BD_MATERIAL.FNUMBER) '物料组物料编码',"
			+ "BD_MATERIAL.FNAME '物料组物料名称',"
			+ "BD_MATERIAL.FSPECIFICATION '规格型号',"
			+ "BD_UNIT.FNAME '单位',"
			+ "ORG_ORGANIZATIONS.FNAME '生产组织',"
			+ "BD_MATERIAL.FCREATEORGID '创建组织',"
			+ "TRIM(BD_MATERIAL.FNUMBER) '物料编码(全局)',"
			+ "IS_QTY_BASE_CONVERT.FNAME '支持数量转换' ,"  
			+ "BD_MATERIAL.FB1DC159D38A4C35AB4ADE3283A88B69 '参考期间量' ,"
			+ "CASE when QM_INSPECTIONENTRY.FCHECKTYPE=0 THEN '免检'  WHEN QM_INSPECTIONENTRY.FCHECKTYPE=1 THEN '全检'  WHEN QM_INSPECTIONENTRY.FCHECKTYPE=2 THEN '抽检' END AS '默认检验方式',"
			+ "LX_SAFESTOCK.FAMOUNT '安全库存',"
			+ "CASE WHEN BD_MATERIAL.FISBATCHMANAGE=0 THEN '否' ELSE '是' END AS '启用批号管理',"
			+ "CASE WHEN BD_MATERIAL.FISQTYCTRLBYCONF ='1' THEN '是' ELSE '否' END AS '数量精度从单位转换率读取',"
			+ "BD_UNIT1.FNAME '采购单位',"
			+ "BD_UNIT2.FNAME '基本单位',"
			+ "BD_MATERIAL.FCONVERTDENOMINATOR '分母',"
			+ "BD_MATERIAL.FCONVERTDIRECTION '转换类型' "

			+ "FROM BD_MATERIAL "

			+ "LEFT OUTER JOIN BD_UNIT BD_UNIT ON (BD_UNIT.FUNITID=BD_MATERIAL.FBASEUNITID) "
			+ "LEFT OUTER JOIN ORG_ORGANIZATIONS ORG_ORGANIZATIONS ON (ORG_ORGANIZATIONS.FORGID=BD_MATERIAL.FUSEORGID) "
			+ "LEFT OUTER JOIN T_BAS_PATROL IS_QTY_BASE_CONVERT ON (IS_QTY_BASE_CONVERT.FLINENO=BD_MATERIAL.FB12E86150AE2445CA507E40B80772545) "
			+ "LEFT OUTER JOIN QM_INSPECTIONENTRY QM_INSPECTIONENTRY ON (QM_INSPECTIONENTRY.FMATERIALID=BD_MATERIAL.FMATERIALID) "
			+ "LEFT OUTER JOIN LX_SAFESTOCK LX_SAFESTOCK ON (LX_SAFESTOCK.FMATERIAL=BD_MATERIAL.FMATERIALID) "

			+ "LEFT OUTER JOIN BD_UNIT BD_UNIT1 ON (BD_UNIT1.FUNITID=LX_SAFESTOCK.FUNITID) "
			+ "LEFT OUTER JOIN BD_MATERIALPURCHASE BD_MATERIALPURCHASE ON (BD_MATERIALPURCHASE.FMATERIALID=BD_MATERIAL.FMATERIALID) "
			+ "LEFT OUTER JOIN BD_UNIT BD_UNIT2 ON (BD_UNIT2.FUNITID=BD_MATERIALPURCHASE.FPURCHASEUNITID) "

			+ "WHERE left(BD_MATERIAL.FNUMBER,2) in ('JI','C6')  AND BD_MATERIAL.FDOCUMENTSTATUS = 'C' AND BD_MATERIAL.FFORBIDSTATUS = 'A' "
			+ " AND BD_MATERIAL.FNUMBER LIKE '%' + @Filter + '%'"
			+ " AND BD_MATERIAL.FMODIFYDATE < @EndDate"
			+ " AND BD_MATERIAL.FMODIFYDATE >= @StartDate"
			+ " AND ORG_ORGANIZATIONS.FNAME LIKE '%' + @Customer + '%'"
			+ " AND BD_MATERIAL.FNAME LIKE '%' + @ItemName + '%' "

			+ "UNION "

			+  "SELECT TRIM(BD_MATERIAL.FNUMBER) '物料组物料编码',"
			+ "BD_MATERIAL.FNAME '物料组物料名称',"
			+ "BD_MATERIAL.FSPECIFICATION '规格型号',"
			+ "BD_UNIT.FNAME '单位',"
			+ "ORG_ORGANIZATIONS.FNAME '生产组织',"
			+ "BD_MATERIAL.FCREATEORGID '创建组织',"
			+ "TRIM(BD_MATERIAL.FNUMBER) '物料编码(全局)',"
			+ "IS_QTY_BASE_CONVERT.FNAME '支持数量转换' ,"
			+ "BD_MATERIAL.FB1DC159D38A4C35AB4ADE3283A88B69 '参考期间量' ,"
			+ "CASE when QM_INSPECTIONENTRY.FCHECKTYPE=0 THEN '免检'  WHEN QM_INSPECTIONENTRY.FCHECKTYPE=1 THEN '全检'  WHEN QM_INSPECTIONENTRY.FCHECKTYPE=2 THEN '抽检' END AS '默认检验方式',"
			+ "LX_SAFESTOCK.FAMOUNT '安全库存',"
			+ "CASE WHEN BD_MATERIAL.FISBATCHMANAGE=0 THEN '否' ELSE '是' END AS '启用批号管理',"
			+ "CASE WHEN BD_MATERIAL.FISQTYCTRLBYCONF ='1' THEN '是' ELSE '否' END AS '数量精度从单位转换率读取',"
			+ "BD_UNIT1.FNAME '采购单位',"
			+ "BD_UNIT2.FNAME '基本单位',"
			+ "BD_MATERIAL.FCONVERTDENOMINATOR '分母',"
			+ "BD_MATERIAL.FCONVERTDIRECTION '转换类型' "

			+ "FROM BD_MATERIAL "

			+ "LEFT OUTER JOIN BD_UNIT BD_UNIT ON (BD_UNIT.FUNITID=BD_MATERIAL.FBASEUNITID) "
			+ "LEFT OUTER JOIN ORG_ORGANIZATIONS ORG_ORGANIZATIONS ON (ORG_ORGANIZATIONS.FORGID=BD_MATERIAL.FUSEORGID) "
			+ "LEFT OUTER JOIN T_BAS_PATROL IS_QTY_BASE_CONVERT ON (IS_QTY_BASE_CONVERT.FLINENO=BD_MATERIAL.FB12E86150AE2445CA507E40B80772545) "
			+ "LEFT OUTER JOIN QM_INSPECTIONENTRY QM_INSPECTIONENTRY ON (QM_INSPECTIONENTRY.FMATERIALID=BD_MATERIAL.FMATERIALID) "
			+ "LEFT OUTER JOIN LX_SAFESTOCK LX_SAFESTOCK ON (LX_SAFESTOCK.FMATERIAL=BD_MATERIAL.FMATERIALID) "

			+ "LEFT OUTER JOIN BD_UNIT BD_UNIT1 ON (BD_UNIT1.FUNITID=LX_SAFESTOCK.FUNITID) "
			+ "LEFT OUTER JOIN BD_MATERIALPURCHASE BD_MATERIALPURCHASE ON (BD_MATERIALPURCHASE.FMATERIALID=BD_MATERIAL.FMATERIALID) "
			+ "LEFT OUTER JOIN BD_UNIT BD_UNIT2 ON (BD_UNIT2.FUNITID=BD_MATERIALPURCHASE.FPURCHASEUNITID) "

			+ "WHERE BD_MATERIAL.FCREATEORGID=(SELECT FORGID FROM ORG_ORGANIZATIONS WHERE FNUMBER='333') AND BD_MATERIAL.FDOCUMENTSTATUS = 'C' AND BD_MATERIAL.FFORBIDSTATUS = 'A' AND BD_MATERIAL.FUSEORGID > FCREATEORGID"
			+ " AND BD_MATERIAL.FNUMBER LIKE '%' + @Filter + '%'"
			+ " AND BD_MATERIAL.FMODIFYDATE < @EndDate"
			+ " AND BD_MATERIAL.FMODIFYDATE >= @StartDate"
			+ " AND ORG_ORGANIZATIONS.FNAME LIKE '%' + @Customer + '%'"
			+ " AND BD_MATERIAL.FNAME LIKE '%' + @ItemName + '%'";

			// The using block closes the connection when the method ends, including when the query
			// or a cast throws.
			using (SqlConnection sqlCon = new SqlConnection(connetionString))
			{
				sqlCon.Open();

				// The same command object, with its parameters, is executed twice below, so both
				// passes see the same filter values.
				SqlCommand cmd = new SqlCommand(sql, sqlCon);
				// These parameters feed both SELECTs of the UNION. With an empty box, LIKE '%' +
				// '' + '%' matches any non-NULL value. A NULL column never matches LIKE, though, so
				// rows with no organization name are dropped by the customer filter.
				cmd.Parameters.AddWithValue("@Filter", FilterTextBox.Text);
				// The range runs from the start of the start date up to, but not including, the
				// day after the end date, so the pickers' time of day does not matter.
				cmd.Parameters.AddWithValue("@EndDate", PeriodEndDatePicker.Value.Date.AddDays(1));
				// Date only, so the time part of the start picker is dropped and the whole start
				// day is included.
				cmd.Parameters.AddWithValue("@StartDate", PeriodStartDatePicker.Value.Date);
				cmd.Parameters.AddWithValue("@Customer", CustomerTextBox.Text);
				cmd.Parameters.AddWithValue("@ItemName", ItemNameTextBox.Text);

				SqlDataReader reader;

				// First execution only counts rows; its data is discarded once the count is taken.
				reader = cmd.ExecuteReader();

				DataTable dt = new DataTable();

				dt.Load(reader);

				// Count of rows the UNION returned, after duplicates are removed.
				int i = dt.Rows.Count;

				dt.Dispose();

				// One header row plus one row per result. For 3 results this gives 4 rows: row 0
				// for headers and rows 1 to 3 for data.
				resultGrid.Rows = i + 1;
				// Only columns 1 to 28 receive values or headers below.
				resultGrid.Cols = 30;
				// Second execution of the same query, read row by row into the grid.
				reader = cmd.ExecuteReader();
				int j = 0;
				while (reader.Read())
				{
					// Data starts at grid row 1 because row 0 holds headers. Values are looked up
					// by column alias, so the SELECT order does not matter. Convert.ToString turns
					// a DBNull into an empty string.
					resultGrid.Cell((j + 1), 1).Text = System.Convert.ToString(reader["物料编码(全局)"]);

					resultGrid.Cell((j + 1), 2).Text = System.Convert.ToString(reader["物料组物料编码"]);

					// Direct cast needs a non-NULL string. The ItemName LIKE condition excludes
					// rows whose material name is NULL, so this holds for every returned row.
					resultGrid.Cell((j + 1), 3).Text = (string)reader["物料组物料名称"];

					resultGrid.Cell((j + 1), 4).Text = System.Convert.ToString(reader["创建组织"]);
					
					// Same reasoning as the name above: the Customer LIKE condition drops rows
					// with no organization name.
					resultGrid.Cell((j + 1), 5).Text = (string)reader["生产组织"];

					resultGrid.Cell((j + 1), 6).Text = System.Convert.ToString(reader["支持数量转换"]);

					resultGrid.Cell((j + 1), 7).Text = System.Convert.ToString(reader["支持数量转换"]);

					resultGrid.Cell((j + 1), 8).Text = System.Convert.ToString(reader["创建组织"]);

					resultGrid.Cell((j + 1), 9).Text = System.Convert.ToString(reader["参考期间量"]);

					resultGrid.Cell((j + 1), 10).Text = System.Convert.ToString(reader["默认检验方式"]);

					resultGrid.Cell((j + 1), 11).Text = System.Convert.ToString(reader["安全库存"]);

					resultGrid.Cell((j + 1), 12).Text = System.Convert.ToString(reader["参考期间量"]);

					resultGrid.Cell((j + 1), 13).Text = System.Convert.ToString(reader["分母"]);

					resultGrid.Cell((j + 1), 14).Text = System.Convert.ToString(reader["采购单位"]);

					resultGrid.Cell((j + 1), 15).Text = System.Convert.ToString(reader["数量精度从单位转换率读取"]);

					resultGrid.Cell((j + 1), 16).Text = System.Convert.ToString(reader["转换类型"]);

					resultGrid.Cell((j + 1), 17).Text = System.Convert.ToString(reader["单位"]);

					resultGrid.Cell((j + 1), 18).Text = System.Convert.ToString(reader["规格型号"]);

					resultGrid.Cell((j + 1), 19).Text = System.Convert.ToString(reader["支持数量转换"]);

					resultGrid.Cell((j + 1), 20).Text = System.Convert.ToString(reader["物料组物料编码"]);

					resultGrid.Cell((j + 1), 21).Text = System.Convert.ToString(reader["物料组物料名称"]);

					resultGrid.Cell((j + 1), 22).Text = System.Convert.ToString(reader["生产组织"]);

					resultGrid.Cell((j + 1), 23).Text = System.Convert.ToString(reader["支持数量转换"]);

					resultGrid.Cell((j + 1), 24).Text = System.Convert.ToString(reader["物料编码(全局)"]);

					resultGrid.Cell((j + 1), 25).Text = System.Convert.ToString(reader["启用批号管理"]);

					resultGrid.Cell((j + 1), 26).Text = System.Convert.ToString(reader["分母"]);

					resultGrid.Cell((j + 1), 27).Text = System.Convert.ToString(reader["支持数量转换"]);

					resultGrid.Cell((j + 1), 28).Text = System.Convert.ToString(reader["基本单位"]);

					// j counts rows written, so the last data row lands at grid row i when both
					// executions return the same rows.
					j = j + 1;
				}

				// The reader is closed before the grid is formatted and exported. The connection
				// stays open until the using block ends.
				reader.Close();

				// Header captions are written into row 0 after the data. They are fixed text and
				// do not come from the query's aliases.
				resultGrid.Cell(0, 1).Text = "物料编码(全局)(*)";
				resultGrid.Cell(0, 2).Text = "更新时间";
				resultGrid.Cell(0, 3).Text = "物料名称(*)";
				resultGrid.Cell(0, 4).Text = "创建组织(*)";
				resultGrid.Cell(0, 5).Text = "生产使用组织(*)";
				resultGrid.Cell(0, 6).Text = "发料单位(*)";
				// Column 6 shows numbers right-aligned with six decimals; the other masked columns
				// below follow the same pattern with their own decimal counts.
				FlexCell.Column column = resultGrid.Column(6);
				column.Mask = FlexCell.MaskEnum.Numeric;
				column.DecimalLength = 6;
				column.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 7).Text = "发料单位(*)";
				resultGrid.Cell(0, 8).Text = "生产使用组织(*)";
				resultGrid.Cell(0, 9).Text = "参考期间量(*)";
				resultGrid.Cell(0, 10).Text = "默认检验方式";
                FlexCell.Column column1 = resultGrid.Column(10);
                column1.Mask = FlexCell.MaskEnum.Numeric;
                column1.DecimalLength = 2;
                column1.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = "安全库存";
                FlexCell.Column column2 = resultGrid.Column(11);
                column2.Mask = FlexCell.MaskEnum.Numeric;
                column2.DecimalLength = 0;
                column2.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = "参考期间量";
				FlexCell.Column column3 = resultGrid.Column(12);
				column3.Mask = FlexCell.MaskEnum.Numeric;
				column3.DecimalLength = 6;
				column3.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 13).Text = "分母";
				FlexCell.Column column4 = resultGrid.Column(13);
				column4.Mask = FlexCell.MaskEnum.Numeric;
				column4.DecimalLength = 2;
				column4.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 14).Text = "采购单位";
				resultGrid.Cell(0, 15).Text = "数量精度从单位转换率读取(*)";
				resultGrid.Cell(0, 16).Text = "转换类型";
                resultGrid.Cell(0, 17).Text = "单位(*)";
				resultGrid.Cell(0, 18).Text = "物料-规格型号(*)";
                resultGrid.Cell(0, 19).Text = "发料单位(*)";
                resultGrid.Cell(0, 20).Text = "物料组物料编码(*)";
				resultGrid.Cell(0, 21).Text = "物料组物料名称(*)";
				resultGrid.Cell(0, 22).Text = "生产使用组织(*)";
				FlexCell.Column column7 = resultGrid.Column(22);
				column7.Mask = FlexCell.MaskEnum.Numeric;
				column7.DecimalLength = 0;
				column7.Alignment = FlexCell.AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 23).Text = "批量计划单位(*)";
				resultGrid.Cell(0, 24).Text = "物料编码(全局)(*)";
                resultGrid.Cell(0, 25).Text = "启用批号管理";
				resultGrid.Cell(0, 26).Text = "批量计划转换率(*)";
				FlexCell.Column column5 = resultGrid.Column(26);
				column5.Mask = FlexCell.MaskEnum.Numeric;
				column5.DecimalLength = 4;
				column5.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 27).Text = "最小配料量(*)";
				resultGrid.Cell(0, 28).Text = "批量转换率单位";
				FlexCell.Column column6 = resultGrid.Column(28);
				column6.Mask = FlexCell.MaskEnum.Numeric;
				column6.DecimalLength = 0;
				column6.Alignment = FlexCell.AlignmentEnum.RightCenter;

                // Turns on the grid's row numbering.
                resultGrid.DisplayRowNumber = true;

				// The success message appears only when the export returns true; any other result
				// shows nothing.
				if ((resultGrid.ExportToExcel("", true, false) == true))
				{
					MessageBox.Show("查询成功！", "导出配置接口信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}
		
		/// <summary>
		/// Empty handler, so whatever event it is attached to has no effect here; the same holds
		/// for the handlers that follow.
		/// </summary>
		void OnDateChanged(object e, EventArgs o)
		{
		}
		
		void OnFilterChanged(object e, EventArgs o)
		{
		}
		
		void OnSearchTextChanged(object e, EventArgs o)
		{
		}
		
		void OnGridCellChanged(object e, EventArgs o)
		{
		}
		
		void OnFormResized(object e, EventArgs o)
		{
		}
		
		void OnFormShown(object e, EventArgs o)
		{
		}
		
		void OnFormClosing(object e, EventArgs o)
		{
		}
	}
}
