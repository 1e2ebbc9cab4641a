using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using App.Records;
using K3CloudDataImport3;
namespace K3Cloud数据接口
{
    public partial class MainForm : global::System.Windows.Forms.Form
    {
        private void ExportDetailedReport(object e, EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var resultValue = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (resultValue == 1)
            {
                string fFormId = "SAL_SaleOrder";
                string fFieldKeys = "FNumber,Date,FCustId.FNumber,FCustId.FShortName,FEntity_FEntryId,FMaterialId.FNumber,FMaterialId.FName,FMaterialId.FSpecification, FQty,FTaxPrice,FBaseUnitPrice,FAllAmount,FIsFree,FRemark,F_DORVAVIO_XSYPO,FSupplyID.FNumber,FCompanyFZSSH.FNumber,FCurrID.FNumber,FNATEXCHANGERATEFZS,F_DORVAVIO_ID";
                string FilterString = "FNumber >=" + SessionState.CompanyName + "  and FDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and FDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";
                object orderBy = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject jo = new JObject();

                jo.Add("FormId", fFormId);
                jo.Add("FieldKeys", fFieldKeys);
                jo.Add("FilterString", FilterString);
                jo.Add("OrderString", (string)orderBy);
                jo.Add("TopRowCount", topRowCount);
                jo.Add("StartRow", startRow);
                jo.Add("Limit", limit);
                string data = jo.ToString(Newtonsoft.Json.Formatting.None);
                var jsonData = client.ExecuteBillQuery(data);//获取数据


                this.resultGrid.Rows = jsonData.Count() + 1;
                this.resultGrid.Cols = 29;

                if (jsonData.Count() > 0)
                {
                    for (int i = 0; i < jsonData.Count(); i++)
                    {
                        List<object> objList = jsonData[i];
                        {
                            resultGrid.Cell(i + 1, 1).Text = (string)objList[0];
                            resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(objList[1]).ToShortDateString();
                            resultGrid.Cell(i + 1, 3).Text = (string)objList[2];
                            resultGrid.Cell(i + 1, 4).Text = (string)objList[3];
                            resultGrid.Cell(i + 1, 5).Text = Convert.ToString(objList[4]);

                            resultGrid.Cell(i + 1, 6).Text = Convert.ToString(objList[5]);
                            resultGrid.Cell(i + 1, 7).Text = (string)objList[6];
                            resultGrid.Cell(i + 1, 8).Text = (string)objList[7]; ;
                            resultGrid.Cell(i + 1, 9).Text = Convert.ToString(objList[8]); ;
                            resultGrid.Cell(i + 1, 10).Text = objList[9].ToString();
                            resultGrid.Cell(i + 1, 11).Text = objList[10].ToString();
                            resultGrid.Cell(i + 1, 12).Text = objList[11].ToString();
                            resultGrid.Cell(i + 1, 13).Text = objList[12].ToString();
                            resultGrid.Cell(i + 1, 14).Text = (string)objList[13]; ;
                            resultGrid.Cell(i + 1, 15).Text = "";
                            resultGrid.Cell(i + 1, 16).Text = (string)objList[15];
                            resultGrid.Cell(i + 1, 17).Text = (string)objList[16];
                            resultGrid.Cell(i + 1, 18).Text = (string)objList[17];
                            resultGrid.Cell(i + 1, 19).Text = (string)objList[18];
                            resultGrid.Cell(i + 1, 20).Text = (string)objList[19];
                            if (objList.Count > 26)
                            {
                            resultGrid.Cell(i + 1, 21).Text = (string)objList[20];

                            resultGrid.Cell(i + 1, 23).Text = (string)objList[21];
                            resultGrid.Cell(i + 1, 24).Text = (string)objList[22];
                            resultGrid.Cell(i + 1, 25).Text = (string)objList[23];
                            resultGrid.Cell(i + 1, 26).Text = Convert.ToString(objList[24]);
                            resultGrid.Cell(i + 1, 27).Text = (string)objList[25];
                            resultGrid.Cell(i + 1, 28).Text = Convert.ToString(objList[26]);
                            }
                        }
                    }
                }
                resultGrid.Cell(0, 1).Text = "句柄";
                resultGrid.Cell(0, 2).Text = "日期";
                resultGrid.Cell(0, 3).Text = "客户代码";
                resultGrid.Cell(0, 4).Text = "客户简称";
                resultGrid.Cell(0, 5).Text = "供应商句柄";
                resultGrid.Cell(0, 6).Text = "早12000外膜";
                Column column = resultGrid.Column(6);
                column.Mask = MaskEnum.Float;  //float数据类型;
                column.DecimalLength = 6; //小数点位数为6
                column.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 7).Text = "早12000薄膜";
                resultGrid.Cell(0, 8).Text = "早12000气孔";
                resultGrid.Cell(0, 9).Text = "产品型号";

                resultGrid.Cell(0, 10).Text = "含税单价";

                Column Ccolumn = resultGrid.Column(10);
                Ccolumn.Mask = MaskEnum.Float;  //float数据类型;
                Ccolumn.DecimalLength = 2; //小数点位数为2
                Ccolumn.Alignment = AlignmentEnum.RightCenter; //居右


                resultGrid.Cell(0, 11).Text = "无税单价";

                Column cccolumn = resultGrid.Column(11);
                cccolumn.Mask = MaskEnum.Float;  //float数据类型;
                cccolumn.DecimalLength = 0; //小数点位数为0
                cccolumn.Alignment = AlignmentEnum.RightCenter; //居右


                resultGrid.Cell(0, 12).Text = "销售数量";

                Column CCcolumn = resultGrid.Column(12);
                CCcolumn.Mask = MaskEnum.Float;  //float数据类型;
                CCcolumn.DecimalLength = 6; //小数点位数为6
                CCcolumn.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 13).Text = "价税合计";

