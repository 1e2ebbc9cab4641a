/*
 * Queries R&D demand bills and their entry lines from SQL Server, fills the FlexCell grid
 * resultGrid with them and exports that grid to Excel. The export handler runs the same command
 * twice: the first run only counts rows so the grid can be sized, and the second streams values
 * into it cell by cell. Data goes into rows 1 and up. The header labels are written into row 0
 * after the data, and then some columns get number formats. A second handler opens the
 * Frmdataupdate form as a modal dialog.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The connection string is built from the server, database, user and password text boxes,
        /// so it uses SQL Server login rather than Windows authentication. The steps run in this
        /// order: open the connection, count the rows, size the grid, fill the cells, write the
        /// headers, format the columns and export.
        /// </summary>
        private void ExportRdDemandReport(object sender, System.EventArgs e)
           {
               string connstr,ssql;
               connstr="Data Source="+ServerTextBox.Text+
                 ";Initial Catalog="+DatabaseTextBox.Text+";User ID="+UserTextBox.Text+
                 ";Password="+PasswordTextBox.Text;

               // Every character of the filter text that is not a word character or a dot is
               // removed, and the result is put in front of the first table name only; for example
               // "dbo." stays "dbo." and "my db;--" becomes "mydb". The joined tables get no
               // prefix.
               string prefix=Regex.Replace(FilterTextBox.Text,@"[^\w\.]","");

               // The Chinese aliases are the names the fill loop reads back with dtr["..."], so
               // renaming an alias also means changing the matching lookup. Several output columns
               // are fixed literals, and @ItemName and @Customer are only echoed back as column
               // values, so they do not filter rows. Dates are turned into yyyy/mm/dd text with
               // style 111. FCloseState values 1 to 4 are mapped to text, and any other value
               // gives NULL. Rows are selected only by TA.FCreateDate.
               ssql="select billno as 需求单号,convert(varchar(10),TA.FDate,111) as 开单日期,org.fname as 申请部门,bt.fname_l2 as 需求类型,BA.FEntrySeq as 需求行号"
                 +",BA.FhalfSecInv as 需求产品,spec.FSpecification as 规格型号,BA.FAppmQty as 申请数量,convert(varchar(10),TA.FValidStartDate,111)"
                 +" as 开始日期,convert(varchar(10),TA.FValidEndDate,111) as 结束日期,gy.fnumber as 申请人,'申请中' as 单据状态,'研发项目' as 研究类型,BA.Fcloseman as 是否关闭,'是' as 反审核,TA.fBillNo as 申请单号,'否' as 研发以外修改,'小明' as 责任人,BA.Faim as 研发目的,TA.Fremark as 备注,BA.Forderseq as 自制订单号,scorg.fnumber as 生产组织,'否' as 代用,'是' as 固定研发物料,@ItemName as 供应商立项时的物料ID,@Customer as 供应商名称,bt.fname_l2 as 利润中心,BA.Fkcnums as 库存数量,BA.Fzzplannums as 生产数量,BA.Fgysplannums as 采购数量  "
                 +" ,case when BA.FCloseState='1' then '生效' when BA.FCloseState='2' then '强制关闭'  when BA.FCloseState='4' then '手工关闭' when BA.FCloseState='3' then '终止' end  as  关闭状态  from "+prefix+"T_FDP_RDDEMANDBILL TA  "
                 +" join T_FDP_RDDEMANDBILLENTRY BA on TA.FID=BA.fid  and TA.forgid=BA.forgid  "
                 +" join T_ORG_ORGANIZATIONS_L org on Org.FOrgID=BA.Fappdeptid  and ba.forgid = org.frownumber  "
                 +" join T_BD_BPRTRADETYPE bt on bt.fid=BA.FDemandType  and ba.forgid = org.frownumber  "
                 +" join T_BD_MATERIAL_L spec on spec.FMatnr=BA.FhalfSecInv  and ba.forgid = org.frownumber  "
                 +" join T_HR_EMPINFO_L hr on hr.FEmpId=BA.FApplier and spec.FOrgID = org.frownumber "
                 +" join t_bd_purchaser gy on gy.fpurchaseid = hr.fpurchaseid and gy.FOrgID = org.frownumber and  gy.FOrgID = org.frownumber "
                 +" join T_ORG_ORGANIZATIONS_L scorg on BA.Fprdorgid=scorg.forgid where TA.FCreateDate >= @StartDate and TA.FCreateDate < @EndDate";

               SqlConnection dcn;
               dcn=new SqlConnection(connstr);
               try
               {
                   dcn.Open();
                   SqlCommand dcdm;

                   dcdm=new SqlCommand(ssql,dcn);
                   // The range runs from the start of the start date up to, but not including, the
                   // day after the end date, so the pickers' time of day does not matter.
                   dcdm.Parameters.AddWithValue("@StartDate",PeriodStartDatePicker.Value.Date);
                   dcdm.Parameters.AddWithValue("@EndDate",PeriodEndDatePicker.Value.Date.AddDays(1));
                   // These two parameters are only copied into every output row. Changing the
                   // customer or item text never changes which bills are returned.
                   dcdm.Parameters.AddWithValue("@Customer",CustomerTextBox.Text);
                   dcdm.Parameters.AddWithValue("@ItemName",ItemNameTextBox.Text);

                   SqlDataReader dtr;

                   // This first execution exists only to learn the row count. The loaded DataTable
                   // is disposed right after counting and its data is never used.
                   dtr=dcdm.ExecuteReader();
                   DataTable stable=new DataTable();
                   stable.Load(dtr);
                   int rows;
                   rows=stable.Rows.Count;

                   stable.Dispose();

                   // One extra row is added for the header row 0, so 5 result rows give Rows=6
                   // with data in rows 1 to 5. Cols=27 covers column indexes 0 to 26, and the loop
                   // writes only indexes 1 to 26.
                   resultGrid.Rows=rows+1;
                   resultGrid.Cols=27;

                   // The query runs again to stream the values. Counter i starts at 0, so the nth
                   // record read (n from 0) lands in grid row n+1, just below the headers.
                   dtr=dcdm.ExecuteReader();

                   int i;
                   i=0;

                   //需求单号
                   while (dtr.Read())
                   {
                       // Each record is written column by column in a fixed order that the header
                       // row repeats later. Column 2 parses the yyyy/mm/dd text back into a
                       // DateTime and shows it in the current culture's short date format. Columns
                       // 9 and 10 keep the query's text unchanged.
                       resultGrid.Cell(i+1,1).Text=Convert.ToString(dtr["需求单号"]);
                   //开单日期
                       resultGrid.Cell(i+1,2).Text=Convert.ToDateTime(dtr["开单日期"]).ToShortDateString();

                   //申请部门
                       resultGrid.Cell(i+1,3).Text=Convert.ToString(dtr["申请部门"]);
                   //需求类型	
                       resultGrid.Cell(i+1,4).Text=Convert.ToString(dtr["需求类型"]);
                   //需求行号	
                       resultGrid.Cell(i+1,5).Text=Convert.ToString(dtr["需求行号"]);
                   //需求产品	
                       resultGrid.Cell(i+1,6).Text=Convert.ToString(dtr["需求产品"]);
                   //规格型号	
                       resultGrid.Cell(i+1,7).Text=Convert.ToString(dtr["规格型号"]);
                   //申请数量		
                       resultGrid.Cell(i+1,8).Text=Convert.ToString(dtr["申请数量"]);
                   //开始日期
                       resultGrid.Cell(i+1,9).Text=Convert.ToString(dtr["开始日期"]);
                   //结束日期
                       resultGrid.Cell(i+1,10).Text=Convert.ToString(dtr["结束日期"]);
                   //申请人
                       resultGrid.Cell(i+1,11).Text=Convert.ToString(dtr["申请人"]);
                   //单据状态
                       resultGrid.Cell(i+1,12).Text=  Convert.ToString(dtr["单据状态"]);
                   //研究类型
                       resultGrid.Cell(i+1,13).Text= Convert.ToString(dtr["研究类型"]);
                   //是否关闭
                       resultGrid.Cell(i+1,14).Text= Convert.ToString(dtr["是否关闭"])+"";
                   //反审核
                       resultGrid.Cell(i+1,15).Text=Convert.ToString(dtr["反审核"])+"";
                   //申请单号
                       resultGrid.Cell(i+1,16).Text=Convert.ToString(dtr["申请单号"]);
                   //研发以外修改
                       resultGrid.Cell(i+1,17).Text=Convert.ToString(dtr["研发以外修改"]);
                   //责任人
                       resultGrid.Cell(i+1,18).Text= Convert.ToString(dtr["责任人"]);
                   //研发目的
                       resultGrid.Cell(i+1,19).Text= Convert.ToString(dtr["研发目的"]);
                   //备注
                       resultGrid.Cell(i+1,20).Text=Convert.ToString(dtr["备注"]);
                   //自制订单号
                       resultGrid.Cell(i+1,21).Text=Convert.ToString(dtr["自制订单号"])+"";
                   //生产组织
                       resultGrid.Cell(i+1,22).Text=Convert.ToString(dtr["生产组织"]);
                   //代用
                       resultGrid.Cell(i+1,23).Text=Convert.ToString(dtr["代用"]);
                   //是否固定物料		
                       resultGrid.Cell(i+1,24).Text= Convert.ToString(dtr["固定研发物料"]);
                   //供应商立项时的物料ID
                       resultGrid.Cell(i+1,25).Text= Convert.ToString(dtr["供应商立项时的物料ID"]);
                   //供应商名称
                       resultGrid.Cell(i+1,26).Text= Convert.ToString(dtr["供应商名称"]);

                       i=i+1;
                   }

                   // The second reader is closed before the header row and the column formats are
                   // set. The grid already holds all the data at this point.
                   dtr.Close();

                   // The header labels go into row 0 and match the aliases read in the loop,
                   // column by column, from 1 to 26.
                   resultGrid.Cell(0,1).Text="需求单号";
                   resultGrid.Cell(0,2).Text="开单日期";
                   resultGrid.Cell(0,3).Text="申请部门";
                   resultGrid.Cell(0,4).Text="需求类型";
                   resultGrid.Cell(0,5).Text="需求行号";
                   resultGrid.Cell(0,6).Text="需求产品";
                   resultGrid.Cell(0,7).Text="规格型号";
                   resultGrid.Cell(0,8).Text="申请数量";


                   // Each FlexCell.Column block sets a numeric mask, a number of decimal places
                   // and right alignment on the column with that index. The index passed to
                   // Column() decides which column is affected, not the header lines around the
                   // block.
                   FlexCell.Column col11;
                   col11=resultGrid.Column(11);
                   col11.Mask=FlexCell.MaskEnum.Numeric;
                   col11.DecimalLength=4;
                   col11.Alignment=FlexCell.AlignmentEnum.RightCenter;


                   resultGrid.Cell(0,9).Text="开始日期";
                   resultGrid.Cell(0,10).Text="结束日期";

                   FlexCell.Column col12;
                   col12=resultGrid.Column(12);
                   col12.Mask=FlexCell.MaskEnum.Numeric;
                   col12.DecimalLength=6;
                   col12.Alignment=FlexCell.AlignmentEnum.RightCenter;
               
                  
                   resultGrid.Cell(0,11).Text="申请人";

                   resultGrid.Cell(0,12).Text="单据状态";

                   FlexCell.Column col13;
                   col13=resultGrid.Column(13);
                   col13.Mask=FlexCell.MaskEnum.Numeric;
                   col13.DecimalLength=2;
                   col13.Alignment=FlexCell.AlignmentEnum.RightCenter;

                   resultGrid.Cell(0,13).Text="研究类型";

                   resultGrid.Cell(0,14).Text="是否关闭";
                   resultGrid.Cell(0,15).Text="反审核";
                
                   resultGrid.Cell(0,16).Text="申请单号";

                   resultGrid.Cell(0,17).Text="研发以外修改";
                   resultGrid.Cell(0,18).Text="责任人";
                   resultGrid.Cell(0,19).Text="研发目的";
                   resultGrid.Cell(0,20).Text="备注";
 
                   resultGrid.Cell(0,21).Text="自制订单号";
                   resultGrid.Cell(0,22).Text="生产组织";


                   // Columns 22 and 26 both get zero decimal places, the same way the blocks for
                   // columns 11, 12 and 13 set 4, 6 and 2.
                   FlexCell.Column col22;
                   col22=resultGrid.Column(22);
                   col22.Mask=FlexCell.MaskEnum.Numeric;
                   col22.DecimalLength=0;
                   col22.Alignment=FlexCell.AlignmentEnum.RightCenter;

                   resultGrid.Cell(0,23).Text="代用";
                   resultGrid.Cell(0,24).Text="固定研发物料";

                   resultGrid.Cell(0,25).Text="供应商立项时的物料ID";


                   resultGrid.Cell(0,26).Text="供应商名称";

                   FlexCell.Column col26;
                   col26=resultGrid.Column(26);
                   col26.Mask=FlexCell.MaskEnum.Numeric;
                   col26.DecimalLength=0;
                   col26.Alignment=FlexCell.AlignmentEnum.RightCenter;

                   // Turns on the grid's row numbering before the export, after all cells and
                   // formats are set.
                   resultGrid.DisplayRowNumber=true;

                   bool x;
                   // The message box is shown only when ExportToExcel returns true. When it
                   // returns false, nothing is shown and the method simply ends.
                   x=resultGrid.ExportToExcel("",true,false);

                   if (x==true)
                       System.Windows.Forms.MessageBox.Show("成功导入！","提示",MessageBoxButtons.OK,MessageBoxIcon.Exclamation);
               }
               finally
               {
                   // The finally block disposes the connection whether the query, the grid filling
                   // or the export throws. dcn is assigned before the try block starts.
                   if (dcn!=null)
                       dcn.Dispose();
               }

           }

        private void OnUnusedClick(object sender, EventArgs e)
        {

        }

        private void OpenDataUpdate(object sender, EventArgs e)
        {
            // ShowDialog blocks this handler until the data-update form closes, so the main form
            // cannot be used while that form is open.
            Frmdataupdate frmdataupdate = new Frmdataupdate();
            frmdataupdate.ShowDialog();
        }

        private void OnReservedClick(object sender, EventArgs e)
        {

        }
    }
}
