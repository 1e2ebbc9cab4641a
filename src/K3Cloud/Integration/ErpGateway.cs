/*
 * Wraps calls to the K3Cloud Web API client for a WinForms app. Each public static method builds a
 * new client from SessionState.ServerUrl and validates a login. Only when LoginResultType is 1
 * does it go on to View a form record or run SQL text through ExecuteBillQuery. Credentials come
 * from SessionState in two pairs: some methods send UserName and Password, others LoginName and
 * AccountCode, so both pairs must be set before calling. Two methods write the order's currency
 * back into SessionState, and HasMatchingRecord then reuses that value in its own query.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Records;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
namespace K3Cloud.Integration
{
    internal partial class ErpGateway
    {
        public K3Cloud数据接口.MainForm mainForm;
        /// <summary>
        /// Logs in with UserName/Password, views a CN_Cod2Cus record by Id and returns the
        /// response's ResponseStatus.IsSuccess. A failed login returns false without showing any
        /// message.
        /// </summary>
        public static bool IsViewSuccessful(string p_RecNo)
        {
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.UserName,
                SessionState.Password, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                //注意格式,id也是字符串格式
                var result2 = cli.View("CN_Cod2Cus", "{\"Id\":\"" + p_RecNo + "\"}");
                var dyna = JObject.Parse(result2);
                string sCode = dyna["Result"]["ResponseStatus"]["IsSuccess"].ToString();
                bool bState = dyna["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                return bState;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uses the same login-and-view steps for a SAL_SALEORDER record, but with
        /// LoginName/AccountCode credentials. Besides returning IsSuccess, it copies the order's
        /// currency id and currency field text into SessionState.PageIndex and
        /// SessionState.FilterExpression.
        /// </summary>
        public static bool ValidateAndLoadView(string p_RecNo)
        {
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.LoginName,
                SessionState.AccountCode, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                //注意格式,id也是字符串格式
                var result2 = cli.View("SAL_SALEORDER", "{\"Id\":\"" + p_RecNo + "\"}");
                var dyna = JObject.Parse(result2);
                string sCode = dyna["Result"]["ResponseStatus"]["IsSuccess"].ToString();
                bool bState = dyna["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                //获取币别
                SessionState.PageIndex = dyna["Result"]["Result"]["PayCondition_LK"]["FCURRENCYID_Id"].Value<int>();
                SessionState.FilterExpression = dyna["Result"]["Result"]["PayCondition_LK"]["FCURRENCYID"].Value<string>();
                return bState;
            }
            else
            {
                // Reached only when LoginResultType is not 1. The box is modal, so the call blocks
                // until the user closes it and then returns false.
                MessageBox.Show("登陆SK3成功" ,"K3Cloud接口");
                return false;
            }
        }

        /// <summary>
        /// Views a BD_STOCK record by Id with UserName/Password credentials and returns IsSuccess.
        /// A failed login shows the message box and returns false.
        /// </summary>
        public static bool CheckViewWithAlert(string p_RecNo)
        {
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.UserName,
                SessionState.Password, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                //注意格式,id也是字符串格式
                var result2 = cli.View("BD_STOCK", "{\"Id\":\"" + p_RecNo + "\"}");
                var dyna = JObject.Parse(result2);
                string sCode = dyna["Result"]["ResponseStatus"]["IsSuccess"].ToString();
                bool bState = dyna["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                return bState;
            }
            else
            {
                MessageBox.Show("登陆SK3成功" ,"K3Cloud接口");
                return false;
            }
        }

        /// <summary>
        /// Follows the same steps as CheckViewWithAlert, but against BD_AUXPROPVALUE.
        /// </summary>
        public static bool IsViewSuccessfulWithAlert(string p_RecNo)
        {
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.UserName,
                SessionState.Password, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                //注意格式,id也是字符串格式
                var result2 = cli.View("BD_AUXPROPVALUE", "{\"Id\":\"" + p_RecNo + "\"}");
                var dyna = JObject.Parse(result2);
                string sCode = dyna["Result"]["ResponseStatus"]["IsSuccess"].ToString();
                bool bState = dyna["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                return bState;
            }
            else
            {
                MessageBox.Show("登陆SK3成功" ,"K3Cloud接口");
                return false;
            }
        }

        //获取单据编码
        public static string QueryFirstValue(string ColName, string Num, string TabName)
        {
            // An empty column name returns "" before any login or network call. A null name is not
            // caught here and reaches QuoteIdentifier, which turns it into [].
            if (ColName == "") return "";
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.LoginName,
               SessionState.AccountCode, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                // The bill number is held in a T-SQL variable, and the WHERE clause compares
                // against @BILLNO. Single quotes in the value are doubled, so O'1 becomes 'O''1',
                // and null becomes an empty string.
                string sVar = "@BILLNO NVARCHAR(100)";
                string sCol = QuoteIdentifier(ColName);
                string r = "DECLARE " + sVar + "='" + (Num ?? "").Replace("'", "''") + "'; SELECT TOP 1 " + sCol + " AS " + sCol + " FROM " + QuoteIdentifier(TabName) + " WHERE FBILLNO=@BILLNO";
                var re=cli.ExecuteBillQuery(r);
                // Returns the first column of the first row as text. An empty result returns "",
                // the same value as a failed login or an empty column name.
                if (re.Count > 0)
                {
                    var list = re[0];
                    string aa = list[0].ToString();
                    return aa;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Wraps each dot-separated part in brackets and doubles any closing bracket. For example,
        /// dbo.T_SAL becomes [dbo].[T_SAL] and a]b becomes [a]]b]; null or empty input yields [].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            string[] parts = (name ?? "").Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                parts[i] = "[" + parts[i].Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Runs a TOP 1 query on SAL_SALEORDER by FBILLNO and converts the row's first column to
        /// int. Because a missing row or a failed login also returns 0, callers cannot tell those
        /// cases from a stored value of 0.
        /// </summary>
        public static int QueryFirstInt(string Num)
        {
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.UserName,
               SessionState.Password, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                string r = "SELECT TOP 1 * FROM SAL_SALEORDER WHERE FBILLNO='" + (Num ?? "").Replace("'", "''") + "'";
                var re = cli.ExecuteBillQuery(r);
                int count = re.Count;
                // TOP 1 limits the result to at most one row, so this test only separates found
                // from not found.
                if (count == 1)
                {
                    List<Object> list = re[0];
                    return Convert.ToInt32(list[0]);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        //获取币别内码
        public static int ViewIntValue(string Num)
        {
            // Any exception, such as a missing JSON path or a network failure, is caught and
            // reported as 0, the same value as a failed login.
            try
            {
                var cli = (new K3CloudApiClient(SessionState.ServerUrl));
                var result = cli.ValidateLogin(SessionState.AccountId, SessionState.LoginName,
                   SessionState.AccountCode, SessionState.LanguageId);
                var val = JObject.Parse(result)["LoginResultType"].Value<int>();
                if (val == 1)
                {
                    // Looks the order up by Number rather than Id and reads FCURRENCYID_Id
                    // directly under Result.Result.
                    var result2 = cli.View("SAL_SALEORDER", "{\"Number\":\"" + Num + "\"}");
                    JObject dyna = JObject.Parse(result2);
                    int idCurr = dyna["Result"]["Result"]["FCURRENCYID_Id"].Value<int>();
                    return idCurr;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns true only when the entry query yields exactly one row. strPSName is the order Id
        /// passed to View, while strBillNo and strEntryNo feed the SQL.
        /// </summary>
        public static bool HasMatchingRecord(string strBillNo,
                                      string strEntryNo,
                                      string strPSName,
                                      Int32 iType)
        {
            var cli = (new K3CloudApiClient(SessionState.ServerUrl));
            var result = cli.ValidateLogin(SessionState.AccountId, SessionState.UserName,
               SessionState.Password, SessionState.LanguageId);
            var val = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (val == 1)
            {
                string result2 = cli.View("SAL_SALEORDER", "{\"Id\":\"" + strPSName + "\"}");
                //API明细 数据获取
                JObject dyna = JObject.Parse(result2);
                string strCode = dyna["Result"]["ResponseStatus"]["IsSuccess"].ToString();
                bool bIsSuccess= dyna["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                //获取币别
                SessionState.PageIndex=dyna["Result"]["Result"]["PayCondition_LK"]["FCURRENCYID_Id"].Value<int>();
                string strSql = "";
                List<List<object>> re;
                //20190426 单号为空时 根据业务序号获取产品明细
                if (iType == 1 && strBillNo != "")
                {
                    strSql = "SELECT TOP 1 * FROM SAL_ORDERENTRY WHERE FID='"+ (strBillNo ?? "").Replace("'", "''") + "' AND FENTRYID='" + (strEntryNo ?? "").Replace("'", "''") + "'";
                }
                else
                {
                    // PageIndex is an int, so it is concatenated without quotes; a value of 7
                    // gives AND FSEQ=7.
                    strSql = "SELECT TOP 1 * FROM SAL_ORDERENTRY WHERE FID=(SELECT TOP 1 FID FROM SAL_SALEORDER WHERE FBILLNO='" + (strBillNo ?? "").Replace("'", "''") +"') AND FENTRYID='" + (strEntryNo ?? "").Replace("'", "''") + "' AND FSEQ="+ SessionState.PageIndex +"";
                }
                re=cli.ExecuteBillQuery(strSql);
                int iCount = re.Count;
                if (iCount == 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

    }
}
