/*
 * Reads rows from the sys_datainterface table on the SQL Server named in the form's server,
 * database and login boxes. It filters them by management unit, customer, item name and a
 * creation-day range, copies them into the FlexCell resultGrid and exports that grid with its
 * ExportToExcel call. The query runs twice on one open connection: the first run only counts rows
 * so the grid can be sized before the second run fills it. Header texts and numeric masks are set
 * after the data, and the success box depends on what the export returns.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Security;
using System.Linq;
using System.Data.SqlClient;
using FlexCell;


namespace K3Cloud数据接口
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		
			/// <summary>
			/// Does query, fill and export in one call; any SQL or conversion exception leaves the
			/// handler after the using block has closed the connection.
			/// </summary>
			void QueryAndExport(object sender, EventArgs e)
		{
			string sqlconnectstr;
			string mysql;

			// Port 1433 is fixed in the Data Source; server, database, user and password are
			// joined into the string exactly as typed.
			sqlconnectstr = @"Data Source=" + this.ServerTextBox.Text + @",1433;Initial Catalog=" + this.DatabaseTextBox.Text + @";Persist Security Info=True;User ID=" + this.UserTextBox.Text + @";Password=" + this.PasswordTextBox.Text;

			// Only the day part is compared: style 120 into varchar(10) gives the yyyy-mm-dd text
			// of createtime, which SQL Server converts back to datetime to compare with the date
			// parameters. The filters are joined with and, so an empty text box matches only rows
			// whose column equals the empty string.
			mysql = "select * from sys_datainterface where managementunit=@managementunit " + "and convert(varchar(10),createtime,120) <=@endtime and convert(varchar(10),createtime,120) >=@begintime " + "and customer=@customer and itemname=@itemname";

			using (SqlConnection connex = new SqlConnection(sqlconnectstr)) {
				connex.Open();

				SqlCommand cmdex = new SqlCommand(mysql, connex);
				cmdex.Parameters.AddWithValue("@managementunit", this.FilterTextBox.Text);
				// The end value keeps its time of day while the start is cut to midnight; a row
				// created on the end day becomes that day at 00:00, which is never later than the
				// end value, so the end day is included.
				cmdex.Parameters.AddWithValue("@endtime", this.PeriodEndDatePicker.Value);
				cmdex.Parameters.AddWithValue("@begintime", this.PeriodStartDatePicker.Value.Date);
				cmdex.Parameters.AddWithValue("@customer", this.CustomerTextBox.Text);
				cmdex.Parameters.AddWithValue("@itemname", this.ItemNameTextBox.Text);
				SqlDataReader readerex = cmdex.ExecuteReader();

				System.Data.DataTable dtex = new System.Data.DataTable();
				// The DataTable only serves to count rows; it is disposed once the count is read.
				dtex.Load(readerex);
				int intRows = dtex.Rows.Count;
				dtex.Dispose();


				readerex = cmdex.ExecuteReader();
				FlexCell.Column column;
				// One extra row because row 0 holds the headers; for example 5 matching records
				// give Rows=6 with data in rows 1 to 5.
				this.resultGrid.Rows=intRows+1;
				// Column 0 is the row-number column, so data uses columns 1 to 30.
				this.resultGrid.Cols=31;
				int countrows = 0;
				
				while (readerex.Read()) {
					
					// Grid column n shows reader field n-1 by position, so the column order that
					// select * returns decides what appears under each header.
					this.resultGrid.Cell(countrows+1,1).Text=Convert.ToString(readerex[0]);
					this.resultGrid.Cell(countrows+1,2).Text=Convert.ToDateTime(readerex[1]).ToShortDateString();
					
					// These direct string casts throw on a NULL field, while Convert.ToString
					// returns an empty string for DBNull.
					this.resultGrid.Cell(countrows+1,3).Text=(string)readerex[2];
					this.resultGrid.Cell(countrows+1,4).Text=(string)readerex[3];
					this.resultGrid.Cell(countrows+1,5).Text=(string)readerex[4];
					this.resultGrid.Cell(countrows+1,6).Text=Convert.ToString(readerex[5]);
					this.resultGrid.Cell(countrows+1,7).Text=Convert.ToString(readerex[6]);
					this.resultGrid.Cell(countrows+1,8).Text=Convert.ToString(readerex[7]);
					// Column 9 gets empty text; field 8 is not copied.
					this.resultGrid.Cell(countrows+1,9).Text="";
					this.resultGrid.Cell(countrows+1,10).Text=Convert.ToString(readerex[9]);
					
					this.resultGrid.Cell(countrows+1,11).Text=Convert.ToString(readerex[10]);
					this.resultGrid.Cell(countrows+1,12).Text=Convert.ToString(readerex[11]);
					this.resultGrid.Cell(countrows+1,13).Text=Convert.ToString(readerex[12]);
					this.resultGrid.Cell(countrows+1,14).Text=Convert.ToString(readerex[13]);
					this.resultGrid.Cell(countrows+1,15).Text=Convert.ToString(readerex[14]);
					this.resultGrid.Cell(countrows+1,16).Text=Convert.ToString(readerex[15]);
					this.resultGrid.Cell(countrows+1,17).Text=Convert.ToString(readerex[16]);
					
					this.resultGrid.Cell(countrows+1,18).Text=Convert.ToString(readerex[17]);
					this.resultGrid.Cell(countrows+1,19).Text=Convert.ToString(readerex[18]);
					
					this.resultGrid.Cell(countrows+1,20).Text=Convert.ToString(readerex[19]);
					this.resultGrid.Cell(countrows+1,21).Text=Convert.ToString(readerex[20]);
					
					this.resultGrid.Cell(countrows+1,22).Text=Convert.ToString(readerex[21]);
					this.resultGrid.Cell(countrows+1,23).Text=Convert.ToString(readerex[22]);
					
					this.resultGrid.Cell(countrows+1,24).Text=Convert.ToString(readerex[23]);
					this.resultGrid.Cell(countrows+1,25).Text=Convert.ToString(readerex[24]);
					this.resultGrid.Cell(countrows+1,26).Text=Convert.ToString(readerex[25]);
					this.resultGrid.Cell(countrows+1,27).Text=Convert.ToString(readerex[26]);
					
					
					this.resultGrid.Cell(countrows+1,28).Text=Convert.ToString(readerex[27]);
					
					
					
					
					this.resultGrid.Cell(countrows+1,29).Text=Convert.ToString(readerex[28]);
					this.resultGrid.Cell(countrows+1,30).Text=Convert.ToString(readerex[29]);
					

					countrows=countrows+1;
				}
				readerex.Close();
								
				// Header texts go into row 0 after the data rows are filled.
				this.resultGrid.Cell(0,1).Text="ID";
				this.resultGrid.Cell(0,2).Text="日期";
				this.resultGrid.Cell(0,3).Text="单据类型";
				this.resultGrid.Cell(0,4).Text="单据号";
				this.resultGrid.Cell(0,5).Text="物资代码";
				this.resultGrid.Cell(0,6).Text="数量";
				column=this.resultGrid.Column(6);
				// Every formatted column uses these same mask and alignment codes and differs only
				// in DecimalLength, for example 6 here, 2 for column 10 and 0 for column 11.
				column.Mask = (MaskEnum)6;
				column.DecimalLength=6;
				column.Alignment = (AlignmentEnum)14;
				this.resultGrid.Cell(0,7).Text="批次";
				this.resultGrid.Cell(0,8).Text="单价";
				this.resultGrid.Cell(0,9).Text="金额";
				this.resultGrid.Cell(0,10).Text="关联方";
				column=this.resultGrid.Column(10);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=2;
				column.Alignment = (AlignmentEnum)14;
				
				this.resultGrid.Cell(0,11).Text="年";
				column=this.resultGrid.Column(11);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=0;
				column.Alignment = (AlignmentEnum)14;
				
				this.resultGrid.Cell(0,12).Text="月";
				column=this.resultGrid.Column(12);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=6;
				column.Alignment = (AlignmentEnum)14;
				
				this.resultGrid.Cell(0,13).Text="天";
				column=this.resultGrid.Column(13);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=2;
				column.Alignment = (AlignmentEnum)14;
				
				this.resultGrid.Cell(0,14).Text="物资代码";
				this.resultGrid.Cell(0,15).Text="批号";
				this.resultGrid.Cell(0,16).Text="工号";
				
				this.resultGrid.Cell(0,17).Text="车间";
				
				this.resultGrid.Cell(0,18).Text="班组";
				
				this.resultGrid.Cell(0,19).Text="对方型号";
			
				this.resultGrid.Cell(0,20).Text="发出班组";
				
				this.resultGrid.Cell(0,21).Text="班次";
				column=this.resultGrid.Column(21);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=0;
				column.Alignment = (AlignmentEnum)14;
				
				this.resultGrid.Cell(0,22).Text="发出工号";
				
				this.resultGrid.Cell(0,23).Text="发出批号";
				
				this.resultGrid.Cell(0,24).Text="是否保修期内";
				
				this.resultGrid.Cell(0,25).Text="对方单号";
				
				this.resultGrid.Cell(0,26).Text="对方日期";
				
				this.resultGrid.Cell(0,27).Text="锅炉水位";
				column=this.resultGrid.Column(27);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=4;
				column.Alignment = (AlignmentEnum)14;
				

				
				this.resultGrid.Cell(0,28).Text="调度号";
				
				this.resultGrid.Cell(0,29).Text="工号2";
				this.resultGrid.Cell(0,30).Text="班组2";
				
				column=this.resultGrid.Column(30);
				column.Mask = (MaskEnum)6;
				column.DecimalLength=0;
				column.Alignment = (AlignmentEnum)14;
				
				
				this.resultGrid.DisplayRowNumber=true;
				// The success box appears only when ExportToExcel returns true; a false result
				// shows nothing.
				if (this.resultGrid.ExportToExcel("",true,false))
				{
					MessageBox.Show("导出文件成功","提示",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Exclamation);
				}
				
			}
		}
		
		/// <summary>
		/// Load handler with an empty body.
		/// </summary>
		void OnFormLoad(object sender, EventArgs e)
		{
		}
	}
}
