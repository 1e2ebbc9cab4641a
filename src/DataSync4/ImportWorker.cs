/*
 * Checks a staging data source reached over OLE DB, then posts each staged bill through a web API
 * client, and reports progress and errors on MainForm controls. RunImport first confirms that the
 * source exposes the 21 columns listed by GetRequiredColumns. When SessionState.IsApproved is set,
 * it then runs six row-by-row checks. Only if every stage passes does it read the bill list and
 * call PushBill once per row. PushBill reads that bill's lines, logs in, builds a JSON bill model,
 * and drives Save, Submit and Audit in that order. All connection and query settings come from the
 * shared static SessionState, and each stage opens its own connection and disposes it in a finally
 * block.
 */
namespace DataSync4
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using ApiModel;
    using App.IntSettings;
    using App.Records;
    using K3Cloud.Integration;
    using K3Cloud数据接口;
    using Kingdee.BOS.WebApi.Client;
    using Microsoft.VisualBasic;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Resources;

    /// <summary>
    /// Expects to run on the UI thread: it writes MainForm controls directly and pumps messages
    /// with Application.DoEvents while it works. MainWindow must be assigned before RunImport is
    /// called, because the first status update dereferences it.
    /// </summary>
    internal sealed class ImportWorker
    {
        /// <summary>
        /// Form whose labels, text boxes, tab control and progress bar receive all output.
        /// RunImport and PushBill both read it, and neither checks it for null.
        /// </summary>
        public MainForm MainWindow;

        /// <summary>
        /// Cache from required column name to its slot in RunImport's check array. It is static, so
        /// GetRequiredColumns builds it once and every instance shares it.
        /// </summary>
        private static Dictionary<string, int> requiredColumns;

        /// <summary>
        /// Runs a full import in three gated stages: column check, optional row validation, then
        /// posting. A failed stage shows a message box, switches MainTabControl to index 2 and ends
        /// the run before any later stage. Exceptions from the data source or from PushBill are not
        /// caught here. The finally blocks only dispose the open connection before the exception
        /// propagates.
        /// </summary>
        public void RunImport()
        {
            // Elapsed seconds since time, turned into the minutes shown in StatusLabel at the end
            // of the posting stage.
            double dateDiff;
            DateTime time;
            // One slot per required column, set to true when that column is found. The array has
            // 26 slots but GetRequiredColumns maps only slots 0 to 20. Slots 21 to 25 therefore
            // stay false, and since the switch below has no case for them, they never change the
            // result.
            bool[] _Field = new bool[0x1a];

            // More than 10 rows are refused unless SessionState.ValidFlags[26] is set. For
            // example, RowCount 11 with that flag false only shows the warning and returns with
            // nothing changed, while RowCount 10 always goes ahead.
            if ((SessionState.RowCount > 10) && !SessionState.ValidFlags[0x1a])
            {
                MessageBox.Show("您电脑配置有限,一次抓取单据超过10个,系统将无法正常抛转成功,请将下载单据数量降低或咨询我公司!", "注意!", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Start time shared by both elapsed-time labels written at the end of the posting
                // stage.
                time = DateTime.Now;
                MainForm form = this.MainWindow;
                form.Lb.Visible = true;
                form.Lb.Text = "抓取数据..........";
                // Clears both text boxes, then writes a failure heading and a first likely cause
                // into Txterr. Missing-column labels appended by the switch below follow this
                // heading.
                form.Txterr.Text = "";
                form.txtlog.Text = "";
                form.Txterr.Text = form.Txterr.Text + "抓取数据失败,出错原因:" + Environment.NewLine;
                form.Txterr.Text = form.Txterr.Text + "1、数据源设置不正确!" + Environment.NewLine;
                // Refresh repaints at once. The work below blocks the message loop until the next
                // DoEvents call, so without it the new text would not show.
                form.Txterr.Refresh();
                form.txtlog.Text = form.txtlog.Text + "大约需要1分钟,请耐心等待........";
                form.txtlog.Text = form.txtlog.Text + Environment.NewLine;
                form.txtlog.Refresh();
                // flag stays true only while every check passes. Each stage clears it on a problem
                // instead of stopping at once, so all problems found in a stage are listed
                // together.
                bool flag = true;
                form.Lb.Refresh();
                form.Refresh();
                // Connection string is SessionState.ServerVersion converted to text. The same
                // source is used by every stage and by PushBill.
                System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                string ess;
                System.Data.OleDb.OleDbCommand command;
                System.Data.OleDb.OleDbDataReader reader;
                System.Data.DataTable table;
                // num2 ends up as the number of bills to post. It becomes the progress bar maximum
                // and the total in the "n/total" label.
                int num2 = 0;
                try
                {
                    conn.Open();
                    // Command text is built from StringDecoder.urBtFrITOD pieces with
                    // SessionState.ClientVersion in the middle. Only the column names of its
                    // result are used below; its rows are never read.
                    ess = StringDecoder.urBtFrITOD(-1461891257 ^ -1461894869);
                    ess = ess + StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551431327) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-516919413 ^ -516923107);
                    command = new System.Data.OleDb.OleDbCommand(ess, conn);
                    // A CommandTimeout of 0 lets this query run with no time limit.
                    command.CommandTimeout = 0;
                    reader = command.ExecuteReader();
                    table = new System.Data.DataTable();
                    // Loading into a DataTable exposes the result's column list for the name check
                    // below.
                    table.Load(reader);
                    // The loop bound is inclusive. With 30 columns, num is 29 and indexes 0 to 29
                    // are checked.
                    int num = table.Columns.Count - 1;
                    for (int i = 0; i <= num; i++)
                    {
                        string columnName = table.Columns[i].ColumnName;
                        int columnIndex;
                        // Columns outside the required set are ignored. The lookup uses the
                        // dictionary's default string comparer, so a name must match exactly,
                        // including case.
                        if (columnName != null && GetRequiredColumns().TryGetValue(columnName, out columnIndex))
                        {
                            _Field[columnIndex] = true;
                        }
                    }
                    // Walks every slot. A false slot appends that column's label to Txterr and
                    // clears flag. Labels run together separated by commas, with a line break
                    // after slots 4, 15, 17 and 20.
                    int index = 0;
                    while (index <= (_Field.Length - 1))
                    {
                        if (!_Field[index])
                        {
                            switch (index)
                            {
                                case 0:
                                    form.Txterr.Text = form.Txterr.Text + "处理标记,";
                                    flag = false;
                                    break;

                                case 1:
                                    form.Txterr.Text = form.Txterr.Text + "提示信息,";
                                    flag = false;
                                    break;

                                case 2:
                                    form.Txterr.Text = form.Txterr.Text + "公司,";
                                    flag = false;
                                    break;

                                case 3:
                                    form.Txterr.Text = form.Txterr.Text + "日期,";
                                    flag = false;
                                    break;

                                case 4:
                                    // Unlike the other slots, slot 4 reports a requirement message
                                    // rather than a column label, and ends the current line.
                                    form.Txterr.Text = form.Txterr.Text + "必须启用多计量" + Environment.NewLine;
                                    flag = false;
                                    break;

                                case 5:
                                    form.Txterr.Text = form.Txterr.Text + "数量精度,";
                                    flag = false;
                                    break;

                                case 6:
                                    form.Txterr.Text = form.Txterr.Text + "金额精度,";
                                    flag = false;
                                    break;

                                case 7:
                                    form.Txterr.Text = form.Txterr.Text + "单价精度,";
                                    flag = false;
                                    break;

                                case 8:
                                    form.Txterr.Text = form.Txterr.Text + "金额SQL,";
                                    flag = false;
                                    break;

                                case 9:
                                    form.Txterr.Text = form.Txterr.Text + "数量SQL,";
                                    flag = false;
                                    break;

                                case 10:
                                    form.Txterr.Text = form.Txterr.Text + "ICMO1,";
                                    flag = false;
                                    break;

                                case 11:
                                    form.Txterr.Text = form.Txterr.Text + "ICMO2,";
                                    flag = false;
                                    break;

                                case 12:
                                    form.Txterr.Text = form.Txterr.Text + "SQL,";
                                    flag = false;
                                    break;

                                case 13:
                                    form.Txterr.Text = form.Txterr.Text + "STK_INVENTORY,";
                                    flag = false;
                                    break;

                                case 14:
                                    form.Txterr.Text = form.Txterr.Text + "HS_INVENTORY_KD,";
                                    flag = false;
                                    break;

                                case 15:
                                    form.Txterr.Text = form.Txterr.Text + "HS_INVENTORY_ENTRY_KD," + Environment.NewLine;
                                    flag = false;
                                    break;

                                // The hexadecimal labels 0x10 to 0x13 are slots 16 to 19; slot 20
                                // follows in decimal.
                                case 0x10:
                                    form.Txterr.Text = form.Txterr.Text + "cur_k3api,";
                                    flag = false;
                                    break;

                                case 0x11:
                                    form.Txterr.Text = form.Txterr.Text + "URL-k3api," + Environment.NewLine;
                                    flag = false;
                                    break;

                                case 0x12:
                                    form.Txterr.Text = form.Txterr.Text + "InventoryK3Api,";
                                    flag = false;
                                    break;

                                case 0x13:
                                    form.Txterr.Text = form.Txterr.Text + "Password-k3api,";
                                    flag = false;
                                    break;

                                case 20:
                                    form.Txterr.Text = form.Txterr.Text + "AcctID-k3api," + Environment.NewLine;
                                    flag = false;
                                    break;
                            }
                        }
                        index++;
                    }
                    // Reached only when the steps above succeed. If one of them throws, the
                    // finally block still disposes the connection.
                    table.Dispose();
                    reader.Close();
                }
                finally
                {
                    // conn was constructed before the try, so this block always disposes it.
                    if (conn != null)
                    {
                        conn.Dispose();
                    }
                }
                // Any missing column stops the run here, before any validation or posting.
                if (!flag)
                {
                    Interaction.MsgBox("您的源表设置不正确,请检查!", MsgBoxStyle.OkOnly, "信息");
                    form.Lb.Text = "";
                    form.Lb.Refresh();
                    // Index 2 of MainTabControl is also where each later failure path of this run
                    // sends the user.
                    form.MainTabControl.SelectedIndex = 2;
                    form.Refresh();
                }
                else
                {
                    // Row validation runs only when SessionState.IsApproved is set. Otherwise
                    // posting starts straight after the column check.
                    if (SessionState.IsApproved)
                    {
                        // Reset for the validation stage; flag is already true to reach this
                        // point.
                        flag = true;
                        // A fresh connection for the six validation queries. All six share one
                        // command object and change only its text.
                        conn = new System.Data.OleDb.OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                        try
                        {
                            conn.Open();
                            // Validation query 1: each returned row is checked with
                            // ErpGateway.TryLoadBill2, using two of the row's columns and
                            // IntSettings2.TimeoutSeconds.
                            ess = StringDecoder.urBtFrITOD(425400566 ^ 425428868);
                            ess = ess + StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232589410) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(951930285 ^ 951961231);
                            command = new System.Data.OleDb.OleDbCommand(ess, conn);
                            reader = command.ExecuteReader();
                            // The @n suffix on Lb shows which check is running for the first four
                            // checks. Checks 5 and 6 set their own label text.
                            form.Lb.Text = "提示报错信息！@1";
                            form.Lb.Refresh();
                            while (reader.Read())
                            {
                                // DoEvents lets the form repaint and handle queued input between
                                // rows. Any event handler it runs executes in the middle of this
                                // loop.
                                Application.DoEvents();
                                bool flag3 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668938932), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262094382)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1833269755 ^ -1833297809)]), IntSettings2.TimeoutSeconds);
                                // A failing row appends a message with one of its column values to
                                // Txterr and shows tab 2. It then puts the caret at the end of the
                                // text and scrolls to it, so the newest message is in view. The
                                // loop goes on to the next row.
                                if (!flag3)
                                {
                                    TextBox txterr = form.Txterr;
                                    txterr.Text = txterr.Text + StringDecoder.urBtFrITOD(~-836359424 ^ 836360479) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1578886959 ^ -1578858865)]) + StringDecoder.urBtFrITOD(-958320926 ^ -958287584);
                                    form.Txterr.Refresh();
                                    form.MainTabControl.SelectedIndex = 2;
                                    form.Txterr.Focus();
                                    form.Txterr.Select(form.Txterr.TextLength, 0);
                                    form.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            // The reader is closed before the same command is run again with new
                            // text.
                            reader.Close();
                            // Validation query 2 checks rows with TryLoadBill2 as query 1 does,
                            // but passes a fixed last argument of 1 instead of a setting.
                            ess = StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511273946);
                            ess = ess + StringDecoder.urBtFrITOD(-122797193 ^ -122794965) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511278862);
                            command.CommandText = ess;
                            reader = command.ExecuteReader();
                            form.Lb.Text = "提示报错信息！@2";
                            form.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                bool flag4 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-74199989 ^ -74196019), Convert.ToString(reader[StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454440830)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(~-1508531829 ^ 1508556830)]), 1);
                                if (!flag4)
                                {
                                    TextBox box = form.Txterr;
                                    // Unlike the other checks, this message starts with the row's
                                    // own value and has no leading text piece.
                                    box.Text = box.Text + Convert.ToString(reader[StringDecoder.urBtFrITOD(1340944928 ^ 1340955870)]) + StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735726050);
                                    form.Txterr.Refresh();
                                    form.MainTabControl.SelectedIndex = 2;
                                    form.Txterr.Focus();
                                    form.Txterr.Select(form.Txterr.TextLength, 0);
                                    form.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            reader.Close();
                            // Validation query 3 looks up a value for each row with
                            // ErpGateway.QueryFirstValue. Only an empty string counts as a
                            // failure; a null result is not treated as one.
                            ess = StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222212692);
                            ess = ess + StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65410832) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-74199989 ^ -74203351);
                            command.CommandText = ess;
                            reader = command.ExecuteReader();
                            form.Lb.Text = "提示报错信息！@3";
                            form.Lb.Refresh();
                            string str;
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                str = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(~-1307809919 ^ 1307834062)]), StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487493314), Convert.ToString(reader[StringDecoder.urBtFrITOD(425400566 ^ 425428636)]));
                                if (str == "")
                                {
                                    TextBox txterr = form.Txterr;
                                    txterr.Text = txterr.Text + StringDecoder.urBtFrITOD(1879443545 ^ 1879442873) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-12474357 ^ -12466501)]) + StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695273318);
                                    form.Txterr.Refresh();
                                    form.MainTabControl.SelectedIndex = 2;
                                    form.Txterr.Focus();
                                    form.Txterr.Select(form.Txterr.TextLength, 0);
                                    form.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            reader.Close();
                            // Validation query 4 repeats the QueryFirstValue check with other
                            // columns and lookup text, and uses the same empty-string rule.
                            ess = StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100596443);
                            ess = ess + StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695264156) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548813851);
                            command.CommandText = ess;
                            reader = command.ExecuteReader();
                            form.Lb.Text = "提示报错信息！@4";
                            form.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                str = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19584810)]), StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144101161), Convert.ToString(reader[StringDecoder.urBtFrITOD(1787225619 ^ 1787197561)]));
                                if (str == "")
                                {
                                    TextBox box3 = form.Txterr;
                                    box3.Text = box3.Text + StringDecoder.urBtFrITOD(1314915865 ^ 1314917369) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548798987)]) + StringDecoder.urBtFrITOD(~-2086189176 ^ 2086148271);
                                    form.Txterr.Refresh();
                                    form.MainTabControl.SelectedIndex = 2;
                                    form.Txterr.Focus();
                                    form.Txterr.Select(form.Txterr.TextLength, 0);
                                    form.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            reader.Close();
                            // Validation query 5 checks rows with TryLoadBill2, passing
                            // IntSettings2.aurp2kQuyg as the last argument.
                            ess = StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551389441);
                            ess = ess + StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734204992) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632113981);
                            command.CommandText = ess;
                            reader = command.ExecuteReader();
                            form.Lb.Text = StringDecoder.urBtFrITOD(-1833269755 ^ -1833263571);
                            form.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                bool flag5 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100549253), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24639230)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(1321775076 ^ 1321742734)]), IntSettings2.aurp2kQuyg);
                                if (!flag5)
                                {
                                    TextBox box4 = form.Txterr;
                                    box4.Text = box4.Text + StringDecoder.urBtFrITOD(-1401177042 ^ -1401179698) + Convert.ToString(reader[StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144087523)]) + StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33200659);
                                    form.Txterr.Refresh();
                                    form.MainTabControl.SelectedIndex = 2;
                                    form.Txterr.Focus();
                                    form.Txterr.Select(form.Txterr.TextLength, 0);
                                    form.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            reader.Close();
                            // Validation query 6 checks rows with TryLoadBill2, passing
                            // IntSettings2.PollIntervalMs as the last argument.
                            ess = StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474782813);
                            ess = ess + StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734204992) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1076029917 ^ -1076010407);
                            command.CommandText = ess;
                            reader = command.ExecuteReader();
                            form.Lb.Text = StringDecoder.urBtFrITOD(~-2086189176 ^ 2086194385);
                            form.Lb.Refresh();
                            while (reader.Read())
                            {
                                Application.DoEvents();
                                bool flag6 = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-570659787 ^ -570656235), Convert.ToString(reader[StringDecoder.urBtFrITOD(951930285 ^ 951936165)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1804364295 ^ -1804399725)]), IntSettings2.PollIntervalMs);
                                if (!flag6)
                                {
                                    TextBox box5 = form.Txterr;
                                    box5.Text = box5.Text + StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33198015) + Convert.ToString(reader[StringDecoder.urBtFrITOD(378943817 ^ 378933313)]) + StringDecoder.urBtFrITOD(1787225619 ^ 1787204261);
                                    form.Txterr.Refresh();
                                    form.MainTabControl.SelectedIndex = 2;
                                    form.Txterr.Focus();
                                    form.Txterr.Select(form.Txterr.TextLength, 0);
                                    form.Txterr.ScrollToCaret();
                                    flag = false;
                                    Application.DoEvents();
                                }
                            }
                            reader.Close();
                            // All six checks run to the end before this one verdict, so every
                            // failing row is already listed in Txterr when the message box
                            // appears.
                            if (!flag)
                            {
                                form.Lb.Text = "";
                                form.Txterr.Text = form.Txterr.Text + "校验完成!";
                                form.Txterr.Refresh();
                                Interaction.MsgBox("您的数据格式设置不正确,请检查与我公司标准格式不符的地方!", MsgBoxStyle.OkOnly, "信息");
                                form.MainTabControl.SelectedIndex = 2;
                                // Returning from inside the try still runs the finally block,
                                // which disposes the connection. Posting is never reached on this
                                // path.
                                return;
                            }
                            command.Dispose();
                        }
                        finally
                        {
                            if (conn != null)
                            {
                                conn.Dispose();
                            }
                        }
                    }
                    // Posting stage. The abort list is cleared and tab 1 is shown while bills are
                    // posted. PushBill adds failed bill numbers to TxtAbort.
                    form.TxtAbort.Text = "";
                    form.MainTabControl.SelectedIndex = 1;
                    conn = new System.Data.OleDb.OleDbConnection(SessionState.ServerVersion);
                    try
                    {
                        conn.Open();
                        // Bill list query. Each row carries the five values that PushBill takes.
                        ess = StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2006985808) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262125982);
                        ess = ess + StringDecoder.urBtFrITOD(-553220053 ^ -553190023);
                        ess = ess + StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845414332);
                        ess = ess + StringDecoder.urBtFrITOD(~-1307809919 ^ 1307785632);
                        command = new System.Data.OleDb.OleDbCommand(ess, conn);
                        reader = command.ExecuteReader();
                        table = new System.Data.DataTable();
                        table.Load(reader);
                        // The row count comes from a first execution loaded into a DataTable. The
                        // bills themselves are read from a second execution of the same command
                        // just below.
                        num2 = table.Rows.Count;
                        table.Dispose();
                        reader = command.ExecuteReader();
                        // With a count of 0, the progress bar stays hidden and its maximum is left
                        // unchanged.
                        if (num2 > 0)
                        {
                            form.ProgressIndicator.Maximum = num2;
                            form.ProgressIndicator.Visible = true;
                            form.Lb.Visible = true;
                        }
                        SessionState.IsDirty = false;
                        // j starts at 1, so it matches the 1-based "n/total" label and the bar
                        // value.
                        for (int j = 1; reader.Read(); j = j + 1)
                        {
                            // For example, the third of 12 bills shows 3/12@1 and sets the bar
                            // value to 3.
                            form.Lb.Text = "正在抛转单据......" + Convert.ToString(j) + "/" + Convert.ToString(num2) + "@1";
                            form.Lb.Refresh();
                            form.ProgressIndicator.Value = j;
                            form.ProgressIndicator.Refresh();
                            // Passes five columns of the row in PushBill's parameter order:
                            // orgNumber, billType, stockNumber, billNo, deptKey. A false result
                            // adds a line to Txterr and the loop moves on to the next bill. An
                            // exception from PushBill ends the whole posting stage.
                            if (!this.PushBill(Convert.ToString(reader[StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298941002)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-1076029917 ^ -1076004677)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591056186)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(-553220053 ^ -553195893)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(149741408 ^ 149729694)])))
                            {
                                Application.DoEvents();
                                form.Txterr.Text = form.Txterr.Text + StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454465632) + Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36397388)]) + StringDecoder.urBtFrITOD(-845747266 ^ -845788746);
                                form.Txterr.Refresh();
                            }
                            form.Refresh();
                        }
                        // For example, 95 seconds gives 95 / 60 = 1.583, which the "0.#" format
                        // shows as 1.6 minutes.
                        dateDiff = DateAndTime.DateDiff(DateInterval.Second, time, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        form.StatusLabel.Text = "总计时间:" + Strings.Format((double) (dateDiff / 60.0), "0.#") + "分钟";
                        form.ProgressIndicator.Visible = false;
                        form.Lb.Text = "";
                        reader.Close();
                    }
                    finally
                    {
                        if (conn != null)
                        {
                            conn.Dispose();
                        }
                    }
                    // Runs only when the posting block finished without an exception. It replaces
                    // the total-time text set inside that block with the same figure under a
                    // different caption.
                    dateDiff = DateAndTime.DateDiff(DateInterval.Second, time, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    form.StatusLabel.Text = "抛转时间:" + Strings.Format((double) (dateDiff / 60.0), "0.#") + "分钟";
                    form.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds the name-to-slot map on first use and caches it in requiredColumns. Each of the
        /// 21 entries pairs a column name with the _Field slot, 0 to 20, that RunImport marks when
        /// the column is present. Dictionary.Add throws on a repeated key, so every name added here
        /// must be distinct.
        /// </summary>
        private static Dictionary<string, int> GetRequiredColumns()
        {
            if (requiredColumns == null)
            {
                // Initial capacity 21 matches the number of entries added below.
                Dictionary<string, int> columns = new Dictionary<string, int>(21);
                columns.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19669868), 0);
                columns.Add(StringDecoder.urBtFrITOD(564799343 ^ 564808143), 1);
                columns.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804338351), 2);
                columns.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908104927), 3);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007016506), 4);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035348264), 5);
                columns.Add(StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19669814), 6);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218740358), 7);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535328278), 8);
                columns.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086151721), 9);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511297914), 10);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120630265), 11);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120630253), 12);
                columns.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186443677), 13);
                columns.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186434005), 14);
                columns.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638952925), 15);
                columns.Add(StringDecoder.urBtFrITOD(~-836359424 ^ 836323989), 16);
                columns.Add(StringDecoder.urBtFrITOD(1411227564 ^ 1411187162), 17);
                columns.Add(StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487517152), 18);
                columns.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12503419), 19);
                columns.Add(StringDecoder.urBtFrITOD(463176879 ^ 463181807), 20);
                // The cache is assigned only after the last entry is added, so a later call in the
                // same thread never sees a partly filled map.
                requiredColumns = columns;
            }
            return requiredColumns;
        }

        /// <summary>
        /// Doubles each single quote so a value can be placed inside a quoted literal in command
        /// text. For example, it's becomes it''s. Null is returned as is, and concatenating null
        /// into a string adds nothing.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Posts one bill. It reads its lines from staging, logs in to the web API, then builds and
        /// saves the bill. After a successful save it submits and audits it. It returns true only
        /// when Save, Submit and Audit report success.
        /// </summary>
        private bool PushBill(string orgNumber, string billType, string stockNumber, string billNo, string deptKey)
        {
            // Starts a log entry naming the bill. On success, the result text is appended to the
            // same log after Audit.
            TextBox txtlog = this.MainWindow.txtlog;
            txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) + "开始第[" + billNo + "]个单据......";
            // Each call opens its own connection, separate from the one RunImport keeps open while
            // reading the bill list.
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(SessionState.ServerVersion);
            try
            {
                conn.Open();
                // Line query for this bill. The four caller values go through SqlText before they
                // are concatenated into the command text, so an embedded quote cannot end its
                // literal early.
                string cmdText = StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144078195);
                cmdText = cmdText + StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129070) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(149741408 ^ 149735056);
                cmdText = cmdText + StringDecoder.urBtFrITOD(-1401177042 ^ -1401214632) + SqlText(billType) + StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15511717) + SqlText(orgNumber) + StringDecoder.urBtFrITOD(-1375058067 ^ -1375072999);
                cmdText = cmdText + StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718349540) + SqlText(stockNumber) + StringDecoder.urBtFrITOD(149741408 ^ 149727544) + SqlText(billNo) + StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623821960);
                cmdText = cmdText + StringDecoder.urBtFrITOD(539804118 ^ 539780026);
                System.Data.OleDb.OleDbCommand command2 = new System.Data.OleDb.OleDbCommand(cmdText, conn);
                System.Data.OleDb.OleDbDataReader reader = command2.ExecuteReader();
                // A new client and a new login for every bill. The login uses
                // SessionState.ServerAddress with the DatabaseAlias, TemplateName, LanguageCode
                // and DefaultPort settings.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string object1 = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // Only LoginResultType 1 continues. Any other value skips the bill and returns
                // false without writing to Txterr or TxtAbort.
                if (JObject.Parse(object1)["LoginResultType"].Value<int>() == 1)
                {
                    // Form id passed to Save, Submit and Audit alike.
                    string formId = "STK_InventoryIn";
                    // array, array2 and the string fields below form the top-level request
                    // settings around the bill model. The model is added under its own key once
                    // all bill lines are read.
                    JArray array = new JArray();
                    JArray array2 = new JArray();
                    JObject obj2 = new JObject();
                    obj2.Add(StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120606543), StringDecoder.urBtFrITOD(-1223389719 ^ -1223361701));
                    array2.Add(obj2);
                    string str4 = StringDecoder.urBtFrITOD(-12474357 ^ -12473751);
                    string str5 = "";
                    string str6 = StringDecoder.urBtFrITOD(1612404971 ^ 1612405381);
                    string str7 = StringDecoder.urBtFrITOD(-1025690180 ^ -1025689634);
                    string str8 = StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298968642);
                    string str9 = StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390927);
                    string str10 = StringDecoder.urBtFrITOD(-845747266 ^ -845747748);
                    string str11 = "";
                    string str12 = "";
                    JObject data = new JObject();
                    data.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9381015), array);
                    data.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384095080), array2);
                    data.Add(StringDecoder.urBtFrITOD(-12474357 ^ -12473649), str4);
                    data.Add(StringDecoder.urBtFrITOD(unchecked(-(224897777)) ^ -224897043), str5);
                    data.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005641884), str6);
                    data.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130522), str7);
                    data.Add(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93270418), str8);
                    data.Add(StringDecoder.urBtFrITOD(-553220053 ^ -553219263), str9);
                    data.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563692614), str10);
                    data.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604962115), str11);
                    data.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025689998), str12);
                    JObject model = new JObject();
                    // A fixed id of 0 is placed in the model.
                    int id = 0;
                    model.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516922209), id);
                    JObject billTypeObject = new JObject();
                    string value = StringDecoder.urBtFrITOD(-982309192 ^ -982285284);
                    billTypeObject.Add(StringDecoder.urBtFrITOD(1612404971 ^ 1612405991), value);
                    model.Add(StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632113299), billTypeObject);
                    // The bill number goes into the model only when SessionState.Priority is 0.
                    // For any other value it is left out.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.urBtFrITOD(-810081490 ^ -810068990), billNo);
                    }
                    // billType is also copied into every bill line below through headValue.
                    string headValue = billType;
                    model.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891477247), headValue);
                    // orgObject wraps orgNumber and is attached under three model keys.
                    JObject orgObject = new JObject();
                    value = orgNumber;
                    orgObject.Add(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93271764), value);
                    model.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604956675), orgObject);
                    JObject obj7 = new JObject();
                    obj7.Add(StringDecoder.urBtFrITOD(-976626665 ^ -976627685), StringDecoder.urBtFrITOD(-12474357 ^ -12469983));
                    model.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087917428), obj7);
                    model.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9405497), StringDecoder.urBtFrITOD(~-1307809919 ^ 1307805524));
                    model.Add(StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788237777), orgObject);
                    model.Add(StringDecoder.urBtFrITOD(-976626665 ^ -976650479), orgObject);
                    value = stockNumber;
                    JObject stockObject = new JObject();
                    stockObject.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15294703), value);
                    model.Add(StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535348192), stockObject);
                    JObject obj9 = new JObject();
                    obj9.Add(StringDecoder.urBtFrITOD(1824279551 ^ 1824280563), StringDecoder.urBtFrITOD(-570659787 ^ -570634493));
                    model.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513621684), obj9);
                    model.Add(StringDecoder.urBtFrITOD(425400566 ^ 425430272), StringDecoder.urBtFrITOD(463176879 ^ 463147685));
                    // Entry list with one object per reader row. It is attached to the model only
                    // after the loop.
                    JArray entries = new JArray();
                    // row counts the bill lines read so far. Only the first line also fills the
                    // head fields.
                    short row = 0;
                    // If the bill has no lines, the model is saved with an empty entry list and
                    // without the head fields normally taken from the first line.
                    while (reader.Read())
                    {
                        row++;
                        JObject entry = new JObject();
                        // Head fields taken from the first line: a plain column value, a value
                        // resolved with ErpGateway.QueryFirstValue for orgNumber, another column
                        // wrapped in an object, and the department id.
                        if (row == 1)
                        {
                            model.Add(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734199952), Convert.ToString(reader[StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626367301)]));
                            JObject obj10 = new JObject();
                            value = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623829068)]), StringDecoder.urBtFrITOD(-459297281 ^ -459284893), orgNumber);
                            obj10.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122796165), value);
                            model.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513675776), obj10);
                            JObject obj11 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120634257)]);
                            obj11.Add(StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551429655), value);
                            model.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087917260), obj11);
                            JObject deptObject = new JObject();
                            // The department id from ErpGateway.QueryFirstInt(deptKey) is wrapped
                            // once, and that object goes under two model keys.
                            int deptId = ErpGateway.QueryFirstInt(deptKey);
                            deptObject.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853089840), deptId);
                            model.Add(StringDecoder.urBtFrITOD(1604961519 ^ 1604967961), deptObject);
                            model.Add(StringDecoder.urBtFrITOD(539804118 ^ 539810500), deptObject);
                            // Adds extra head fields from column names. If a column's first two
                            // characters equal the first marker, the rest of its name becomes a
                            // model key holding the text value. If they equal the second marker,
                            // the value is wrapped in a one-key object instead. Every column name
                            // must have at least two characters, because Substring(0, 2) throws
                            // otherwise. A derived key that already exists in the model makes
                            // JObject.Add throw.
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string name = reader.GetName(i);
                                if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631596594))
                                {
                                    model.Add(name.Substring(2, name.Length - 2), Convert.ToString(reader[name]));
                                }
                                if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551443065))
                                {
                                    JObject numberObject = new JObject();
                                    string numberKey = StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65412192);
                                    string numberValue = Convert.ToString(reader[name]);
                                    numberObject[numberKey] = numberValue;
                                    model.Add(name.Substring(2, name.Length - 2), numberObject);
                                }
                            }
                        }
                        // Per-line fields start here and are built for every row, including the
                        // first.
                        value = Convert.ToString(reader[StringDecoder.urBtFrITOD(1651179206 ^ 1651169230)]);
                        JObject materialObject = new JObject();
                        materialObject.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833270775), value);
                        entry.Add(StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638955349), materialObject);
                        // ErpGateway.TryLoadBill2 is called for each bill line with two of its
                        // columns and IntSettings2.PollIntervalMs.
                        ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1944616155 ^ -1944611579), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591882605)]), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222817854)]), IntSettings2.PollIntervalMs);
                        // regionObject wraps StringSettings.RegionCode and is reused under several
                        // line keys.
                        value = StringSettings.RegionCode;
                        JObject regionObject = new JObject();
                        regionObject.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086190203), value);
                        entry.Add(StringDecoder.urBtFrITOD(-1770644296 ^ -1770626008), regionObject);
                        double qty = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(149741408 ^ 149729754)]);
                        entry.Add(StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190043948), qty);
                        entry.Add(StringDecoder.urBtFrITOD(245029868 ^ 245004360), qty);
                        double price = Convert.ToDouble(reader[StringDecoder.urBtFrITOD(1879443545 ^ 1879467675)]);
                        entry.Add(StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24621830), price);
                        entry.Add(StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626363731), Convert.ToDouble(reader[StringDecoder.urBtFrITOD(1456900792 ^ 1456923764)]));
                        value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718399556)]);
                        // Two optional fields are added only when this column is not empty. A NULL
                        // cell converts to an empty string and skips them too.
                        if (value != "")
                        {
                            entry.Add(StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591014838), value);
                            entry.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578868673), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511303004)]));
                        }
                        value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262136102)]);
                        JObject obj15 = new JObject();
                        obj15.Add(StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138886278), value);
                        entry.Add(StringDecoder.urBtFrITOD(446273902 ^ 446292070), obj15);
                        // This column's value ends up nested two objects deep in the entry.
                        value = Convert.ToString(reader[StringDecoder.urBtFrITOD(539804118 ^ 539799344)]);
                        JObject obj16 = new JObject();
                        JObject obj17 = new JObject();
                        obj17.Add(StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232591154), value);
                        obj16.Add(StringDecoder.urBtFrITOD(1321775076 ^ 1321785080), obj17);
                        entry.Add(StringDecoder.urBtFrITOD(1740485071 ^ 1740490885), obj16);
                        value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551468141)]);
                        JObject obj18 = new JObject();
                        obj18.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908131939), value);
                        entry.Add(StringDecoder.urBtFrITOD(-908130927 ^ -908089811), obj18);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218727326), Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735786396)]));
                        value = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247470134)]);
                        // Added only when the value is non-empty; NULL is treated as empty here as
                        // well.
                        if (value != "")
                        {
                            JObject obj19 = new JObject();
                            obj19.Add(StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129788), value);
                            entry.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340951364), obj19);
                        }
                        string str15 = Convert.ToString(reader[StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551432483)]);
                        entry.Add(StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005601164), str15);
                        entry.Add(StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643451411), StringDecoder.urBtFrITOD(-1804364295 ^ -1804363881));
                        entry.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853123278), regionObject);
                        entry.Add(StringDecoder.urBtFrITOD(-516919413 ^ -516895831), qty);
                        entry.Add(StringDecoder.urBtFrITOD(-1967494588 ^ -1967516876), StringDecoder.urBtFrITOD(~-836359424 ^ 836357077));
                        entry.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269432743), StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895271924));
                        // ownerObject wraps orgNumber again and is reused under three line keys.
                        JObject ownerObject = new JObject();
                        value = orgNumber;
                        ownerObject.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513664488), value);
                        entry.Add(StringDecoder.urBtFrITOD(565976776 ^ 566016676), ownerObject);
                        entry.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508629333), regionObject);
                        entry.Add(StringDecoder.urBtFrITOD(-1944616155 ^ -1944639575), qty);
                        JObject obj21 = new JObject();
                        value = StringDecoder.urBtFrITOD(951930285 ^ 951939731);
                        obj21.Add(StringDecoder.urBtFrITOD(1740485071 ^ 1740486083), value);
                        entry.Add(StringDecoder.urBtFrITOD(1513663460 ^ 1513673284), obj21);
                        entry.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549458146), ownerObject);
                        entry.Add(StringDecoder.urBtFrITOD(1740485071 ^ 1740445027), qty);
                        entry.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340951544), StringDecoder.urBtFrITOD(-1384095688 ^ -1384113714));
                        entry.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631597178), ownerObject);
                        entry.Add(StringDecoder.urBtFrITOD(751647727 ^ 751673129), headValue);
                        // The same two-marker scan as for the head, applied to the line entry. The
                        // same two-character rule and unique-key rule apply.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string name = reader.GetName(i);
                            if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668915900))
                            {
                                entry.Add(name.Substring(2, name.Length - 2), Convert.ToString(reader[name]));
                            }
                            if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120626205))
                            {
                                JObject numberObject = new JObject();
                                string numberKey = StringDecoder.urBtFrITOD(-1066751833 ^ -1066750805);
                                string numberValue = Convert.ToString(reader[name]);
                                numberObject[numberKey] = numberValue;
                                entry.Add(name.Substring(2, name.Length - 2), numberObject);
                            }
                        }
                        entries.Add(entry);
                    }
                    // Entries are attached only after every bill line is read. The finished model
                    // then goes into the request data.
                    model.Add(StringDecoder.urBtFrITOD(-982309192 ^ -982310610), entries);
                    data.Add(StringDecoder.urBtFrITOD(1264330365 ^ 1264329173), model);
                    // Serialized without indentation. One fixed text replacement is then applied
                    // to the JSON before Save.
                    string content = data.ToString(Formatting.None);
                    content = content.Replace(StringDecoder.urBtFrITOD(751647727 ^ 751650533), StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474759209));
                    string str16 = client.Save(formId, content);
                    JObject obj8 = JObject.Parse(str16);
                    // Result.ResponseStatus.IsSuccess in the Save reply decides the path. On
                    // failure, execution falls through to the abort handling below with the Save
                    // reply in obj8.
                    if (obj8["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                    {
                        // On success, a number and the first saved entity's id are read from the
                        // reply. billId is what Submit and Audit use. An empty success array would
                        // make the [0] index throw.
                        int num = obj8["Result"][StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93270150)].Value<int>();
                        JArray successArray = JArray.Parse(obj8["Result"][StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632103059)].ToString());
                        string billId = successArray[0][StringDecoder.urBtFrITOD(1314915865 ^ 1314943285)].ToString();
                        // Audit is sent only after an accepted submit. A rejected submit or audit
                        // takes the failure path below with its own reply.
                        obj8 = JObject.Parse(client.Submit(formId, StringDecoder.urBtFrITOD(-1025690180 ^ -1025688072) + billId + StringDecoder.urBtFrITOD(~1518635174 ^ -1518632997)));
                        if (obj8["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                        {
                            obj8 = JObject.Parse(client.Audit(formId, StringDecoder.urBtFrITOD(1612404971 ^ 1612402863) + billId + StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9383921)));
                        }
                        // obj8 now holds the Audit reply, or the Submit reply when Submit failed,
                        // so this one test covers both outcomes.
                        if (obj8["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
                        {
                            // The success log entry includes the number from the Save reply and
                            // billId.
                            this.MainWindow.txtlog.Text = this.MainWindow.txtlog.Text + StringDecoder.urBtFrITOD(1560397665 ^ 1560398975) + num + StringDecoder.urBtFrITOD(1740485071 ^ 1740487423) + billId + StringDecoder.urBtFrITOD(-1384095688 ^ -1384095178);
                            // When SessionState.IsPosted is set, the log is scrolled to its end
                            // and tab 1 is shown after each posted bill.
                            if (SessionState.IsPosted)
                            {
                                this.MainWindow.txtlog.Focus();
                                this.MainWindow.txtlog.Select(this.MainWindow.txtlog.TextLength, 0);
                                this.MainWindow.txtlog.ScrollToCaret();
                                this.MainWindow.MainTabControl.SelectedIndex = 1;
                            }
                            return true;
                        }
                    }
                    // On a failed save, submit or audit the bill number goes to the abort list.
                    // Only the first error message returned by the service is shown.
                    TextBox box3 = this.MainWindow.TxtAbort;
                    box3.Text = box3.Text + billNo + "\r\n";
                    // Errors must hold at least one item. Indexing an empty array throws, and the
                    // exception leaves through the finally block.
                    JArray array3 = JArray.Parse(obj8["Result"]["ResponseStatus"]["Errors"].ToString());
                    string str17 = array3[0]["Message"].ToString();
                    // The first message goes to Txterr. RunImport then appends its own line for
                    // the same bill when this returns false.
                    this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007018978) + str17 + StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535323342);
                    this.MainWindow.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached only when the login result was not 1.
                return false;
            }
            finally
            {
                // Disposes this bill's connection on every exit, including the early returns and
                // any exception.
                if (conn != null)
                {
                    conn.Dispose();
                }
            }
        }
    }
}
