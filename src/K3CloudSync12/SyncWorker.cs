/*
 * Reads rows from an OLE DB source and sends each one as a record to a Kingdee K3Cloud server
 * through K3CloudApiClient, showing progress and results on the owning MainForm. SyncRecords first
 * checks a gate in SessionState and clears the form's status label and text boxes. It then runs
 * one query twice: the first run only counts rows, to size the progress bar, and the second run
 * streams them. For each row it logs in again, builds a JSON model from fixed values and that
 * row's columns, and saves it. After a successful save it submits and audits the record by number,
 * writing the outcome to txtlog or Txterr. OwnerForm must be set before the call, and SessionState
 * supplies the connection string, the server address and the login fields.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.Records;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace K3CloudSync12
{
    /// <summary>
    /// Holds no state of its own besides RowCount. The caller sets OwnerForm and then calls
    /// SyncRecords, which reads everything else from SessionState.
    /// </summary>
    sealed internal class SyncWorker

    {
        /// <summary>
        /// Number of rows the query returned in the current run. It is set inside SyncRecords
        /// before streaming starts and is used as the progress maximum and in the status label.
        /// This is a different value from SessionState.RowCount, which the entry gate tests.
        /// </summary>
        public int RowCount;
        /// <summary>
        /// Form whose controls receive every piece of output. It must be non-null before
        /// SyncRecords is called, because the method dereferences it on every path past the gate.
        /// </summary>
        public K3Cloud数据接口.MainForm OwnerForm;
        /// <summary>
        /// Runs entirely on the calling thread. Controls are redrawn through explicit Refresh
        /// calls, so the user sees progress while the loop blocks. Exceptions from the database,
        /// the web client or JSON parsing are not caught here and propagate to the caller; the
        /// using block still disposes the connection.
        /// </summary>
        public void SyncRecords()
        {
            // Gate on session state. When SessionState.RowCount is above 10 and ValidFlags[98] is
            // false, the method warns and stops before touching the form or the database. For
            // example, a count of 11 with the flag false returns at once. A count of exactly 10
            // passes whatever the flag holds.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[98])
            {
                // Shows a decoded message and caption with the exclamation icon. The method then
                // returns without changing RowCount, IsDirty or any control.
                MessageBox.Show(Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971459850), Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035356086), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Makes the status label visible and gives it its starting text, before any database
            // work that may take time.
            OwnerForm.Lb.Visible = true;
            OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007010590);
            // Assigning rather than appending clears the errors left by a previous run. The next
            // statement then appends a second decoded fragment.
            OwnerForm.Txterr.Text = Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518635243);

            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005642296);

            // Repaints the error box now; without this the cleared text would not show until the
            // blocking loop below ends.
            OwnerForm.Txterr.Refresh();
            // The log box is reset the same way as Txterr, with an assignment followed by an
            // appended fragment.
            OwnerForm.txtlog.Text = Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764925191);
            OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788213625);

            OwnerForm.txtlog.Refresh();
            OwnerForm.Lb.Refresh();
            // Repaints the whole form before the connection opens, so the reset state is visible
            // during a slow connect.
            OwnerForm.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string. The using block
            // disposes the connection on normal exit and when an exception leaves the block.
            using (var connection = new OleDbConnection(SessionState.ServerVersion))
            {
                connection.Open();
                // The SQL text is built from decoded fragments, with SessionState.ClientVersion
                // inserted as-is between the first two of them.
                string sql = Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223389993);
                sql = sql + SessionState.ClientVersion +
                      Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140707027);
                sql = sql + Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944616373);
                sql = sql + Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136617609);
                // One command object serves both executions below, so the count and the streamed
                // rows come from the same SQL.
                var cmd = new OleDbCommand(sql, connection);
                // First execution, used only to count: DataTable.Load reads all the rows so that
                // Rows.Count gives the total before any row is processed.
                OleDbDataReader dbrd = cmd.ExecuteReader();
                DataTable dt = new DataTable();
                dt.Load(dbrd);
                // Stored before streaming starts, because the progress bar maximum and the label
                // text need the total from the first row on.
                this.RowCount = dt.Rows.Count;
                dt.Dispose();
                // Second execution of the same command gives a fresh reader positioned before the
                // first row; the loop below reads from this one.
                dbrd = cmd.ExecuteReader();
                // The progress bar is sized and shown only when rows exist. With zero rows the
                // loop does not run, the bar stays hidden, and the label goes straight to its
                // closing text.
                if (RowCount > 0)
                {
                    OwnerForm.ProgressIndicator.Maximum = this.RowCount;
                    OwnerForm.ProgressIndicator.Visible = true;
                    OwnerForm.Lb.Visible = true;
                }

                // IsDirty is cleared once, before any row is sent; nothing later in this method
                // sets it again.
                SessionState.IsDirty = false;
                // One-based row counter that drives both the label and the progress value. With 3
                // rows the label shows 1, 2 and 3 of 3, and the bar Value goes 1, 2, 3 up to
                // Maximum 3.
                int i = 1;
                while (dbrd.Read())
                {
                    // The label reads as decoded fragment, current index, decoded fragment, total,
                    // decoded fragment, and is repainted at once.
                    OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411227152) + Convert.ToString(i) +
                                        Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247494438) + Convert.ToString(this.RowCount) +
                                        Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487481478);

                    OwnerForm.Lb.Refresh();

                    // Advances the bar to the current index before the row's network calls, so the
                    // bar shows the row that is being worked on.
                    OwnerForm.ProgressIndicator.Value = i;
                    OwnerForm.ProgressIndicator.Refresh();
                    {
                        // Appends one log entry per row: the current time from DateTime.Now,
                        // formatted by Convert.ToString in the current culture, followed by two
                        // column values of the current row, each wrapped in decoded fragments.
                        var log = OwnerForm.txtlog;
                        log.Text = log.Text + Convert.ToString(DateTime.Now);
                        log.Text = log.Text + Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190018912) +
                                   Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390045)]) +
                                   Resources.StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591876505);
                        log.Text = log.Text +
                                   Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740485581)]) +
                                   Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570659269);
                    }

                    // A new client is created and logged in again for every row. Each row
                    // therefore costs one login call, plus Save and, after a good save, Submit and
                    // Audit.
                    var client = new K3CloudApiClient(SessionState.ServerAddress);
                    var token =
                        client.ValidateLogin(
                            SessionState.DatabaseAlias,
                            SessionState.TemplateName,
                            SessionState.LanguageCode,
                            SessionState.DefaultPort);
                    // ValidateLogin returns JSON text. It is parsed here and one decoded field is
                    // read as an int. Only the value 1 lets the row be built and saved. Any other
                    // value skips the row with no log or error entry, yet the row still counts
                    // toward i and the progress bar. A response that is not valid JSON makes
                    // JObject.Parse throw and ends the method.
                    if (JObject.Parse(token)[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518635697)].Value<int>() == 1)
                    {
                        // The same decoded form id is passed to Save, Submit and Audit for this
                        // row.
                        string formId = Resources.StringDecoder.urBtFrITOD(539804118 ^ 539804654);
                        // items stays an empty array. row holds exactly one object, row1, with a
                        // single decoded key and value. Both arrays become top-level properties of
                        // model.
                        JArray items = new JArray();
                        JArray row = new JArray();
                        JObject row1 = new JObject();
                        row1.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578886527), Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643457105));
                        row.Add(row1);
                        // These top-level values are the same for every row: some come from
                        // decoded strings, while swdjz, zsxxd and txdzd are empty strings. None of
                        // them reads the data reader.
                        string dfdz = Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340944450);
                        string swdjz = "";
                        string dzlx2 = Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15470847);
                        string cooperationMode = Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459296867);
                        string supplierType = Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511309390);
                        string FCaptionKU = Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836359837);
                        string dzlx = Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24627658);
                        string zsxxd = "";
                        string txdzd = "";
                        // Top-level request object. Its properties are added in the order below,
                        // and the per-row record body, FCreateOrgId, is added last.
                        JObject model = new JObject();
                        model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147126), items);
                        model.Add(Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770643944), row);
                        model.Add(Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833270079), dfdz);
                        model.Add(Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087958358), swdjz);
                        model.Add(Resources.StringDecoder.urBtFrITOD(565976776 ^ 565976116), dzlx2);
                        model.Add(Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144080799), cooperationMode);
                        model.Add(Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050485882), supplierType);
                        model.Add(Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411226822), FCaptionKU);
                        model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218768332), dzlx);
                        model.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889501205), zsxxd);
                        model.Add(Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9381157), txdzd);
                        // Despite its name, FCreateOrgId is the record body that carries every
                        // per-row field, starting with a numeric 0 under a decoded key.
                        JObject FCreateOrgId = new JObject();
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643146996), 0);
                        // FSupplierId is used as a scratch string throughout. It first holds
                        // SessionState.CompanyName and is later overwritten with column values and
                        // decoded contact-type values. Each Add stores the string it held at that
                        // moment, so reassigning it later does not change properties already
                        // added.
                        string FSupplierId = SessionState.CompanyName;
                        JObject FSupplierId1 = new JObject();
                        // FSupplierId1 wraps the company name under one decoded key and is then
                        // added to the record body under two different decoded keys, so both of
                        // those properties carry the same company name.
                        FSupplierId1.Add(Resources.StringDecoder.urBtFrITOD(463176879 ^ 463175843), FSupplierId);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456901798), FSupplierId1);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222786670), FSupplierId1);
                        // FCategoryID is a fixed nested object with one decoded key and one
                        // decoded value; it does not depend on the row.
                        JObject FCategoryID = new JObject();
                        FCategoryID.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425401594),
                            Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482641889));
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298967166), FCategoryID);
                        // Two row columns are stored as plain string properties of the record
                        // body.
                        FSupplierId = Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810081570)]);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757397), FSupplierId);
                        FSupplierId = Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804363781)]);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(586015962 ^ 586014892), FSupplierId);
                        JObject FPOOrgId = new JObject();
                        // A third column is wrapped in its own object, FPOOrgId, rather than
                        // stored directly. A fourth column is then added directly.
                        FSupplierId = Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122796045)]);
                        FPOOrgId.Add(Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570660807), FSupplierId);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727811875), FPOOrgId);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508530896), Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651178088)]));
                        // A run of fixed flags follows: several false values and a single numeric
                        // 1. They do not vary with the data.
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375058985), false);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007009768), false);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136618999), 1);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9380371), false);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487482448), false);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050485264), false);
                        // The only flag that depends on the row. It is true when the column's text
                        // equals the decoded string exactly; the == comparison is ordinal and
                        // case-sensitive. Otherwise a false flag is added. The two branches write
                        // under separately decoded keys.
                        if (Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259704642)]) == Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65412372))
                        {
                            FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36375214), true);
                        }
                        else
                        {
                            FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190018040), false);
                        }

                        // Three more fixed false flags close the scalar part of the record body,
                        // before any contact entries are considered.
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(672908641 ^ 672907325), false);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952928381), false);
                        FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836358511), false);
                        // contactListA collects contact entries from the checks below. SFYH
                        // records whether at least one entry was added.
                        var contactListA = new JArray();
                        bool SFYH = false;
                        // The first of twenty independent checks, all built the same way. The
                        // first character of one column (Strings.Left with length 1) is compared
                        // with a decoded string. On a match, an entry is built from a decoded type
                        // value and the last character (Strings.Right with length 1) of a paired
                        // column. For example, if the tested column reads "Y7", the comparison
                        // string is "Y" and the paired column reads "A12", the entry gets "2". Any
                        // number of checks can match, and entries are appended in the order of the
                        // checks.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(565976776 ^ 565975928)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005643552))
                        {
                            JObject CONTACTLISTA = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            // The contact-type value comes from a decoded string, not from the
                            // row. It is wrapped in a small object under a decoded key.
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33196015);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508634949), FSupplierId);
                            CONTACTLISTA.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889502833), CONTACTTYPE);
                            CONTACTLISTA.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549183418), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120607919)]), 1));
                            // The entry goes into the shared array, and SFYH is set so that the
                            // array gets attached later.
                            contactListA.Add(CONTACTLISTA);
                            SFYH = true;
                        }

                        // Same pattern as above, with a different tested column, comparison
                        // string, type value and paired column.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513663982)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570660491))
                        {
                            JObject CONTACTLISTA1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853082818);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936251398), FSupplierId);
                            CONTACTLISTA1.Add(Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513664044), CONTACTTYPE);
                            CONTACTLISTA1.Add(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804365813), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(437428798 ^ 437429300)]), 1));
                            contactListA.Add(CONTACTLISTA1);
                            SFYH = true;
                        }

                        // Same pattern. Only the decoded names and values differ, so a new contact
                        // kind can be added by copying one block and changing those four strings.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411225998)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164410926))
                        {
                            JObject CONTACTLISTB1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138886828);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958321938), FSupplierId);
                            CONTACTLISTB1.Add(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190017910), CONTACTTYPE);
                            CONTACTLISTB1.Add(Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076030511), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549182570)]), 1));
                            contactListA.Add(CONTACTLISTB1);
                            SFYH = true;
                        }

                        // Same pattern. Each block declares its own local objects, so no entry
                        // shares instances with another.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570660337)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005643552))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33195109);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222172786), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15472473), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307811212), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511308310)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern. A match here adds an entry independently of whether
                        // earlier blocks matched.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889502699)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269473443))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218766872);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879444565), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487482518), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401177636), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982310678)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern, with the test again limited to the first character of the
                        // tested column.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474758003)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(565976776 ^ 565975944))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025690666);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9380583), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764924035), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757355), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(951930285 ^ 951929799)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern. Only the last character of the paired column is kept as
                        // the entry's value.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456901178)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066750489))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264328959);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186438369), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086190527), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889502795), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222172416)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern, appending after any entries already added above.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651177564)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557291264))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845746908);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005643372), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944615187), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557291442), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824279909)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern. Each match also reassigns FSupplierId, which only affects
                        // the entry being built.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025690866)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340946272))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651177588);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518636203), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122796353), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952928503), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(751647727 ^ 751648093)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern for another tested column.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836358709)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553218709))
                        {
                            JObject CONTACTLISTC1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967494002);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401178078), FSupplierId);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307811254), CONTACTTYPE);
                            CONTACTLISTC1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551366137), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570660097)]), 1));
                            contactListA.Add(CONTACTLISTC1);
                            SFYH = true;
                        }

                        // Same pattern. The local names change from here on, but the structure is
                        // unchanged.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(149741408 ^ 149739906)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958321758))
                        {
                            JObject CONTACTLISTD1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035354480);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936251398), FSupplierId);
                            CONTACTLISTD1.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298967528), CONTACTTYPE);
                            CONTACTLISTD1.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553218599), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298967746)]), 1));
                            contactListA.Add(CONTACTLISTD1);
                            SFYH = true;
                        }

                        // Same pattern, appending to the same contactListA.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551366399)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307811134))
                        {
                            JObject CONTACTLISTD1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120607723);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757397), FSupplierId);
                            CONTACTLISTD1.Add(Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549444774), CONTACTTYPE);
                            CONTACTLISTD1.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493194), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511308504)]), 1));
                            contactListA.Add(CONTACTLISTD1);
                            SFYH = true;
                        }

                        // Same pattern. A column value shorter than one character cannot supply a
                        // first character to match.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076031195)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757209))
                        {
                            JObject CONTACTLISTD1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(586015962 ^ 586015708);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718373566), FSupplierId);
                            CONTACTLISTD1.Add(Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506987842), CONTACTTYPE);
                            CONTACTLISTD1.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493194), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474757663)]), 1));
                            contactListA.Add(CONTACTLISTD1);
                            SFYH = true;
                        }

                        // Same pattern for the next group of columns.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(565976776 ^ 565975504)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976627369))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136619015);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74201017), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275197615), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883825649), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764924499)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // Same pattern. The order of these blocks sets the order of entries in the
                        // array.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15295433)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24628972))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275198029);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087957944), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375059291), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224898819), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140706461)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // Same pattern, independent of all other checks.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511308560)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(463176879 ^ 463176175))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190018434);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553219033), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511308260), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308658032), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971459126)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // Same pattern for another tested column.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384093834)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668930306))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321773226);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437429810), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308657994), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224898819), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(149741408 ^ 149739566)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // Same pattern, near the end of the list.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222172446)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035354834))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24628428);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551429655), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734202580), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190017868), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553218229)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // Same pattern.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217439093)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461892601))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321773206);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845409994), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908132263), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787225057), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879445291)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // Last of the twenty checks.
                        if (Strings.Left(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845747142)]), 1) ==
                            Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889502969))
                        {
                            JObject CONTACTLISTE1 = new JObject();
                            JObject CONTACTTYPE = new JObject();
                            FSupplierId = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944615775);
                            CONTACTTYPE.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247493360), FSupplierId);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718681890), CONTACTTYPE);
                            CONTACTLISTE1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33195949), Strings.Right(Convert.ToString(dbrd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035354134)]), 1));
                            contactListA.Add(CONTACTLISTE1);
                            SFYH = true;
                        }

                        // The contact array is attached only when at least one check matched. With
                        // no match, the key is absent from the record body rather than present as
                        // an empty array.
                        if (SFYH)
                        {
                            FCreateOrgId.Add(Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086191073), contactListA);
                        }

                        // The record body is attached after all its properties are set, which
                        // makes it the last property of model.
                        model.Add(Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549444294), FCreateOrgId);
                        // Serialized without indentation. The Replace then swaps every occurrence
                        // of one decoded substring for another across the whole JSON text, in keys
                        // and values alike.
                        var data = model.ToString(Formatting.None);
                        data = data.Replace(Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764924669), Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570659871));
                        // Save returns JSON text. It is parsed once and read for both the success
                        // flag and, on failure, the error details.
                        string saveResult = client.Save(formId, data);
                        JObject saveActon = JObject.Parse(saveResult);
                        // The success flag sits three decoded keys deep. The same path is read for
                        // the Submit and Audit responses below.
                        bool issusses = saveActon[Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12472347)][Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493702)][Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695263454)].Value<bool>();
                        if (issusses)
                        {
                            // Both the FID and the number come from the saved record. Only the
                            // number is placed into the Submit and Audit payloads, between a
                            // decoded prefix and suffix.
                            string actionResultFID = saveActon[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518636873)][Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076030343)].Value<string>();
                            string actionResultNumber = saveActon[Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222787514)][Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149435539)].Value<string>();
                            // Submit and Audit are sent in this order, right after Save. A row is
                            // logged as a success only when both of them succeed as well.
                            string submitResult = client.Submit(formId,
                                Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548836545) + actionResultNumber +
                                Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164414444));
                            // Audit is sent before Submit's response is parsed, so it is attempted
                            // even when Submit fails.
                            string auditResult = client.Audit(formId,
                                Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298970212) + actionResultNumber +
                                Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401178828));
                            bool submitOk = JObject.Parse(submitResult)[Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12472347)][Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493702)][Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695263454)].Value<bool>();
                            bool auditOk = JObject.Parse(auditResult)[Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12472347)][Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493702)][Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695263454)].Value<bool>();
                            // On success, the log gets the FID and number in decoded text, tab
                            // index 1 is selected, and txtlog scrolls to its newest text.
                            if (submitOk && auditOk)
                            {
                                var log = OwnerForm.txtlog;
                                log.Text = log.Text +
                                           Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853085482) + actionResultFID +
                                           Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976628253) + actionResultNumber +
                                           Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810082016);
                                OwnerForm.MainTabControl.SelectedIndex = 1;
                                OwnerForm.txtlog.Focus();
                                // Moving the caret to the end before ScrollToCaret brings the line
                                // just appended into view.
                                OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
                                OwnerForm.txtlog.ScrollToCaret();
                            }
                            else
                            {
                                // Only one raw response is shown. When Submit succeeded but Audit
                                // failed, the Audit response is shown. When Submit failed, the
                                // Submit response is shown, even if Audit also failed.
                                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186435787) +
                                                        (submitOk ? auditResult : submitResult) + Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24627622);
                                // Selects tab index 2, then focuses Txterr and scrolls it to the
                                // end, mirroring the success path.
                                OwnerForm.MainTabControl.SelectedIndex = 2;
                                OwnerForm.Txterr.Focus();
                                OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                OwnerForm.Txterr.ScrollToCaret();
                            }
                        }
                        else
                        {
                            // On a failed save, a token three decoded keys deep is turned into
                            // text and parsed again as an array. Only the first element's decoded
                            // field is reported, and an empty array makes array[0] throw.
                            JArray array = JArray.Parse(saveActon[Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516921243)][Resources.StringDecoder.urBtFrITOD(245029868 ^ 245029906)][Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264229165)]
                                .ToString());
                            var saveResult1 = array[0][Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651176658)].ToString();
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186435787) +
                                                    saveResult1 + Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24627622);
                            // Brings the error box forward in the same way as a failed Submit or
                            // Audit.
                            OwnerForm.MainTabControl.SelectedIndex = 2;
                            OwnerForm.Txterr.Focus();
                            OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                            OwnerForm.Txterr.ScrollToCaret();
                        }

                    }

                    // Repaints the form and advances the counter for every row read, whether or
                    // not the login passed and whatever Save returned.
                    OwnerForm.Refresh();
                    i++;
                }

                // After the last row the bar is hidden, but the label stays visible with a decoded
                // closing text.
                OwnerForm.ProgressIndicator.Visible = false;
                OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695262964);
                // Closes the streaming reader before the using block disposes the connection.
                dbrd.Close();
            }

        }
    }

}
