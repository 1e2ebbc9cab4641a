/*
 * Two static methods log in to the K3Cloud Web API with the credentials held in
 * App.Records.SessionState, build a bill as a JSON object and save it through K3CloudApiClient.
 * SaveAndAuditDocument saves a delivery notice and, when the save succeeds, records the new Id in
 * SessionState.HeadId, then submits and audits the bill by its number. SaveDocument saves a sales
 * order and stops after the save. Both return the bill number reported by the server, or an empty
 * string when the login or the save does not succeed. Each call creates its own client and logs in
 * again, so no connection is kept between calls.
 */
using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Net.Mail;
using System.IO.Ports;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Drawing.Imaging;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using VB = Microsoft.VisualBasic;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic.Devices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace K3Cloud.Integration
{
    internal partial class ErpGateway
    {
        /// <summary>
        /// e is written to both FQty and FSrcPrice, and o to both FwhId and FSrcTaxPrice, so each
        /// argument supplies two detail fields.
        /// </summary>
        public static string SaveAndAuditDocument(string e, string o)
        {
            K3CloudApiClient K3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
            // ValidateLogin returns a JSON string, and only a LoginResultType of exactly 1 counts
            // as success; any other value returns "" before any bill is built or sent.
            string loginResult = K3CloudApiClient.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int num = Newtonsoft.Json.Linq.JObject.Parse(loginResult)["LoginResultType"].Value<int>();
            bool flag = num != 1;
            string result;
            if (flag)
            {
                result = "";
            }
            else
            {
                string text = "SAL_DELIVERYNOTICE";
                Newtonsoft.Json.Linq.JArray jarray = new Newtonsoft.Json.Linq.JArray();
                Newtonsoft.Json.Linq.JArray jarray2 = new Newtonsoft.Json.Linq.JArray();
                string text2 = "";
                string text3 = "";
                string text4 = "";
                string text5 = "";
                string text6 = "";
                string text7 = "";
                string text8 = "";
                // The header carries empty Model and SubHeadEntity arrays and empty strings for
                // the bill type, organisation, customer and number fields, so any values these
                // need must come from the server side.
                Newtonsoft.Json.Linq.JObject jobject = new Newtonsoft.Json.Linq.JObject();
                jobject.Add("Model", jarray);
                jobject.Add("SubHeadEntity", jarray2);
                jobject.Add("FBillTypeID", text2);
                jobject.Add("FSwType", text3);
                jobject.Add("FNoticeType", text4);
                jobject.Add("FStockOrgId", text5);
                jobject.Add("FCustomerID", text6);
                jobject.Add("FBillNo", text7);
                jobject.Add("FSaleOrgId", text8);
                Newtonsoft.Json.Linq.JObject jobject2 = new Newtonsoft.Json.Linq.JObject();
                jobject2.Add("FMaterialId", 0);
                jobject2.Add("FQty", e);
                jobject2.Add("FwhId", o);
                jobject2.Add("FSrcPrice", e);
                jobject2.Add("FSrcTaxPrice", o);
                // The detail entity is added as a single object rather than as an array of rows,
                // so one call describes one detail line.
                jobject.Add("FDetailEntity", jobject2);
                string text11 = jobject.ToString(Formatting.Indented);
                string text12 = jobject.ToString(Formatting.None);
                // Save takes the form ID "SAL_DELIVERYNOTICE" and the compact, unindented JSON;
                // the reply is parsed and its success flag is read from
                // Result.ResponseStatus.IsSuccess.
                string result2 = K3CloudApiClient.Save(text, text12);
                Newtonsoft.Json.Linq.JObject jobject3 = Newtonsoft.Json.Linq.JObject.Parse(result2);
                bool flag2 = jobject3["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                bool flag3 = flag2;
                if (flag3)
                {
                    int num2 = jobject3["Result"]["Id"].Value<int>();
                    // HeadId is set before Submit and Audit run, so it holds the saved bill's Id
                    // even if either later step is rejected.
                    App.Records.SessionState.HeadId = num2;
                    string result3 = jobject3["Result"]["Number"].Value<string>();
                    // Submit and Audit are both keyed by the returned bill number. For a number X1
                    // the payload is {"CreateOrgId":0,"Numbers":["X1"]}. Submit runs before Audit,
                    // and neither reply is inspected, so the method returns the number whatever
                    // those two calls report.
                    string text13 = K3CloudApiClient.Submit("SAL_DELIVERYNOTICE", "{\"CreateOrgId\":0,\"Numbers\":[\"" + result3 + "\"]}");
                    string text14 = K3CloudApiClient.Audit("SAL_DELIVERYNOTICE", "{\"CreateOrgId\":0,\"Numbers\":[\"" + result3 + "\"]}");
                    result = result3;
                }
                else
                {
                    // On a failed save the Errors array is parsed and the first entry's Message is
                    // read, but the method still returns an empty string to the caller.
                    JArray jarray3 = JArray.Parse(jobject3["Result"]["ResponseStatus"]["Errors"].ToString());
                    string text15 = jarray3[0]["Message"].ToString();
                    result = ("" ?? "");
                }
            }
            string result4 = result;
            return result4;
        }


        /// <summary>
        /// e becomes the FQty of the single sales order entry. The method returns the saved number
        /// or "" and, unlike the delivery notice path, never touches HeadId.
        /// </summary>
        public static string SaveDocument(string e)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient K3CloudApiClient = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerUrl);
            string text = K3CloudApiClient.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int num = Newtonsoft.Json.Linq.JObject.Parse(text)["LoginResultType"].Value<int>();
            bool flag = num != 1;
            string result;
            if (flag)
            {
                result = "";
            }
            else
            {
                string text2 = "SAL_SALEORDER";
                Newtonsoft.Json.Linq.JArray jarray = new Newtonsoft.Json.Linq.JArray();
                Newtonsoft.Json.Linq.JArray jarray2 = new Newtonsoft.Json.Linq.JArray();
                string text3 = "";
                string text4 = "";
                string text5 = "";
                string text6 = "SO201905250058";
                string text7 = "";
                string text8 = "";
                string text9 = "";
                string text10 = "";
                string text11 = "";
                string text16 = "CG000147";
                string text17 = "杭州";
                Newtonsoft.Json.Linq.JObject jobject = new Newtonsoft.Json.Linq.JObject();
                jobject.Add("Model", jarray);
                jobject.Add("SubHeadEntity", jarray2);
                jobject.Add("FBillTypeID", text3);
                jobject.Add("FBillNo", text4);
                jobject.Add("FDate", text5);
                jobject.Add("FSaleOrgId", text6);
                jobject.Add("FCustId", text7);
                jobject.Add("FSettleId", text8);
                jobject.Add("FChargeId", text9);
                jobject.Add("FReceiveId", text10);
                jobject.Add("FSetCurrId", text11);
                // F_PUR_Num in the header and FOrderInterNumber in the entry are both filled from
                // text16, so the two fields always carry the same value.
                jobject.Add("F_PUR_Num", text16);
                Newtonsoft.Json.Linq.JObject jobject4 = new Newtonsoft.Json.Linq.JObject();
                jobject4.Add("FReqSubmitType", 0);
                jobject4.Add("FQty", e);
                Newtonsoft.Json.Linq.JObject jobject3 = new Newtonsoft.Json.Linq.JObject();
                // FDemandType is sent as a nested object whose FNumber is the text17 value, not as
                // a plain string.
                jobject3.Add("FNumber", text17);
                jobject4.Add("FDemandType", jobject3);
                // ToShortDateString follows the current thread culture, so the text written to
                // FDYOrderType and FLocationType varies with the machine's regional settings.
                string text18 = DateTime.Now.ToShortDateString();
                Newtonsoft.Json.Linq.JObject jobject2 = new Newtonsoft.Json.Linq.JObject();
                // The integer returned for the session user is wrapped as {"FNumber": n}, and that
                // same object is added under FSoOrderNo, FOutFirstInspect and FSettleCompanyId.
                int num2 = QueryFirstInt(App.Records.SessionState.UserName);
                jobject2.Add("FNumber", num2);
                jobject4.Add("FSoOrderNo", jobject2);
                jobject4.Add("FDYOrderType", text18);
                jobject4.Add("FOutFirstInspect", jobject2);
                jobject4.Add("FLocationType", text18);
                jobject4.Add("FSettleCompanyId", jobject2);
                jobject4.Add("FOrderInterNumber", text16);
                jobject4.Add("FBillTypeNo", 6);
                jobject4.Add("FSendAddress", "China");
                jobject.Add("FInvoicingAndSaleEntity", jobject4);
                string text19 = jobject.ToString(Formatting.Indented);
                string text20 = jobject.ToString(Formatting.None);
                // Only Save is called for the "SAL_SALEORDER" form; the order is not submitted or
                // audited here.
                string result2 = K3CloudApiClient.Save(text2, text20);
                Newtonsoft.Json.Linq.JObject jobject5 = Newtonsoft.Json.Linq.JObject.Parse(result2);
                bool flag2 = jobject5["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                bool flag3 = flag2;
                string result3;
                if (flag3)
                {
                    int num3 = jobject5["Result"]["Id"].Value<int>();
                    result3 = jobject5["Result"]["Number"].Value<string>();
                }
                else
                {
                    // A failed save is handled as in the delivery notice path: the first error
                    // message is read, and the empty string is what reaches the caller.
                    JArray jarray3 = JArray.Parse(jobject5["Result"]["ResponseStatus"]["Errors"].ToString());
                    string text21 = jarray3[0]["Message"].ToString();
                    result3 = ("" ?? "");
                }
                result = result3;
            }
            string result4 = result;
            return result4;
        }
    }
}
