/*
 * Three click handlers on the main form. The two export handlers follow the same path. Each logs
 * in to the K3 Cloud Web API with the credentials held in SessionState and continues only when the
 * login result is 1. It then builds a bill-query JSON, runs ExecuteBillQuery, copies the returned
 * rows into resultGrid from row 1 down, labels header row 0, sets numeric display on some columns
 * and exports the grid to Excel. The open-file handler shows a dialog and then runs
 * CloudSyncWorker if SessionState names a data source and is not locked. resultGrid is shared, and
 * each export resizes and overwrites it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FlexCell;
using System.Xml;			 
using App.Records;
using CloudSync;

namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Exports PRD_PickMtrl rows for the session's company, filtered by the text in the code
        /// and name boxes, through resultGrid into Excel.
        /// </summary>
        private void ExportStockButton_Click(object e, System.EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            // ValidateLogin returns a JSON string, which is parsed for LoginResultType on the next
            // line. Any value other than 1 makes the handler end without a message.
            var objList = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            int iret = (int)JObject.Parse(objList)["LoginResultType"];
            if (iret == 1) //成功链接
            {
                string sfgg = "PRD_PickMtrl";
                // Single quotes typed into the filter boxes are doubled so they stay inside the
                // quoted literal; for example, O'Neil becomes O''Neil. An empty box gives like
                // '%%', which places no limit on that field beyond needing a value.
                string Filter = "FUSEORGID.FNumber = '" + SessionState.CompanyId + "' and FMaterialId.FNumber like '%" + FilterCodeBox.Text.Replace("'", "''") + "%' and CF_SMALLTEXT_yaob is not null and FMaterialId.FName like '%" + FilterNameBox.Text.Replace("'", "''") + "%'";
                string orderby = "";
                // The same zero is sent as both TopRowCount and StartRow, and Rows supplies the
                // Limit.
                int StartRow = 0;
                int Rows = 0;
                // The order of these keys fixes the order of values in each returned row: list[k]
                // holds the k-th key. The 14 keys here fill list[0] to list[13], which are written
                // to grid columns 1 to 14.
                ArrayList filedKeys = new ArrayList();
                filedKeys.Add("FNumber");
                filedKeys.Add("FMaterialId.FNumber");
                filedKeys.Add("FMaterialId.FName");
                filedKeys.Add("FSRCBILLNUMBER"); //源单编号
                filedKeys.Add("FUSEORGID.FNumber"); //使用组织
                filedKeys.Add("FBillNo");
                filedKeys.Add("FLOT.FNumber"); //批号编码
                filedKeys.Add("FBaseUnitID.FNumber"); //基本单位编码
                filedKeys.Add("FBaseUnitID.FName");//基本单位名称
                filedKeys.Add("FSTOCKDIRECT");//方向
                filedKeys.Add("FBaseUnitQty");//实收数量
                filedKeys.Add("FSTOCKID.fnumber");//仓库
                filedKeys.Add("FSTOCKLOCID.F_RWEG_NUMBER");//仓位

                filedKeys.Add("FSrcBillNo");
                // ArrayList.ToArray gives an object array, which string.Join turns into a comma
                // list such as "FNumber,FMaterialId.FNumber,...", the form FieldKeys expects.
                string PayFieldKeys = string.Join(",", filedKeys.ToArray());

                var payRefundObj = new JObject();
                payRefundObj.Add("FormId", sfgg);
                payRefundObj.Add("FieldKeys", PayFieldKeys);
                payRefundObj.Add("FilterString", Filter);
                payRefundObj.Add("OrderString", orderby);
                payRefundObj.Add("TopRowCount", StartRow);
                payRefundObj.Add("StartRow", StartRow);
                payRefundObj.Add("Limit", Rows);
                // Formatting.None serialises the query as compact single-line JSON, and that
                // string is the only argument passed to ExecuteBillQuery.
                var queryparm = payRefundObj.ToString(Newtonsoft.Json.Formatting.None, null);
                List<List<object>> payRefundList = client.ExecuteBillQuery(queryparm);
                // One extra row is reserved for the header at row 0; for example, 5 result rows
                // give 6 grid rows. Cols = 24 makes indices 0 to 23 available, and only 1 to 23
                // are written.
                resultGrid.Rows = payRefundList.Count() + 1;
                resultGrid.Cols = 24;
                // With no results, the grid keeps only the header row and is still labelled and
                // exported.
                if (payRefundList.Count > 0)
                {
                    for (int i = 0; i < payRefundList.Count; i++)
                    {
                        var list = payRefundList[i];
                        // Convert.ToString turns a null value into an empty string. The direct
                        // (string) casts used for some columns keep null as null but throw
                        // InvalidCastException if the value is not a string.
                        resultGrid.Cell(i + 1, 1).Text = System.Convert.ToString(list[0]);
                        resultGrid.Cell(i + 1, 2).Text = System.Convert.ToString(list[1]);
                        resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                        resultGrid.Cell(i + 1, 4).Text = System.Convert.ToString(list[3]);
                        resultGrid.Cell(i + 1, 5).Text = (string)list[4];
                        resultGrid.Cell(i + 1, 6).Text = System.Convert.ToString(list[5]);
                        resultGrid.Cell(i + 1, 7).Text = System.Convert.ToString(list[6]);
                        resultGrid.Cell(i + 1, 8).Text = System.Convert.ToString(list[7]);
                        resultGrid.Cell(i + 1, 9).Text = System.Convert.ToString(list[8]);
                        resultGrid.Cell(i + 1, 10).Text = (string)list[9];
                        resultGrid.Cell(i + 1, 11).Text = System.Convert.ToString(list[10]);
                        resultGrid.Cell(i + 1, 12).Text = System.Convert.ToString(list[11]);
                        resultGrid.Cell(i + 1, 13).Text = (string)list[12];
                        resultGrid.Cell(i + 1, 14).Text = (string)list[13];                     
                        // Columns 15 to 23 are filled only for rows with more than 22 values.
                        // Shorter rows stop after column 14, and their remaining cells keep
                        // whatever text they already had.
                        if (list.Count <= 22) continue;
                        resultGrid.Cell(i + 1, 15).Text = System.Convert.ToString(list[14]);
                        resultGrid.Cell(i + 1, 16).Text = System.Convert.ToString(list[15]);
                        resultGrid.Cell(i + 1, 17).Text = System.Convert.ToString(list[16]);
                        resultGrid.Cell(i + 1, 18).Text = System.Convert.ToString(list[17]);
                        resultGrid.Cell(i + 1, 19).Text = System.Convert.ToString(list[18]); 
                        resultGrid.Cell(i + 1, 20).Text = System.Convert.ToString(list[19]);
                        resultGrid.Cell(i + 1, 21).Text = System.Convert.ToString(list[20]);
                        resultGrid.Cell(i + 1, 22).Text = System.Convert.ToString(list[21]);
                        resultGrid.Cell(i + 1, 23).Text = System.Convert.ToString(list[22]);                      
                    }
                }
                
                // Header labels are written after the data loop into row 0. This order does not
                // matter, because the loop only writes rows from 1 onward.
                resultGrid.Cell(0, 1).Text = "事务";
                resultGrid.Cell(0, 2).Text = "物料内码";
                resultGrid.Cell(0, 3).Text = "物料代码";
                resultGrid.Cell(0, 4).Text = "物料";
                resultGrid.Cell(0, 5).Text = "使用组织";
                resultGrid.Cell(0, 6).Text = "计价基准数量";
                resultGrid.Cell(0, 7).Text = "单据编号";

                // Each column block sets the column to a numeric mask with the given DecimalLength
                // and right alignment. These settings affect the whole column, data rows included.
                Column column7 = resultGrid.Column(7);
                column7.Mask = MaskEnum.eNumeric;
                column7.DecimalLength = 0;
                column7.Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 8).Text = "关联XXY单编号";
                resultGrid.Cell(0, 9).Text = "批号编码";

                Column column9 = resultGrid.Column(9);
                column9.Mask = MaskEnum.eNumeric;
                column9.DecimalLength = 6;
                column9.Alignment = AlignmentEnum.RightCenter;


                resultGrid.Cell(0, 10).Text = "收领料仓库";                
                resultGrid.Cell(0, 11).Text = "批号";

                Column column11 = resultGrid.Column(11);
                column11.Mask = MaskEnum.eNumeric;
                column11.DecimalLength = 0;
                column11.Alignment = AlignmentEnum.RightCenter;


                resultGrid.Cell(0, 12).Text  = "单位Code";

                Column column12 = resultGrid.Column(12);
                column12.Mask = MaskEnum.eNumeric;
                column12.DecimalLength = 0;
                column12.Alignment = AlignmentEnum.RightCenter;


                resultGrid.Cell(0, 13).Text = "单位代码";
                resultGrid.Cell(0, 14).Text = "单位名称";
                resultGrid.Cell(0, 15).Text = "实领数量";

                Column column15 = resultGrid.Column(15);
                column15.Mask = MaskEnum.eNumeric;
                column15.DecimalLength = 4;
                column15.Alignment = AlignmentEnum.RightCenter;
               

                resultGrid.Cell(0, 16).Text = "方向";

                Column column16 = resultGrid.Column(16);
                column16.Mask = MaskEnum.eNumeric;
                column16.DecimalLength = 0;
                column16.Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 17).Text = "仓库CODE";

                Column column17 = resultGrid.Column(17);
                column17.Mask = MaskEnum.eNumeric;
                column17.DecimalLength = 0;
                column17.Alignment = AlignmentEnum.RightCenter;


                resultGrid.Cell(0, 18).Text = "仓位CODE";

                Column column18 = resultGrid.Column(18);
                column18.Mask = MaskEnum.eNumeric;
                column18.DecimalLength = 0;
                column18.Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 19).Text = "仓库编码";
                resultGrid.Cell(0, 20).Text = "仓位编码";              
                resultGrid.Cell(0, 21).Text = "仓库名称";
                resultGrid.Cell(0, 22).Text = "仓位名称";

                resultGrid.Cell(0, 23).Text = "退库类型(ID)";

                Column column23 = resultGrid.Column(23);
                column23.Mask = MaskEnum.eNumeric;
                column23.DecimalLength = 0;
                column23.Alignment = AlignmentEnum.RightCenter;


              

                // Row numbering is switched on just before export. An ExportToExcel result of
                // false shows no message and leaves the filled grid in place.
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    System.Windows.Forms.MessageBox.Show("Excel导出完成", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }

        }

        /// <summary>
        /// Opens the file dialog and, if it leaves a data source selected and the session unlocked,
        /// runs a cloud sync with this form attached to the worker.
        /// </summary>
        private void OpenFileButton_Click(object e, System.EventArgs o)
        {
            // PendingFilePath is reset before the dialog opens, so any path present afterwards was
            // set during this dialog session.
            SessionState.PendingFilePath = "";
            // ShowDialog blocks until the shared Default instance closes. It is then hidden
            // explicitly, so the same instance is what the next click shows.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            // Refresh repaints the form after the dialog closes and before the sync starts, so the
            // dialog's area does not stay blank while the work runs.
            Refresh();
            // Both conditions must hold: a non-empty DataSourceName and IsLocked false. Otherwise
            // the handler ends without syncing.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.IsLocked)
            {
                this.Cursor = Cursors.WaitCursor;
                // The worker gets a reference to this form through mainForm before RunSync is
                // called. The wait cursor is shown around the call and reset to Default after it
                // returns.
                new CloudSyncWorker { mainForm = this }.RunSync();
                this.Cursor = Cursors.Default;
            }
        }


        /// <summary>
        /// Exports SAL_OUTSTOCK rows for the session's company whose creation date falls in the
        /// picked date range, through resultGrid into Excel.
        /// </summary>
        private void ExportSalesButton_Click(object e, System.EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            var objList = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            int iret = (int)JObject.Parse(objList)["LoginResultType"];
            if (iret == 1) //成功链接
            {
                // Both dates become strings in the current culture's short date format and are
                // placed into the filter text unchanged.
                string StartDate = StartDatePicker.Value.Date.ToShortDateString();
                string EndDate = EndDatePicker.Value.Date.AddDays(1).ToShortDateString();
                string sfgg = "SAL_OUTSTOCK";
                // The start is inclusive; the end is the day after the picked end date, exclusive,
                // so the whole end date is covered.
                string Filter = "FSALEORGID.FNumber = '" + SessionState.CompanyId + "' and FCREATEDATE >= '" + StartDate + "' and FCREATEDATE < '" + EndDate + "' and CF_SMALLTEXT_yaob is not null and FStockflag= 3";
                string orderby = "";
                int StartRow = 0;
                int Rows = 0;

                // The 15 keys fill list[0] to list[14] in this order, which are written to grid
                // columns 1 to 15.
                ArrayList filedKeys = new ArrayList();
                filedKeys.Add("FNumber");
                filedKeys.Add("FDate");         
                filedKeys.Add("FSALEORGID.FNumber");
                filedKeys.Add("FCREATEORGID.FNumber");         
                filedKeys.Add("FCURRENCYID.FNumber");                      
                filedKeys.Add("FMaterialID.FNumber");
                filedKeys.Add("FMaterialID.FName");                              
                filedKeys.Add("FQUOTPRICE");
                filedKeys.Add("FAUXPRICE");                      
                filedKeys.Add("FDeliveryDate");
                filedKeys.Add("FQTY");
                filedKeys.Add("FAUXTAXPRICE");
                filedKeys.Add("FTAXRATE");
                filedKeys.Add("FPLNOTETEXT");
                filedKeys.Add("CF_SMALLTEXT_yaob");
                string PayFieldKeys = string.Join(",", filedKeys.ToArray());

                var payRefundObj = new JObject();
                payRefundObj.Add("FormId", sfgg);
                payRefundObj.Add("FieldKeys", PayFieldKeys);
                payRefundObj.Add("FilterString", Filter);
                payRefundObj.Add("OrderString", orderby);
                payRefundObj.Add("TopRowCount", StartRow);
                payRefundObj.Add("StartRow", StartRow);
                payRefundObj.Add("Limit", Rows);
                var queryparm = payRefundObj.ToString(Newtonsoft.Json.Formatting.None, null);
                List<List<object>> payRefundList = client.ExecuteBillQuery(queryparm);
                resultGrid.Rows = payRefundList.Count() + 1;
                // Cols = 18 makes indices 0 to 17 available, and only 1 to 17 are written. Rows
                // again adds one row for the header.
                resultGrid.Cols = 18;
                if (payRefundList.Count > 0)
                {
                    for (int i = 0; i < payRefundList.Count; i++)
                    {
                        var list = payRefundList[i];
                        resultGrid.Cell(i + 1, 1).Text = System.Convert.ToString(list[0]);
                        // list[1] (FDate) and, further down, list[9] (FDeliveryDate) are converted
                        // to dates. A null value becomes DateTime.MinValue's short date, and a
                        // string that does not parse as a date throws FormatException.
                        resultGrid.Cell(i + 1, 2).Text = System.Convert.ToDateTime(list[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)list[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)list[4];
                        resultGrid.Cell(i + 1, 6).Text = System.Convert.ToString(list[5]);
                        resultGrid.Cell(i + 1, 7).Text = System.Convert.ToString(list[6]);
                        resultGrid.Cell(i + 1, 8).Text = System.Convert.ToString(list[7]);
                        resultGrid.Cell(i + 1, 9).Text = System.Convert.ToString(list[8]);
                        resultGrid.Cell(i + 1, 10).Text = System.Convert.ToDateTime(list[9]).ToShortDateString();
                        resultGrid.Cell(i + 1, 11).Text = System.Convert.ToString(list[10]);
                        resultGrid.Cell(i + 1, 12).Text = System.Convert.ToString(list[11]);
                        resultGrid.Cell(i + 1, 13).Text = System.Convert.ToString(list[12]);
                        resultGrid.Cell(i + 1, 14).Text = System.Convert.ToString(list[13]);
                        resultGrid.Cell(i + 1, 15).Text = System.Convert.ToString(list[14]);
                        // Columns 16 and 17 are filled only for rows with more than 16 values.
                        // Other rows stop after column 15.
                        if (list.Count <= 16) continue;
                        resultGrid.Cell(i + 1, 16).Text = System.Convert.ToString(list[15]);
                        resultGrid.Cell(i + 1, 17).Text = System.Convert.ToString(list[16]);
                    }
                }
                // Row 0 receives the labels after the loop, following the same pattern as the
                // picking export.
                resultGrid.Cell(0, 1).Text = "单据编号";
                resultGrid.Cell(0, 2).Text = "销售出库单日期";
                resultGrid.Cell(0, 3).Text = "销售组织-编码";
                resultGrid.Cell(0, 4).Text = "使用组织-编码";
                resultGrid.Cell(0, 5).Text = "币别";
                resultGrid.Cell(0, 6).Text = "物料内码";
                resultGrid.Cell(0, 7).Text = "物料代码";

                // Column 7 gets six decimals and column 16 gets six. Column 17 gets a zero-decimal
                // numeric mask, and all three are right-aligned.
                Column column7 = resultGrid.Column(7);
                column7.Mask = MaskEnum.eNumeric;
                column7.DecimalLength = 6;
                column7.Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 8).Text = "物料名称";
                resultGrid.Cell(0, 9).Text = "无税单价";
                resultGrid.Cell(0, 10).Text = "无税金额";
                resultGrid.Cell(0, 11).Text = "发货日期";
                resultGrid.Cell(0, 12).Text = "数量";
                resultGrid.Cell(0, 13).Text = "单据日期";
                resultGrid.Cell(0, 14).Text = "物料描述";
                resultGrid.Cell(0, 15).Text = "含税单价";
                resultGrid.Cell(0, 16).Text = "税率(%)";

                Column column16 = resultGrid.Column(16);
                column16.Mask = MaskEnum.eNumeric;
                column16.DecimalLength = 6;
                column16.Alignment = AlignmentEnum.RightCenter;


                resultGrid.Cell(0, 17).Text = "备注";

                Column column17 = resultGrid.Column(17);
                column17.Mask = MaskEnum.eNumeric;
                column17.DecimalLength = 0;
                column17.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                // The completion message appears only when ExportToExcel returns true. A false
                // result ends the handler silently with the grid still filled.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    System.Windows.Forms.MessageBox.Show("Excel导出完成", "", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }

        }

    }


}
