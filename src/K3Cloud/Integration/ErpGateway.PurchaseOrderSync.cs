/*
 * Creates a purchase order in the ERP through its web API, then submits and audits it. It logs in
 * with the connection values held in App.Records.SessionState, builds one save request from the
 * arguments, those session values and fixed field values, and then runs Save, Submit and Audit in
 * that order. Each step runs only if the one before it reported success, and any failure ends the
 * call with 0.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud.Integration
{
    partial class ErpGateway
    {
        /// <summary>
        /// Returns the saved record's Id, or 0 when login fails or the save, submit or audit
        /// reports failure.
        /// FDateYear becomes FDate and FDateMonth becomes the supply organisation number, whatever
        /// the parameter names suggest.
        /// </summary>
        public static int SyncDocument(string FBillNo, string FDateYear, string FDateMonth)
        {
            // A new client is created on every call, so each sync logs in again and no session
            // carries over between calls.
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            var resultValidateLogin = JObject.Parse(loginResult);
            var LoginResultType = resultValidateLogin["LoginResultType"].Value<int>();
            // Only a LoginResultType of 1 lets the request be built; any other value returns 0
            // straight away.
            if (LoginResultType == 1)
            {
                #region json
                var formId = "PUR_PurchaseOrder";
                JArray NeedReturnFields = new JArray();
                JArray ModelDataFields = new JArray();
                // ModelDataFields holds a single object that maps FormId to Id.
                var formConverType = new JObject() { { "FormId", "Id" } };
                ModelDataFields.Add(formConverType);
                var IsDeleteEntry = "true";
                var SubSystemId = "";
                var IsVerifyBaseDataField = "false";
                var IsEntryBatchFill = "true";
                var ValidateFlag = "true";
                var NumberSearch = "true";
                var IsAutoAdjustField = "false";
                var InterationFlags = "";
                var IgnoreInterationFlag = "";
                // Every option is sent as a string such as "true" rather than as a JSON boolean,
                // and the empty options are sent as empty strings.
                var param = new JObject { { "NeedReturnData", NeedReturnFields },
                    { "ModelDataFields", ModelDataFields },
                    { "IsDeleteEntry", IsDeleteEntry },{ "SubSystemId", SubSystemId },
                    { "IsVerifyBaseDataField", IsVerifyBaseDataField },{ "IsEntryBatchFill",
                    IsEntryBatchFill },{ "ValidateFlag", ValidateFlag },{ "NumberSearch",
                    NumberSearch },{ "IsAutoAdjustField", IsAutoAdjustField },
                    { "InterationFlags", InterationFlags },{ "IgnoreInterationFlag",
                    IgnoreInterationFlag } };
                var Model = new JObject();
                var fid = 0;
                // An FID of 0 asks Save to create a new record instead of updating an existing
                // one.
                Model.Add("FID", fid);
                // The bill type and the supplier both take their FNumber from the same session
                // value, FilterExpression.
                var FBillTypeID = new JObject() { { "FNumber", App.Records.SessionState.FilterExpression } };
                Model.Add("FBillTypeID", FBillTypeID);
                var FBillNo0 = FBillNo;
                Model.Add("FBillNo", FBillNo0);
                var FSupplierId = new JObject() { { "FNumber", App.Records.SessionState.FilterExpression } };
                Model.Add("FSupplierId", FSupplierId);
                var FDate = FDateYear;
                Model.Add("FDate", FDate);
                var FSupplyOrgId = new JObject() { { "FNumber", FDateMonth } };
                Model.Add("FSupplyOrgId", FSupplyOrgId);
                var FBusinessType = "CG";
                Model.Add("FBusinessType", FBusinessType);
                var FCancelStatus = "A";
                Model.Add("FCancelStatus", FCancelStatus);
                // The purchaser, department and manager numbers are fixed, so every order gets the
                // same three regardless of the arguments.
                var FPurchaserId = new JObject() { { "FNumber", "021" } };
                Model.Add("FPurchaserId", FPurchaserId);
                var FPurchDeptId = new JObject() { { "FNumber", "BM000004" } };
                Model.Add("FPurchDeptId", FPurchDeptId);
                Model.Add("FIsTax", "false");
                Model.Add("FClosed", "false");
                Model.Add("FOutFlag", "true");
                Model.Add("FInFlag", "false");
                Model.Add("FCompleteSet", "false");
                Model.Add("FASSPayRecCondition", "true");
                Model.Add("FIsReqTrace", "true");
                Model.Add("FIsVMIBusiness", "true");
                // The exchange rate is fixed at 1, and the tax flag is set to false just above.
                Model.Add("FExchangeRate", 1);
                Model.Add("FMangerId", "032");
                param.Add("Model", Model);
                // The body is serialised compactly with no custom converters.
                string jsonBodystr = param.ToString(Formatting.None, null);
                // The replacement runs on the whole serialised text, so it also changes any
                // matching text inside FBillNo or the date argument.
                jsonBodystr = jsonBodystr.Replace("OriginalText", "ReplacedText");
                var resultSubmit = client.Save(formId, jsonBodystr);
                JObject resultJsonSubmit = JObject.Parse(resultSubmit);
                // Success is read from the Result.ResponseStatus.IsSuccess path of the Save reply.
                var isSuccessSubmit = resultJsonSubmit["Result"]["ResponseStatus"]["IsSuccess"].Value<Boolean>();
                if (isSuccessSubmit)
                {
                    // The Id is read before Submit and Audit run, because it is only returned once
                    // both of those calls succeed.
                    var fbillid = resultJsonSubmit["Result"]["Id"].Value<int>();
                    JArray BillNo = JArray.Parse(resultJsonSubmit["Result"]["SuccessEntitys"].ToString());
                    // Submit and Audit find the record by the FBillNo argument, not by the
                    // returned Id. If either step does not go through, 0 is returned.
                    var resultSubmitBill = client.Submit(formId, "{\"Numbers\":[\"" + FBillNo + "\"]}");
                    if (!JObject.Parse(resultSubmitBill)["Result"]["ResponseStatus"]["IsSuccess"].Value<Boolean>())
                    {
                        return 0;
                    }
                    var resultAudit = client.Audit(formId, "{\"Numbers\":[\"" + FBillNo + "\"]}");
                    if (!JObject.Parse(resultAudit)["Result"]["ResponseStatus"]["IsSuccess"].Value<Boolean>())
                    {
                        return 0;
                    }
                    return fbillid;
                }
                else
                {
                    // On a failed save the first error message is read, but the caller still
                    // receives only 0.
                    var errinfo = JArray.Parse(resultJsonSubmit["Result"]["ResponseStatus"]["Errors"].ToString());
                    var Message = errinfo[0]["Message"].ToString();
                    return 0;
                }
                #endregion
            }
            else
            {
                // A failed login also returns 0, so the caller cannot tell it apart from a failed
                // save, submit or audit.
                return 0;
            }

        }
    }
}
