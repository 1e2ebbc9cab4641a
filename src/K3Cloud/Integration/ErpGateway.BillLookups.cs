/*
 * Looks up bill records on the K3Cloud Web API and either returns whether exactly one record
 * matched or copies that record's columns into static settings. Every public method follows the
 * same path. It builds a fresh K3CloudApiClient from SessionState, validates the login, and builds
 * a query only when the login result type is 1. It then runs the query with ExecuteBillQuery and
 * treats exactly one returned row as success. Filter values typed by callers pass through
 * EscapeFilterValue before being concatenated into filter text, and results flow out through
 * SessionState and ApiModel.StringSettings, so callers read those statics after a true return.
 */
using System;
using System.Data.SqlClient;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using App.Records;

namespace K3Cloud.Integration
{
    partial class ErpGateway
    {
        /// <summary>
        /// Doubles every single quote so a caller value stays inside a quoted filter literal, for
        /// example O'Brien becomes O''Brien. A null input returns null, and concatenating null
        /// yields nothing, so the filter then has an empty value at that spot.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns true only when the query yields exactly one row; zero or several rows, or a
        /// login whose result type is not 1, return false. Only for one particular formId does a
        /// successful match also copy columns into settings, so for other forms true just signals a
        /// single match.
        /// </summary>
        public static bool TryLoadBill2(string formId, string keyValue, string extraValue, int queryMode)
        {
            // A new client and login are made on every call, so nothing from a previous lookup is
            // reused; the session values must be set before any method here is called.
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // The login response is parsed as JSON and one integer property is read from it; only
            // the value 1 lets the lookup continue.
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19549106)].Value<int>();
            if (resultType == 1)
            {
                string query = "";
                // Mode 1 filters on keyValue alone, and any other mode also adds extraValue.
                // Within each mode, formId picks which decoded fragments surround the values, and
                // unmatched forms fall to the final else.
                if (queryMode == 1)
                {
                    if (formId == Resources.StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232587550))
                    {
                        query = Resources.StringDecoder.Decode(-853083340 ^ -853100354) + formId + Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474843933) + EscapeFilterValue(keyValue) + Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727828259);
                    }
                    else if (formId == Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222783442))
                    {
                        query = Resources.StringDecoder.Decode(672908641 ^ 672892651) + formId + Resources.StringDecoder.Decode(-976626665 ^ -976722891) + EscapeFilterValue(keyValue) + Resources.StringDecoder.Decode(1787225619 ^ 1787256561);
                    }
                    else
                    {
                        query = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623824246) + formId + Resources.StringDecoder.Decode(760075001 >> 2 ^ 189976032) + EscapeFilterValue(keyValue) + Resources.StringDecoder.Decode(1506986634 ^ 1506971162);
                    }
                }
                else
                {
                    if (formId == Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668925538))
                    {
                        // Both escaped values are concatenated into a single query string. Unlike
                        // the other methods, this string is passed to ExecuteBillQuery as built,
                        // without being wrapped in a JObject.
                        query = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487497432) + formId + Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259613768) + EscapeFilterValue(keyValue) + Resources.StringDecoder.Decode(1050486580 ^ 1050450810) + EscapeFilterValue(extraValue) + Resources.StringDecoder.Decode(446273902 ^ 446291454);
                    }
                    else
                    {
                        query = Resources.StringDecoder.Decode(-217439239 ^ -217423757) + formId + Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922466844) + EscapeFilterValue(keyValue) + Resources.StringDecoder.Decode(-553220053 ^ -553175963) + EscapeFilterValue(extraValue) + Resources.StringDecoder.Decode(-810081490 ^ -810063938);
                    }
                }

                var rows = client.ExecuteBillQuery(query);
                int rowCount = rows.Count;
                // Exactly one row is required, so a filter matching duplicates counts as a failure
                // just like no match.
                if (rowCount == 1)
                {
                    // Only this formId loads settings. Columns 2 through 9 of the single row are
                    // read by position, so the query's field order must keep these indexes
                    // aligned.
                    if (formId == Resources.StringDecoder.Decode(1604961519 ^ 1604965071))
                    {
                        var row = rows[0];
                        // Column 3 goes to EndpointUrl and column 2 to ProfileName, so the
                        // assignments are not in column order; keep this mapping if the field list
                        // changes.
                        ApiModel.StringSettings.EndpointUrl = System.Convert.ToString(row[3]);
                        ApiModel.StringSettings.ProfileName = System.Convert.ToString(row[2]);
                        ApiModel.StringSettings.RegionCode = System.Convert.ToString(row[4]);
                        ApiModel.StringSettings.ChannelName = System.Convert.ToString(row[5]);
                        SessionState.ContactEmail = System.Convert.ToString(row[6]);
                        ApiModel.StringSettings.TenantCode = System.Convert.ToString(row[7]);
                        ApiModel.StringSettings.ModuleName = System.Convert.ToString(row[8]);
                        ApiModel.StringSettings.SchemaName = System.Convert.ToString(row[9]);
                    }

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

        /// <summary>
        /// Returns true and fills StartTicks, EndTicks and TaxRate from columns 0 to 2 of the
        /// single matching row. The filter combines the escaped key, the numeric id and the escaped
        /// code.
        /// </summary>
        public static bool TryLoadQuantities(string key, long id, string code)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-853083340 ^ -853083870)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(586015962 ^ 585986132);
                string fieldKeys = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007052728);
                // id is a long and is appended through its default string conversion without
                // escaping, since it holds only digits and an optional sign.
                string filter = Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718712636) + EscapeFilterValue(key) + Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511199436) + id + Resources.StringDecoder.Decode(-982309192 ^ -982260214) + EscapeFilterValue(code) + Resources.StringDecoder.Decode(~-1186437358 ^ 1186452121);
                // The order string is empty and the three integer request fields are 0; these are
                // sent as-is alongside formId, fieldKeys and filter.
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                var request = new JObject();
                // JObject.Add throws if a property name is already present, so the seven decoded
                // names added here must stay distinct.
                request.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535332488), formId);
                request.Add(Resources.StringDecoder.Decode(-140707255 ^ -140737507), fieldKeys);
                request.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511281734), filter);
                request.Add(Resources.StringDecoder.Decode(565976776 ^ 565993550), orderString);
                request.Add(Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264250761), topRowCount);
                request.Add(Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144103951), startRow);
                request.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1384112394), limit);
                // The request is serialized to compact single-line JSON before being handed to
                // ExecuteBillQuery.
                string requestJson = request.ToString(Newtonsoft.Json.Formatting.None, null);
                var rows = client.ExecuteBillQuery(requestJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
                {
                    var row = rows[0];
                    // Convert.ToInt64 throws if a column holds a value that cannot be converted,
                    // such as non-numeric text, so a malformed row raises instead of returning
                    // false.
                    SessionState.StartTicks = System.Convert.ToInt64(row[0]);
                    SessionState.EndTicks = System.Convert.ToInt64(row[1]);
                    SessionState.TaxRate = System.Convert.ToInt64(row[2]);
                    return true;
                }
                else
                {
                    // With zero or several rows, the three fields are reset to 0 so stale values
                    // from an earlier lookup are not mistaken for this one. A failed login returns
                    // before this point and leaves them untouched.
                    SessionState.StartTicks = 0;
                    SessionState.EndTicks = 0;
                    SessionState.TaxRate = 0;
                    return false;
                }
            }

            else
            {
                return false;
            }

        }

        /// <summary>
        /// Has the same flow as TryLoadQuantities, but uses a different form, field list and filter
        /// fragments. It writes the same three SessionState fields, so whichever of the two runs
        /// last decides what those fields hold.
        /// </summary>
        public static bool TryLoadInventory(string key, long id, string code)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(1787225619 ^ 1787225093)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(-1967494588 ^ -1967465400);
                string fieldKeys = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -232462);
                string filter = Resources.StringDecoder.Decode(-1549443950 ^ -1549459136) + EscapeFilterValue(key) + Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718289858) + id + Resources.StringDecoder.Decode(-976626665 ^ -976723535) + EscapeFilterValue(code) + Resources.StringDecoder.Decode(-1223389719 ^ -1223374947);
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                var request = new JObject();
                request.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651146882), formId);
                request.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087934944), fieldKeys);
                request.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -151422), filter);
                request.Add(Resources.StringDecoder.Decode(1897733698 << 4 ^ 298949286), orderString);
                request.Add(Resources.StringDecoder.Decode(672908641 ^ 672906177), topRowCount);
                request.Add(Resources.StringDecoder.Decode(1513663460 ^ 1513674078), startRow);
                request.Add(Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895296016), limit);
                string requestJson = request.ToString(Newtonsoft.Json.Formatting.None, null);
                var rows = client.ExecuteBillQuery(requestJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
                {
                    var row = rows[0];
                    SessionState.StartTicks = System.Convert.ToInt64(row[0]);
                    SessionState.EndTicks = System.Convert.ToInt64(row[1]);
                    SessionState.TaxRate = System.Convert.ToInt64(row[2]);
                    return true;
                }
                else
                {
                    // Clears the shared fields on a non-unique result, mirroring
                    // TryLoadQuantities, so a caller can read 0 after a false return caused by the
                    // query.
                    SessionState.StartTicks = 0;
                    SessionState.EndTicks = 0;
                    SessionState.TaxRate = 0;
                    return false;
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Reports whether exactly one record matches the escaped bill number. Two matching records
        /// also give false, so this checks for a unique match rather than for any match.
        /// </summary>
        public static bool BillExists(string billNumber)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-1644715538 ^ -1644715016)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(-1833269755 ^ -1833223197);
                string fieldKeys = Resources.StringDecoder.Decode(-74199989 ^ -74288561);
                // The bill number is the only caller value in this filter and is escaped before
                // being placed between the two decoded fragments.
                string filter = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643419233) + EscapeFilterValue(billNumber) + Resources.StringDecoder.Decode(420268606 << 5 ^ 563678644);
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject request = new JObject();
                request.Add(Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218744334), formId);
                request.Add(Resources.StringDecoder.Decode(1241922757 ^ 1241924241), fieldKeys);
                request.Add(Resources.StringDecoder.Decode(1824279551 ^ 1824273813), filter);
                request.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612392045), orderString);
                request.Add(Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643160490), topRowCount);
                request.Add(Resources.StringDecoder.Decode(-845747266 ^ -845769468), startRow);
                request.Add(Resources.StringDecoder.Decode(-217439239 ^ -217424585), limit);
                string requestJson = request.ToString(Newtonsoft.Json.Formatting.None, null);
                var rows = client.ExecuteBillQuery(requestJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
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

        /// <summary>
        /// Returns the first column of the single row matching the escaped bill number as text. It
        /// returns an empty string when the login fails, nothing matches or several rows match, so
        /// callers cannot tell these cases apart from the return value.
        /// </summary>
        public static string FindBillNumber(string billNumber)
        {
            var client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-810081490 ^ -810081992)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(1050486580 ^ 1050449256);
                string fieldKeys = Resources.StringDecoder.Decode(446273902 ^ 446179310);
                string filter = Resources.StringDecoder.Decode(1787225619 ^ 1787254969) + EscapeFilterValue(billNumber) + Resources.StringDecoder.Decode(-516919413 ^ -516938241);
                string orderString = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject request = new JObject();
                request.Add(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224908469), formId);
                request.Add(Resources.StringDecoder.Decode(-908130927 ^ -908100667), fieldKeys);
                request.Add(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631598082), filter);
                request.Add(Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262151926), orderString);
                request.Add(Resources.StringDecoder.Decode(-936252426 ^ -936274602), topRowCount);
                request.Add(Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632111509), startRow);
                request.Add(Resources.StringDecoder.Decode(951930285 ^ 951923555), limit);
                string requestJson = request.ToString(Newtonsoft.Json.Formatting.None, null);
                var rows = client.ExecuteBillQuery(requestJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
                {
                    var row = rows[0];
                    // Uses the row value's own ToString rather than Convert.ToString, as the other
                    // methods here do.
                    string number = row[0].ToString();
                    return number;
                }
                else
                {
                    // An empty string, not null, signals no unique match, so callers should test
                    // with string.IsNullOrEmpty or compare against "".
                    return "";
                }
            }
            else
            {
                // A failed login returns the same empty string as a missed lookup, without running
                // any query.
                return "";
            }
        }
    }
}
