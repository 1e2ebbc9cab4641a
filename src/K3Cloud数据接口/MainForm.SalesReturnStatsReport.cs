namespace K3Cloud数据接口
{
    using System;
    using System.Data.SqlClient;
    using System.Resources;
    using System.Windows.Forms;
    using FlexCell;

    public partial class MainForm : Form
    {
        private void ExportSalesReturnStats(object e, EventArgs o)
        {
            string connectionString = new SqlConnectionStringBuilder { DataSource = ServerTextBox.Text, InitialCatalog = DatabaseTextBox.Text, UserID = UserTextBox.Text, Password = PasswordTextBox.Text }.ConnectionString;
            string CommandText = "EXEC GASPJ " + "@Filter," + "@EndDate," + "@StartDate," + "@Customer," + "@ItemName";
            SqlConnection txProc = new SqlConnection(connectionString);
            try
            {
                txProc.Open();
                SqlCommand ExecSqlCmd = new SqlCommand(CommandText, txProc);
                ExecSqlCmd.Parameters.AddWithValue("@Filter", FilterTextBox.Text);
                ExecSqlCmd.Parameters.AddWithValue("@EndDate", PeriodStartDatePicker.Value.ToString());
                ExecSqlCmd.Parameters.AddWithValue("@StartDate", PeriodEndDatePicker.Value.ToString());
                ExecSqlCmd.Parameters.AddWithValue("@Customer", CustomerTextBox.Text);
                ExecSqlCmd.Parameters.AddWithValue("@ItemName", ItemNameTextBox.Text);
                System.Data.SqlClient.SqlDataReader dr = ExecSqlCmd.ExecuteReader();
                System.Data.DataTable mdt = new System.Data.DataTable();
                mdt.Load(dr);
                int j = mdt.Rows.Count;
                mdt.Dispose();
                resultGrid.Rows = j + 1;
                resultGrid.Cols = 32;
                dr = ExecSqlCmd.ExecuteReader();
                int k = 0;
                while (dr.Read())
                {
                    resultGrid.Cell(k + 1, 1).Text = Convert.ToString(dr["FDATE"]);
                    resultGrid.Cell(k + 1, 2).Text = Convert.ToDateTime(dr["FDELIVERYDATE"]).ToShortDateString();
                    resultGrid.Cell(k + 1, 3).Text = (string)dr["FBILLNO"];
                    resultGrid.Cell(k + 1, 4).Text = Convert.ToString(dr["FSALEORDERENTRYSEQ"]);
                    resultGrid.Cell(k + 1, 5).Text = (string)dr["FSALEORDERNO"];
                    resultGrid.Cell(k + 1, 6).Text = Convert.ToString(dr["FPRICE"]);
                    resultGrid.Cell(k + 1, 7).Text = Convert.ToString(dr["FQTY"]);
                    resultGrid.Cell(k + 1, 8).Text = Convert.ToString(dr["FTATALAMOUNT"]);
                    resultGrid.Cell(k + 1, 9).Text = Convert.ToString(dr["FTATALAMOUNTLOCAL"]);
                    resultGrid.Cell(k + 1, 10).Text = Convert.ToString(dr["FTAXRATE"]);
                    resultGrid.Cell(k + 1, 11).Text = Convert.ToString(dr["FCAUSEDSCRAPQTY"]);
                    resultGrid.Cell(k + 1, 12).Text = Convert.ToString(dr["FMATERIALID"]);
                    resultGrid.Cell(k + 1, 13).Text = Convert.ToString(dr["TAXPRICE"]);
                    resultGrid.Cell(k + 1, 14).Text = Convert.ToString(dr["FIPTCYID"]);
                    resultGrid.Cell(k + 1, 15).Text = Convert.ToString(dr["FRETURNRECORD"]);
                    resultGrid.Cell(k + 1, 16).Text = Convert.ToString(dr["FCANRETURNQTY"]);
                    resultGrid.Cell(k + 1, 17).Text = Convert.ToString(dr["FCANRETURNAFTERSTOCK"]);
                    resultGrid.Cell(k + 1, 18).Text = Convert.ToString(dr["FSALERETURNSTOCK"]);
                    resultGrid.Cell(k + 1, 19).Text = Convert.ToString(dr["FAPPROVEDATETIME"]);
                    resultGrid.Cell(k + 1, 20).Text = Convert.ToString(dr["FREFUSAL"]);
                    resultGrid.Cell(k + 1, 21).Text = Convert.ToString(dr["TREFUSAL"]);
                    resultGrid.Cell(k + 1, 22).Text = Convert.ToString(dr["FRECEIVINGSTARTDATE"]);
                    resultGrid.Cell(k + 1, 23).Text = Convert.ToString(dr["FBIZTYPE"]);
                    resultGrid.Cell(k + 1, 24).Text = Convert.ToString(dr["FSALETYPE"]);
                    resultGrid.Cell(k + 1, 25).Text = Convert.ToString(dr["TBUSINESSTYPE"]);
                    resultGrid.Cell(k + 1, 26).Text = Convert.ToString(dr["FIPTCAEQUALRATE"]);
                    resultGrid.Cell(k + 1, 27).Text = Convert.ToString(dr["FIPTCA"]);
                    resultGrid.Cell(k + 1, 28).Text = Convert.ToString(dr["FIPTTCAXRATE"]);
                    resultGrid.Cell(k + 1, 29).Text = Convert.ToString(dr["FPRICEUNITID"]);
                    resultGrid.Cell(k + 1, 30).Text = Convert.ToString(dr["FCUSTOMERORDERNO"]);
                    resultGrid.Cell(k + 1, 31).Text = Convert.ToString(dr["FISGIFT"]);
                    k += 1;
                }
                dr.Close();
                resultGrid.Cell(0, 1).Text = "单据日期";
                resultGrid.Cell(0, 2).Text = "交货日期";
                resultGrid.Cell(0, 3).Text = "单据编号";
                resultGrid.Cell(0, 4).Text = "明细Id";
                resultGrid.Cell(0, 5).Text = "订单编号";
                resultGrid.Cell(0, 6).Text = "订单价格";
                Column Column10 = resultGrid.Column(6);
                Column10.Mask = MaskEnum.Numeric;
                Column10.DecimalLength = 6;
                Column10.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = "退货数量";
                resultGrid.Cell(0, 8).Text = "含税总计";
                resultGrid.Cell(0, 9).Text = "销售额";
                resultGrid.Cell(0, 10).Text = "税率百分比";
                Column Column11 = resultGrid.Column(10);
                Column11.Mask = MaskEnum.Numeric;
                Column11.DecimalLength = 2;
                Column11.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = "报废数量";
                Column Column12 = resultGrid.Column(11);
                Column12.Mask = MaskEnum.Numeric;
                Column12.DecimalLength = 0;
                Column12.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = "物料id";
                Column Column13 = resultGrid.Column(12);
                Column13.Mask = MaskEnum.Numeric;
                Column13.DecimalLength = 6;
                Column13.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = "含税单价";
                Column Column14 = resultGrid.Column(13);
                Column14.Mask = MaskEnum.Numeric;
                Column14.DecimalLength = 2;
                Column14.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = "退货价格";
                resultGrid.Cell(0, 15).Text = "累计已退货数量";
                resultGrid.Cell(0, 16).Text = "可被退货数量";
                resultGrid.Cell(0, 17).Text = "退完后应退总时数";
                resultGrid.Cell(0, 18).Text = "正整数退包";
                resultGrid.Cell(0, 19).Text = "审核(日期时间)";
                resultGrid.Cell(0, 20).Text = "退货原因";
                resultGrid.Cell(0, 21).Text = "文本字段";
                Column Column15 = resultGrid.Column(21);
                Column15.Mask = MaskEnum.Numeric;
                Column15.DecimalLength = 0;
                Column15.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 22).Text = "实际收货日期";
                resultGrid.Cell(0, 23).Text = "业务类型";
                resultGrid.Cell(0, 24).Text = "销售方式";
                resultGrid.Cell(0, 25).Text = "文本字段";
                resultGrid.Cell(0, 26).Text = "公用换算率";
                resultGrid.Cell(0, 27).Text = "公用税额";
                resultGrid.Cell(0, 28).Text = "公用税率";
                Column Column16 = resultGrid.Column(28);
                Column16.Mask = MaskEnum.Numeric;
                Column16.DecimalLength = 4;
                Column16.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 29).Text = "价格单位Id";
                resultGrid.Cell(0, 30).Text = "客户订单号";
                resultGrid.Cell(0, 31).Text = "是否赠品";
                Column Column17 = resultGrid.Column(31);
                Column17.Mask = MaskEnum.Numeric;
                Column17.DecimalLength = 0;
                Column17.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    System.Windows.Forms.MessageBox.Show("转化成功！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                txProc.Dispose();
            }
        }
    }
}
