/*
 * Saves bills and group records to a K3Cloud server, and looks up a single integer value, through
 * Kingdee's web API client. Every public method creates its own K3CloudApiClient for
 * SessionState.ServerAddress and validates a login with the session's database alias, template,
 * language and port. It goes on only when the login response's status field equals 1. It then
 * builds a Newtonsoft JSON payload, sends it with Save, GroupSave or ExecuteBillQuery, and reads a
 * success flag or rows from the reply. The methods share nothing except the values read from
 * SessionState, so they can be called in any order, and each call logs in again.
 */
using App.Records;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Windows.Forms;

namespace K3Cloud.Integration
{
    internal partial class ErpGateway
    {
        /// <summary>
        /// Sends one bill through client.Save and returns the number that the server's response
        /// reports. The payload holds a model with a zero in its first field, code in its second,
        /// and a single entry carrying code, the session filter expression, number and name. It
        /// returns an empty string when the login status is not 1 or the save reports failure, so
        /// callers cannot tell those two cases apart.
        /// </summary>
        public static string SaveBill(string number, string name, string code)
        {
            // A new client is built for every call, so nothing carries over between saves except
            // what SessionState holds.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // The login reply is parsed and one field is read as an int. Only that number decides
            // whether the save goes ahead.
            var loginStatus = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(1295153676 ^ 1295153178)].Value<int>();
            // Only a status of exactly 1 counts as logged in. Any other value, such as 0, skips
            // straight to returning an empty string.
            if (loginStatus == 1)
            {
                // The form id is passed separately to client.Save. It is not placed inside the
                // JSON payload.
                var formId = Resources.StringDecoder.Decode(1560397665 ^ 1560311209);
                // Both arrays are sent empty. They stay in the payload so those keys are present
                // with array values.
                var updateFields = new JArray();
                var returnFields = new JArray();
                // Of the nine option values, the second, eighth and ninth are empty strings and
                // the rest are decoded constants. All nine are written into the request in numeric
                // order below.
                var saveOption1 = Resources.StringDecoder.Decode(760075001 >> 2 ^ 190019292);
                var saveOption2 = "";
                var saveOption3 = Resources.StringDecoder.Decode(-1375058067 ^ -1375058685);
                var saveOption4 = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224897171);
                var saveOption5 = Resources.StringDecoder.Decode(1241922757 ^ 1241923239);
                var saveOption6 = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087958486);
                var saveOption7 = Resources.StringDecoder.Decode(1897733698 << 4 ^ 298968654);
                var saveOption8 = "";
                var saveOption9 = "";
                // The request's keys serialise in the order they are added: the two arrays, then
                // options one to nine, and finally the model, which is added further down.
                var request = new JObject
                {
                    {
                        Resources.StringDecoder.Decode(-845747266 ^ -845730318),
                        updateFields
                    },
                    {
                        Resources.StringDecoder.Decode(751647727 ^ 751647055),
                        returnFields
                    },
                    {
                        Resources.StringDecoder.Decode(-958320926 ^ -958321626),
                        saveOption1
                    },
                    {
                        Resources.StringDecoder.Decode(-1066751833 ^ -1066751419),
                        saveOption2
                    },
                    {
                        Resources.StringDecoder.Decode(1879443545 ^ 1879444133),
                        saveOption3
                    },
                    {
                        Resources.StringDecoder.Decode(-845747266 ^ -845748076),
                        saveOption4
                    },
                    {
                        Resources.StringDecoder.Decode(1513663460 ^ 1513662634),
                        saveOption5
                    },
                    {
                        Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734201974),
                        saveOption6
                    },
                    {
                        Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638924965),
                        saveOption7
                    },
                    {
                        Resources.StringDecoder.Decode(-1644715538 ^ -1644715454),
                        saveOption8
                    },
                    {
                        Resources.StringDecoder.Decode(-1644715538 ^ -1644715488),
                        saveOption9
                    }
                };
                // The model starts with two fields, and a third field holding the entries array is
                // appended after the entry is built.
                var model = new JObject
                {
                    {
                        Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591991337),
                        0
                    },
                    {
                        Resources.StringDecoder.Decode(1269474787 ^ 1269523405),
                        code
                    }
                };
                var entries = new JArray();
                // The entry nests the session filter expression and the number inside their own
                // one-key objects. It also repeats number as a plain value, so number appears
                // twice in the entry.
                var entry = new JObject
                {
                    {
                        Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33244217),
                        code
                    },
                    {
                        Resources.StringDecoder.Decode(951930285 ^ 951880481),
                        new JObject
                        {
                            { Resources.StringDecoder.Decode(1560397665 ^ 1560396653), SessionState.FilterExpression }
                        }
                    },
                    {
                        Resources.StringDecoder.Decode(539804118 ^ 539821940),
                        new JObject
                        {
                            { Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275188545), number }
                        }
                    },
                    {
                        Resources.StringDecoder.Decode(-845747266 ^ -845746254),
                        number
                    },
                    {
                        Resources.StringDecoder.Decode(-549623992 << 4 ^ -204050186),
                        name
                    }
                };
                // Nesting runs inside out: the entry goes into the array, the array into the
                // model, and the model into the request. The request becomes complete only after
                // the model is added.
                entries.Add(entry);
                model.Add(Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222787522), entries);
                request.Add(Resources.StringDecoder.Decode(-982309192 ^ -982310640), model);
                // Formatting.None produces compact single-line JSON, which is the string passed to
                // client.Save.
                var requestJson = request.ToString(Formatting.None);
                var saveResult = client.Save(formId, requestJson);
                var result = JObject.Parse(saveResult);

                // Success is read three keys deep and converted to bool. If any of those keys is
                // absent, the chained indexers throw instead of yielding false.
                var success = result[Resources.StringDecoder.Decode(1508635977 ^ 1508635303)][Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643458549)][Resources.StringDecoder.Decode(1340944928 ^ 1340947006)].Value<bool>();
                if (success == true)
                {
                    // On success an integer id and the saved number are both read from the
                    // response, and the method returns the number string.
                    var id = result[Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734203122)][Resources.StringDecoder.Decode(1164412270 ^ 1164412724)].Value<int>();
                    var savedNumber = result[Resources.StringDecoder.Decode(-1644715538 ^ -1644714496)][Resources.StringDecoder.Decode(-936252426 ^ -936254526)].Value<string>();
                    return savedNumber;
                }
                else
                {
                    // The error token is converted to text and parsed again as a JArray, so it
                    // must serialise as a JSON array. The first element's message field is then
                    // read before the method returns an empty string.
                    var errors = JArray.Parse(result[Resources.StringDecoder.Decode(-549623992 << 4 ^ -204049554)][Resources.StringDecoder.Decode(-1076029917 ^ -1076031011)][Resources.StringDecoder.Decode(1612404971 ^ 1612403439)].ToString());
                    var errorMessage = errors[0][Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643455007)].ToString();
                    return "";
                }

            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Creates a group record through client.GroupSave from a flat six-field object. The fields
        /// are an empty string, a zero, parentId, number, name and another empty string. On success
        /// it returns the number argument it was given, not a value from the response. It returns
        /// an empty string on a failed login or a failed save.
        /// </summary>
        public static string SaveGroupRecord(int parentId, string number, string name)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginStatus = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-1025690180 ^ -1025689686)].Value<int>();
            if (loginStatus == 1)
            {
                // This form id selects where GroupSave stores the group. It is the only thing,
                // apart from the decoded keys, that sets this method apart from the other group
                // saves.
                var formId = Resources.StringDecoder.Decode(565976776 ^ 565973342);
                var groupData = new JObject
                {
                    {
                        Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639038673),
                        ""
                    },
                    {
                        Resources.StringDecoder.Decode(-1384095688 ^ -1384013784),
                        0
                    },
                    {
                        Resources.StringDecoder.Decode(1321775076 ^ 1321824194),
                        parentId
                    },
                    {
                        Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100556465),
                        number
                    },
                    {
                        Resources.StringDecoder.Decode(539804118 ^ 539805088),
                        name
                    },
                    {
                        Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718689638),
                        ""
                    },
                };
                // The flat object is serialised compactly and passed as the GroupSave payload.
                var groupJson = groupData.ToString(Formatting.None);
                var saveResult = client.GroupSave(formId, groupJson);
                var result = JObject.Parse(saveResult);
                // The success flag sits three levels deep in the GroupSave reply, like the bill
                // save. A missing level throws rather than returning false.
                var success = result[Resources.StringDecoder.Decode(300211582 >> 5 ^ 9380101)][Resources.StringDecoder.Decode(-982309192 ^ -982310586)][Resources.StringDecoder.Decode(-1944616155 ^ -1944614085)].Value<bool>();

                if (success == true)
                {

                    // The caller gets back its own number input, so a successful call echoes the
                    // number it passed in.
                    return number;

                }
                else
                {

                    // The failure details are re-parsed as a JArray and the first entry's message
                    // is read. The method still returns an empty string.
                    var errors = JArray.Parse(result[Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788211919)][Resources.StringDecoder.Decode(-1770644296 ^ -1770644666)][Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623805688)].ToString());
                    var errorMessage = errors[0][Resources.StringDecoder.Decode(1506986634 ^ 1506984094)].ToString();
                    return "";
                }

            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Follows the same six-field GroupSave flow as SaveGroupRecord, with its own decoded form
        /// id and key strings. It returns number on success and an empty string on any failure.
        /// </summary>
        public static string SaveSecondaryGroupRecord(int parentId, string number, string name)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginStatus = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-1025690180 ^ -1025689686)].Value<int>();
            if (loginStatus == 1)
            {
                // This is a separate form id from the one used in SaveGroupRecord, so the record
                // lands on the form this constant names.
                var formId = Resources.StringDecoder.Decode(-810081490 ^ -810062002);
                var groupData = new JObject
                {
                    {
                        Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149454677),
                        ""
                    },
                    {
                        Resources.StringDecoder.Decode(-1482642865 ^ -1482593697),
                        0
                    },
                    {
                        Resources.StringDecoder.Decode(-908130927 ^ -908147273),
                        parentId
                    },
                    {
                        Resources.StringDecoder.Decode(1557292096 ^ 1557291084),
                        number
                    },
                    {
                        Resources.StringDecoder.Decode(-891464673 ^ -891465623),
                        name
                    },
                    {
                        Resources.StringDecoder.Decode(-810081490 ^ -810075998),
                        ""
                    }
                };
                var groupJson = groupData.ToString(Formatting.None);
                var saveResult = client.GroupSave(formId, groupJson);
                var result = JObject.Parse(saveResult);
                // The success path has the same shape as in the other group saves, built from this
                // method's own decoded keys.
                var success = result[Resources.StringDecoder.Decode(936446317 << 2 ^ -549182886)][Resources.StringDecoder.Decode(1264330365 ^ 1264329091)][Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218766420)].Value<bool>();

                if (success == true)
                {

                    return number;

                }
                else
                {

                    var errors = JArray.Parse(result[Resources.StringDecoder.Decode(564799343 ^ 564797569)][Resources.StringDecoder.Decode(-553220053 ^ -553218091)][Resources.StringDecoder.Decode(1557292096 ^ 1557294660)].ToString());
                    var errorMessage = errors[0][Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149435059)].ToString();
                    return "";
                }

            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Runs a bill query that filters on value and returns the first column of the result as an
        /// int. The result counts only when exactly one row comes back. Zero rows, several rows or
        /// a failed login all give 0, which looks the same as a real value of 0.
        /// </summary>
        public static int QueryFirstIntValue(string value)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginStatus = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(~-1186437358 ^ 1186437883)].Value<int>();
            if (loginStatus == 1)
            {
                // The form id, field list and base filter are decoded constants. Only value
                // changes from call to call.
                string formId = Resources.StringDecoder.Decode(-15295715 ^ -15297397);
                string fieldKeys = Resources.StringDecoder.Decode(1740485071 ^ 1740404601);
                string filter = Resources.StringDecoder.Decode(564799343 ^ 564894101);
                // The filter is the base filter, a decoded prefix, value and a decoded suffix
                // joined together. Single quotes in value are doubled before joining: for example,
                // O'Neil becomes O''Neil, and a null value becomes an empty string.
                filter = filter + Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264277495) + (value ?? string.Empty).Replace("'", "''") + Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487495466);
                // The order-by string is sent empty, and the top count, start row and limit are
                // sent as zero. All four are written into the query object unchanged.
                string orderBy = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                var query = new JObject
                {
                    { Resources.StringDecoder.Decode(990159936 >> 6 ^ 15494357), formId },
                    { Resources.StringDecoder.Decode(-1833269755 ^ -1833223689),fieldKeys },
                    { Resources.StringDecoder.Decode(446273902 ^ 446293764),filter },
                    { Resources.StringDecoder.Decode(1314915865 ^ 1314945183),orderBy },
                    { Resources.StringDecoder.Decode(~-1307809919 ^ 1307829982),topRowCount },
                    { Resources.StringDecoder.Decode(1508635977 ^ 1508609011),startRow },
                    { Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883807437),limit },

                };

                var queryJson = query.ToString(Formatting.None);
                // ExecuteBillQuery takes the compact query JSON and returns rows that can be
                // indexed, each row holding the requested columns in order.
                var rows = client.ExecuteBillQuery(queryJson);

                var rowCount = rows.Count;
                // Exactly one row is required. A query that matches two records returns 0, just as
                // one that matches none.
                if (rowCount == 1)
                {
                    var firstRow = rows[0];
                    // The first cell is converted with Convert.ToInt32. A null cell gives 0, and
                    // text that is not numeric throws a FormatException.
                    var result = Convert.ToInt32(firstRow[0]);
                    return result;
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
        /// <summary>
        /// Makes a single GroupSave call built the same way as SaveGroupRecord, with its own
        /// decoded form id and keys. There is no second attempt after a failure. It returns number
        /// on success and an empty string when the login or the save fails.
        /// </summary>
        public static string SaveGroupRecordWithFallback(int parentId, string number, string name)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            var loginStatus = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(1340944928 ^ 1340944438)].Value<int>();
            if (loginStatus == 1)
            {
                // This form id and the keys below are decoded separately here. Keep them in step
                // with the form this method should write to.
                var formId = Resources.StringDecoder.Decode(1295153676 ^ 1295145214);
                var groupData = new JObject
                {
                    {
                        Resources.StringDecoder.Decode(-553220053 ^ -553175079),
                        ""
                    },
                    {
                        Resources.StringDecoder.Decode(1321775076 ^ 1321824244),
                        0
                    },
                    {
                        Resources.StringDecoder.Decode(1508635977 ^ 1508521327),
                        parentId
                    },
                    {
                        Resources.StringDecoder.Decode(-1384095688 ^ -1384094668),
                        number
                    },
                    {
                        Resources.StringDecoder.Decode(-1644715538 ^ -1644714600),
                        name
                    },
                    {
                        Resources.StringDecoder.Decode(-122797193 ^ -122791685),
                        ""
                    },
                };
                var groupJson = groupData.ToString(Formatting.None);
                var saveResult = client.GroupSave(formId, groupJson);
                var result = JObject.Parse(saveResult);
                // The success flag is read along a three-key path. If any step is missing, an
                // exception is thrown.
                var success = result[Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788211919)][Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19549786)][Resources.StringDecoder.Decode(1269474787 ^ 1269476861)].Value<bool>();

                if (success == true)
                {

                    return number;

                }
                else
                {

                    // As in the other saves, the error array's first message is read and then an
                    // empty string is returned to the caller.
                    var errors = JArray.Parse(result[Resources.StringDecoder.Decode(990159936 >> 6 ^ 15471999)][Resources.StringDecoder.Decode(-1770644296 ^ -1770644666)][Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718685422)].ToString());
                    var errorMessage = errors[0][Resources.StringDecoder.Decode(~-1307809919 ^ 1307808362)].ToString();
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
