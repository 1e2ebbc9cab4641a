/*
 * Takes pending rows from a staging SQL Server table, saves a bill for each through the web API
 * client, and calls a stored procedure for each row whose save returned a bill number. RunSync
 * owns the database connection and all form updates. SaveBill makes a fresh login and save for
 * each row and reads only the JSON responses. It shares settings through App.Records.SessionState.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace ErpDataSync2
{
    /// <summary>
    /// Runs the staging sync on the UI thread. It reads pending rows, saves a bill for each through
    /// the web API, then runs the stored procedure for each row whose bill was saved.
    /// </summary>
    sealed class StockSyncJob
    {
        /// <summary>
        /// Set from the first pass over the query. It is then used as the progress bar maximum and
        /// in the per-row label.
        /// </summary>
        public int RowCount = 0;
        public K3Cloud数据接口.MainForm OwnerForm;

        public void RunSync()
        {
            OwnerForm.Lb.Visible = true;
            OwnerForm.Lb.Text = "";
            OwnerForm.Txterr.Text = "";
            DateTime d1 = default(DateTime);

            d1 = DateTime.Now;
            
            double d2 = 0;
            OwnerForm.Txterr.Refresh();
            OwnerForm.txtlog.Text = "";
            OwnerForm.txtlog.Refresh();
            OwnerForm.Lb.Refresh();
            OwnerForm.Refresh();
            // Data Source, Initial Catalog, User ID and Password come from four form text boxes.
            // The same string is reused for the per-row procedure call.
            string strcON = "Data Source=" + OwnerForm.AccountFilterBox.Text + ";Initial Catalog=" + OwnerForm.CompanyFilterBox.Text + ";User ID=" + OwnerForm.MiddleDbUserNameBox.Text + "; Password=" + OwnerForm.MiddleDbPasswordBox.Text;

            //创建数据源的连接
            SqlConnection sqlcon = new SqlConnection(strcON);
            try
            {

                sqlcon.Open();
                string strSql = "select * from Purchase_OrderSource ";
                // Picks rows where dbo.getdatediff(sdate,datetime) holds and czbz is 'N'. A null
                // czbz becomes '' and is skipped. Rows are processed in autoid order.
                strSql = strSql + " where  dbo.getdatediff(sdate,datetime) and isnull(czbz,'')='N' order by autoid ";
                SqlCommand sqlcom = new SqlCommand(strSql, sqlcon);
                SqlCommand obj2 = new SqlCommand();
                obj2.Connection= sqlcon;
                
                SqlDataReader sqlda = sqlcom.ExecuteReader();
                
                System.Data.DataTable objDTBL = new System.Data.DataTable();
                // The first execution only counts rows. The reader opened below runs the same
                // query again to stream them.
                objDTBL.Load(sqlda);
                RowCount = objDTBL.Rows.Count;
                objDTBL.Dispose();
                
                sqlda = sqlcom.ExecuteReader();
                // With zero rows the progress bar is left as it was and the loop body never runs,
                // but the finishing labels are still written.
                if (RowCount > 0)
                {
                    OwnerForm.ProgressIndicator.Maximum = RowCount;
                    OwnerForm.ProgressIndicator.Visible = true;
                    OwnerForm.Lb.Visible = true;
                }
                App.Records.SessionState.IsDirty = false;
                int ii = 1;
                while (sqlda.Read())
                {
                    // The loop runs on the UI thread, so pumping messages here keeps the form
                    // painting and lets other UI events run between rows.
                    System.Windows.Forms.Application.DoEvents();
                    OwnerForm.Lb.Text = "正在处理【" + Convert.ToString(ii) + "】/【" + Convert.ToString(RowCount) + "】/";
                    OwnerForm.Lb.Refresh();
                    OwnerForm.ProgressIndicator.Value = ii;
                    OwnerForm.ProgressIndicator.Refresh();
                    OwnerForm.txtlog.Text = "" + OwnerForm.txtlog.Text + Convert.ToString(DateTime.Now) + @" " + Convert.ToString(sqlda["POID"]) + ";开始读取" + @"
";
                    OwnerForm.Txterr.Refresh();
                    // The procedure runs only for a row whose bill SaveBill saved; a row whose save
                    // failed stays as it is. The procedure's return value is not checked.
                    if (SaveBill(Convert.ToString(sqlda["POID"])) != "")
                    {
                        // POID is passed as a quoted Unicode literal and the second argument is
                        // the fixed text 'N'.
                        string sidss = "exec  [dbo].[ServerZXPur_OrderSource]   " + QuoteSqlString(Convert.ToString(sqlda["POID"])) + "," + "'" + "N" + "'";
                        var ss1 = K3Cloud.Integration.ErpGateway.ExecuteSql(strcON, sidss);
                    }
                    // DateDiff with "n" counts whole minutes since d1. The label shows that count
                    // divided by 60 to two decimals, so 90 minutes shows 1.50.
                    d2 = Microsoft.VisualBasic.DateAndTime.DateDiff("n", d1, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                    OwnerForm.StatusLabel.Text = "累计处理 [" + Microsoft.VisualBasic.Strings.Format(d2 / 60, "0.00") + "] 分";
                    this.OwnerForm.Refresh();
                    ii = ii + 1;
                }
                OwnerForm.ProgressIndicator.Visible = false;
                d2 = Microsoft.VisualBasic.DateAndTime.DateDiff("n", d1, DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                OwnerForm.StatusLabel.Text = "累计处理 [" + Microsoft.VisualBasic.Strings.Format(d2 / 60, "0.00") + "] 分";
                OwnerForm.Lb.Text = "处理结束";
                sqlda.Close();
            }
            finally
            {
                // Disposing the connection also ends any reader still open on it when an exception
                // leaves the try.
                if (sqlcon != null)
                ((IDisposable)sqlcon).Dispose();
            }

        }
        /// <summary>
        /// Null becomes empty, and each single quote is doubled before wrapping in N'...'. For
        /// example, O'Neil becomes N'O''Neil'.
        /// </summary>
        private static string QuoteSqlString(string value)
        {
            return "N'" + (value ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Logs in on every call. It returns "" when login or save fails, otherwise the saved
        /// bill's number. The caller treats any non-empty result as success.
        /// </summary>
        public static String SaveBill(string s)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            // A LoginResultType of 1 counts as logged in. Any other value ends the call with "".
            int loginRespoendResultStatus = JObject.Parse(loginResult)["LoginResultType"].Value<int>();

            if (loginRespoendResultStatus != 1)
            {
                return "";
            }

            string FormID = "REQUISITIONBILLS";
            string Data = @"{
            ""CreateOrgId"": 0,
            ""Numbers"": [""{BillNo}""],
            ""FilterString"": ""{Filter}"",
            ""Ids"": """",
            ""IsSortBySeq"": ""false"",
            ""OrderString"": """",
            ""TopRowCount"": 0,
            ""StartRow"": 0,
            ""Limit"": 0,
            ""SubSystemId"": """"}";
            // Both placeholders are replaced verbatim, with no JSON escaping of the inserted text.
            Data = Data.Replace("{BillNo}", s);
            Data = Data.Replace("{Filter}", App.Records.SessionState.FilterExpression);

            string Response = client.Save(FormID, Data);
            JObject apiObj = JObject.Parse(Response);
            // Success is read from Result.ResponseStatus.IsSuccess. If that path is missing from
            // the response, this line throws rather than returning "".
            bool isSuccess = apiObj["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
            if (isSuccess)
            {
                int billId = apiObj["Result"]["Id"].Value<int>();
                string billNumber = apiObj["Result"]["Number"].Value<string>();
                return billNumber;
            }
            else
            {
                // Reads the first entry of the Errors array, so an empty array throws here.
                // Otherwise the message is read and "" is returned.
                JArray errors = JArray.Parse(apiObj["Result"]["ResponseStatus"]["Errors"].ToString());
                string message = errors[0]["Message"].ToString();
                return "";
            }
        }

    }
}