                Column CCccolumn = resultGrid.Column(13);
                CCccolumn.Mask = MaskEnum.Float;  //float数据类型;
                CCccolumn.DecimalLength = 2; //小数点位数为2
                CCccolumn.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 14).Text = "赠品";
                resultGrid.Cell(0, 15).Text = "备注";
                resultGrid.Cell(0, 16).Text = "物料、编码";
                resultGrid.Cell(0, 17).Text = "业务类型";
                resultGrid.Cell(0, 18).Text = "单据类型";
                resultGrid.Cell(0, 19).Text = "汇率和币别";
                resultGrid.Cell(0, 20).Text = "opencatalog和含税计算方式";
                resultGrid.Cell(0, 21).Text = "推广/维护费比例";

                resultGrid.Cell(0, 22).Text = "代理商";
                Column ccccolumn = resultGrid.Column(22);
                ccccolumn.Mask = MaskEnum.Float;  //float数据类型;
                ccccolumn.DecimalLength = 0; //小数点位数为0
                ccccolumn.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 23).Text = "GTP";
                resultGrid.Cell(0, 24).Text = "汇率";
                resultGrid.Cell(0, 25).Text = "币别";
                resultGrid.Cell(0, 26).Text = "成本单价";

                Column ccccccolumn = resultGrid.Column(26);
                ccccccolumn.Mask = MaskEnum.Float;  //float数据类型;
                ccccccolumn.DecimalLength = 4; //小数点位数为4
                ccccccolumn.Alignment = AlignmentEnum.RightCenter; //居右


                resultGrid.Cell(0, 27).Text = "opencatalog";
                resultGrid.Cell(0, 28).Text = "含税计算方式";
                Column cccccccolumn = resultGrid.Column(28);
                cccccccolumn.Mask = MaskEnum.Float;  //float数据类型;
                cccccccolumn.DecimalLength = 0; //小数点位数为0
                cccccccolumn.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.DisplayRowNumber = true; //允许显示工作组行号
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("数据已经打印", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        private void OnOpenDialogClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            base.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.DialogCancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                new DataImporter
                {
                    OwnerForm = this
                }.ImportData();
                this.Cursor = Cursors.Default;
            }
        }

        private void ExportSummaryReport(object e, EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var resultValue = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (resultValue == 1)
            {
                string fFormId1 = "PUR_Requisition";
                string fFormField1 = "FReqBillNo,FApplicationDate,F_DORVAVIO_CGYWLX.FNumber,F_DORVAVIO_CGDDLX.FNumber,F_DORVAVIO_CGZL.FNumber,FSupplyId.FNumber,FMaterialID.FNumber,FMaterialID.FName,FMaterialID.FSpecification,FNeedDate,FReqQty,FTaxPrice,FPriceCoefficient,FPrice,FAmount,FTaxAmount,F_DORVAVIO_WLLB.FNumber,F_DORVAVIO_SFJJ,FDKBCGCKMS";
                string FilterString1 = "FReqBillNo >=" + SessionState.CompanyName + "  and FApplicationDate>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and FApplicationDate<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";
                object orderBy = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;


                JObject jo = new JObject();
                jo.Add("FormId", fFormId1);
                jo.Add("FieldKeys", fFormField1);
                jo.Add("FilterString", FilterString1);
                jo.Add("OrderString", (string)orderBy);
                jo.Add("TopRowCount", topRowCount);
                jo.Add("StartRow", startRow);
                jo.Add("Limit", limit);
                string data = jo.ToString(Newtonsoft.Json.Formatting.None);
                var jsonData = client.ExecuteBillQuery(data);//获取数据


                this.resultGrid.Rows = jsonData.Count() + 1;
                this.resultGrid.Cols = 20;

                if (jsonData.Count() > 0)
                {
                    for (int i = 0; i < jsonData.Count(); i++)
                    {
                        List<object> objList = jsonData[i];
                        {
                            resultGrid.Cell(i + 1, 1).Text = Convert.ToString(objList[0]);
                            resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(objList[1]).ToShortDateString();
                            resultGrid.Cell(i + 1, 3).Text = (string)objList[2];
                            resultGrid.Cell(i + 1, 4).Text = (string)objList[3];
                            resultGrid.Cell(i + 1, 5).Text = (string)objList[4];

                            resultGrid.Cell(i + 1, 6).Text = Convert.ToString(objList[5]);
                            resultGrid.Cell(i + 1, 7).Text = Convert.ToString(objList[6]);
                            resultGrid.Cell(i + 1, 8).Text = Convert.ToString(objList[7]);
                            resultGrid.Cell(i + 1, 9).Text = Convert.ToString(objList[8]);
                            resultGrid.Cell(i + 1, 10).Text = objList[9].ToString();
                            resultGrid.Cell(i + 1, 11).Text = objList[10].ToString();
                            resultGrid.Cell(i + 1, 12).Text = Convert.ToString(objList[11]);
                            resultGrid.Cell(i + 1, 13).Text = Convert.ToString(objList[12]);
                            resultGrid.Cell(i + 1, 14).Text = Convert.ToString(objList[13]);
                            resultGrid.Cell(i + 1, 15).Text = Convert.ToString(objList[14]);
                            resultGrid.Cell(i + 1, 16).Text = Convert.ToString(objList[15]);
                            resultGrid.Cell(i + 1, 17).Text = Convert.ToString(objList[16]);
                            resultGrid.Cell(i + 1, 18).Text = Convert.ToString(objList[17]);
                            resultGrid.Cell(i + 1, 19).Text = Convert.ToString(objList[18]);
                        }
                    }
                }

                resultGrid.Cell(0, 1).Text = "单号";
                resultGrid.Cell(0, 2).Text = "日期";
                resultGrid.Cell(0, 3).Text = "采购业务类型";
                resultGrid.Cell(0, 4).Text = "采购订单类型";
                resultGrid.Cell(0, 5).Text = "采购专利类型";
                resultGrid.Cell(0, 6).Text = "供应商代码";
                resultGrid.Cell(0, 7).Text = "物料编码";
                Column column = resultGrid.Column(7);
                column.Mask = MaskEnum.Float;  //float数据类型;
                column.DecimalLength = 6; //小数点位数
                column.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 8).Text = "物料名称";
                Column col1 = resultGrid.Column(8);
                col1.Mask = MaskEnum.Float;  //float数据类型;
                col1.DecimalLength = 6; //小数点位数
                col1.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 9).Text = "规格型号";
                Column col2 = resultGrid.Column(9);
                col2.Mask = MaskEnum.Float;  //float数据类型;
                col2.DecimalLength = 2; //小数点位数
                col2.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.Cell(0, 10).Text = "需求日期";
                resultGrid.Cell(0, 11).Text = "申请数量";
                resultGrid.Cell(0, 12).Text = "含税单价";
                resultGrid.Cell(0, 13).Text = "换算率";
                resultGrid.Cell(0, 14).Text = "单价";
                resultGrid.Cell(0, 15).Text = "金额";
                resultGrid.Cell(0, 16).Text = "价税合计";
                resultGrid.Cell(0, 17).Text = "物料类别";
                resultGrid.Cell(0, 18).Text = "经济订货批量";
                resultGrid.Cell(0, 19).Text = "内外销存储描述";
                Column col3 = resultGrid.Column(19);
                col3.Mask = MaskEnum.Float;  //float数据类型;
                col3.DecimalLength = 0; //小数点位数
                col3.Alignment = AlignmentEnum.RightCenter; //居右

                resultGrid.DisplayRowNumber = true; //允许显示工作组行号
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("数据已经打印", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
   
    }
}
