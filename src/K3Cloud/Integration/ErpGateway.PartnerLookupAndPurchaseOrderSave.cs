/*
 * Both public methods log in to the K3Cloud web API with the connection settings held in
 * SessionState and return early if the login result is not 1. TryLoadBill builds a bill query for
 * a supplier, customer or material and runs it. When exactly one row comes back, it copies that
 * row's columns into StringSettings or SessionState. SaveAndAuditBill builds a purchase-order save
 * payload, then saves, submits and audits it, each step keyed by the bill number the save returns.
 * Each value that TryLoadBill puts into a filter first passes through EscapeJsonFilterValue.
 */
using ApiModel;
using App.Records;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace K3Cloud.Integration
{
    partial class ErpGateway
    {
        /// <summary>
        /// iTag of 1 filters by name only. Any other value also filters by the organization in
        /// wlNO: PurchaseOrgId for suppliers and fstockorgid for every other type.
        /// </summary>
        public static bool TryLoadBill(String sType, String strNO, string wlNO, int iTag)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string LoginResultType = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            JObject jsonLT = JObject.Parse(LoginResultType);
            // Any login result other than 1 returns false without running a query.
            int logR = jsonLT["LoginResultType"].Value<int>();
            if (logR == 1)
            {
                String sWhere = "";
                if (iTag == 1)
                {
                    // The order of FieldKeys fixes the column indexes read after the query, so
                    // reordering or inserting keys here shifts every tr[...] in the supplier
                    // branch below.
                    if (sType == "BD_Supplier")
                    {
                        // 供应商
                        sWhere = "{\"FormId\":\"" + sType + "\",\"FieldKeys\":\"FSupplierId,FNumber,FName,FShortName,FAddress,FTel,FEMail,FContact,FFax\",\"FilterString\":\"fName='" + EscapeJsonFilterValue(strNO) + "' and FFORBIDSTATUS=0\"}";
                    }
                    else if (sType == "BD_Customer")
                    {
                        sWhere = "{\"FormId\":\"" + sType + "\",\"FieldKeys\":\"FCUSTID,FNumber,FName\",\"FilterString\":\"fName='" + EscapeJsonFilterValue(strNO) + "' and FFORBIDSTATUS=0\"}";
                    }
                    else 
                    {
                        sWhere = "{\"FormId\":\"" + sType + "\",\"FieldKeys\":\"FMATERIALID,FNumber,FName\",\"FilterString\":\"fName='" + EscapeJsonFilterValue(strNO) + "' and FFORBIDSTATUS=0\"}";
                    }
                }
                else {

                    if (sType == "BD_Supplier")
                    {
                        // 供应商
                        sWhere = "{\"FormId\":\"" + sType + "\",\"FieldKeys\":\"FSupplierId,FNumber,FName,FShortName,FAddress,FTel,FEMail,FContact,FFax\",\"FilterString\":\"fName='" + EscapeJsonFilterValue(strNO) + "' and PurchaseOrgId='" + EscapeJsonFilterValue(wlNO) + "' and FFORBIDSTATUS=0\"}";
                    }
                    else
                    {
                        // In the organization branch every non-supplier type, BD_Customer
                        // included, is matched on fnumber rather than fName and requests the
                        // FMATERIALID field list.
                        sWhere = "{\"FormId\":\"" + sType + "\",\"FieldKeys\":\"FMATERIALID,FNumber,FName\",\"FilterString\":\"fnumber='" + EscapeJsonFilterValue(strNO) + "' and fstockorgid='" + EscapeJsonFilterValue(wlNO) + "' and FFORBIDSTATUS=0\"}";
                    }
                
                }

                // Each inner list is one row, with values in FieldKeys order.
                List<List<object>> billInfo = client.ExecuteBillQuery(sWhere);

                int k = billInfo.Count;
                // Zero rows and several rows both return false and leave all settings unchanged,
                // so an ambiguous name never overwrites them.
                if (k == 1)
                {
                    if(sType == "BD_Supplier")
                    {
                        List<object> tr = billInfo[0];
                        // The indexes follow the supplier FieldKeys: 2 is FName, 3 FShortName, 4
                        // FAddress, 5 FTel, 6 FEMail, 7 FContact and 8 FFax. Index 0 (FSupplierId)
                        // and index 1 (FNumber) are not read.
                        StringSettings.EndpointUrl = Convert.ToString(tr[3]);
                        StringSettings.ProfileName = Convert.ToString(tr[2]);
                        StringSettings.RegionCode = Convert.ToString(tr[4]);
                        StringSettings.ChannelName = Convert.ToString(tr[5]);
                        SessionState.ContactEmail = Convert.ToString(tr[6]);
                        StringSettings.TenantCode = Convert.ToString(tr[7]);
                        StringSettings.ModuleName = Convert.ToString(tr[8]);
                    }
                    else
                    {
                        List<object> tr = billInfo[0];
                        // Index 2 is FName in both non-supplier field lists, so this works for
                        // customers and materials alike.
                        SessionState.ExportPath = Convert.ToString(tr[2]);
                    }
                    return true;
                }
                else {

                    return false;
                }
                 
            }
            else 
            {

                return false;

            }
        }

        /// <summary>
        /// Null is returned unchanged, and string concatenation then adds nothing between the
        /// quotes. Single quotes are doubled so the value stays inside the filter's quoted literal.
        /// Backslashes are escaped before double quotes, so the backslash added for a quote is not
        /// doubled again. For example, O'Neil "A" becomes O''Neil \"A\".
        /// </summary>
        private static string EscapeJsonFilterValue(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''").Replace("\\", "\\\\").Replace("\"", "\\\"");
        }

        /// <summary>
        /// Logs in, saves a purchase order, then submits and audits it. Returns the new bill
        /// number, or an empty string when the login, the save, the submit or the audit fails.
        /// </summary>
        public static String SaveAndAuditBill(String strNO, String objectType, String woid)
        {

            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string LoginResultType = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            JObject jsonLT = JObject.Parse(LoginResultType);
            int logR = jsonLT["LoginResultType"].Value<int>();
            if (logR == 1)
            {
                string FormId = "PUR_PurchaseOrder";
                //创建父实体
                JArray NeedUpDateFields = new JArray();
                JArray NeedReturnFields = new JArray();
                // These option flags go to the save call as strings, either "false" or empty, not
                // as JSON booleans.
                string IsDeleteEntry = "false";
                string SubSystemId = "";
                string IsVerifyBaseDataField = "";
                string IsEntryBatchFill = "false";
                string ValidateFlag = "false";
                string NumberSearch = "false";
                string IsAutoAdjustField = "";
                string InterationFlags = "";
                string IgnoreInterationFlag = "";
                JObject Data = new JObject();
                Data.Add("NeedUpDateFields", NeedUpDateFields);
                Data.Add("NeedReturnFields", NeedReturnFields);
                Data.Add("IsDeleteEntry", IsDeleteEntry);
                Data.Add("SubSystemId", SubSystemId);
                Data.Add("IsVerifyBaseDataField", IsVerifyBaseDataField);
                Data.Add("IsEntryBatchFill", IsEntryBatchFill);
                Data.Add("ValidateFlag", ValidateFlag);
                Data.Add("NumberSearch", NumberSearch);
                Data.Add("IsAutoAdjustField", IsAutoAdjustField);
                Data.Add("InterationFlags", InterationFlags);
                Data.Add("IgnoreInterationFlag", IgnoreInterationFlag);

                //创建子实体
                JObject Model = new JObject();
                // FID 0 asks the save to create a new bill rather than update one.
                Model.Add("FID", 0);
                Model.Add("FNumber", strNO);

                JObject FPurchaseDeptId = new JObject();
                FPurchaseDeptId.Add("FNumber", SessionState.CompanyName);

                Model.Add("FPurchaseDeptId", FPurchaseDeptId);
                // The same object is added under both keys, so the department and the purchaser
                // both carry SessionState.CompanyName as their FNumber.
                Model.Add("FPurchaserId", FPurchaseDeptId);

                JObject FMaterialId = new JObject();
                FMaterialId.Add("FNumber", strNO);
                Model.Add("FMaterialId", FMaterialId);

                JObject FUnitID = new JObject();
                FUnitID.Add("FNumber", objectType);
                Model.Add("FUnitID", FUnitID);
                Model.Add("FPriceUnitID", FUnitID);
                // FStockId reuses the material object, so the stock is also keyed by strNO.
                Model.Add("FStockId", FMaterialId);

                // ToShortDateString uses the current culture's date format, so the delivery-date
                // text depends on the machine's regional settings.
                string dateTime = DateTime.Now.ToShortDateString();//获取系统当前时间
                Model.Add("FDeliveryDate", dateTime);
                // FDemandOrgId is sent as a bare string, while the other references are objects
                // with an FNumber.
                Model.Add("FDemandOrgId", woid);

                Data.Add("Model", Model);

                // Formatting.None produces compact, single-line JSON for the save call.
                string JSonData = Data.ToString(Formatting.None);//最终提交数据格式

                string json = client.Save(FormId, JSonData);

                //提交
                JObject ResultData = JObject.Parse(json);//json转换为JObject
                // The save response's Result.ResponseStatus.IsSuccess decides the path. Id and
                // Number are read only when the save succeeds.
                bool IsSuccess = ResultData["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                if (IsSuccess)
                {
                    int Fid = ResultData["Result"]["Id"].Value<int>();
                    string FNO = ResultData["Result"]["Number"].Value<string>();
                    // A rejected Submit or Audit returns "", as a failed save does.
                    string submitResult = client.Submit("PUR_PurchaseOrder", "{ \"Ids\": \"" + FNO + "\"}");
                    if (!JObject.Parse(submitResult)["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                    {
                        return "";
                    }
                    // The audit runs only after a successful submit, so the bill moves through
                    // save, submit and audit strictly in that order.
                    string auditResult = client.Audit("PUR_PurchaseOrder", "{ \"Ids\": \"" + FNO + "\"}");
                    if (!JObject.Parse(auditResult)["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                    {
                        return "";
                    }
                    return FNO;
                }
                else
                {
                    // On a failed save the error list is parsed, but the caller still gets only an
                    // empty string.
                    JArray Errors = JArray.Parse(ResultData["Result"]["ResponseStatus"]["Errors"].ToString());
                    string Message = Errors[0]["Message"].ToString();
                    return "";
                }
                
            }
            else
            {

                return "";

            }
        }

    }
}
