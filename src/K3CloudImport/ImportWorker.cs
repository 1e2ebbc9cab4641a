/*
 * Runs a three-stage import from an OLE DB source into a K3 Cloud server and shows its progress in
 * the controls of OwnerForm. RunImport first checks that the source query returns two required
 * column names. It then asks ErpGateway.TryLoadBill2 about every source row and stops if any row
 * gets a true result. Only when both checks pass does it log in through K3CloudApiClient and save,
 * submit and audit one bill per row. The connection string, query pieces and login values all come
 * from App.Records.SessionState, and RowCount carries the row total used by the progress bar.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;

namespace K3CloudImport
{
    /// <summary>
    /// Holds the settings for one import run. OwnerForm must be set before RunImport is called,
    /// because the first statement of RunImport dereferences it.
    /// </summary>
    internal sealed class ImportWorker
    {
        /// <summary>
        /// Holds the row count of the most recent query. The column check sets it first, and the
        /// import stage then overwrites it with the row count that drives the progress bar and the
        /// "jj of RowCount" label.
        /// </summary>
        public int RowCount;
        /// <summary>
        /// The form whose label, error box, log box, tab control and progress bar RunImport writes
        /// to directly.
        /// </summary>
        public K3Cloud数据接口.MainForm OwnerForm;

        /// <summary>
        /// Runs the whole import synchronously. It reads and writes WinForms controls and calls
        /// Application.DoEvents, so it has to run on the thread that created OwnerForm. Each of the
        /// three stages opens its own OleDbConnection from SessionState.ServerVersion. A failed
        /// check returns early, before any K3 Cloud call is made.
        /// </summary>
        public void RunImport()
        {
            //0.界面设置
            OwnerForm.Lb.Visible = true;
            // Resets the status label, error box and log box to fixed texts before any work
            // starts. Each box is refreshed right away because the method blocks the message loop
            // until it returns.
            OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086189147);
            OwnerForm.Txterr.Text = Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563706506);
            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958320966);
            OwnerForm.Txterr.Refresh();
            OwnerForm.txtlog.Text = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944600977);
            OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549181972);
            OwnerForm.txtlog.Refresh();
            //1.先排查文件中是否有空白的核心字段
            Boolean 核心性检测无误 = true;
            // Forces a repaint so the reset texts appear before the first database call, which can
            // take a while.
            OwnerForm.Lb.Refresh(); OwnerForm.Refresh();

            // Each slot becomes true once the matching required column name is seen. Only slots 0
            // and 1 are ever set or checked. The other slots stay false, but the switch below has
            // no case for them, so they add no message.
            Boolean[] 被检测到 = new Boolean[25];
            using (OleDbConnection conn = new OleDbConnection(App.Records.SessionState.ServerVersion))
            {
                // SessionState.BuildNumber is reused here to hold the SQL text of the column
                // check. That text is two fixed pieces with SessionState.ClientVersion placed
                // between them.
                conn.Open(); App.Records.SessionState.BuildNumber = Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511310400);
                App.Records.SessionState.BuildNumber = App.Records.SessionState.BuildNumber + Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952927105) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269476213);
                OleDbCommand odc = new OleDbCommand(App.Records.SessionState.BuildNumber, conn);
                OleDbDataReader odr = odc.ExecuteReader();
                System.Data.DataTable dt = new DataTable();
                // Loading the whole result into a DataTable gives both the column list and the row
                // count. Only the column names are examined afterwards.
                dt.Load(odr); RowCount = dt.Rows.Count;
                for (int i = 0; i <= dt.Columns.Count - 1; i++)
                {
                    string columnName = dt.Columns[i].ColumnName;
                    // String == compares ordinally, so a column name that differs only in letter
                    // case is not counted as found.
                    if (columnName == Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626378939))
                    {
                        被检测到[0] = true;
                    }
                    else if (columnName == Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891459203))
                    {
                        被检测到[1] = true;
                    }
                }
                // Checks every slot, so when both required columns are missing both messages are
                // appended and the flag is cleared once for each.
                for (int i = 0; i <= 被检测到.Length - 1; i++)
                {
                    if (被检测到[i] != true)
                    {
                        switch (i)
                        {
                            case 0:
                                OwnerForm.Txterr.Text += Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19559626);
                                核心性检测无误 = false;
                                break;
                            case 1:
                                OwnerForm.Txterr.Text += Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066756803);
                                核心性检测无误 = false;
                                break;
                        }
                    }
                }
                // The table and reader are released before the using block closes the connection.
                dt.Dispose(); odr.Close();
            }
            if (核心性检测无误 == false)
            {
                // On a missing column, the user sees a message box, the tab control switches to
                // index 2 (the index every error path selects), the label is cleared, and the
                // method returns without contacting K3 Cloud.
                MessageBox.Show(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487479896), Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804364323)); OwnerForm.MainTabControl.SelectedIndex = 2;
                OwnerForm.Lb.Text = ""; OwnerForm.Lb.Refresh(); OwnerForm.Refresh(); return;
            }

            核心性检测无误 = true;
            // Second stage: every row of a second query, built the same way around ClientVersion,
            // is passed to TryLoadBill2. A true result counts as an error for that row.
            using (OleDbConnection conn = new OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion)))
            {
                conn.Open(); String SQL = Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262136246);
                SQL = SQL + Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298969980) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15478647);
                OleDbCommand odc = new OleDbCommand(System.Convert.ToString(SQL), conn);
                OleDbDataReader odr = odc.ExecuteReader(); OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612398787); OwnerForm.Lb.Refresh();
                // The loop does not stop at the first hit. It checks every row, so the error box
                // ends up listing every key that was reported, not just the first one.
                while (odr.Read())
                {
                    Application.DoEvents();//让出时间片断
                    // The key sent is the text of one column of the current row. It is passed
                    // together with a fixed form string, SessionState.CompanyName and a value from
                    // IntSettings2.
                    bool exists = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879445601), System.Convert.ToString(odr[Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93261706)]), App.Records.SessionState.CompanyName, App.IntSettings.IntSettings2.aurp2kQuyg);
                    if (exists)
                    {
                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508529044) + Convert.ToString(odr[Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93261706)]) + Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190007982);
                        OwnerForm.Txterr.Refresh(); OwnerForm.MainTabControl.SelectedIndex = 2;
                        OwnerForm.Txterr.Focus();
                        // Moving the caret to the end and scrolling to it keeps the newest
                        // appended message visible in the error box.
                        OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                        OwnerForm.Txterr.ScrollToCaret();
                        核心性检测无误 = false;
                        Application.DoEvents();//让出时间片断
                    }
                }
                odr.Close();
                // If any row was reported, a closing message is appended, a message box is shown,
                // and the method returns. Leaving the using block closes the connection.
                if (核心性检测无误 == false)
                {
                    OwnerForm.Lb.Text = ""; OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147994); OwnerForm.Txterr.Refresh();
                    MessageBox.Show(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836360961), Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788213509)); OwnerForm.MainTabControl.SelectedIndex = 2;
                    return;
                }
                odc.Dispose();
            }
            //3.验证分录数据后，开始调用K/3 API
            using (OleDbConnection conn = new OleDbConnection(App.Records.SessionState.ServerVersion))
            {
                conn.Open();
                // Third stage: the SQL is built from fixed pieces around ClientVersion plus two
                // more fixed clauses.
                String SQL = Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604961745) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147374);
                SQL += Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535316212);
                SQL += Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487475974);
                OleDbCommand odc = new OleDbCommand(SQL, conn);
                OleDbDataReader odr = odc.ExecuteReader();
                System.Data.DataTable dt = new DataTable();
                // DataTable.Load reads the first reader to its end just to count the rows. The
                // command is then executed again to get a fresh reader for the row-by-row loop.
                dt.Load(odr); RowCount = dt.Rows.Count; dt.Dispose(); odr = odc.ExecuteReader();
                // The progress bar is set up only when there are rows. With zero rows the while
                // loop below does not run, and only the final label is set.
                if (RowCount > 0)
                {
                    OwnerForm.ProgressIndicator.Maximum = RowCount;
                    OwnerForm.ProgressIndicator.Visible = true;
                    OwnerForm.Lb.Visible = true;
                }
                App.Records.SessionState.IsDirty = false;
                // This is a 1-based row counter. With RowCount 3, it takes the values 1, 2 and 3,
                // so ProgressIndicator.Value ends at Maximum.
                int jj = 1;

                while (odr.Read())
                {
                    // The label shows the current row and the total, for example row 2 with
                    // RowCount 3.
                    OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33194979) + System.Convert.ToString(jj) + Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164412072) + System.Convert.ToString(RowCount) + Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12473901);
                    OwnerForm.Lb.Refresh();
                    OwnerForm.ProgressIndicator.Value = jj; OwnerForm.ProgressIndicator.Refresh();

                    // Appends one log line per row: the current time, the text of one row column,
                    // and a fixed suffix.
                    OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + System.Convert.ToString(System.DateTime.Now) + Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321774650) + System.Convert.ToString(odr[Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623817630)]) + Resources.StringDecoder.urBtFrITOD(539804118 ^ 539804632);
                    OwnerForm.txtlog.Refresh();
                    // A new client and a new login are made for every row, so a login failure
                    // affects only that row, which is skipped and reported in the error box.
                    K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
                    var result = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
                    var resultObj = JObject.Parse(result);
                    // The login reply is parsed as JSON, and one integer property is read from it
                    // to decide whether this row goes on to the save step.
                    int n = resultObj[Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668930648)].Value<int>();
                    // Any login result other than 1 skips the row with an error message; the
                    // counter still advances.
                    if (n == 1)
                    {
                        // This form id is used for all three calls (Save, Submit and Audit), so
                        // they all refer to the same bill type.
                        String formId = Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604967639);
                        // fieldList stays empty. NeedReturnFields gets a single object with one
                        // fixed key and value.
                        JArray fieldList = new JArray();
                        JArray NeedReturnFields = new JArray();
                        JObject field = new JObject();
                        field.Add(Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681188), Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513662910));
                        NeedReturnFields.Add(field);
                        String option1 = Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401176500);
                        // option2, option8 and option9 are sent as empty strings. The other
                        // options are fixed texts.
                        String option2 = "";
                        String option3 = Resources.StringDecoder.urBtFrITOD(446273902 ^ 446274304);
                        String option4 = Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563692962);
                        String option5 = Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908130317);
                        String option6 = Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190019292);
                        String option7 = Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241923239);
                        String option8 = "";
                        String option9 = "";
                        // The request object is built from the two arrays, the nine options and,
                        // added last, the model.
                        JObject param = new JObject();
                        param.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578886483), fieldList);
                        param.Add(Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740485487), NeedReturnFields);
                        param.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967495040), option1);
                        param.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879444155), option2);
                        param.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035355502), option3);
                        param.Add(Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638924809), option4);
                        param.Add(Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259706172), option5);
                        param.Add(Resources.StringDecoder.urBtFrITOD(586015962 ^ 586016688), option6);
                        param.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33194457), option7);
                        param.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788212877), option8);
                        param.Add(Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560396975), option9);
                        JObject model = new JObject();
                        // The model's first entry is the integer 0.
                        int iEntryID = 0;
                        model.Add(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307813376), iEntryID);
                        JObject orgRef = new JObject();
                        // SessionState.FilterExpression is used twice, each time wrapped in its
                        // own one-property object. The same holds for the two fixed values wrapped
                        // below.
                        String value = App.Records.SessionState.FilterExpression;
                        orgRef.Add(Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626389473), value);
                        model.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222172772), orgRef);
                        // Two values in the model come from columns of the current source row.
                        // Every other model value is a fixed text, the number 1, or
                        // FilterExpression.
                        value = System.Convert.ToString(odr[Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644716872)]);
                        model.Add(Resources.StringDecoder.urBtFrITOD(463176879 ^ 463175843), value);
                        value = App.Records.SessionState.FilterExpression;
                        JObject orgRef2 = new JObject();
                        orgRef2.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437429810), value);
                        model.Add(Resources.StringDecoder.urBtFrITOD(446273902 ^ 446274900), orgRef2);
                        value = System.Convert.ToString(odr[Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824290461)]);
                        model.Add(Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461892303), value);
                        model.Add(Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936258204), Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384091314));
                        model.Add(Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186440799), Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218760860));
                        value = Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551427303);
                        JObject numberRef1 = new JObject();
                        numberRef1.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535322832), value);
                        model.Add(Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570666207), numberRef1);
                        value = Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810083312);
                        JObject numberRef2 = new JObject();
                        numberRef2.Add(Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264227621), value);
                        model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247482806), numberRef2);
                        model.Add(Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612408727), Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223389305));
                        model.Add(Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824289891), Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591024394));
                        model.Add(Resources.StringDecoder.urBtFrITOD(539804118 ^ 539819618), Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971460460));
                        model.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508532664), Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508636455));
                        model.Add(Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643452399), Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390915));
                        model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120623385), Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100554975));
                        model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735729470), Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883824737));
                        model.Add(Resources.StringDecoder.urBtFrITOD(245029868 ^ 245013414), Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560397059));
                        model.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553203641), 1);
                        model.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718699130), Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557285176));
                        param.Add(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241922413), model);
                        // The request is serialized without indentation, and then one fixed
                        // substring of the JSON text is replaced by another before sending.
                        String strSave2 = param.ToString(Formatting.None);
                        strSave2 = strSave2.Replace(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553218147), Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718682430));
                        String result2 = client.Save(formId, strSave2);
                        JObject value02 = JObject.Parse(result2);
                        // Success is read three levels deep in the Save reply. If any of those
                        // properties is absent, the chained indexer throws, and the exception
                        // leaves RunImport.
                        bool isSuccess = value02[Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122796903)][Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556099)][Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008560)].Value<bool>();
                        if (isSuccess == true)
                        {

                            int id = value02[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264329107)][Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810081932)].Value<int>();
                            // The reply holds an array, and the value sent to Submit and Audit is
                            // taken from its first element. An empty array would throw here.
                            JArray jj2 = JArray.Parse(value02[Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824279569)][Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269480031)].ToString());
                            String sEntryNumber1 = jj2[0][Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264234327)].ToString();
                            // Submit must come before Audit. A failed submit or audit leaves the
                            // saved bill in place and is reported in the error box.
                            String submitResult = client.Submit(formId, Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644713558) + sEntryNumber1 + Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275196901));
                            bool submitted = JObject.Parse(submitResult)[Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122796903)][Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556099)][Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008560)].Value<bool>();
                            // Audit is called only after a successful submit. Otherwise
                            // auditResult stays null, and the short-circuit || below never parses
                            // it.
                            String auditResult = submitted ? client.Audit(formId, Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508637965) + sEntryNumber1 + Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879441731)) : null;
                            // Switches to tab 1 on success. A failed submit or audit then switches
                            // on to tab 2.
                            OwnerForm.MainTabControl.SelectedIndex = 1;
                            if (!submitted || !JObject.Parse(auditResult)[Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122796903)][Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556099)][Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007008560)].Value<bool>())
                            {
                                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + "提交或审核失败：" + sEntryNumber1 + "\r\n";
                                OwnerForm.MainTabControl.SelectedIndex = 2;
                            }
                        }
                        else
                        {
                            // On a failed save, the report value is taken from the first element
                            // of an array found three levels deep in the reply. It is then
                            // appended to the error box between fixed texts.
                            JArray jj2 = JArray.Parse(value02[Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556115)][Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321773082)][Resources.StringDecoder.urBtFrITOD(565976776 ^ 565974220)].ToString());
                            String sEntryNumber1 = jj2[0][Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36374016)].ToString();
                            OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604964041) + sEntryNumber1 + Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066751319);
                            OwnerForm.MainTabControl.SelectedIndex = 2;
                        }
                    }
                    else
                    {
                        // A failed login is reported with the same row column that was written to
                        // the log for this row.
                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + "登录失败：" + System.Convert.ToString(odr[Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623817630)]) + "\r\n";
                        OwnerForm.MainTabControl.SelectedIndex = 2;
                    }

                    OwnerForm.Refresh();
                    // The counter advances after every row, whether it succeeded or failed, so the
                    // progress bar tracks rows read rather than bills saved.
                    jj += 1;
                }
                // After the last row, the progress bar is hidden, the label gets its fixed closing
                // text, and the reader is closed before the connection.
                OwnerForm.ProgressIndicator.Visible = false;
                OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958323498); odr.Close();
            }
        }
    }
}
