/*
 * Three static calls talk to a K3CloudApiClient at SessionState.ServerAddress, and each call makes
 * a new client and validates login with the session's database, template, language and port
 * values. A call goes on only when the parsed login result equals 1. SaveAndAuditBill builds a
 * nested JSON model, saves it, then submits and audits the same bill by number, and returns the
 * saved id. SaveBillGroup sends a flat six-field model through GroupSave. QueryBillId runs a bill
 * query filtered on a code and returns the id from a single matching row. Failure comes back as 0
 * or an empty string and is never thrown, except where a parse or a chained index throws.
 */
using Kingdee.BOS.WebApi.Client;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;

namespace K3Cloud.Integration
{
    internal partial class ErpGateway
    {
        /// <summary>
        /// Returns 0 for every failure: login, save, submit or audit. Callers therefore cannot tell
        /// which stage failed. A non-zero result means all three server steps succeeded.
        /// </summary>
        public static int SaveAndAuditBill(string billNo, string reference)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var isSuccess = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // The login response is parsed and one field is read as an int, and only the value 1
            // lets the method continue.
            var loginResultType = JObject.Parse(isSuccess)[Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227135)].Value<int>();
            if (loginResultType == 1)
            {
                var formId = Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845459512);
                // invoiceType stays an empty array in the model. entity carries exactly one
                // object, which holds a single fixed key/value pair.
                var invoiceType = new JArray();
                var entity = new JArray();
                var bankAccount = new JObject
                {
                    { Resources.StringDecoder.Decode(-976626665 ^ -976626105), Resources.StringDecoder.Decode(1513663460 ^ 1513662910) }
                };
                entity.Add(bankAccount);
                var visualPattern = Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735746428);
                var paidInCapital = "";
                var contactsName = Resources.StringDecoder.Decode(~-1307809919 ^ 1307810320);
                var enterpriseClass = Resources.StringDecoder.Decode(-891464673 ^ -891464067);
                var organizationalNature = Resources.StringDecoder.Decode(245029868 ^ 245029262);
                var corporateGroup = Resources.StringDecoder.Decode(-891464673 ^ -891464067);
                var customerLabel = Resources.StringDecoder.Decode(1740485071 ^ 1740485537);
                var customLabel = "";
                var customLabel1 = "";
                var modelHead = new JObject
                {
                    { Resources.StringDecoder.Decode(-516919413 ^ -516919817), invoiceType },
                    { Resources.StringDecoder.Decode(-9192908 >> 6 ^ -144312), entity },
                    { Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227309), visualPattern },
                    { Resources.StringDecoder.Decode(-958320926 ^ -958321664), paidInCapital },
                    { Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875737), contactsName },
                    { Resources.StringDecoder.Decode(586015962 ^ 586016752), enterpriseClass },
                    { Resources.StringDecoder.Decode(~-836359424 ^ 836360113), organizationalNature },
                    { Resources.StringDecoder.Decode(-1025690180 ^ -1025689898), corporateGroup },
                    { Resources.StringDecoder.Decode(-1944616155 ^ -1944616797), customerLabel },
                    { Resources.StringDecoder.Decode(1321775076 ^ 1321774152), customLabel },
                    { Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080763), customLabel1 }
                };
                var msg = new JObject();
                // The flag is added as the integer 0, not as a boolean.
                int isAutoSubmitAndAudit = 0;
                msg.Add(Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639040575), isAutoSubmitAndAudit);
                var need = new JObject();
                // createOrgId is reused as a scratch variable for four different values. Each Add
                // stores the value the variable holds at that moment, so reassigning it afterwards
                // leaves the earlier entries unchanged.
                string createOrgId = SessionState.FilterExpression;
                need.Add(Resources.StringDecoder.Decode(1787225619 ^ 1787224607), createOrgId);
                msg.Add(Resources.StringDecoder.Decode(951930285 ^ 951929267), need);
                createOrgId = SessionState.FilterExpression;
                var isSortBySeq = new JObject
                {
                    { Resources.StringDecoder.Decode(271989741 << 2 ^ 1087957944), createOrgId }
                };
                msg.Add(Resources.StringDecoder.Decode(-122797193 ^ -122796211), isSortBySeq);
                // billNo is written both directly under msg here and inside the nested rest object
                // below. The reference value is stored next to it.
                createOrgId = billNo;
                msg.Add(Resources.StringDecoder.Decode(-810081490 ^ -810080478), createOrgId);
                createOrgId = reference;
                msg.Add(Resources.StringDecoder.Decode(-982309192 ^ -982310194), createOrgId);
                var rest = new JObject
                { 
                    {Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275197803), billNo}
                };
                msg.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626274359), rest);
                // The timestamp uses the local clock, DateTime.Now, formatted with a decoded
                // format string.
                msg.Add(Resources.StringDecoder.Decode(245029868 ^ 245037180), DateTime.Now.ToString(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474750643)));
                msg.Add(Resources.StringDecoder.Decode(378943817 ^ 378935947), Resources.StringDecoder.Decode(2131130859 << 2 ^ -65406524));
                // msg is attached last, so it appears after all the other head fields in the
                // serialized output.
                modelHead.Add(Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925963), msg);
                var json = modelHead.ToString(Formatting.Indented);
                string jsonString = modelHead.ToString(Formatting.None);
                // The replacement runs on the serialized compact text, not on the JObject. Any
                // matching substring inside billNo or reference is rewritten too. Only this
                // compact string is sent.
                jsonString = jsonString.Replace(Resources.StringDecoder.Decode(378943817 ^ 378945279), Resources.StringDecoder.Decode(-976626665 ^ -976626749));
                string result = client.Save(formId, jsonString);
                JObject resultInfo = JObject.Parse(result);
                // The success flag sits three levels deep in the response. Submit and audit
                // responses are checked along the same path. If any level is missing, the chained
                // indexers throw instead of returning 0.
                bool resultStatus = resultInfo[Resources.StringDecoder.Decode(-1944616155 ^ -1944615733)][(object)Resources.StringDecoder.Decode(1560397665 ^ 1560395935)][(object)Resources.StringDecoder.Decode(-122797193 ^ -122795159)].Value<bool>();
                if (resultStatus)
                {
                    // fid is read right after a successful save. It is returned only if both
                    // submit and audit succeed afterwards.
                    int fid = resultInfo[Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591025290)][(object)Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683316)].Value<int>();
                    var resultArry = JArray.Parse(resultInfo[Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626389507)][(object)Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275192027)].ToString());
                    // Submit and Audit find the bill by splicing billNo between two decoded
                    // fragments, so both rely on the number just saved. The order save, then
                    // submit, then audit is required. If submit or audit fails, the saved bill is
                    // left on the server and 0 is returned.
                    string submitResult = client.Submit(Resources.StringDecoder.Decode(-982309192 ^ -982327226), Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695255192) + billNo + Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19554622));
                    if (!JObject.Parse(submitResult)[Resources.StringDecoder.Decode(-1944616155 ^ -1944615733)][(object)Resources.StringDecoder.Decode(1560397665 ^ 1560395935)][(object)Resources.StringDecoder.Decode(-122797193 ^ -122795159)].Value<bool>())
                        return 0;
                    string auditResult = client.Audit(Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632093137), Resources.StringDecoder.Decode(-1833269755 ^ -1833259427) + billNo + Resources.StringDecoder.Decode(1513663460 ^ 1513653074));
                    if (!JObject.Parse(auditResult)[Resources.StringDecoder.Decode(-1944616155 ^ -1944615733)][(object)Resources.StringDecoder.Decode(1560397665 ^ 1560395935)][(object)Resources.StringDecoder.Decode(-122797193 ^ -122795159)].Value<bool>())
                        return 0;
                    return fid;
                }
                else
                {
                    // The error array is parsed from the failed save response and its first
                    // element's message is read. An empty array makes the [0] index throw before 0
                    // can be returned.
                    var errorArry = JArray.Parse(resultInfo[Resources.StringDecoder.Decode(-12474357 ^ -12472347)][(object)Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081739)][(object)Resources.StringDecoder.Decode(271989741 << 2 ^ 1087956400)].ToString());
                    var errMsg = errorArry[0][(object)Resources.StringDecoder.Decode(1824279551 ^ 1824276971)].ToString();
                    return 0;
                }
            }
            else return 0;
        }

        /// <summary>
        /// Returns billNo unchanged on success and an empty string for a failed login or a failed
        /// group save. The caller compares against "" to detect failure.
        /// </summary>
        public static string SaveBillGroup(int billId, string billNo, string formId)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var isSuccess = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginResultType = JObject.Parse(isSuccess)[Resources.StringDecoder.Decode(-74199989 ^ -74199459)].Value<int>();
            if (loginResultType == 1)
            {
                var groupFormId = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623809706);
                // The model holds two empty strings, a literal 0, the numeric billId, billNo and
                // formId, each under a decoded key. It has no nesting, unlike the save model.
                var modelHead = new JObject {
                    { Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19658326), "" },
                    { Resources.StringDecoder.Decode(437428798 ^ 437477934), 0 },
                    { Resources.StringDecoder.Decode(463176879 ^ 463094921), billId },
                    { Resources.StringDecoder.Decode(1508635977 ^ 1508634949), billNo },
                    { Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454468086), formId },
                    { Resources.StringDecoder.Decode(760075001 >> 2 ^ 190017330), "" }
                };
                var json = modelHead.ToString(Formatting.Indented);
                string jsonString = modelHead.ToString(Formatting.None);
                // The call goes through GroupSave with its own decoded form id, not the formId
                // parameter. The parameter travels only as a field inside the model.
                string result = client.GroupSave(groupFormId, jsonString);
                JObject resultInfo = JObject.Parse(result);
                // Success is read along a three-level path, as in SaveAndAuditBill, and a missing
                // level throws here as well.
                bool resultStatus = resultInfo[Resources.StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136619249)][(object)Resources.StringDecoder.Decode(1295153676 ^ 1295154674)][(object)Resources.StringDecoder.Decode(~1518635174 ^ -1518633145)].Value<bool>();
                if (resultStatus)
                {
                    return billNo;
                }
                else
                {
                    var resultArry = JArray.Parse(resultInfo[Resources.StringDecoder.Decode(-1770644296 ^ -1770644650)][(object)Resources.StringDecoder.Decode(990159936 >> 6 ^ 15471983)][(object)Resources.StringDecoder.Decode(-12474357 ^ -12475889)].ToString());
                    // The first error entry's message is read. An empty error array throws at [0].
                    var errMsg = resultArry[0][(object)Resources.StringDecoder.Decode(1295153676 ^ 1295151128)].ToString();
                    return "";
                }
            }
            else return "";
        }

        /// <summary>
        /// Returns the bill id only when the query matches exactly one row. Zero matches, several
        /// matches and a failed login all return 0.
        /// </summary>
        public static int QueryBillId(string billCode)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var isSuccess = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginResultType = JObject.Parse(isSuccess)[Resources.StringDecoder.Decode(1508635977 ^ 1508636511)].Value<int>();
            if (loginResultType == 1)
            {
                var c1 = Resources.StringDecoder.Decode(565976776 ^ 565970078);
                // billCode is concatenated straight into the filter text between decoded
                // fragments, so any quote characters in it become part of the filter.
                var filterString = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623824246) + c1 + Resources.StringDecoder.Decode(1264330365 ^ 1264444959) + billCode + Resources.StringDecoder.Decode(1897733698 << 4 ^ 298950832);
                List<List<object>> queryListInfo = client.ExecuteBillQuery(filterString);
                int billCount = queryListInfo.Count;
                // With two matching rows billCount is 2, and the method returns 0 rather than
                // choosing one.
                if (billCount == 1)
                {
                    var billQueryInfo = queryListInfo[0];

                    // The first column of the single row is taken as the id. Convert.ToInt32
                    // throws if that value is not numeric.
                    var billId = Convert.ToInt32(billQueryInfo[0]);
                    return billId;
                }
                else return 0;
            }
            else return 0;
        }
    }
}
