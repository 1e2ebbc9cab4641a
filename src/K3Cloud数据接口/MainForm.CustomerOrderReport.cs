namespace K3Cloud数据接口
{
    using FlexCell;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Windows.Forms;

    public partial class MainForm : Form
    {
        private void ExportCustomerOrderReport(object sender, EventArgs e)
        {
            string connectionString = "Data Source=" + this.ServerTextBox.Text + ";Initial Catalog=" + this.DatabaseTextBox.Text + ";Persist Security Info=True;User ID=" + this.UserTextBox.Text + ";Password=" + this.PasswordTextBox.Text;
            string cmdText = "SELECT dbo.AIS20081125155642.FNumber as 客户订单号, dbo.AIS20081125155642.FDate as 客户订单日期, dbo.T_BD_CUSTOMER.FName as 客户名称, dbo.t_MeasureUnit.FName as 单位2, dbo.t_MeasureUnit_L.FName + '(' + t_MeasureUnit.fnumber +')' AS 基本单位, dbo.AIS20081201094849.FDate AS 要货日期, dbo.AIS20081125155642.FDate AS 客户交付日期, dbo.AIS20081125155642.FMaterialID AS 编码, dbo.T_BD_MATERIAL.FName AS 物料, dbo.AIS20081125155642.FInStockQty AS 到库数量, dbo.AIS20081125155642.FSupplierQty AS 供应商实际交货数量, dbo.AIS20081125155642.FSubmitDeliQty AS 供应商申请送货数量, dbo.AIS20081125155642.FOutStockQty AS 出库数量, dbo.AIS20081125155642.FPrice AS 单价, dbo.AIS20081125155642.FTaxPrice AS 含税单价, dbo.AIS20081125155642.FAmount AS 金额, dbo.AIS20081125155642.FAllAmount AS 价税合计, dbo.AIS20081125155642.FTaxRate AS 税率, dbo.AIS20081125155642.FTaxRatePro AS 税率变更差值, NULL AS 扩展字段1, NULL AS 扩展字段2, dbo.AIS20081125155642.FPriceBase AS 基本单位计价数量, dbo.T_PUR_POORDER.FBillNo AS PO订单号, dbo.T_PUR_POORDERENTRY.FPOORDERENTRYID AS 行事件ID, dbo.T_SUP_SUPPLIERSTATUS.FCFREIGHT AS 运费金额, dbo.T_SUP_SUPPLIERSTATUS.FPRICELISTPRICE AS 单耗, dbo.T_SUP_SUPPLIERSTATUS.FFREIGHTTAXRATE AS 运费税额, NULL AS 扩展字段3, dbo.AIS20081125155642.FWipOrderNo AS 物料需求ID FROM dbo.AIS20081125155642 INNER JOIN dbo.T_BD_CUSTOMER ON dbo.AIS20081125155642.FCustomerID = dbo.T_BD_CUSTOMER.FCUSTID INNER JOIN dbo.t_MeasureUnit ON dbo.AIS20081125155642.FUnitID = dbo.t_MeasureUnit.FMEASUREUNITID LEFT JOIN dbo.t_MeasureUnit_L ON dbo.t_MeasureUnit.FMEASUREUNITID = dbo.t_MeasureUnit_L.FMEASUREUNITID INNER JOIN dbo.AIS20081201094849 ON dbo.AIS20081125155642.FWipOrderNo = dbo.AIS20081201094849.FID INNER JOIN dbo.T_BD_MATERIAL ON dbo.T_BD_MATERIAL.FMATERIALID = dbo.AIS20081125155642.FMaterialID INNER JOIN dbo.T_PUR_POORDER ON dbo.AIS20081125155642.FPONo = dbo.T_PUR_POORDER.FBillNo INNER JOIN dbo.T_PUR_POORDERENTRY ON dbo.AIS20081125155642.FPOORDERENTRYID = dbo.T_PUR_POORDERENTRY.FPOORDERENTRYID AND dbo.T_PUR_POORDER.FID = dbo.T_PUR_POORDERENTRY.FID INNER JOIN dbo.T_SUP_SUPPLIERSTATUS ON dbo.T_PUR_POORDER.FSupplierID = dbo.T_SUP_SUPPLIERSTATUS.FSUPPLIERID INNER JOIN dbo.t_MeasureUnit_L AS t_MeasureUnit_L2 ON dbo.T_PUR_POORDERENTRY.FBaseUnitId = t_MeasureUnit_L2.FMEASUREUNITID INNER JOIN (SELECT FPOORDERENTRYID, FUOMID FROM dbo.t_PUR_POOrderEntry_LK WHERE (FSID = 1)) AS T_PUR_POOrderEntry_LK ON T_PUR_POOrderEntry_LK.FPOORDERENTRYID = dbo.T_PUR_POORDERENTRY.FPOORDERENTRYID INNER JOIN dbo.t_MeasureUnit AS t_MeasureUnit_1 ON T_PUR_POOrderEntry_LK.FUOMID = t_MeasureUnit_1.FMEASUREUNITID INNER JOIN dbo.t_MeasureUnit_L AS t_MeasureUnit_L1 ON t_MeasureUnit_1.FMEASUREUNITID = t_MeasureUnit_L1.FMEASUREUNITID WHERE (dbo.T_BD_CUSTOMER.FName LIKE N'%' + @Filter + N'%') AND (dbo.AIS20081201094849.FDate >= @FromDate) AND (dbo.AIS20081201094849.FDate <= @ToDate) AND (dbo.T_PUR_POORDER.FBillNo <> @ExcludedBill1) AND (dbo.T_PUR_POORDER.FBillNo <> @ExcludedBill2)";
            SqlConnection connection = new SqlConnection(connectionString);
            try
            {
                connection.Open();
                SqlCommand command = new SqlCommand(cmdText, connection);
                command.Parameters.AddWithValue("@Filter", this.FilterTextBox.Text);
                command.Parameters.AddWithValue("@FromDate", this.PeriodStartDatePicker.Value);
                command.Parameters.AddWithValue("@ToDate", this.PeriodEndDatePicker.Value);
                command.Parameters.AddWithValue("@ExcludedBill1", this.CustomerTextBox.Text);
                command.Parameters.AddWithValue("@ExcludedBill2", this.ItemNameTextBox.Text);
                SqlDataReader reader = command.ExecuteReader();
                DataTable table = new DataTable();
                table.Load(reader);
                int num = table.Rows.Count;
                table.Dispose();
                this.resultGrid.Rows = num + 1;
                this.resultGrid.Cols = 30;
                reader = command.ExecuteReader();
                for (int i = 0; reader.Read(); i++)
                {
                    this.resultGrid.Cell(i + 1, 1).Text = Convert.ToString(reader["客户订单号"]);
                    this.resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(reader["客户订单日期"]).ToShortDateString();
                    this.resultGrid.Cell(i + 1, 3).Text = (string) reader["客户名称"];
                    this.resultGrid.Cell(i + 1, 4).Text = (string) reader["物料"];
                    this.resultGrid.Cell(i + 1, 5).Text = (string) reader["单位2"];
                    this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(reader["客户交付日期"]);
                    this.resultGrid.Cell(i + 1, 7).Text = Convert.ToString(reader["要货日期"]);
                    this.resultGrid.Cell(i + 1, 8).Text = Convert.ToString(reader["编码"]);
                    this.resultGrid.Cell(i + 1, 9).Text = Convert.ToString(reader["基本单位"]);
                    this.resultGrid.Cell(i + 1, 10).Text = Convert.ToString(reader["到库数量"]);
                    this.resultGrid.Cell(i + 1, 11).Text = Convert.ToString(reader["供应商实际交货数量"]);
                    this.resultGrid.Cell(i + 1, 12).Text = Convert.ToString(reader["供应商申请送货数量"]);
                    this.resultGrid.Cell(i + 1, 13).Text = Convert.ToString(reader["出库数量"]);
                    this.resultGrid.Cell(i + 1, 14).Text = Convert.ToString(reader["单价"]);
                    this.resultGrid.Cell(i + 1, 15).Text = Convert.ToString(reader["含税单价"]);
                    this.resultGrid.Cell(i + 1, 0x10).Text = Convert.ToString(reader["金额"]);
                    this.resultGrid.Cell(i + 1, 0x11).Text = Convert.ToString(reader["价税合计"]);
                    this.resultGrid.Cell(i + 1, 0x12).Text = Convert.ToString(reader["税率"]);
                    this.resultGrid.Cell(i + 1, 0x13).Text = Convert.ToString(reader["税率变更差值"]);
                    this.resultGrid.Cell(i + 1, 20).Text = Convert.ToString(reader["扩展字段1"]);
                    this.resultGrid.Cell(i + 1, 21).Text = Convert.ToString(reader["扩展字段2"]);
                    this.resultGrid.Cell(i + 1, 22).Text = Convert.ToString(reader["基本单位计价数量"]);
                    this.resultGrid.Cell(i + 1, 23).Text = Convert.ToString(reader["PO订单号"]);
                    this.resultGrid.Cell(i + 1, 24).Text = Convert.ToString(reader["行事件ID"]);
                    this.resultGrid.Cell(i + 1, 25).Text = Convert.ToString(reader["运费金额"]);
                    this.resultGrid.Cell(i + 1, 26).Text = Convert.ToString(reader["单耗"]);
                    this.resultGrid.Cell(i + 1, 27).Text = Convert.ToString(reader["运费税额"]);
                    this.resultGrid.Cell(i + 1, 28).Text = Convert.ToString(reader["扩展字段3"]);
                    this.resultGrid.Cell(i + 1, 29).Text = Convert.ToString(reader["物料需求ID"]);
                }
                reader.Close();
                this.resultGrid.Cell(0, 1).Text = "客户订单号";
                this.resultGrid.Cell(0, 2).Text = "客户订单日期";
                this.resultGrid.Cell(0, 3).Text = "客户名称";
                this.resultGrid.Cell(0, 4).Text = "物料";
                this.resultGrid.Cell(0, 5).Text = "单位2";
                this.resultGrid.Cell(0, 6).Text = "客户交付日期";
                Column column = this.resultGrid.Column(6);
                column.Mask=(MaskEnum.Numeric);
                column.DecimalLength = 6;
                column.Alignment=(AlignmentEnum.RightCenter);
                this.resultGrid.Cell(0, 7).Text = "要货日期";
                this.resultGrid.Cell(0, 8).Text = "编码";
                this.resultGrid.Cell(0, 9).Text = "基本单位";
                this.resultGrid.Cell(0, 10).Text = "到库数量";
                Column column2 = this.resultGrid.Column(10);
                column2.Mask = MaskEnum.Numeric;
                column2.DecimalLength = 2;
                column2.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 11).Text = "供应商实际交货数量";
                Column column3 = this.resultGrid.Column(11);
                column3.Mask = MaskEnum.Numeric;
                column3.DecimalLength = 0;
                column3.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 12).Text = "供应商申请送货数量";
                Column column4 = this.resultGrid.Column(12);
                column4.Mask = MaskEnum.Numeric;
                column4.DecimalLength = 6;
                column4.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 13).Text = "出库数量";
                Column column5 = this.resultGrid.Column(13);
                column5.Mask = MaskEnum.Numeric;
                column5.DecimalLength = 2;
                column5.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 14).Text = "单价";
                this.resultGrid.Cell(0, 15).Text = "含税单价";
                this.resultGrid.Cell(0, 0x10).Text = "金额";
                this.resultGrid.Cell(0, 0x11).Text = "价税合计";
                this.resultGrid.Cell(0, 0x12).Text = "税率";
                this.resultGrid.Cell(0, 0x13).Text = "税率变更差值";
                this.resultGrid.Cell(0, 20).Text = "扩展字段1";
                this.resultGrid.Cell(0, 21).Text = "扩展字段2";
                this.resultGrid.Cell(0, 22).Text = "基本单位计价数量";
                Column column6 = this.resultGrid.Column(22);
                column6.Mask = MaskEnum.Numeric;
                column6.DecimalLength = 0;
                column6.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 23).Text = "PO订单号";
                this.resultGrid.Cell(0, 24).Text = "行事件ID";
                this.resultGrid.Cell(0, 25).Text = "运费金额";
                this.resultGrid.Cell(0, 26).Text = "单耗";
                Column column7 = this.resultGrid.Column(26);
                column7.Mask = MaskEnum.Numeric;
                column7.DecimalLength = 4;
                column7.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 27).Text = "运费税额";
                this.resultGrid.Cell(0, 28).Text = "扩展字段3";
                this.resultGrid.Cell(0, 29).Text = "物料需求ID";
                Column column8 = this.resultGrid.Column(29);
                column8.Mask = MaskEnum.Numeric;
                column8.DecimalLength = 0;
                column8.Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.DisplayRowNumber = true;
                if (this.resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("导出数据成功!", "13|z1Vc", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                if (connection != null)
                {
                    connection.Dispose();
                }
            }
        }
    }
}
