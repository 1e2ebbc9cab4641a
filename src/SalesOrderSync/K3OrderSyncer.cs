/*
 * Imports bill rows from a data-file table into a K3 Cloud system through the Web API client,
 * showing progress and results on a host form. RunSync does three passes, each on its own OleDb
 * connection. The first checks that the table has the bill-type and bill-number columns. The
 * second checks every distinct bill type through ErpGateway.TryLoadBill2. The third logs in and
 * saves, submits and audits one bill per row. Each pass can stop the run, and nothing reaches the
 * ERP until the first two passes succeed. The SessionState fields are shared by all passes:
 * ServerVersion is the connection string and ClientVersion is the table name.
 */
using System;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Resources;

namespace SalesOrderSync
{
    /// <summary>
    /// Holds the form to report to and a row count; a single RunSync call does the whole import
    /// synchronously.
    /// </summary>
    sealed class K3OrderSyncer
    {
        /// <summary>
        /// Overwritten twice per run: first with the row count of the one-row schema query (0 or
        /// 1), then with the number of joined import rows, which sizes the progress bar.
        /// </summary>
        public int TotalRows;
        /// <summary>
        /// Must be set before RunSync: every pass writes to its label, text boxes, progress bar and
        /// tab control, and tab 2 is used as the error view.
        /// </summary>
        public K3Cloud数据接口.MainForm HostForm;
        /// <summary>
        /// Returns early, without saving anything, when the session check fails, a required column
        /// is missing or any bill type is unknown.
        /// </summary>
        public void RunSync()
        {
            DateTime startTime = default(DateTime);
            bool ok;var islog=new[]{false,false, false};
            // Refuses to run when the session RowCount exceeds 10 and flag 96 is false; for
            // example, RowCount 11 with the flag false shows the warning and leaves the form
            // untouched.
            if (App.Records.SessionState.RowCount > 10 && !App.Records.SessionState.ValidFlags[96])
            {
                MessageBox.Show("评估期已结束,联系管理员!", "系统提示！", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Resets the label, error box and log box; the Refresh calls repaint at once
                // because the work below blocks the form.
                startTime = System.DateTime.Now;
                HostForm.Lb.Visible = true;
                HostForm.Lb.Text = "核查数据文件格式";
                HostForm.Txterr.Text = "数据文件填写核查结果:\r\n";
                HostForm.Txterr.Text += "==============核查开始=============\r\n";
                HostForm.Txterr.Refresh();
                HostForm.txtlog.Text = "操作日志:\r\n";
                HostForm.txtlog.Text += "==============核查开始=============\r\n";
                HostForm.txtlog.Refresh();
                ok = true;
                HostForm.Lb.Refresh();
                HostForm.Refresh();
                // The first pass reads only the column schema of the data table, so TOP 1 keeps
                // the read small whatever the file size.
                using (OleDbConnection conn = new OleDbConnection(App.Records.SessionState.ServerVersion))
                {
                    conn.Open();
                    // The query text is kept in the BuildNumber session field and then executed;
                    // the table name is wrapped in brackets so names with spaces or symbols still
                    // work.
                    App.Records.SessionState.BuildNumber = "select top 1 * from [" + App.Records.SessionState.ClientVersion + "] ;";
                    OleDbCommand cmd = new OleDbCommand(App.Records.SessionState.BuildNumber, conn);
                    OleDbDataReader reader = cmd.ExecuteReader();
                    DataTable table = new DataTable();
                    // Load builds the DataTable columns from the reader schema, which is what the
                    // column scan below inspects.
                    table.Load(reader);
                    TotalRows = table.Rows.Count;
                    // The do-while tests after incrementing, so the loop visits indexes 0 through
                    // Count-1; with 3 columns it visits 0, 1 and 2, stopping when the test 2<2
                    // fails. A table with no columns would throw on Columns[0].
                    int index = 0;do
                    {
                        // Matches exact column names only, so a column with extra spaces or other
                        // text counts as missing.
                        switch(table.Columns[index].ColumnName)
                        {case "单据类型":islog[0]=true;break;
                            case "单据编号":islog[1]=true;break;
                        }
                    }while(index++<table.Columns.Count-1);
                    index=0;
                    // Walks the flags so that both missing columns can be reported in one run,
                    // each clearing ok.
                    while (index <= islog.Length-1)
                    {
                        if (!islog[index])
                        {
                            switch (index)
                            {
                                case 0:
                                    HostForm.Txterr.Text += "\r\n--无[单据类型]字段【如销售类型,采购订单(标准采购)等】\r\n";
                                    ok = false;
                                    break;
                                case 1:
                                    HostForm.Txterr.Text += "\r\n--无[单据编号]字段\r\n";
                                    ok = false;
                                    break;
                            }
                        }
                        index++;
                    }
                    // The reader is closed before the using block disposes the connection.
                    table.Dispose(); reader.Close();
                }
                // On a missing column, switches to the error tab and returns before any bill-type
                // lookup or import.
                if (!ok)
                {
                    MessageBox.Show("数据文件必须含字段:单据编号,单据类型! ", "系统提示");
                    HostForm.MainTabControl.SelectedIndex = 2;
                    HostForm.Lb.Text = "";
                    HostForm.Lb.Refresh();
                    HostForm.Refresh();
                    return;
                }
                // Resets ok so that the bill-type pass starts fresh.
                ok = true;
                using (OleDbConnection conn = new OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion)))
                {
                    conn.Open();
                    string sql = null;
                    // Groups rows by bill type, so every distinct bill type in the data file is
                    // then checked against the ERP service.
                    sql = "SELECT  i.[单据类型]   ,count(*) n FROM  [" + App.Records.SessionState.ClientVersion + "]  I";
                    sql = sql + " with(nolock) WHERE 1=1 ";
                    sql = sql + " group by i.[单据类型] having count(*)>=1 ";
                    // With the counts in descending order, the most common bill types are checked
                    // first.
                    sql = sql + " ORDER BY count(*) DESC ";
                    OleDbCommand cmd = new OleDbCommand(System.Convert.ToString(sql), conn);
                    OleDbDataReader reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // Lets the form repaint between calls to the remote lookup, which can be
                        // slow.
                        System.Windows.Forms.Application.DoEvents();
                        // A true result is treated as an unknown bill type; CompanyName and the
                        // MaxRetryCount setting are passed with each type name.
                        var missing = K3Cloud.Integration.ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1482642865 ^ -1482627537), System.Convert.ToString(reader["单据类型"]), App.Records.SessionState.CompanyName, App.IntSettings.IntSettings2.MaxRetryCount);
                        if (missing)
                        {
                            // The loop keeps reading after a miss, so every unknown type is listed
                            // before the run stops.
                            HostForm.Txterr.Text = HostForm.Txterr.Text + "\r\n--无此单据类型:" + System.Convert.ToString(reader["单据类型"]) + ",具体请参照\"系统代码对照表.xls\"";
                            HostForm.Txterr.Refresh();
                            HostForm.MainTabControl.SelectedIndex = 2;
                            HostForm.Txterr.Focus();
                            HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                            HostForm.Txterr.ScrollToCaret();
                            ok = false;
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                    reader.Close();
                    // One unknown type is enough to stop the run, so no row is saved when any type
                    // fails.
                    if (!ok)
                    {
                        HostForm.Lb.Text = "";
                        HostForm.Txterr.Text = HostForm.Txterr.Text + "\r\n==============核查结束=============\r\n";
                        HostForm.Txterr.Refresh();
                        MessageBox.Show("您提交的单据中包含系统没有的单据类型!", "系统提示");
                        HostForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    cmd.Dispose();
                }
                using (OleDbConnection conn = new OleDbConnection(App.Records.SessionState.ServerVersion))
                {
                    conn.Open();
                    // Joins the bill-type names for language 2052 without grouping or TOP, so one
                    // row per imported line whose bill type has a language-2052 name; lines with an
                    // unmatched type are not imported.
                    string sql = "select  i.[单据类型],i.[单据编号] FROM  [" + App.Records.SessionState.ClientVersion + "]";
                    sql = sql + " I with(nolock) ,t_BAS_BillTypeLan a,t_BAS_BillType  B WHERE 1=1 and I.单据类型=a.FNAME and A.FBILLTYPEID=B.FBILLTYPEID ";
                    sql = sql + " AND A.FLANGUAGEID=2052  ";
                    OleDbCommand cmd = new OleDbCommand(sql, conn);
                    OleDbDataReader reader = cmd.ExecuteReader();
                    DataTable table = new DataTable();
                    // The DataTable load consumes the first reader just to count rows, so the
                    // command is executed again to get a reader for the import loop; 250 joined
                    // lines gives TotalRows 250 and a progress maximum of 250.
                    table.Load(reader);
                    TotalRows = table.Rows.Count;
                    table.Dispose();
                    reader = cmd.ExecuteReader();
                    // With no joined rows the progress bar stays hidden and the loop below never
                    // runs.
                    if (TotalRows > 0)
                    {
                        
                        HostForm.ProgressIndicator.Maximum = TotalRows;
                        HostForm.ProgressIndicator.Visible = true;
                        HostForm.Lb.Visible = true;
                    }
                    App.Records.SessionState.IsDirty = false;
                    // Starting at 1 keeps ProgressIndicator.Value within 1..Maximum; the last of
                    // 250 rows sets it to 250.
                    int rowNo = 1;
                    while (reader.Read())
                    {
                        // TotalRows is not decremented, so on row 3 of 250 the label reads
                        // 共导入3行,剩余250行.
                        HostForm.Lb.Text = "共导入" + System.Convert.ToString(rowNo) + "行,剩余" + System.Convert.ToString(TotalRows) + "行";
                        HostForm.Lb.Refresh();
                        ///进度条
                        HostForm.ProgressIndicator.Value = rowNo;
                        HostForm.ProgressIndicator.Refresh();
                        // Appends a timestamp and the bill number to the log before the ERP calls,
                        // so the entry appears even when the row later fails.
                        HostForm.txtlog.Text = HostForm.txtlog.Text + System.Convert.ToString(System.DateTime.Now) + "正在导入:" + System.Convert.ToString(reader["单据编号"]) + ".....";
                        HostForm.Txterr.Refresh();

                        // A new client and login for every row, so each save runs in its own
                        // session; a failed login skips the row and reports it.
                        K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
                        // Logs in with the session's database alias, template name, language code
                        // and port; the result is a JSON string parsed next.
                        var loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
                        var loginJson = Newtonsoft.Json.Linq.JObject.Parse(loginResult);
                        // Only LoginResultType 1 continues to save; any other value reports the
                        // row as not imported.
                        int code = loginJson["LoginResultType"].Value<int>();
                        if (code == 1)//1:登录成功
                        {
                            // The same form id is used for Save, Submit and Audit of this row.
                            string formId = StringDecoder.urBtFrITOD(1612404971 ^ 1612387467);
                            // fieldsA is added empty, and fieldsB carries one object with a single
                            // key and value.
                            JArray fieldsA = new JArray();
                            JArray fieldsB = new JArray();
                            JObject returnField = new JObject();
                            returnField.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681188), StringDecoder.urBtFrITOD(446273902 ^ 446274356));
                            fieldsB.Add(returnField);
                            string option1 = StringDecoder.urBtFrITOD(~-1307809919 ^ 1307810332);
                            string option2 = "";
                            string option3 = StringDecoder.urBtFrITOD((399096865 + -990121865) ^ -591024394);
                            string option4 = StringDecoder.urBtFrITOD(-140707255 ^ -140707797);
                            string option5 = StringDecoder.urBtFrITOD(-(-1922514242) ^ 1922514720);
                            string option6 = StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764925737);
                            string option7 = StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952930151);
                            string option8 = "";
                            string option9 = "";
                            // The top-level request gets two arrays and nine option strings here;
                            // the model object is added last, under its own key.
                            JObject request = new JObject();
                            request.Add(StringDecoder.urBtFrITOD(437428798 ^ 437428290), fieldsA);
                            request.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612405323), fieldsB);
                            request.Add(StringDecoder.urBtFrITOD(1560397665 ^ 1560397221), option1);
                            request.Add(StringDecoder.urBtFrITOD((-666112423 - -1298223318) ^ 632110541), option2);
                            request.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321774360), option3);
                            request.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971460132), option4);
                            request.Add(StringDecoder.urBtFrITOD((-140405765 - 410958854) ^ -551365445), option5);
                            request.Add(StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643457377), option6);
                            request.Add(StringDecoder.urBtFrITOD(539804118 ^ 539804240), option7);
                            request.Add(StringDecoder.urBtFrITOD(308656770 ^ 308656430), option8);
                            request.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804364233), option9);
                            JObject model = new JObject();
                            // The model starts with a numeric field set to 0.
                            int initialId = 0;
                            model.Add(StringDecoder.urBtFrITOD((-381761763 - -242876505) ^ -138900592), initialId);
                            JObject ref1 = new JObject();
                            // FilterExpression is placed in two separate nested objects under
                            // different keys.
                            string value = App.Records.SessionState.FilterExpression;
                            ref1.Add(StringDecoder.urBtFrITOD(~-1508531829 ^ 1508530808), value);
                            model.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375059085), ref1);
                            value = App.Records.SessionState.FilterExpression;
                            JObject ref2 = new JObject();
                            ref2.Add(StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626389473), value);
                            model.Add(StringDecoder.urBtFrITOD(1787225619 ^ 1787224617), ref2);
                            // Both values come from the current reader row; the column names must
                            // be among the two selected columns, or the reader indexer throws.
                            value = System.Convert.ToString(reader[StringDecoder.urBtFrITOD(~-1508531829 ^ 1508513246)]);
                            model.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223390747), value);
                            value = System.Convert.ToString(reader[StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144099073)]);
                            model.Add(StringDecoder.urBtFrITOD(308656770 ^ 308657908), value);
                            value = StringDecoder.urBtFrITOD(-1401177042 ^ -1401163474);
                            JObject ref3 = new JObject();
                            ref3.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264348021), value);
                            model.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459284267), ref3);
                            JObject ref4 = new JObject();
                            ref4.Add(StringDecoder.urBtFrITOD(951930285 ^ 951910637), StringDecoder.urBtFrITOD(1241922757 ^ 1241923243));
                            ref4.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764921717), StringDecoder.urBtFrITOD(1612404971 ^ 1612405381));
                            model.Add(StringDecoder.urBtFrITOD(-(-551428635) ^ 551448391), ref4);
                            // Each bill gets exactly one entry object with two nested references
                            // and one constant field.
                            JObject entry = new JObject();
                            JObject entryRef1 = new JObject();
                            entryRef1.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164411234), StringDecoder.urBtFrITOD(-1025690180 ^ -1025694570));
                            JObject entryRef2 = new JObject();
                            entryRef2.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19549608), StringDecoder.urBtFrITOD(-(224897777) ^ -224902029));
                            entry.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967511746), entryRef1);
                            entry.Add(StringDecoder.urBtFrITOD(-1375058067 ^ -1375054081), entryRef2);
                            entry.Add(StringDecoder.urBtFrITOD((-35452886 - -1769654514) ^ 1734197318), StringDecoder.urBtFrITOD(-853083340 ^ -853087678));
                            JObject entryRef3 = new JObject();
                            entryRef3.Add(StringDecoder.urBtFrITOD(1651179206 ^ 1651173282), StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19552280));
                            entry.Add(StringDecoder.urBtFrITOD(-(1487481694) ^ -1487471962), entryRef3);
                            model.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908113909), entry);
                            request.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578885255), model);
                            // Serializes without indentation, then replaces every occurrence of
                            // one substring across the whole JSON text before sending.
                            string data = request.ToString(Newtonsoft.Json.Formatting.None);
                            data = data.Replace(StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845410672), StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952928977));
                            string saveResult = client.Save(formId, data);
                            JObject saveJson = Newtonsoft.Json.Linq.JObject.Parse(saveResult);
                            // Submit and audit run only after a successful save; a failed submit or
                            // audit is reported like a failed save.
                            if (saveJson["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                            {
                                // Only the first element of the returned array is used, and its id
                                // field becomes savedId for the following calls.
                                JArray savedItems = JArray.Parse(saveJson[StringDecoder.urBtFrITOD((-666112423 - -1298223318) ^ 632109249)][StringDecoder.urBtFrITOD(-12474357 ^ -12470345)].ToString());
                                string savedId = savedItems[0][StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144099411)].ToString();
                                // The Submit payload is the saved id wrapped between a constant
                                // prefix and suffix.
                                JObject stepJson = Newtonsoft.Json.Linq.JObject.Parse(client.Submit(formId, StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764927247) + savedId + StringDecoder.urBtFrITOD(1506986634 ^ 1506984456)));
                                if (stepJson["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                                {
                                    // stepJson is replaced by the Audit result only when Submit
                                    // succeeded, so the check below sees the Audit result or,
                                    // after a failed Submit, the Submit result.
                                    stepJson = Newtonsoft.Json.Linq.JObject.Parse(client.Audit(formId, StringDecoder.urBtFrITOD((-381761763 - -242876505) ^ -138883278) + savedId + StringDecoder.urBtFrITOD(-1482642865 ^ -1482644651)));
                                }
                                if (stepJson["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                                {
                                    // A fully successful row only switches to tab 1; it adds no
                                    // text to the error box.
                                    HostForm.MainTabControl.SelectedIndex = 1;
                                }
                                else
                                {
                                    // Only the first error message of the failing step is shown.
                                    JArray stepErrors = JArray.Parse(stepJson[StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19679770)][StringDecoder.urBtFrITOD(-1014904730 ^ -1014902888)][StringDecoder.urBtFrITOD((51857068 - 526615493) ^ -474756893)].ToString());
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + "\r\n\r\n错误信息:" + stepErrors[0][StringDecoder.urBtFrITOD(-(643147530) ^ -643149086)].ToString() + "\r\n\r\n";
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                }

                            }
                            else
                            {
                                // Reads the same error path as the step failure above and shows
                                // only its first message.
                                JArray errors = JArray.Parse(saveJson[StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19679770)][StringDecoder.urBtFrITOD(-1014904730 ^ -1014902888)][StringDecoder.urBtFrITOD((51857068 - 526615493) ^ -474756893)].ToString());
                                string message = errors[0][StringDecoder.urBtFrITOD(-(643147530) ^ -643149086)].ToString();
                                HostForm.Txterr.Text = HostForm.Txterr.Text + "\r\n\r\n错误信息:" + message + "\r\n\r\n";
                                HostForm.MainTabControl.SelectedIndex = 2;
                            }


                        }
                        else
                        {
                            // A failed login is recorded with the bill number, and the loop moves
                            // on to the next row.
                            HostForm.Txterr.Text = HostForm.Txterr.Text + "\r\n\r\n错误信息:登录失败,单据" + System.Convert.ToString(reader["单据编号"]) + "未导入\r\n\r\n";
                            HostForm.MainTabControl.SelectedIndex = 2;
                        }

                        HostForm.Refresh();
                        // Advances for every row, whether it succeeded or failed, so the progress
                        // bar reaches the end in both cases.
                        rowNo++;
                    }
                    // After the last row the progress bar is hidden and the label is cleared; no
                    // summary count is written.
                    HostForm.ProgressIndicator.Visible = false;
                    HostForm.Lb.Text = "";
                    reader.Close();
                }
            }
        }
    }
}
