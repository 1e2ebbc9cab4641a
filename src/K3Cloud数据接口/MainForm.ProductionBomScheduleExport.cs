/*
 * Exports production BOM records for a chosen date range from the K3Cloud Web API into the
 * resultGrid FlexCell grid, then to Excel, all inside one button handler. After a modal dialog, it
 * logs in and builds the field-key list in three parts: fixed fields, then optional fields
 * switched on by FlagSettings2, then a fixed tail. It runs one bill query filtered by
 * StartDatePicker and EndDatePicker. Each returned record is a positional list whose indices
 * follow the field-key order, so the row loop must read the optional fields in the same order and
 * under the same flag values used to build the list. Header labels and column masks are set after
 * the data, and the Excel export runs last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;
using FlexCell;
using App.Records;
using App.FlagSettings;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Runs the whole export when the button is clicked. If SessionState.Set is true, or the
        /// login result is not 1, it returns without querying and without any message.
        /// </summary>
        private void ExportButtonClick(object sender, EventArgs e)
        {
            // Blocks until the dialog closes. The session and flag checks below run only after
            // that, whatever the dialog returns.
            FrmDefFlex.Default.ShowDialog();

            if (SessionState.Set == false)
            {
                // This same client instance runs the bill query below, after the login made on it
                // has been checked.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                var result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

                // Parses the login response JSON and reads its LoginResultType value as an
                // integer.
                var loginResult = JObject.Parse(result)["LoginResultType"].Value<int>();

                // Only a result of 1 goes on to the query. Any other value ends the handler
                // silently.
                if (loginResult == 1)
                {

                    //表头
                    string strFieldKeys = "FBillNo,FDate,FDocumentStatus,F_JLD,F_SHT_OrderNo ,F_SHT_Text,F_SHT_Text2,F_PUBD_BaseProperty,F_PUBD_CustomProperty,F_XZLZR,F_QJ_Date,F_ZPR,F_BMZR,F_ZPBD,F_JSR,F_RLZJ,F_SHT_DrMaterOrderdate,F_SHT_DrMaterOrdercount,F_SHT_OrderCustorOrderCount,F_SHT_RiqidateTwoOrderCount,F_SHT_MaterTicket,F_SHT_Drawingscontrol,F_SHT_AppearPaint,F_SHT_Piecework,F_SHT_OtherTechrequrements,F_SHT_PsmtTechnology,F_SHT_PrimeVarietyAndPaint,F_SHT_Text3,F_SHT_LimitArea";
                    //表体
                    strFieldKeys = strFieldKeys + ",FPOScheduleEntry_FScheduleId,FPOScheduleEntry_F_PUBD_Base,FPOScheduleEntry_FBomId,FPOScheduleEntry_FQty,FPOScheduleEntry_FOutQty,FPOScheduleEntry_FStockQty,FPOScheduleEntry_FRemainQty,FPOScheduleEntry_FResvQty,FPOScheduleEntry_FStockOutQty ,FPOScheduleEntry_FScheduleStatus,FPOScheduleEntry_F_SHT_BOMVersion,FPOScheduleEntry_F_SHT_DOCname1,FPOScheduleEntry_F_SHT_OrderCount,FPOScheduleEntry_F_SHT_NoOrderCount,FPOScheduleEntry_F_SHT_PsmtTechnology,FPOScheduleEntry_F_SHT_RiqiTime ,FPOScheduleEntry_F_SHT_CompleteTmie,FPOScheduleEntry_F_SHT_OverDueDays,FPOScheduleEntry_F_SHT_ChangeWidth";

                    // The 29 header keys and 19 entry keys above fill data[0] to data[47]. Each
                    // enabled flag then appends one key, so with n flags on, the optional fields
                    // take data[48] to data[47 + n]. This append order must match the order of the
                    // flag checks in the row loop, or columns 26 to 35 read the wrong fields.
                    if (FlagSettings2.EnableAudit == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Textdiy1";
                    }
                    if (FlagSettings2.EnableCache == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Textdiy2";
                    }
                    if (FlagSettings2.EnableTrace == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Diyjd";
                    }
                    if (FlagSettings2.AllowRetry == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Textdiy4";
                    }
                    if (FlagSettings2.UseProxy == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Lzldiycf";
                    }
                    if (FlagSettings2.VerifySsl == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Jdzd";
                    }
                    if (FlagSettings2.SkipValidation == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Radiodiy7";
                    }
                    if (FlagSettings2.ShowHints == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Datediy8";
                    }
                    if (FlagSettings2.KeepAlive == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Diy9";
                    }
                    if (FlagSettings2.CompressPayload == true)
                    {
                        strFieldKeys = strFieldKeys + ",F_PUBD_Diy10";
                    }
                    // These seven tail keys follow the optional ones. The row loop reads the first
                    // three of them into columns 36 to 38, starting wherever the optional fields
                    // end.
                    strFieldKeys = strFieldKeys + ",FStartTime,FFinishTime,FWorkLine,FYHHXATE,F_SHT_NumericField ,F_SHT_NumericField1,F_SHT_NumericField2";

                    //查询条件
                    string strWhere = "FScheduleId.FBillDate >= '" + StartDatePicker.Value.Date.ToShortDateString() + "' and FScheduleId.FBillDate <= '" + EndDatePicker.Value.Date.ToShortDateString() + "'";
                    // The query targets form PRD_PPBOM. The filter above keeps records whose
                    // FScheduleId.FBillDate lies between the two picker dates, both ends included.
                    // .Date drops the time part, and ToShortDateString formats in the current
                    // culture, so the server has to parse that culture's short date format.
                    string strFormId = "PRD_PPBOM";
                    // StartRow, Limit and TopRowCount are all sent as 0 and OrderString as empty,
                    // so no ordering is requested and the rows come back in the server's order.
                    int startRow = 0;
                    int limit = 0;
                    int topRowCount = 0;
                    string strOrderby = "";
                    var Taskparameters = new JObject
                    {
                        new JProperty("FormId", strFormId),
                        new JProperty("FieldKeys", strFieldKeys),
                        new JProperty("FilterString",strWhere),
                        new JProperty("OrderString", strOrderby),
                        new JProperty("TopRowCount", topRowCount),
                        new JProperty("StartRow", startRow),
                        new JProperty("Limit", limit)
                    };

                    // The parameters are serialized to compact JSON because ExecuteBillQuery takes
                    // the request as a string.
                    var parameterAsString = Taskparameters.ToString(Newtonsoft.Json.Formatting.None, null);

                    //执行查询
                    var result2 = client.ExecuteBillQuery(parameterAsString);

                    // Row 0 holds the headers, so N records need N + 1 rows. With 3 records, rows
                    // 1 to 3 hold data. With none, only the header row exists and the export still
                    // runs.
                    resultGrid.Rows = result2.Count() + 1;
                    resultGrid.Cols = 45;
                    //读取数据
                    for (int i = 0; i < result2.Count; i++)
                    {
                        // Each record lists its values in field-key order, so data[x] is the field
                        // key at position x, counting from 0.
                        List<object> data = result2[i];

                        // A (string) cast needs the value to be a string or null. Convert.ToString
                        // accepts any type and gives an empty string for null. .ToString() on
                        // data[9], data[10] and data[12] needs a non-null value.
                        resultGrid.Cell(i + 1, 1).Text = (string)data[0];
                        // FDate is converted with Convert.ToDateTime and shown as a
                        // current-culture short date.
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(data[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)data[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)data[3];
                        resultGrid.Cell(i + 1, 5).Text = Convert.ToString(data[4]);
                        resultGrid.Cell(i + 1, 6).Text = (string)data[5];
                        resultGrid.Cell(i + 1, 7).Text = (string)data[6];
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(data[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(data[8]);
                        resultGrid.Cell(i + 1, 10).Text = data[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = data[10].ToString();
                        // Grid columns do not follow data order here. data[20] and data[21] fill
                        // columns 12 and 13, and data[11] to data[15] then fill columns 14 to 18.
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(data[20]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(data[21]);

                        resultGrid.Cell(i + 1, 14).Text = Convert.ToString(data[11]);
                        resultGrid.Cell(i + 1, 15).Text = data[12].ToString();
                        resultGrid.Cell(i + 1, 16).Text = Convert.ToString(data[13]);
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(data[14]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(data[15]);

                        // data[19] fills column 19, and data[16] to data[18] then fill columns 20
                        // to 22.
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(data[19]);

                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(data[16]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(data[17]);
                        resultGrid.Cell(i + 1, 22).Text = Convert.ToString(data[18]);

                        // data[22] to data[24] fill columns 23 to 25, which ends the fixed part
                        // before the flag-dependent columns.
                        resultGrid.Cell(i + 1, 23).Text = Convert.ToString(data[22]);
                        resultGrid.Cell(i + 1, 24).Text = Convert.ToString(data[23]);
                        resultGrid.Cell(i + 1, 25).Text = Convert.ToString(data[24]);

                        // j - 1 is the next unread position in data, starting at data[48]. Each
                        // optional field that is on consumes one position. The grid column for
                        // each flag is fixed, so a flag that is off leaves its column blank
                        // instead of shifting later ones.
                        int j = 49;

                        if (FlagSettings2.EnableAudit)
                        {
                            // With only EnableAudit and VerifySsl on, column 26 reads data[48],
                            // column 31 reads data[49], and columns 36 to 38 read data[50] to
                            // data[52].
                            resultGrid.Cell(i + 1, 26).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        // Each later check reads whatever position earlier enabled flags left in
                        // j. With only EnableCache and EnableTrace on, column 27 reads data[48]
                        // and column 28 reads data[49].
                        if (FlagSettings2.EnableCache)
                        {
                            resultGrid.Cell(i + 1, 27).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.EnableTrace)
                        {
                            resultGrid.Cell(i + 1, 28).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.AllowRetry)
                        {
                            resultGrid.Cell(i + 1, 29).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.UseProxy)
                        {
                            resultGrid.Cell(i + 1, 30).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.VerifySsl)
                        {
                            resultGrid.Cell(i + 1, 31).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.SkipValidation)
                        {
                            resultGrid.Cell(i + 1, 32).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.ShowHints)
                        {
                            resultGrid.Cell(i + 1, 33).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.KeepAlive)
                        {
                            resultGrid.Cell(i + 1, 34).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        if (FlagSettings2.CompressPayload)
                        {
                            resultGrid.Cell(i + 1, 35).Text = Convert.ToString(data[j - 1]);
                            j++;
                        }
                        // After all ten checks, j - 1 points at FStartTime, the first tail field.
                        // With no flags on, column 36 reads data[48]. With all ten on, j is 59 and
                        // column 36 reads data[58].
                        resultGrid.Cell(i + 1, 36).Text = Convert.ToString(data[j - 1]);
                        j++;
                        resultGrid.Cell(i + 1, 37).Text = Convert.ToString(data[j - 1]);
                        j++;
                        resultGrid.Cell(i + 1, 38).Text = Convert.ToString(data[j - 1]);
                        j++;
                    }

                    //表头
                    resultGrid.Cell(0, 1).Text = "单号";
                    // Header labels go into row 0 after the data loop, which only writes rows 1
                    // and below, so the two steps do not overlap.
                    resultGrid.Cell(0, 2).Text = "关账日期";
                    resultGrid.Cell(0, 3).Text = "单据状态";
                    resultGrid.Cell(0, 4).Text = "JL单";
                    // Columns 4 and 8 to 14 get a numeric mask, a fixed number of decimals and
                    // right alignment. These settings apply to the whole column, data rows
                    // included. A DecimalLength of 0, as on columns 4 and 14, shows whole numbers.
                    FlexCell.Column cl4 = resultGrid.Column(4);
                    cl4.Mask = FlexCell.MaskEnum.Numeric;
                    cl4.DecimalLength = 0;
                    cl4.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 5).Text = "客单号";
                    resultGrid.Cell(0, 6).Text = "备注";
                    resultGrid.Cell(0, 7).Text = "备注2";
                    resultGrid.Cell(0, 8).Text = "中文品名";
                    FlexCell.Column cl8 = resultGrid.Column(8);
                    cl8.Mask = FlexCell.MaskEnum.Numeric;
                    cl8.DecimalLength = 6;
                    cl8.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 9).Text = "中文规格";
                    FlexCell.Column cl9 = resultGrid.Column(9);
                    cl9.Mask = FlexCell.MaskEnum.Numeric;
                    cl9.DecimalLength = 4;
                    cl9.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 10).Text = "中文属性";
                    FlexCell.Column cl10 = resultGrid.Column(10);
                    cl10.Mask = FlexCell.MaskEnum.Numeric;
                    cl10.DecimalLength = 2;
                    cl10.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 11).Text = "自定义属性";
                    FlexCell.Column cl11 = resultGrid.Column(11);
                    cl11.Mask = FlexCell.MaskEnum.Numeric;
                    cl11.DecimalLength = 2;
                    cl11.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 12).Text = "限制裁歪";
                    FlexCell.Column cl12 = resultGrid.Column(12);
                    cl12.Mask = FlexCell.MaskEnum.Numeric;
                    cl12.DecimalLength = 4;
                    cl12.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 13).Text = "限制面积";
                    FlexCell.Column cl13 = resultGrid.Column(13);
                    cl13.Mask = FlexCell.MaskEnum.Numeric;
                    cl13.DecimalLength = 6;
                    cl13.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 14).Text = "限制根数";
                    FlexCell.Column cl14 = resultGrid.Column(14);
                    cl14.Mask = FlexCell.MaskEnum.Numeric;
                    cl14.DecimalLength = 0;
                    cl14.Alignment = FlexCell.AlignmentEnum.RightCenter;
                    resultGrid.Cell(0, 15).Text = "录入日期";
                    resultGrid.Cell(0, 16).Text = "价单日期";
                    resultGrid.Cell(0, 17).Text = "面漆日期";
                    resultGrid.Cell(0, 18).Text = "立样日期";
                    resultGrid.Cell(0, 19).Text = "业务部";
                    resultGrid.Cell(0, 20).Text = "L主管";
                    resultGrid.Cell(0, 21).Text = "品控";
                    resultGrid.Cell(0, 22).Text = "面漆";
                    resultGrid.Cell(0, 23).Text = "设备1";
                    resultGrid.Cell(0, 24).Text = "技术交流2";
                    resultGrid.Cell(0, 25).Text = "技术交流3";

                    // Labels for columns 26 to 38 are placed by position: k starts at 26 and
                    // reaches 39 after the last increment. This matches the fixed columns the row
                    // loop uses, so a column whose flag is off keeps its label but has blank data
                    // cells.
                    int k = 26;
                    resultGrid.Cell(0, k).Text = "品控-条码";
                    k++;
                    resultGrid.Cell(0, k).Text = "品控-绘图";
                    k++;
                    resultGrid.Cell(0, k).Text = "技术指导-车色";
                    k++;
                    resultGrid.Cell(0, k).Text = "技术指导-计件";
                    k++;
                    resultGrid.Cell(0, k).Text = "技术指导-其他技术";
                    k++;
                    resultGrid.Cell(0, k).Text = "产筛技术交流";
                    k++;
                    resultGrid.Cell(0, k).Text = "基材及油漆白胚";
                    k++;
                    resultGrid.Cell(0, k).Text = "交期";
                    k++;
                    resultGrid.Cell(0, k).Text = "完成日期";
                    k++;
                    resultGrid.Cell(0, k).Text = "间隔天数";
                    k++;
                    resultGrid.Cell(0, k).Text = "通知内贸日期";
                    k++;
                    resultGrid.Cell(0, k).Text = "自定义9";
                    k++;
                    resultGrid.Cell(0, k).Text = "自定义10";
                    k++;

                    // Row numbering is switched on in the grid just before the export.
                    resultGrid.DisplayRowNumber = true;

                    // The completion message appears only when ExportToExcel returns true. A false
                    // result ends the handler with no message.
                    if (resultGrid.ExportToExcel("", true, false))
                    {
                        MessageBox.Show("导出完成！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }

                }
            }
        }
    }
}
