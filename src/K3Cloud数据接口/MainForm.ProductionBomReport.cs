/*
 * Pulls production material-list records from the server into the result grid and exports the grid
 * to Excel, and runs a data sync after the open dialog. The export logs in with the connection
 * details held in App.Records.SessionState. It then sends one bill query filtered by organisation,
 * date range, status and an optional bill-number pattern. Each returned record becomes one grid
 * row before the headers and column formats are set. Both handlers read that shared session state,
 * and the open handler also writes to it before showing the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        private void ExportProductionBom(object e, EventArgs o)
        {
            var client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            // ValidateLogin returns JSON text. Only an IsSuccess value of 1 lets the export go
            // ahead; any other value ends the handler without a message.
            string data = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

            int isok = JObject.Parse(data).Value<int>("IsSuccess");
            if (isok == 1)
            {
                string formId = "PRD_PPBOM";
                string FieldKeys = "FTYPE,FDATE,FBILLNO,FTaskUnitID.FName,FTaskUnitID.FNumber,FMoBillNO,FMOENTRYSEQ,FMaterialId.FNumber,FMaterialId.FName,FMaterialId.FSPECIFICATION,FQTY,FREMAINQTY,FBASEUNITQTY,FMUSTQTY,FPLANSTARTTIME,FPLANFINISHTIME,FUNITID,FBASEUNITID,FAUXQTY,FBASEAUXUNITQTY";
                string FilterString = "";
                // Single quotes in the organisation number are doubled so the value stays inside
                // its quoted literal. The dates are spliced quoted in the machine's short date
                // format, so the filter text depends on the current culture. Status F and G rows
                // are excluded, and only close status A is kept.
                FilterString = "FPrdOrgId.FNumber='" + App.Records.SessionState.CompanyName.Replace("'", "''") + "' and FDATE>='" + StartDatePicker.Value.Date.ToShortDateString() + "' and FDATE<='" + EndDatePicker.Value.Date.ToShortDateString() + "' and FSTATUS<>'F' and FSTATUS<>'G' and  FCLOSESTATUS='A'";
                // An empty box adds no clause. Otherwise the text is matched with like, so any
                // pattern characters typed in the box reach the query as they are.
                if ((FilterBillNoBox.Text != ""))
                {
                    FilterString += " and FMOBillNO like '" + FilterBillNoBox.Text.Replace("'", "''") + "'";
                }
                // Results come back ordered by bill number, and the three row counts below are
                // sent as zero.
                string OrderString = "FBILLNO";
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                var obj = new JObject();
                obj.Add("FormId", formId);
                obj.Add("FieldKeys",  FieldKeys);
                obj.Add("FilterString", FilterString);
                obj.Add("OrderString", OrderString);
                obj.Add("TopRowCount", TopRowCount);
                obj.Add("StartRow", StartRow);
                obj.Add("Limit", Limit);
                // The request is serialized to compact JSON. ExecuteBillQuery returns one list of
                // values per record, in the order of FieldKeys.
                string jsonExport = obj.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> res = client.ExecuteBillQuery(jsonExport);
                // Row 0 holds the headers, so the grid needs one more row than there are records.
                // For example, 3 records give 4 rows, with data in rows 1 to 3. Column 0 is left
                // for the row numbers switched on further down, so data starts at column 1.
                resultGrid.Rows = res.Count + 1;
                resultGrid.Cols = 26;
                // Rows are filled only when at least one record came back.
                if ((res.Count > 0))
                {
                    int i = 0;
                    for (; i < res.Count; i++)
                    {
                        List<object> r = res[i];
                        // A (string) cast throws if the value is not a string, and a null value
                        // throws at ToString(). Convert.ToString turns null into an empty string
                        // instead, so the choice of form decides which columns tolerate null or
                        // non-text values.
                        resultGrid.Cell(i + 1, 1).Text = (string)r[0];
                        // The date is shown in the current culture's short date format.
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime( r[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)r[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)r[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)r[4];
                        resultGrid.Cell(i + 1, 6).Text =Convert.ToString( r[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(r[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(r[7]);
                        resultGrid.Cell(i + 1, 9).Text =Convert.ToString( r[8]);
                        resultGrid.Cell(i + 1, 10).Text = r[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = r[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = r[11].ToString();
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(r[12]);
                        resultGrid.Cell(i + 1, 14).Text = Convert.ToString(r[13]);
                        resultGrid.Cell(i + 1, 15).Text = r[14].ToString();
                        resultGrid.Cell(i + 1, 16).Text = (string)r[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)r[16];
                        resultGrid.Cell(i + 1, 19).Text = (string)r[17];
                        resultGrid.Cell(i + 1, 20).Text = (string)r[18];
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(r[19]);
                        // These four cells are filled only when the record has that many values,
                        // for example r.Count 21 fills column 22 only. Otherwise they are left
                        // empty instead of indexing past the end of the list.
                        resultGrid.Cell(i + 1, 22).Text = r.Count > 20 ? Convert.ToString(r[20]) : "";
                        resultGrid.Cell(i + 1, 23).Text = r.Count > 21 ? (string)r[21] : "";
                        resultGrid.Cell(i + 1, 24).Text = r.Count > 22 ? (string)r[22] : "";
                        resultGrid.Cell(i + 1, 25).Text = r.Count > 23 ? Convert.ToString( r[23]) : "";
                    }
                }
                // The headers go into row 0 after the data. The grid was sized before the loop, so
                // they land in place whether or not any rows were filled.
                resultGrid.Cell(0, 1).Text = "类型";
                resultGrid.Cell(0, 2).Text = "单据日期";
                resultGrid.Cell(0, 3).Text = "编码";
                resultGrid.Cell(0, 4).Text = "生产车间";
                resultGrid.Cell(0, 5).Text = "计划跟踪号";
                resultGrid.Cell(0, 6).Text = "生产工单";
                resultGrid.Cell(0, 7).Text = "生产订单子项ID";
                resultGrid.Cell(0, 8).Text = "产品编码";
                // Each formatted column gets the General mask, a fixed number of decimals and
                // right alignment. The same fc variable is reused for every column formatted
                // below.
                var fc = resultGrid.Column(8);
                fc.Mask = FlexCell.MaskEnum.General;
                fc.DecimalLength = 6;
                fc.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 9).Text = "产品名称";
                resultGrid.Cell(0, 10).Text = "产品是否状态控制";
                fc = resultGrid.Column(10);
                fc.Mask = FlexCell.MaskEnum.General;
                fc.DecimalLength = 0;
                fc.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = "计划生产量";
                fc = resultGrid.Column(11);
                fc.Mask = FlexCell.MaskEnum.General;
                fc.DecimalLength = 4;
                fc.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = "剩余生产量";
                fc = resultGrid.Column(12);
                fc.Mask = FlexCell.MaskEnum.General;
                fc.DecimalLength = 6;
                fc.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = "生产领料数量";
                fc = resultGrid.Column(13);
                fc.Mask = FlexCell.MaskEnum.General;
                fc.DecimalLength = 2;
                fc.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = "生产开始日";
                resultGrid.Cell(0, 15).Text = "生产截止日";
                resultGrid.Cell(0, 16).Text = "单位";
                resultGrid.Cell(0, 17).Text = "生产单位";
                resultGrid.Cell(0, 18).Text = "生产入层";
                resultGrid.Cell(0, 19).Text = "辅单位";
                resultGrid.Cell(0, 20).Text = "计划生产量";
                resultGrid.Cell(0, 21).Text = "剩余生产量";
                resultGrid.Cell(0, 22).Text = "生产领料数量";
                resultGrid.Cell(0, 23).Text = "生产入库数量";
                resultGrid.Cell(0, 24).Text = "计划辅助量";
                resultGrid.Cell(0, 25).Text = "计划辅助量";
                fc = resultGrid.Column(25);
                fc.Mask = FlexCell.MaskEnum.General;
                fc.DecimalLength = 0;
                fc.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                // The success message is shown only when ExportToExcel returns true. A false
                // return shows nothing.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("导出成功!", "系统提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Clears the sort column and shows the open dialog modally, so the code below runs only
        /// after the dialog closes.
        /// </summary>
        private void OnOpenClick(object e, EventArgs o)
        {
            App.Records.SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            // The sync runs only when the dialog left a non-empty client version and did not set
            // the cancelled flag.
            if (!string.IsNullOrEmpty(App.Records.SessionState.ClientVersion) && !App.Records.SessionState.IsCancelled)
            {
                // RunDataSync runs on the UI thread, so the wait cursor stays up until it returns.
                Cursor = Cursors.WaitCursor;
                DataLoading.SyncWorker worker = new DataLoading.SyncWorker();
                // The worker is given this form as its host before it starts.
                worker.HostForm = this;
                worker.RunDataSync();
                Cursor = Cursors.Default;
            }
        }
    }
}
