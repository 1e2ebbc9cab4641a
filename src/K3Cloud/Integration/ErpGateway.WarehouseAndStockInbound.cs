/*
 * Wraps a set of K3Cloud Web API calls that look up, create and post inventory records. They cover
 * an inventory-check lookup, a name lookup and an id lookup against the BD_STOCK form, a group
 * save to BD_STOCK, and an inbound stock bill that is saved, submitted and audited. Every method
 * builds its own K3CloudApiClient from App.Records.SessionState and logs in first, so no client is
 * shared between calls and they can be made in any order. A login whose LoginResultType is not 1
 * makes each method return its empty value (0, 0L or ""). Lookups return a value only when the
 * query yields exactly one row, so zero or several rows give the same empty value as a failed
 * login.
 */
using System;
using System.Collections.Generic;

using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud.Integration
{
    internal partial class ErpGateway
    {
        /// <summary>
        /// Makes a value fit inside a single-quoted filter literal. Null becomes an empty string
        /// and each ' is doubled, so O'Neil becomes O''Neil and the quote cannot end the literal
        /// early.
        /// </summary>
        private static string EscapeFilterValueOrEmpty(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Queries STK_InvCheck for the invcheckresult column and returns it as a long when exactly
        /// one row comes back, else 0L. Only stockOrgNumber, materialNumber, lotText and
        /// locationNumber reach the filter, and only when the batch-size setting is not 1.
        /// </summary>
        public static long QueryFirstBillId(string stockOrgNumber, string materialNumber, string lotText, string locationNumber, string extra, short mode)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginResultType = (int)JObject.Parse(loginResult)["LoginResultType"];
            // Only result type 1 counts as a successful login; any other value skips the query.
            if (loginResultType == 1)
            {
                string formId = "STK_InvCheck";
                string fieldKeys = "invcheckresult";
                // 1=1 keeps the filter valid when no conditions follow and lets each condition
                // start with "and". With BatchSize equal to 1 the filter stays 1=1, so the whole
                // form is queried and the single-row check below decides the result.
                string filter = "1=1";
                if (App.IntSettings.IntSettings2.BatchSize != 1)
                {
                    filter += " and FStockOrgId_Fnumber='" + EscapeFilterValueOrEmpty(stockOrgNumber) + "' and FMATERIALID_Fnumber='" + EscapeFilterValueOrEmpty(materialNumber) + "'  and FLOT_Text='" + EscapeFilterValueOrEmpty(lotText) + "'  and FLocId_Fnumber='" + EscapeFilterValueOrEmpty(locationNumber) + "'";
                }
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject
                {
                    { "FormId", formId },
                    { "FieldKeys", fieldKeys },
                    { "FilterString", filter },
                    { "OrderString", orderString },
                    { "TopRowCount", topRowCount },
                    { "StartRow", startRow },
                    { "Limit", limit }
                };
                string json = query.ToString(Formatting.None);
                List<List<object>> rows = client.ExecuteBillQuery(json);
                int count = rows.Count;
                // Exactly one row is required. For example, two matching lots give a count of 2,
                // and the method returns 0L just as if nothing matched.
                if (count == 1)
                {
                    List<object> row = rows[0];
                    // Convert.ToInt64 accepts the cell whether the client returns it as a number
                    // or as a numeric string.
                    return Convert.ToInt64(row[0]);
                }
                return 0L;
            }
            return 0L;
        }

        /// <summary>
        /// Looks up the FName of the BD_STOCK record whose FNumber equals number. Returns "" when
        /// the login fails or the match is not a single row.
        /// </summary>
        public static string QueryBillFieldText(short number)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginResultType = (int)JObject.Parse(loginResult)["LoginResultType"];
            if (loginResultType == 1)
            {
                string formId = "BD_STOCK";
                string fieldKeys = "FName";
                // number is a short, so its digits go into the quoted literal with no escaping; 5
                // gives FNumber='5'.
                string filter = "FNumber='" + number + "'";
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject query = new JObject
                {
                    { "FormId", formId },
                    { "FieldKeys", fieldKeys },
                    { "FilterString", filter },
                    { "OrderString", orderString },
                    { "TopRowCount", topRowCount },
                    { "StartRow", startRow },
                    { "Limit", limit }
                };
                string json = query.ToString(Formatting.None);
                List<List<object>> rows = client.ExecuteBillQuery(json);
                int count = rows.Count;
                if (count == 1)
                {
                    List<object> row = rows[0];
                    return Convert.ToString(row[0]);
                }
                return "";
            }
            return "";
        }

        /// <summary>
        /// Saves one BD_STOCK record through GroupSave. Returns name when the server reports
        /// success and "" otherwise.
        /// </summary>
        public static string SaveBillGroup2(int number, string name, string stockFlag)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginResultType = (int)JObject.Parse(loginResult)["LoginResultType"];
            if (loginResultType == 1)
            {
                string formId = "BD_STOCK";
                // number is written as a JSON number and FUseOrgId as 0, while FAccountId and
                // FManagerId are sent empty.
                JObject model = new JObject
                {
                    { "FAccountId", "" },
                    { "FUseOrgId", 0 },
                    { "FNumber", number },
                    { "FNAME", name },
                    { "FSTOCKFLAG", stockFlag },
                    { "FManagerId", "" }
                };
                string json = model.ToString(Formatting.None);
                string response = client.GroupSave(formId, json);
                JObject result = JObject.Parse(response);
                // IsSuccess is read from Result.ResponseStatus, and a reply without that path
                // throws instead of returning "".
                bool isSuccess = (bool)result["Result"]["ResponseStatus"]["IsSuccess"];
                if (isSuccess)
                {
                    return name;
                }
                JArray entities = JArray.Parse(result["Result"]["ResponseStatus"]["SuccessEntitys"].ToString());
                string id = entities.Count > 0 ? entities[0]["Id"].ToString() : "";
                return "";
            }
            return "";
        }

        /// <summary>
        /// Returns the FSTOCKID of the BD_STOCK record whose FNumber equals number, as an int.
        /// Returns 0 after a failed login or when other than one row matches.
        /// </summary>
        public static int QueryBillInt(string number)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginResultType = (int)JObject.Parse(loginResult)["LoginResultType"];
            if (loginResultType == 1)
            {
                string formId = "BD_STOCK";
                // The value is escaped for the filter first and for JSON second, because the query
                // below is built as a raw string rather than through JObject.
                string filterValue = JsonConvert.ToString(EscapeFilterValueOrEmpty(number));
                // JsonConvert.ToString quotes and JSON-escapes the value, and Substring strips the
                // outer quotes so the text can sit inside this hand-built JSON string. For
                // example, O'Neil becomes O''Neil after EscapeFilterValueOrEmpty, then "O''Neil" after
                // JsonConvert.ToString, and is inserted as O''Neil. A value of a\b is inserted as
                // a\\b.
                string query = "{\"FormId\":\"" + formId + "\",\"FieldKeys\":\"FSTOCKID\",\"FilterString\":\"FNumber='" + filterValue.Substring(1, filterValue.Length - 2) + "'\",\"OrderString\":\"\",\"TopRowCount\":0,\"StartRow\":0,\"Limit\":0}";
                List<List<object>> rows = client.ExecuteBillQuery(query);
                int count = rows.Count;
                if (count == 1)
                {
                    List<object> row = rows[0];
                    // Convert.ToInt32 converts a numeric or string cell. A value beyond int range
                    // throws OverflowException rather than returning 0.
                    int value = Convert.ToInt32(row[0]);
                    return value;
                }
                return 0;
            }
            return 0;
        }

        /// <summary>
        /// Creates an STK_INSTOCK bill, then submits and audits it. Returns stockerId only when all
        /// three steps succeed and "" otherwise.
        /// </summary>
        public static string SaveSubmitAndAudit(string stockerId, string stockOrgId)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginResultType = (int)JObject.Parse(loginResult)["LoginResultType"];
            if (loginResultType == 1)
            {
                string formId = "STK_INSTOCK";
                JArray subEntity = new JArray();
                JArray entity = new JArray();
                // These header values are the same on every call. Only stockerId, stockOrgId, the
                // location number and the approve date vary.
                string billTypeId = "2";
                string businessType = "";
                string stockOrg = "ST09_SYS";
                string stockDirect = "1";
                string deptId = "1";
                string ownerIdHead = "ST09_SYS";
                string transferBizTypeId = "";
                string stockerIdField = "";
                string stockerGroupId = "";
                // The header fields and empty entity arrays sit at the top level of the request.
                // The per-call values go in the nested Model object added below.
                JObject data = new JObject
                {
                    { "FSUBENTITY", subEntity },
                    { "FENTITY", entity },
                    { "FBILLTYPEID", billTypeId },
                    { "FBUSINESSTYPE", businessType },
                    { "FSTOCKORGID", stockOrg },
                    { "FSTOCKDIRECT", stockDirect },
                    { "FDEPTID", deptId },
                    { "FOWNERIDHEAD", ownerIdHead },
                    { "FTRANSFERBIZTYPEID", transferBizTypeId },
                    { "FSTOCKERID", stockerIdField },
                    { "FSTOCKERGROUPID", stockerGroupId }
                };
                JObject model = new JObject
                {
                    { "FBILLTYPEID", 0 },
                    { "FSTOCKORGID", stockOrgId },
                    { "FSTOCKERID", stockerId }
                };
                // One FNUMBER object, taken from the session's CompanyName, is used for both
                // FLOCATIONID and FSTOCKLOCID.
                JObject location = new JObject
                {
                    { "FNUMBER", App.Records.SessionState.CompanyName }
                };
                model.Add("FLOCATIONID", location);
                model.Add("FSTOCKLOCID", location);
                // ToShortDateString follows the current culture, so the date text sent depends on
                // the machine's regional settings.
                string approveDate = DateTime.Now.ToShortDateString();
                model.Add("FAPPROVEDATE", approveDate);
                data.Add("Model", model);
                string json = data.ToString(Formatting.None);
                // Submit and Audit run only after the save succeeds, and in that order. A failed
                // submit or audit returns "", as a failed save does.
                string response = client.Save(formId, json);
                JObject result = JObject.Parse(response);
                bool isSuccess = (bool)result["Result"]["ResponseStatus"]["IsSuccess"];
                if (isSuccess)
                {
                    // The new bill id from the save is passed to Submit and Audit as a string
                    // inside the Ids field; id 1001 gives {"Ids":"1001"}.
                    int id = (int)result["Result"]["Id"];
                    string submitResult = client.Submit("STK_InStock", "{\"Ids\":\"" + id + "\"}");
                    if (!(bool)JObject.Parse(submitResult)["Result"]["ResponseStatus"]["IsSuccess"])
                    {
                        return "";
                    }
                    string auditResult = client.Audit("STK_InStock", "{\"Ids\":\"" + id + "\"}");
                    if (!(bool)JObject.Parse(auditResult)["Result"]["ResponseStatus"]["IsSuccess"])
                    {
                        return "";
                    }
                    return stockerId;
                }
                JArray entities = JArray.Parse(result["Result"]["ResponseStatus"]["SuccessEntitys"].ToString());
                string entityId = entities.Count > 0 ? entities[0]["Id"].ToString() : "";
                // A failed save returns "", the same value as a failed submit, audit or login, so
                // the caller cannot tell which step failed.
                return "";
            }
            return "";
        }
    }
}
