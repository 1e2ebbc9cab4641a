/*
 * Builds a production-order report from a SQL Server database, loads it into resultGrid and
 * exports the grid to Excel, with the connection settings and filters taken from the form's text
 * boxes and date pickers. One handler does all of it. It assembles the query from three string
 * pieces and runs it once to count rows and size the grid. It then runs the query again to fill
 * cells row by row, writes the header row, sets number masks on some columns and starts the
 * export. The connection is released in a finally block whether or not a step throws.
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
		/// Exceptions from connecting, querying or exporting are not caught here and pass to the
		/// caller, which can leave the grid partly filled.
		/// </summary>
		private void ExportProductionOrderExecution(object sender, EventArgs e)
		{
			// The connection string is joined directly from the four text boxes and uses SQL
			// Server authentication with a user id and password.
			string text = "server=" + this.ServerTextBox.Text + ";Initial Catalog=" + this.DatabaseTextBox.Text + ";user id=" + this.UserTextBox.Text + ";password=" + this.PasswordTextBox.Text;
			// The FilterTextBox text goes right after SELECT, ahead of the first column. The
			// column aliases are the keys the read loop looks up, so renaming an alias means
			// changing the matching sqlDataReader lookup.
			string cmdText = "SELECT " + this.FilterTextBox.Text + " pol.FNUMBER as '单据编号',  t.FDATE as '单据日期', bom.FNUMBER as '产品代码',app.FPRODUCEQTY AS '下达数量',app.FRECEIVEQTY AS '入库数量',app.FISSUEQTY AS '已领数量',app2.FPLANFINISHDATE AS '计划开工日期' ,appplan.FDATE AS '计划完工日期', dept.FNAME AS '计划跟单员' ,pre.FQTY  AS '计划V值' ,a.FQTY  AS '实际V值',CASE  bom.F_NSV_TSXJBZ WHEN '0' THEN '否' ELSE '是' END AS '特殊需求备注',CASE app.FMutexctrl WHEN 'A' THEN '无互斥锁' WHEN 'B' THEN 'BOM锁定' WHEN 'C' THEN '撤单锁定' WHEN 'D' THEN '不影响采购、倒冲替代料'  WHEN 'E' THEN '可替代工单、倒冲料'  WHEN 'F' THEN '取消工单时提示已有领料单'  END AS '互斥状态',app.FTAKEMATERIAL AS '标准消耗量',app.FSUPPLYQTY AS '倒冲数量',app.FSUBMITQTY AS '缴库单据数量',app.FQCQTY AS '检验合格量',app.FQCREJECTQTY AS '检验不合格量',CASE pol.FOPERATIONPROPERTY WHEN 'Standardization' THEN '工序继承' WHEN 'Splitting' THEN '工序拆分'  END AS '工序属性',pol.FSHIPCENTERID AS '是否发料中心',stock.FNAME  AS '指定默认仓库',CASE pol.FPRODTPROPERTY WHEN '0' THEN '工序齐套' WHEN '1' THEN '物料齐套'  END AS '齐套模式',case pol.fcreatedtime when null then '' else pol.fcreatedtime end AS '创建日期' , case pol.fcreatorid when null then '' else pol.fcreatorid end AS '创建人',case pol.FLASTMODIFIEDTIME when null then '' else pol.FLASTMODIFIEDTIME end AS '修改日期',case pol.FMODIFIERID when null then '' else pol.FMODIFIERID end AS '修改人',case pol.FAPPROVEDATE when null then '' else pol.FAPPROVEDATE end AS '审核日期',case pol.FAPPROVERID when null then '' else pol.FAPPROVERID end AS '审核人' FROM t_PRD_MO as pol  ";
			// Every join is a left join off pol, keyed on the order's FID and on t.FRESULTORG. The
			// subquery t drops one FBILLTYPEID, so orders of that bill type get a null t.FDATE.
			// The WHERE clause then filters those orders out.
			string text2 = "left join     (select FRESULTORG,FNUMBER as FBillNo,FID from T_PRD_MO   WHERE FBILLTYPEID <> '180ad6dd41db4773bf2e4d78b97fca66' )  as t on pol.FID = t.FID 	left join	 (select d.FDOCUMENTSTATUS	,d.FBILLNO, c.FROWNO, c.FNUMBER as 'FMATERIALNO', d.FBILLTYPE from T_PRD_PPBOM as c, T_PRD_PPBOM as d where c.FENTRYKEY in ('FEntity') and d.FBILLTYPE='bc5c71200c584d73897268f11863eabc'and d.FDOCUMENTSTATUS ='C' and c.FID = d.FID  ) as bom  on ( pol.FPPBOMID = bom.FBILLNO )  left join (select PU.FID as 'FGRID', PRU.FNAME as 'FBASE', PRU.FDETAILID , PU.FNAME as 'FNAME', PU.FNUMBER as 'FNUMBER' from T_BD_Department as PU inner join T_BD_DEPARTMENT_L as PRU on PU.FID = PRU.FID and PRU.FLOCALEID =2052)  as dept on dept.FGRID = t.FRESULTORG left join (select FQTY,FPRODUCEORGID ,FMOID from T_SFC_MOVER) as a on a.FPRODUCEORGID = t.FRESULTORG and a.FMOID = pol.FID left join (select FDATE,FBILLTYPE,FPRODUCEORG,FTASKID from T_SFC_SCHEDULINGS) as appplan on appplan.FPRODUCEORG = t.FRESULTORG and appplan.FTASKID = pol.FID   and appplan.FBILLTYPE = 'e56130ddd5e24fcbb6441a72cdf326ba'  left join  ( select FQTY,FPRODUCEORGID ,FMOID from T_SFC_MOPLANVALUE) as pre on pre.FPRODUCEORGID = t.FRESULTORG and pre.FMOID = pol.FID left join (select FPRODUCEORGID , FMOID ,FISSUEQTY ,FRECEIVEQTY ,FSUBMITQTY,FPRODUCEQTY,FTAKEMATERIAL,FMutexctrl,FQCQTY,FQCREJECTQTY,FSUPPLYQTY from  T_SFC_MOROUTINGINPUT) as app on app.FPRODUCEORGID = t.FRESULTORG and app.FMOID = pol.FID   left join (select FPRODUCEORGID , FMOID , FPLANFINISHDATE from  T_SFC_MOSCHEDULE) as app2 on app2.FPRODUCEORGID = t.FRESULTORG and app2.FMOID = pol.FID left join (select FNAME,FID from T_BD_STOCK_L) as stock on stock.FID = pol.FOUTPUTPREFERSTOCKID";
			// A NULL t.FDATE fails both date comparisons, so every returned row has a 单据日期, which
			// the Convert.ToDateTime below depends on. The ItemNameTextBox text is appended word
			// for word after the last condition. It must start with its own connector, such as
			// "and", to give valid SQL.
			string text3 = " where t.FDATE >= @FromDate and t.FDATE <= @ToDate and pol.FDOCUMENTSTATUS LIKE @Customer " + this.ItemNameTextBox.Text;
			SqlConnection sqlConnection = new SqlConnection(text);
			try
			{
				sqlConnection.Open();
				SqlCommand selectCommand = new SqlCommand(cmdText + text2 + text3, sqlConnection);
				// Both date bounds are inclusive, and the picker values are bound as parameters
				// rather than joined into the text.
				selectCommand.Parameters.AddWithValue("@FromDate", this.PeriodStartDatePicker.Value);
				selectCommand.Parameters.AddWithValue("@ToDate", this.PeriodEndDatePicker.Value);
				// The customer text becomes a prefix pattern matched against pol.FDOCUMENTSTATUS.
				// For example, "C" gives "C%", and an empty box gives "%", which matches any
				// non-null status.
				selectCommand.Parameters.AddWithValue("@Customer", this.CustomerTextBox.Text + "%");
				// This first run only counts rows so the grid can be sized. The DataTable is
				// thrown away right after.
				SqlDataReader sqlDataReader = selectCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(sqlDataReader);
				int count = dataTable.Rows.Count;
				dataTable.Dispose();
				// The extra row holds the header at row 0, so data rows fill 1 to count. Cols = 26
				// gives indexes 0 to 25, and column 0 holds the row numbers turned on below.
				this.resultGrid.Rows = count + 1;
				this.resultGrid.Cols = 26;
				// The same command runs a second time, and this time its rows fill the cells. num
				// is the zero-based index of the row being read.
				sqlDataReader = selectCommand.ExecuteReader();
				int num = 0;
				while (sqlDataReader.Read())
				{
					// Convert.ToString turns a database null into empty text, so values missing
					// from the left joins show as blank cells.
					this.resultGrid.Cell(num + 1, 1).Text = Convert.ToString(sqlDataReader["单据编号"]);
					this.resultGrid.Cell(num + 1, 2).Text = Convert.ToDateTime(sqlDataReader["单据日期"]).ToShortDateString();
					this.resultGrid.Cell(num + 1, 3).Text = Convert.ToString(sqlDataReader["产品代码"]);
					this.resultGrid.Cell(num + 1, 4).Text = Convert.ToString(sqlDataReader["下达数量"]);
					this.resultGrid.Cell(num + 1, 5).Text = Convert.ToString(sqlDataReader["入库数量"]);
					this.resultGrid.Cell(num + 1, 6).Text = Convert.ToString(sqlDataReader["已领数量"]);
					this.resultGrid.Cell(num + 1, 7).Text = Convert.ToString(sqlDataReader["计划开工日期"]);
					this.resultGrid.Cell(num + 1, 8).Text = Convert.ToString(sqlDataReader["计划完工日期"]);
					// Column 9 is written as empty text on every row.
					this.resultGrid.Cell(num + 1, 9).Text = "";
					this.resultGrid.Cell(num + 1, 10).Text = Convert.ToString(sqlDataReader["计划V值"]);
					this.resultGrid.Cell(num + 1, 11).Text = Convert.ToString(sqlDataReader["实际V值"]);
					this.resultGrid.Cell(num + 1, 12).Text = Convert.ToString(sqlDataReader["特殊需求备注"]);
					this.resultGrid.Cell(num + 1, 13).Text = Convert.ToString(sqlDataReader["互斥状态"]);
					this.resultGrid.Cell(num + 1, 14).Text = Convert.ToString(sqlDataReader["标准消耗量"]);
					this.resultGrid.Cell(num + 1, 15).Text = Convert.ToString(sqlDataReader["倒冲数量"]);
					this.resultGrid.Cell(num + 1, 16).Text = Convert.ToString(sqlDataReader["缴库单据数量"]);
					this.resultGrid.Cell(num + 1, 17).Text = Convert.ToString(sqlDataReader["检验合格量"]);
					this.resultGrid.Cell(num + 1, 18).Text = Convert.ToString(sqlDataReader["检验不合格量"]);
					this.resultGrid.Cell(num + 1, 19).Text = Convert.ToString(sqlDataReader["工序属性"]);
					this.resultGrid.Cell(num + 1, 20).Text = Convert.ToString(sqlDataReader["是否发料中心"]);
					this.resultGrid.Cell(num + 1, 21).Text = Convert.ToString(sqlDataReader["指定默认仓库"]);
					this.resultGrid.Cell(num + 1, 22).Text = Convert.ToString(sqlDataReader["齐套模式"]);
					this.resultGrid.Cell(num + 1, 23).Text = Convert.ToString(sqlDataReader["创建日期"]);
					this.resultGrid.Cell(num + 1, 24).Text = Convert.ToString(sqlDataReader["创建人"]);
					this.resultGrid.Cell(num + 1, 25).Text = Convert.ToString(sqlDataReader["修改日期"]);
					num++;
				}
				sqlDataReader.Close();
				// The header row is written after the data loop. Its labels repeat the SQL
				// aliases.
				this.resultGrid.Cell(0, 1).Text = "单据编号";
				this.resultGrid.Cell(0, 2).Text = "单据日期";
				this.resultGrid.Cell(0, 3).Text = "产品代码";
				this.resultGrid.Cell(0, 4).Text = "下达数量";
				this.resultGrid.Cell(0, 5).Text = "入库数量";
				this.resultGrid.Cell(0, 6).Text = "已领数量";
				this.resultGrid.Cell(0, 7).Text = "计划开工日期";
				this.resultGrid.Cell(0, 8).Text = "计划完工日期";
				this.resultGrid.Cell(0, 9).Text = "计划跟单员";
				this.resultGrid.Cell(0, 10).Text = "计划V值";
				this.resultGrid.Cell(0, 11).Text = "实际V值";
				this.resultGrid.Cell(0, 12).Text = "特殊需求备注";
				this.resultGrid.Cell(0, 13).Text = "互斥状态";
				this.resultGrid.Cell(0, 14).Text = "标准消耗量";
				this.resultGrid.Cell(0, 15).Text = "倒冲数量";
				// Each masked column gets a decimal mask with its own DecimalLength and right
				// alignment. Here column 15 gets four decimals, 16 gets six, 17 none and 18 two.
				Column column = this.resultGrid.Column(15);
				column.Mask = MaskEnum.DecimalMask;
				column.DecimalLength = 4;
				column.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 16).Text = "缴库单据数量";
				Column column2 = this.resultGrid.Column(16);
				column2.Mask = MaskEnum.DecimalMask;
				column2.DecimalLength = 6;
				column2.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 17).Text = "检验合格量";
				Column column3 = this.resultGrid.Column(17);
				column3.Mask = MaskEnum.DecimalMask;
				column3.DecimalLength = 0;
				column3.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 18).Text = "检验不合格量";
				Column column4 = this.resultGrid.Column(18);
				column4.Mask = MaskEnum.DecimalMask;
				column4.DecimalLength = 2;
				column4.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 19).Text = "工序属性";
				this.resultGrid.Cell(0, 20).Text = "是否发料中心";
				this.resultGrid.Cell(0, 21).Text = "指定默认仓库";
				this.resultGrid.Cell(0, 22).Text = "齐套模式";
				// The same kind of mask goes on columns 22, 24 and 25, with zero, four and zero
				// decimals.
				Column column5 = this.resultGrid.Column(22);
				column5.Mask = MaskEnum.DecimalMask;
				column5.DecimalLength = 0;
				column5.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 23).Text = "创建日期";
				this.resultGrid.Cell(0, 24).Text = "创建人";
				Column column6 = this.resultGrid.Column(24);
				column6.Mask = MaskEnum.DecimalMask;
				column6.DecimalLength = 4;
				column6.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 25).Text = "修改日期";
				Column column7 = this.resultGrid.Column(25);
				column7.Mask = MaskEnum.DecimalMask;
				column7.DecimalLength = 0;
				column7.Alignment = AlignmentEnum.RightCenter;
				// Turns on the row numbers that fill column 0.
				this.resultGrid.DisplayRowNumber = true;
				// ExportToExcel returns a bool. The success message is shown only when it returns
				// true, and nothing is shown otherwise.
				if (this.resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show("导出成功", "消息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			finally
			{
				// Disposing closes the connection, and the finally block runs whether the method
				// returns normally or throws.
				if (sqlConnection != null)
				{
					sqlConnection.Dispose();
				}
			}
		}
	}
}
