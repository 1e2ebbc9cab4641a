namespace K3Cloud数据接口
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using App.Records;
    using FlexCell;
    using K3DataImport;
    using Kingdee.BOS.WebApi.Client;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public partial class MainForm : Form
    {
        // Methods
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private void OpenExportForm(object e, EventArgs o)
        {
            string exportFilter = "FROM K3CSTOCKTRANSFER WHERE FPROJECTNO = '" + EscapeSqlValue(this.AccountFilterBox.Text) + "' AND FMATERIALID = '" + EscapeSqlValue(this.CompanyFilterBox.Text) + "' AND FSUPPLIERNO = '" + EscapeSqlValue(this.MiddleDbUserNameBox.Text) + "' AND FBILLTYPE = '" + EscapeSqlValue(this.MiddleDbPasswordBox.Text);
            string exportData = "FROM IC_STKTRANSFERDETAIL T1 INNER JOIN IC_STKTRANSFER T2 ON T2.FID = T1.FID LEFT JOIN BD_OPERATORGROUPDETAIL T3 ON T3.FTeamId = T1.FWorkGroup WHERE T3.FOPERATORGNAME = '" + EscapeSqlValue(SessionState.CompanyId) + "' AND T2.FDATE >='" + this.ExportStartDatePicker.Value + "' AND T2.FDATE <= '" + this.ExportEndDatePicker.Value + "' AND T2.FPROJECTNO = '" + EscapeSqlValue(this.CustomerBox.Text) + "' AND T1.FMATERIALID = '" + EscapeSqlValue(this.ExportEndCodeBox.Text) + "'";
            SessionState.ExportDataText = exportData;
            SessionState.DNa1wOAlsc = exportFilter;
            FrmK3Export frmK3Export = new FrmK3Export();
            frmK3Export.ShowDialog();
        }

        private void QueryBillsAndExport(object e, EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            int loginResultType = JObject.Parse(loginResult).Value<int>("LoginResultType");
            if (loginResultType == 1)
            {
                string formId = "BD_Supplier";
                string fieldKeys = "SELECT T1.FNAME,T2.F_OBVOVEL_PROJECTNO,T2.F_OBVOVEL_PROJECTNO2,T2.F_OBVOVEL_RATEOFINTEREST,T3.FNAME F_OBVOVEL_OVERDUESUPPLIER,T3.FNUMBER F_OBVOVEL_REFBILLNO,T2.F_OBVOVEL_LNDERESTRATE,T2.F_OBVOVEL_PROJECTNO3,T2.F_OBVOVEL_PROJECTNO4,T2.FLOCKEDDATE,T2.F_OBVOVEL_ESTPENALTYAMOUNT,T2.FDESCRIPTION,T2.F_OBVOVEL_TESTSCALATION,T2.F_OBVOVEL_MATERIALRECORDNO,T2.F_OBVOVEL_SUPPLIERSNO,T2.F_OBVOVEL_BILLAMT,T2.F_OBVOVEL_COMPENRATIO,T2.F_OBVOVEL_DOC,T2.F_OBVOVEL_OVERDUEBILLAMT,T2.F_OBVOVEL_CHECKAMOUNT,T2.F_OBVOVEL_EXCPAMOUNT,T2.F_OBVOVEL_ADJUSTAMOUNT,T2.F_OBVOVEL_PROAMOUNT,T2.F_OBVOVEL_SECURITYAMOUNT FROM T_BD_SUPPLIER T1 INNER JOIN T_BD_SUPPLIER_L T2 ON T2.FSUPPLIERID = T1.FSUPPLIERID LEFT JOIN T_BD_SUPPLIER T3 ON T3.FSUPPLIERID = T2.F_OBVOVEL_SUPPLIER WHERE T2.FLOCID = '1' AND T1.FDOCUMENTSTATUS='C' ";
                string filterString = "T3.FOPERATORGNAME = '" + EscapeSqlValue(SessionState.CompanyId) + "' AND T2.FDATE >= '" + this.StartDatePicker.Value.Date.ToShortDateString() + "' AND T2.FDATE <= '" + this.EndDatePicker.Value.Date.ToShortDateString() + "'";
                string orderString = "T1.FNUMBER";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject
                {
                    {
                        "FormId",
                        formId
                    },
                    {
                        "FieldKeys",
                        fieldKeys
                    },
                    {
                        "FilterString",
                        filterString
                    },
                    {
                        "OrderString",
                        orderString
                    },
                    {
                        "TopRowCount",
                        topRowCount
                    },
                    {
                        "StartRow",
                        startRow
                    },
                    {
                        "Limit",
                        limit
                    }
                };
                string dataBillQueryJSON = query.ToString(Formatting.None);
                List<List<object>> rows = client.ExecuteBillQuery(dataBillQueryJSON);
                resultGrid.Rows = rows.Count + 1;
                resultGrid.Cols = 22;
                if (rows.Count >= 1)
                {
                    for (int i = 0; i < rows.Count; i++)
                    {
                        List<object> list = rows[i];
                        resultGrid.Cell(i + 1, 1).Text = (string)list[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToString(list[1]);
                        resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                        resultGrid.Cell(i + 1, 4).Text = Convert.ToString(list[3]);
                        resultGrid.Cell(i + 1, 5).Text = (string)list[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)list[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)list[7];
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list[8]);
                        resultGrid.Cell(i + 1, 10).Text = list[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = list[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = (string)list[11];
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list[12]);
                        resultGrid.Cell(i + 1, 14).Text = (string)list[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)list[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)list[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)list[16];
                        resultGrid.Cell(i + 1, 18).Text = (string)list[17];
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list[19]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(list[20]);
                    }
                }
                resultGrid.Cell(0, 1).Text = "供应商名称";
                resultGrid.Cell(0, 2).Text = "项目号";
                resultGrid.Cell(0, 3).Text = "项目2";
                resultGrid.Cell(0, 4).Text = "利率";
                resultGrid.Cell(0, 5).Text = "质量担保";
                resultGrid.Cell(0, 6).Text = "质量担保比率";
                Column ratioColumn = resultGrid.Column(6);
                ratioColumn.Mask = MaskEnum.Numeric;
                ratioColumn.DecimalLength = 2;
                ratioColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = "项目3";
                resultGrid.Cell(0, 8).Text = "项目4";
                resultGrid.Cell(0, 9).Text = "最后锁定日期";
                resultGrid.Cell(0, 10).Text = "钼杆暂估价";
                resultGrid.Cell(0, 11).Text = "供应商备注";
                resultGrid.Cell(0, 12).Text = "是否为中材挂材料预测试单";
                resultGrid.Cell(0, 13).Text = "供应商系统编号";
                Column numberColumn = resultGrid.Column(13);
                numberColumn.Mask = MaskEnum.Numeric;
                numberColumn.DecimalLength = 2;
                numberColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = "在用启用金额";
                resultGrid.Cell(0, 15).Text = "计提应付单";
                resultGrid.Cell(0, 16).Text = "已立项项目";
                resultGrid.Cell(0, 17).Text = "期初借方余额";
                resultGrid.Cell(0, 18).Text = "期初贷方余额";
                resultGrid.Cell(0, 19).Text = "年份";
                Column yearColumn = resultGrid.Column(19);
                yearColumn.Mask = MaskEnum.Numeric;
                yearColumn.DecimalLength = 0;
                yearColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 20).Text = "压缩并发调整单";
                Column adjustColumn = resultGrid.Column(20);
                adjustColumn.Mask = MaskEnum.Numeric;
                adjustColumn.DecimalLength = 2;
                adjustColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 21).Text = "审批状态";
                Column statusColumn = resultGrid.Column(21);
                statusColumn.Mask = MaskEnum.Numeric;
                statusColumn.DecimalLength = 0;
                statusColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("导出成功!", "供应商", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void OpenLoginAndLoad(object e, EventArgs o)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.q90wCABAPF)
            {
                Cursor = Cursors.WaitCursor;
                DataImporter importer = new DataImporter();
                importer.OwnerForm = this;
                importer.RunImport();
                Cursor = Cursors.Default;
            }
        }

        private void QueryBillsWithFilterAndExport(object e, EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            int loginResultType = JObject.Parse(loginResult).Value<int>("LoginResultType");
            if (loginResultType == 1)
            {
                string formId = "PUR_PriceCategory";
                string fieldKeys = "SELECT T1.FNAME,T2.F_OBVOVEL_SUPPLIER,T1.FNUMBER,T1.F_OBVOVEL_ASSISTANT,T1.F_OBVOVEL_ASSISTANT1,T1.F_OBVOVEL_ASSISTANT2,T1.F_OBVOVEL_ASSISTANT3,T1.F_OBVOVEL_ASSISTANT4,T1.F_OBVOVEL_ASSISTANT5,T1.F_OBVOVEL_DOCKER,T1.F_OBVOVEL_2,T1.F_OBVOVEL_BASE,T1.F_OBVOVEL_DODSE,T1.F_OBVOVEL_DODSE1,T1.F_OBVOVEL_DODSE2,T1.F_OBVOVEL_DODSE3,T1.F_OBVOVEL_DODSE4,T1.F_OBVOVEL_DOODSE5,T1.F_OBVOVEL_DODSE6 FROM T_PUR_PRICECATEGORY T1 INNER JOIN T_PUR_PRICECATEGORY_L T2 ON T2.FPAYCONDITIONID = T1.FPAYCONDITIONID WHERE T2.FLOCALEID = '2052' AND T1.FDOCUMENTSTATUS='C' ";
                string filterString = "T3.FOPERATORGNAME = '" + EscapeSqlValue(SessionState.CompanyId) + "' AND T2.FDATE >= '" + this.StartDatePicker.Value.Date.ToShortDateString() + "' AND T2.FDATE <= '" + this.EndDatePicker.Value.Date.ToShortDateString() + "'";
                string orderString = "T1.FNUMBER";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject
                {
                    {
                        "FormId",
                        formId
                    },
                    {
                        "FieldKeys",
                        fieldKeys
                    },
                    {
                        "FilterString",
                        filterString
                    },
                    {
                        "OrderString",
                        orderString
                    },
                    {
                        "TopRowCount",
                        topRowCount
                    },
                    {
                        "StartRow",
                        startRow
                    },
                    {
                        "Limit",
                        limit
                    }
                };
                string dataBillQueryJSON = query.ToString(Formatting.None);
                List<List<object>> rows = client.ExecuteBillQuery(dataBillQueryJSON);
                resultGrid.Rows = rows.Count + 1;
                resultGrid.Cols = 22;
                if (rows.Count > 0)
                {
                    for (int i = 0; i < rows.Count; i++)
                    {
                        List<object> list = rows[i];
                        resultGrid.Cell(i + 1, 1).Text = (string)list[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)list[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)list[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)list[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)list[7];
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list[8]);
                        resultGrid.Cell(i + 1, 10).Text = list[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = list[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = (string)list[11];
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list[12]);
                        resultGrid.Cell(i + 1, 14).Text = (string)list[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)list[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)list[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)list[16];
                        resultGrid.Cell(i + 1, 18).Text = (string)list[17];
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list[18]);
                        resultGrid.Cell(i + 1, 20).Text = list.Count > 19 ? Convert.ToString(list[19]) : "";
                        resultGrid.Cell(i + 1, 21).Text = list.Count > 20 ? Convert.ToString(list[20]) : "";
                    }
                }
                resultGrid.Cell(0, 1).Text = "物料名称";
                resultGrid.Cell(0, 2).Text = "查看供应商价目表";
                resultGrid.Cell(0, 3).Text = "项目号";
                resultGrid.Cell(0, 4).Text = "项目2";
                resultGrid.Cell(0, 5).Text = "项目3";
                resultGrid.Cell(0, 6).Text = "项目4";
                resultGrid.Cell(0, 7).Text = "无税单价";
                resultGrid.Cell(0, 8).Text = "含税单价";
                resultGrid.Cell(0, 9).Text = "是否币种";
                resultGrid.Cell(0, 10).Text = "结算方式";
                resultGrid.Cell(0, 11).Text = "币别";
                resultGrid.Cell(0, 12).Text = "基准汇率";
                resultGrid.Cell(0, 13).Text = "最后起售日期";
                Column saleColumn = resultGrid.Column(13);
                saleColumn.Mask = MaskEnum.Numeric;
                saleColumn.DecimalLength = 2;
                saleColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = "最后截止日期";
                resultGrid.Cell(0, 15).Text = "生效日期";
                resultGrid.Cell(0, 16).Text = "版本号";
                resultGrid.Cell(0, 17).Text = "价格类型";
                resultGrid.Cell(0, 18).Text = "加工费";
                resultGrid.Cell(0, 19).Text = "采购量";
                Column quantityColumn = resultGrid.Column(19);
                quantityColumn.Mask = MaskEnum.Numeric;
                quantityColumn.DecimalLength = 0;
                quantityColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 20).Text = "金额";
                Column amountColumn = resultGrid.Column(20);
                amountColumn.Mask = MaskEnum.Numeric;
                amountColumn.DecimalLength = 2;
                amountColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 21).Text = "价格表金额";
                Column priceAmountColumn = resultGrid.Column(21);
                priceAmountColumn.Mask = MaskEnum.Numeric;
                priceAmountColumn.DecimalLength = 0;
                priceAmountColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("导出成功!", "采购价格表", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
