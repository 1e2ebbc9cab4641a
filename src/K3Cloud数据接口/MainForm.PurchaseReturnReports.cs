/*
 * Holds four form event handlers that share the static SessionState and the resultGrid control.
 * Two of them log in with the stored credentials, query PUR_MRB bills for one purchasing
 * organisation and the picked date range, fill resultGrid and export it to Excel. They differ only
 * in how many fields they fetch: 18 fields into a 19-column grid, or 21 fields into a 22-column
 * grid. The other two clear the pending file path, show the shared FrmOpenA dialog, and then run
 * either DataSyncTask or ImportWorker under a wait cursor, depending on what the dialog left in
 * SessionState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using FlexCell;
using App.Records;
using K3DataSync;
using DataSync4;



namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Builds a fresh client and logs in on every click, so nothing from an earlier query is
        /// reused. If the login does not succeed, the method returns without touching the grid and
        /// without any message.
        /// </summary>
        private void QueryAndExportBills19Columns(object sender, EventArgs e)
        {

            var client = new K3CloudApiClient(SessionState.ServerUrl);
            //登陆
            var result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

            //返回示例result：{"LoginResultType":1,"Context":null,"KDSVCSessionId":null,"Message":"登录成功！","MobilePhone":""} 
            //result格式化为JSON对象
            JObject jsonAuth = JObject.Parse(result);
            //获取登陆结果代码，0=失败，1=成功
            int code = jsonAuth["LoginResultType"].Value<int>();
            // Only a LoginResultType of exactly 1 continues. Any other value falls through
            // silently.
            if (code == 1)
            {
                //调用表单查询接口查询多条数据
                string FormId = "PUR_MRB";
                // The order of these keys fixes the index of each value in a returned row: ls[k]
                // is written to grid column k+1. Adding or reordering a key means changing the
                // loop, the header cells and resultGrid.Cols together.
                string FieldKey = "FID, FDATE, FBILLTYPEID, FBUSINESSTYPE, FBILLNO, FBILLSTATUS,FDOCUMENTSTATUS, FSMALLTYPE, FRETURNTYPE, FSUPPLIERID, FPURCHASEDEPTID, FPURCHASERID, FDESCRIPTION, FBILLCREATORID, FDEMANDORGID, FPURORGID, FAPPROVEDATE, FAPPROVERID";
                // The company id is quoted by doubling any single quote, and null is treated as an
                // empty string. Both date bounds use only the date part and are inclusive. They
                // are formatted with the current culture's short date pattern, so the filter text
                // changes with the machine's regional settings.
                string FilterString = " FPURORGID.FNumber='" + (SessionState.CompanyId ?? "").Replace("'", "''") + "' AND FDATE>='" + StartDatePicker.Value.Date.ToShortDateString() + "' AND FDATE<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";//查询条件
                int StartRow = 0;
                int Limit = 0;
                int TopRowCount = 0;
                JObject paramJO = new JObject();
                paramJO.Add("FormId", FormId);
                paramJO.Add("FieldKeys", FieldKey);
                paramJO.Add("FilterString", FilterString);
                paramJO.Add("StartRow", StartRow);
                paramJO.Add("Limit", Limit);
                paramJO.Add("TopRowCount", TopRowCount);
                // ExecuteBillQuery takes the parameters as one compact JSON string, not as a
                // JObject.
                var resultQuery = paramJO.ToString(Newtonsoft.Json.Formatting.None);
                // Each returned row is a List<object> whose values follow the FieldKeys order.
                var lsSource = client.ExecuteBillQuery(resultQuery); //查询结果

                // One extra row holds the headers in row 0. For example, 5 records give 6 rows,
                // with data in rows 1 to 5. With no records, only the header row is left, and it
                // is still exported.
                resultGrid.Rows = lsSource.Count + 1;
                // Column 0 holds the row numbers, so 19 columns leave columns 1 to 18 for the 18
                // fields.
                resultGrid.Cols = 19;
                int i;
                if (lsSource.Count > 0)
                {

                    for (i = 0; i < lsSource.Count; i++)
                    {
                        List<object> ls = lsSource[i];
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(ls[0]);
                        // Convert.ToDateTime returns DateTime.MinValue for a null value, so an
                        // empty date shows as that minimum date rather than as a blank cell.
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(ls[1]).ToShortDateString();
                        // A direct (string) cast gives null Text for a null value, but it throws
                        // InvalidCastException if the value is any non-string type.
                        // Convert.ToString on the other lines accepts any type.
                        resultGrid.Cell(i + 1, 3).Text = (string)ls[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)ls[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)ls[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(ls[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(ls[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(ls[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(ls[8]);
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(ls[9]);
                        resultGrid.Cell(i + 1, 11).Text = Convert.ToString(ls[10]);
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(ls[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(ls[12]);
                        resultGrid.Cell(i + 1, 14).Text = (string)ls[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)ls[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)ls[15];
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(ls[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(ls[17]);


                    }
                }
                // Headers are the raw field keys. They are written after the data, into row 0,
                // which the loop never touches.
                resultGrid.Cell(0, 1).Text = "FID";
                resultGrid.Cell(0, 2).Text = "FDATE";
                resultGrid.Cell(0, 3).Text = "FBILLTYPEID";
                        resultGrid.Cell(0, 4).Text = "FBUSINESSTYPE";
                        resultGrid.Cell(0, 5).Text = "FBILLNO";
                        resultGrid.Cell(0, 6).Text = "FBILLSTATUS";
                        resultGrid.Cell(0, 7).Text = "FDOCUMENTSTATUS";
                // Columns 7 and 8 show as numbers with six decimals, column 9 with two, and column
                // 18 with none. Every other column keeps the grid's default text formatting.
                resultGrid.Column(7).Mask = MaskEnum.Numeric;
                resultGrid.Column(7).DecimalLength = 6;
                resultGrid.Column(7).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 8).Text = "FSMALLTYPE";
                resultGrid.Column(8).Mask = MaskEnum.Numeric;
                resultGrid.Column(8).DecimalLength = 6;
                resultGrid.Column(8).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 9).Text = "FRETURNTYPE";
                resultGrid.Column(9).Mask = MaskEnum.Numeric;
                resultGrid.Column(9).DecimalLength = 2;
                resultGrid.Column(9).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = "FSUPPLIERID";
                        resultGrid.Cell(0, 11).Text = "FPURCHASEDEPTID";
                        resultGrid.Cell(0, 12).Text = "FPURCHASERID";
                        resultGrid.Cell(0, 13).Text = "FDESCRIPTION";
                        resultGrid.Cell(0, 14).Text = "FBILLCREATORID";
                        resultGrid.Cell(0, 15).Text = "FDEMANDORGID";
                        resultGrid.Cell(0, 16).Text = "FPURORGID";
                        resultGrid.Cell(0, 17).Text = "FAPPROVEDATE";
                resultGrid.Cell(0, 18).Text = "FAPPROVERID";
                resultGrid.Column(18).Mask = MaskEnum.Numeric;
                resultGrid.Column(18).DecimalLength = 0;
                resultGrid.Column(18).Alignment = AlignmentEnum.RightCenter;

                // Turns on the numbering in column 0 for the data rows.
                resultGrid.DisplayRowNumber = true;
                // The success message appears only when ExportToExcel returns true. A false result
                // shows nothing.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Clears PendingFilePath before the dialog, so no value left by an earlier call is present
        /// while the dialog runs.
        /// </summary>
        private void PickFileAndImport(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            // ShowDialog blocks until the shared Default dialog closes. The dialog is then hidden
            // so that the same instance can be shown again next time.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // Work starts only if the dialog left a non-empty DataSourceName and IsOK is false. In
            // every other case the handler ends after the refresh.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsOK == false)
            {
                // The wait cursor stays on from here until RunSync returns.
                this.Cursor = Cursors.WaitCursor;
                // 使等待光标可见。
                DataSyncTask obj = new DataSyncTask();
                // The task is given this form before RunSync is called.
                obj.MainForm = this;
                obj.RunSync();
                //导入主子表数据 

                this.Cursor = Cursors.Default;


            }
        }

        /// <summary>
        /// Same login, query, fill and export flow as the 19-column export, but with three more
        /// fields at the end of the key list. Two cells are also converted differently: column 10
        /// uses a string cast, and column 11 uses ToString().
        /// </summary>
        private void QueryAndExportBills22Columns(object sender, EventArgs e)
        {

            var client = new K3CloudApiClient(SessionState.ServerUrl);
            //登陆
            var result = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);

            //返回示例result：{"LoginResultType":1,"Context":null,"KDSVCSessionId":null,"Message":"登录成功！","MobilePhone":""} 
            //result格式化为JSON对象
            JObject jsonAuth = JObject.Parse(result);
            //获取登陆结果代码，0=失败，1=成功
            int code = jsonAuth["LoginResultType"].Value<int>();
            if (code == 1)
            {
                //调用表单查询接口查询多条数据
                string FormId = "PUR_MRB";
                // The added keys FPARENTBILLID, FRECEIVEADDRESS and F_RXZT take row indexes 18 to
                // 20, and so land in grid columns 19 to 21.
                string FieldKey = "FID, FDATE, FBILLTYPEID, FBUSINESSTYPE, FBILLNO, FBILLSTATUS,FDOCUMENTSTATUS, FSMALLTYPE, FRETURNTYPE, FSUPPLIERID, FPURCHASEDEPTID, FPURCHASERID, FDESCRIPTION, FBILLCREATORID, FDEMANDORGID, FPURORGID, FAPPROVEDATE, FAPPROVERID, FPARENTBILLID, FRECEIVEADDRESS, F_RXZT";
                string FilterString = " FPURORGID.FNumber='" + (SessionState.CompanyId ?? "").Replace("'", "''") + "' AND FDATE>='" + StartDatePicker.Value.Date.ToShortDateString() + "' AND FDATE<='" + EndDatePicker.Value.Date.ToShortDateString() + "'";//查询条件

                int StartRow = 0;
                int Limit = 0;
                int TopRowCount = 0;
                JObject paramJO = new JObject();
                paramJO.Add("FormId", FormId);
                paramJO.Add("FieldKeys", FieldKey);
                paramJO.Add("FilterString", FilterString);
                paramJO.Add("StartRow", StartRow);
                paramJO.Add("Limit", Limit);
                paramJO.Add("TopRowCount", TopRowCount);
                var resultQuery = paramJO.ToString(Newtonsoft.Json.Formatting.None);
                var lsSource = client.ExecuteBillQuery(resultQuery); //查询结果

                resultGrid.Rows = lsSource.Count + 1;
                // Twenty-two columns give column 0 to the row numbers and columns 1 to 21 to the
                // 21 fields.
                resultGrid.Cols = 22;
                int i;
                if (lsSource.Count > 0)
                {

                    for (i = 0; i < lsSource.Count; i++)
                    {
                        List<object> ls = lsSource[i];
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(ls[0]);
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(ls[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)ls[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)ls[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)ls[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(ls[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(ls[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(ls[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(ls[8]);
                        // The string cast throws if this value is not a string, so column 10
                        // accepts fewer value types here than in the 19-column export.
                        resultGrid.Cell(i + 1, 10).Text = (string)ls[9];
                        // ls[10].ToString() throws NullReferenceException when the value is null,
                        // whereas Convert.ToString would give an empty string.
                        resultGrid.Cell(i + 1, 11).Text = ls[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(ls[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(ls[12]);
                        resultGrid.Cell(i + 1, 14).Text = (string)ls[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)ls[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)ls[15];
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(ls[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(ls[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(ls[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(ls[19]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(ls[20]);

                    }
                }
                resultGrid.Cell(0, 1).Text = "FID";
                resultGrid.Cell(0, 2).Text = "FDATE";
                resultGrid.Cell(0, 3).Text = "FBILLTYPEID";
                resultGrid.Cell(0, 4).Text = "FBUSINESSTYPE";
                resultGrid.Cell(0, 5).Text = "FBILLNO";
                resultGrid.Cell(0, 6).Text = "FBILLSTATUS";
                resultGrid.Cell(0, 7).Text = "FDOCUMENTSTATUS";
                resultGrid.Column(7).Mask = MaskEnum.Numeric;
                resultGrid.Column(7).DecimalLength = 6;
                resultGrid.Column(7).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 8).Text = "FSMALLTYPE";
                resultGrid.Column(8).Mask = MaskEnum.Numeric;
                resultGrid.Column(8).DecimalLength = 6;
                resultGrid.Column(8).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 9).Text = "FRETURNTYPE";
                resultGrid.Column(9).Mask = MaskEnum.Numeric;
                resultGrid.Column(9).DecimalLength = 2;
                resultGrid.Column(9).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = "FSUPPLIERID";
                resultGrid.Cell(0, 11).Text = "FPURCHASEDEPTID";
                resultGrid.Cell(0, 12).Text = "FPURCHASERID";
                resultGrid.Cell(0, 13).Text = "FDESCRIPTION";
                resultGrid.Cell(0, 14).Text = "FBILLCREATORID";
                resultGrid.Cell(0, 15).Text = "FDEMANDORGID";
                resultGrid.Cell(0, 16).Text = "FPURORGID";
                resultGrid.Cell(0, 17).Text = "FAPPROVEDATE";
                resultGrid.Cell(0, 18).Text = "FAPPROVERID";
                resultGrid.Cell(0, 19).Text = "FPARENTBILLID";
                resultGrid.Cell(0, 20).Text = "FRECEIVEADDRESS";
                resultGrid.Cell(0, 21).Text = "F_RXZT";
                // Here only column 21 gets a zero-decimal numeric mask, and column 18 keeps
                // default formatting. Columns 7 to 9 are formatted as in the 19-column export.
                resultGrid.Column(21).Mask = MaskEnum.Numeric;
                resultGrid.Column(21).DecimalLength = 0;
                resultGrid.Column(21).Alignment = AlignmentEnum.RightCenter;

                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show("导出成功", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// Same dialog, check and wait-cursor steps as PickFileAndImport, but it runs
        /// ImportWorker.RunImport instead of DataSyncTask.RunSync.
        /// </summary>
        private void PickFileAndProcess(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsOK == false)
            {
                this.Cursor = Cursors.WaitCursor;
                // 使等待光标可见。
                ImportWorker obj = new ImportWorker();
                // The worker is given this form before RunImport is called.
                obj.MainWindow = this;
                obj.RunImport();
                //导入主子表数据 

                this.Cursor = Cursors.Default;


            }
        }


    }
}
