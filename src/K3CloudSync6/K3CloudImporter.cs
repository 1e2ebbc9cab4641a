/*
 * Imports rows from an OLE DB source into a K3 Cloud server through K3CloudApiClient, and reports
 * progress and errors on the controls of ImportForm. Import runs three phases in order, each on
 * its own connection built from SessionState.ServerVersion. First it checks that a query result
 * has two required columns. Then, only when SessionState.IsApproved is set, it checks every row
 * through ErpGateway.TryLoadBill2. Last, it saves each row as a JSON model, then submits and
 * audits it. SessionState supplies the connection string, the query text, login data and flags,
 * and ImportForm must be assigned before Import is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using App.IntSettings;
using K3Cloud.Integration;

namespace K3CloudSync6
{
    /// <summary>
    /// Holds no state beyond the row count and the target form, so one instance can run Import
    /// again once the previous call has returned.
    /// </summary>
    internal sealed class K3CloudImporter
    {
        /// <summary>
        /// Row count of the most recent query. The column check sets it first, and the import phase
        /// overwrites it, where it then serves as the progress bar maximum.
        /// </summary>
        public int RowCount;

        /// <summary>
        /// Form whose label, progress bar, text boxes and tab control Import writes to. Every phase
        /// dereferences it, so a null value throws on the first use of Lb.
        /// </summary>
        public K3Cloud数据接口.MainForm ImportForm;

        /// <summary>
        /// Runs the whole import on the UI thread. It uses Application.DoEvents and Refresh calls
        /// so the form repaints during long loops. Any exception from a query, the API client or
        /// JSON parsing leaves the method after its finally block disposes that phase's connection.
        /// </summary>
        public void Import()
        {
            bool flag = true;
            bool[] columnFound = new bool[25];
            // Stops before touching the form when SessionState.RowCount is above 10 and entry 95
            // of ValidFlags is false. For example, RowCount 11 with that flag unset shows the
            // warning, while RowCount 10 goes on.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[95])
            {
                MessageBox.Show(Resources.StringDecoder.Decode(-74199989 ^ -74199989), Resources.StringDecoder.Decode(-12474357 ^ -12474321), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            // Shows the status label and resets both text boxes to their starting text, so
            // messages from an earlier run do not remain.
            ImportForm.Lb.Visible = true;
            ImportForm.Lb.Text = Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895273202);

            //字段校验
            ImportForm.Txterr.Text = Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631602184);
            ImportForm.Txterr.Text = ImportForm.Txterr.Text + Resources.StringDecoder.Decode(~-836359424 ^ 836359335);
            ImportForm.Txterr.Refresh();

            ImportForm.txtlog.Text = Resources.StringDecoder.Decode(149741408 ^ 149737728);
            ImportForm.txtlog.Text = ImportForm.txtlog.Text + Resources.StringDecoder.Decode(2141654226 << 4 ^ -93270664);
            ImportForm.txtlog.Refresh();

            // Stays true unless a required column is missing; the check below reads it after the
            // connection is closed.
            bool valid = true;
            ImportForm.Lb.Refresh();
            ImportForm.Refresh();

            // SessionState.ServerVersion is used here as the OLE DB connection string, and all
            // three phases open their connections with it.
            OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();

                // BuildNumber is used only to hold the query text, which is built by placing
                // SessionState.ClientVersion between two fixed pieces.
                SessionState.BuildNumber = Resources.StringDecoder.Decode(-1487481694 ^ -1487480114);
                SessionState.BuildNumber = SessionState.BuildNumber + Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144083505) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631602430);
                OleDbCommand command = new OleDbCommand(SessionState.BuildNumber, connection);
                OleDbDataReader reader = command.ExecuteReader();
                DataTable dt = new DataTable();
                dt.Load(reader);
                // The table is loaded only to read its column names, and RowCount keeps its row
                // count until the import phase replaces it.
                RowCount = dt.Rows.Count;

                // Compares each column name with two fixed names and sets entry 0 or 1 of
                // columnFound when it matches. A duplicate name just sets the same entry again.
                for (int i = 0; i <= dt.Columns.Count - 1; i++)
                {
                    string s = dt.Columns[i].ColumnName;

                    if (s == Resources.StringDecoder.Decode(-982309192 ^ -982308838))
                    {
                        columnFound[0] = true;
                    }
                    else if (s == Resources.StringDecoder.Decode(-1644715538 ^ -1644712124))
                    {
                        columnFound[1] = true;
                    }
                }

                // Only indices 0 and 1 have a case, so only those two missing columns add a line
                // to Txterr and clear valid.
                for (int i = 0; i <= columnFound.Length - 1; i++)
                {
                    if (!columnFound[i])
                    {
                        switch (i)
                        {
                            case 0
                            :
                                {
                                    ImportForm.Txterr.Text += Resources.StringDecoder.Decode(-1770644296 ^ -1770647026);
                                    valid = false;

                                    break;
                                }

                            case 1
                            :
                                {
                                    ImportForm.Txterr.Text += Resources.StringDecoder.Decode(-140707255 ^ -140708713);
                                    valid = false;

                                    break;
                                }
                        }
                    }
                }
                dt.Dispose();
                reader.Close();
            }
            finally
            {
                // Runs even when Open, the query or Load throws, so the connection is always
                // disposed before any exception reaches the caller.
                if (connection != null)
                    connection.Dispose();
            }

            // If either column was missing, the method shows a message, switches to tab 2 (where
            // Txterr is shown) and clears the label, and it returns before any row is checked or
            // imported.
            if (!valid)
            {
                MessageBox.Show(Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727813305), Resources.StringDecoder.Decode(-1804364295 ^ -1804364323));
                ImportForm.MainTabControl.SelectedIndex = 2;
                ImportForm.Lb.Text = "";
                ImportForm.Lb.Refresh();
                ImportForm.Refresh();
                return;
            }

            // The per-row pre-check phase. valid is reset to true so that only this phase's
            // results decide whether the import goes on.
            if (SessionState.IsApproved)
            {
                valid = true;

                connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    connection.Open();

                    string strsql = Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36372652);
                    strsql = strsql + Resources.StringDecoder.Decode(1164412270 ^ 1164413490) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885114);
                    OleDbCommand cmd = new OleDbCommand(Convert.ToString(strsql), connection);
                    OleDbDataReader reader = cmd.ExecuteReader();

                    // Reads the rows one by one. Application.DoEvents keeps the form responsive
                    // between calls to ErpGateway.
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Passes a fixed first argument, one column of the current row,
                        // SessionState.CompanyName and IntSettings2.BatchSize. A true result marks
                        // that row.
                        flag = ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-553220053 ^ -553220163), Convert.ToString(reader[Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19547910)]), SessionState.CompanyName, IntSettings2.BatchSize);
                        if (flag)
                        {
                            // Appends a column of the marked row to Txterr and scrolls Txterr to
                            // its end. The loop keeps going, so every marked row is listed before
                            // the phase stops.
                            ImportForm.Txterr.Text = ImportForm.Txterr.Text + Resources.StringDecoder.Decode(629784192 >> 5 ^ 19677204) + Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120605629)]) + Resources.StringDecoder.Decode(-982309192 ^ -982308600);
                            ImportForm.Txterr.Refresh();
                            ImportForm.MainTabControl.SelectedIndex = 2;
                            ImportForm.Txterr.Focus();
                            ImportForm.Txterr.Select(ImportForm.Txterr.TextLength, 0);
                            ImportForm.Txterr.ScrollToCaret();
                            valid = false;
                            Application.DoEvents();
                        }
                    }

                    reader.Close();

                    // One marked row is enough to stop the whole import before any record is
                    // saved. The return still passes through the finally block, which disposes the
                    // connection.
                    if (!valid)
                    {
                        ImportForm.Lb.Text = "";
                        ImportForm.Txterr.Text = ImportForm.Txterr.Text + Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684474);
                        ImportForm.Txterr.Refresh();
                        MessageBox.Show(Resources.StringDecoder.Decode(2131130859 << 2 ^ -65410990), Resources.StringDecoder.Decode(1164412270 ^ 1164412234));
                        ImportForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }

                    cmd.Dispose();
                }
                finally
                {
                    if (connection != null)
                        connection.Dispose();
                }
            }

            // The import phase. It runs when the column check passed and either the pre-check was
            // skipped or no row was marked.
            connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();

                string strsql = "";
                // The query is assembled from four fixed pieces, with SessionState.ClientVersion
                // placed between the first two.
                strsql = Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631603030) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110667);
                strsql = strsql + Resources.StringDecoder.Decode(~971459849 ^ -971463994);
                strsql = strsql + Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454473172);
                OleDbCommand cmd = new OleDbCommand(strsql, connection);
                OleDbDataReader reader = cmd.ExecuteReader();
                DataTable dt = new DataTable();
                // The first execution is read into a table only to count its rows. The second
                // execution gives a new reader at the first row, because Load has already read
                // through the first one.
                dt.Load(reader);
                RowCount = dt.Rows.Count;
                dt.Dispose();
                reader = cmd.ExecuteReader();

                // The progress bar maximum is set only when there is at least one row. With zero
                // rows the loop below never runs, and only the final label text changes.
                if (RowCount > 0)
                {
                    ImportForm.ProgressIndicator.Maximum = RowCount;
                    ImportForm.ProgressIndicator.Visible = true;
                    ImportForm.Lb.Visible = true;
                }
                SessionState.IsDirty = false;
                // Row counter starting at 1, so the progress value runs from 1 to RowCount. With 3
                // rows, the label and bar show 1, 2 and 3 out of 3.
                int i = 1;

                while (reader.Read())
                {
                    ImportForm.Lb.Text = Resources.StringDecoder.Decode(586015962 ^ 586016102) + Convert.ToString(i) + Resources.StringDecoder.Decode(245029868 ^ 245029418) + Convert.ToString(RowCount) + Resources.StringDecoder.Decode(-1535323844 ^ -1535323932);
                    ImportForm.Lb.Refresh();
                    ImportForm.ProgressIndicator.Value = i;
                    ImportForm.ProgressIndicator.Refresh();
                    // Adds one log line per row, made of the current time, fixed text and one
                    // column of the row.
                    ImportForm.txtlog.Text = ImportForm.txtlog.Text + Convert.ToString(DateTime.Now) + Resources.StringDecoder.Decode(-908130927 ^ -908131249) + Convert.ToString(reader[Resources.StringDecoder.Decode(-122797193 ^ -122794531)]) + Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275199337);

                    // A new client is created and logged in for every record, so each save, submit
                    // and approve runs in its own session. A failed login (result type other than
                    // 1) skips that record and writes the login reply to the error box, and the loop
                    // moves on to the next row.
                    K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                    string loginresult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                    // Reads the login result type as an integer from one property of the JSON
                    // login reply.
                    int loginresultType = JObject.Parse(loginresult)[Resources.StringDecoder.Decode(-982309192 ^ -982309714)].Value<int>();

                    if (loginresultType == 1)
                    {
                        // The same FormId is passed to Save, Submit and Audit, so all three calls
                        // act on the same form type.
                        string FormId = Resources.StringDecoder.Decode(-1136617759 ^ -1136617097);
                        // Builds the top-level request model. FieldKeys stays empty,
                        // SelectedPostId holds one fixed object, and the other keys get fixed
                        // strings or empty strings.
                        JArray FieldKeys = new JArray();
                        JArray SelectedPostId = new JArray();
                        JObject oSelectedPostId = new JObject();
                        oSelectedPostId.Add(Resources.StringDecoder.Decode(760075001 >> 2 ^ 190019310), Resources.StringDecoder.Decode(-643147530 ^ -643147092));
                        SelectedPostId.Add(oSelectedPostId);
                        string FilterString = Resources.StringDecoder.Decode(-122797193 ^ -122797803);
                        string OrderString = "";
                        string TopRowCount = Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19549130);
                        string StartRow = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952930151);
                        string Limit = Resources.StringDecoder.Decode(1269474787 ^ 1269475201);
                        string SubSystemId = Resources.StringDecoder.Decode(1164412270 ^ 1164412684);
                        string ExtraFlag = Resources.StringDecoder.Decode(1513663460 ^ 1513662854);
                        string ExtraOption1 = "";
                        string ExtraOption2 = "";
                        JObject joModel = new JObject();
                        joModel.Add(Resources.StringDecoder.Decode(1883824131 ^ 1883824767), FieldKeys);
                        joModel.Add(Resources.StringDecoder.Decode(~-1186437358 ^ 1186437709), SelectedPostId);
                        joModel.Add(Resources.StringDecoder.Decode(463176879 ^ 463177323), FilterString);
                        joModel.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259706008), OrderString);
                        joModel.Add(Resources.StringDecoder.Decode(-810081490 ^ -810081838), TopRowCount);
                        joModel.Add(Resources.StringDecoder.Decode(463176879 ^ 463177605), StartRow);
                        joModel.Add(Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734201938), Limit);
                        joModel.Add(Resources.StringDecoder.Decode(-516919413 ^ -516920095), SubSystemId);
                        joModel.Add(Resources.StringDecoder.Decode(-140707255 ^ -140707377), ExtraFlag);
                        joModel.Add(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929961), ExtraOption1);
                        joModel.Add(Resources.StringDecoder.Decode(420268606 << 5 ^ 563692558), ExtraOption2);
                        // jo is the record body that is nested into joModel at the end. It mixes
                        // values from the current row, SessionState.FilterExpression and fixed
                        // values.
                        JObject jo = new JObject();
                        int writeoff = 0;
                        jo.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508631871), writeoff);
                        JObject t1 = new JObject();
                        // SessionState.FilterExpression goes into two separate single-key objects,
                        // t1 and t3, and each is added to jo under its own key.
                        string t = SessionState.FilterExpression;
                        t1.Add(Resources.StringDecoder.Decode(1456900792 ^ 1456901812), t);
                        jo.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557291102), t1);
                        // Two columns of the current row give the only values in the body that
                        // change from row to row; the others come from session state or fixed
                        // text.
                        t = Convert.ToString(reader[Resources.StringDecoder.Decode(-1375058067 ^ -1375057457)]);
                        jo.Add(Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), t);
                        t = SessionState.FilterExpression;
                        JObject t3 = new JObject();
                        t3.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014903702), t);
                        jo.Add(Resources.StringDecoder.Decode(-1804364295 ^ -1804365373), t3);
                        t = Convert.ToString(reader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93273206)]);
                        jo.Add(Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925653), t);
                        t = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643460739);
                        JObject t4 = new JObject();
                        t4.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557291084), t);
                        jo.Add(Resources.StringDecoder.Decode(1604961519 ^ 1604965497), t4);
                        jo.Add(Resources.StringDecoder.Decode(672908641 ^ 672912843), Resources.StringDecoder.Decode(1506986634 ^ 1506985000));
                        jo.Add(Resources.StringDecoder.Decode(539804118 ^ 539808030), Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895272624));
                        jo.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307805858), Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606577));

                        t = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952933875);
                        JObject t5 = new JObject();
                        t5.Add(Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511307808), t);
                        jo.Add(Resources.StringDecoder.Decode(-936252426 ^ -936248602), t5);
                        t = Resources.StringDecoder.Decode(-1223389719 ^ -1223385917);
                        JObject t6 = new JObject();
                        t6.Add(Resources.StringDecoder.Decode(1506986634 ^ 1506987654), t);
                        jo.Add(Resources.StringDecoder.Decode(-1401177042 ^ -1401180908), t6);
                        jo.Add(Resources.StringDecoder.Decode(551428635 ^ 551433025), Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222167820));
                        t = Resources.StringDecoder.Decode(-908130927 ^ -908126995);
                        JObject t7 = new JObject();
                        t7.Add(Resources.StringDecoder.Decode(1740485071 ^ 1740486083), t);
                        jo.Add(Resources.StringDecoder.Decode(-570659787 ^ -570655321), t7);
                        // Besides writeoff, this is the only integer value in the body; all other
                        // leaf values are strings.
                        jo.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549178350), 1);
                        t = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007014542);
                        JObject t8 = new JObject();
                        t8.Add(Resources.StringDecoder.Decode(-1944616155 ^ -1944615127), t);
                        jo.Add(Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591020728), t8);
                        jo.Add(Resources.StringDecoder.Decode(751647727 ^ 751643147), Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554975));
                        jo.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307806330), Resources.StringDecoder.Decode(951930285 ^ 951930831));
                        jo.Add(Resources.StringDecoder.Decode(1264330365 ^ 1264333925), Resources.StringDecoder.Decode(-74199989 ^ -74199515));
                        // t9 is the only nested object in the body with two keys; the other nested
                        // objects have one key each.
                        JObject t9 = new JObject();
                        t9.Add(Resources.StringDecoder.Decode(1604961519 ^ 1604966097), Resources.StringDecoder.Decode(1035356050 ^ 1035355644));
                        t9.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19553264), Resources.StringDecoder.Decode(271989741 << 2 ^ 1087958490));
                        jo.Add(Resources.StringDecoder.Decode(149741408 ^ 149736722), t9);
                        joModel.Add(Resources.StringDecoder.Decode(1604961519 ^ 1604961095), jo);

                        // The model is serialized without indentation, and a fixed text
                        // replacement is then applied to the whole JSON string. The replacement
                        // touches keys and values alike, anywhere the search text appears.
                        string strJo1 = joModel.ToString(Formatting.None);
                        strJo1 = strJo1.Replace(Resources.StringDecoder.Decode(463176879 ^ 463176473), Resources.StringDecoder.Decode(672908641 ^ 672907957));
                        string strResult = client.Save(FormId, strJo1);
                        JObject joResult = JObject.Parse(strResult);
                        // Reads a boolean found three levels deep in the Save reply. The same
                        // three-level path is read again after Submit and Audit.
                        bool b1 = joResult[Resources.StringDecoder.Decode(~971459849 ^ -971459304)][Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887032)][Resources.StringDecoder.Decode(420268606 << 5 ^ 563695582)].Value<bool>();
                        if (b1)
                        {
                            // On a successful save, takes the new record's integer id and its
                            // number string from the reply. The number string, wrapped in fixed
                            // text, is what Submit and Audit receive.
                            int w_Id = joResult[Resources.StringDecoder.Decode(1269474787 ^ 1269473805)][Resources.StringDecoder.Decode(271989741 << 2 ^ 1087958510)].Value<int>();
                            string w_q = joResult[Resources.StringDecoder.Decode(-853083340 ^ -853082918)][Resources.StringDecoder.Decode(1883824131 ^ 1883826231)].Value<string>();
                            // Submit and Audit are called in this order on the number returned by
                            // Save, because approval needs a submitted document. Approve runs only
                            // after a successful submit, and a rejected submit or approve is written
                            // to the error box instead of the log.
                            JObject joCheck = JObject.Parse(client.Submit(FormId, Resources.StringDecoder.Decode(-936252426 ^ -936254542) + w_q + Resources.StringDecoder.Decode(~1518635174 ^ -1518632997)));
                            if (joCheck[Resources.StringDecoder.Decode(~971459849 ^ -971459304)][Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887032)][Resources.StringDecoder.Decode(420268606 << 5 ^ 563695582)].Value<bool>())
                                joCheck = JObject.Parse(client.Audit(FormId, Resources.StringDecoder.Decode(1824279551 ^ 1824277435) + w_q + Resources.StringDecoder.Decode(564799343 ^ 564801141)));
                            // joCheck holds the Audit reply when Submit succeeded, and the Submit
                            // reply otherwise. For example, a rejected Submit skips Audit, and
                            // this check then sends the Submit failure to Txterr.
                            if (joCheck[Resources.StringDecoder.Decode(~971459849 ^ -971459304)][Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887032)][Resources.StringDecoder.Decode(420268606 << 5 ^ 563695582)].Value<bool>())
                                ImportForm.txtlog.Text = ImportForm.txtlog.Text + Resources.StringDecoder.Decode(-1066751833 ^ -1066753095) + Convert.ToString(w_Id) + Resources.StringDecoder.Decode(-1136617759 ^ -1136615983) + w_q + Resources.StringDecoder.Decode(1824279551 ^ 1824279025);
                            else
                                ImportForm.Txterr.Text = ImportForm.Txterr.Text + Resources.StringDecoder.Decode(1560397665 ^ 1560399175) + w_q + " " + joCheck[Resources.StringDecoder.Decode(~-836359424 ^ 836358929)][Resources.StringDecoder.Decode(437428798 ^ 437429696)][Resources.StringDecoder.Decode(~-1307809919 ^ 1307808378)].ToString(Formatting.None) + Resources.StringDecoder.Decode(-1967494588 ^ -1967495094);
                            // When IsPosted is set, every saved record moves focus to the log,
                            // scrolls the log to its end and shows tab 1.
                            if (SessionState.IsPosted)
                            {
                                ImportForm.txtlog.Focus();
                                ImportForm.txtlog.Select(ImportForm.txtlog.TextLength, 0);
                                ImportForm.txtlog.ScrollToCaret();
                                ImportForm.MainTabControl.SelectedIndex = 1;
                            }
                        }
                        else
                        {
                            // On a failed save, the error list from the reply is parsed, and only
                            // the first entry's message is shown. An empty list makes array[0]
                            // throw, which ends the import.
                            JArray array = JArray.Parse(joResult[Resources.StringDecoder.Decode(~-836359424 ^ 836358929)][Resources.StringDecoder.Decode(437428798 ^ 437429696)][Resources.StringDecoder.Decode(~-1307809919 ^ 1307808378)].ToString());
                            string errmessage = array[0][Resources.StringDecoder.Decode(-1535323844 ^ -1535321304)].ToString();
                            ImportForm.Txterr.Text = ImportForm.Txterr.Text + Resources.StringDecoder.Decode(1560397665 ^ 1560399175) + errmessage + Resources.StringDecoder.Decode(-1967494588 ^ -1967495094);
                            ImportForm.MainTabControl.SelectedIndex = 2;
                            ImportForm.Txterr.Focus();
                            ImportForm.Txterr.Select(ImportForm.Txterr.TextLength, 0);
                            ImportForm.Txterr.ScrollToCaret();
                        }
                    }
                    else
                    {
                        // The raw login reply is written to Txterr so the reason for the login
                        // failure can be seen.
                        ImportForm.Txterr.Text = ImportForm.Txterr.Text + Resources.StringDecoder.Decode(1560397665 ^ 1560399175) + loginresult + Resources.StringDecoder.Decode(-1967494588 ^ -1967495094);
                        ImportForm.MainTabControl.SelectedIndex = 2;
                    }
                    ImportForm.Refresh();
                    // The counter goes up even when login or save fails, so the progress bar and
                    // the label keep matching the rows that have been read.
                    i = i + 1;
                }
                // Runs only after every row has been read. An exception inside the loop skips it,
                // so the progress bar stays visible and the finally block only disposes the
                // connection.
                ImportForm.ProgressIndicator.Visible = false;
                ImportForm.Lb.Text = Resources.StringDecoder.Decode(-1644715538 ^ -1644712998);
                reader.Close();
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
        }
    }
}
