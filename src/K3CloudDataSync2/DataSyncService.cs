/*
 * Copies bills staged in a local OLE DB database into an ERP through its web API, reporting
 * progress and errors in a WinForms main form. RunBillSync first enforces a row cap for
 * unregistered use, then checks that the 写入命令 table has every required column. When
 * SessionState.IsApproved is set, it also runs six row-by-row lookup checks. Finally it queries
 * the bill list and calls WriteBill once per row. WriteBill reads that bill's staged rows, groups
 * them into entries and sub-entries of a JSON model, logs in, and saves, submits and audits the
 * bill. Both methods share the static SessionState settings and write all their output into
 * MainForm's controls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;

namespace K3CloudDataSync2
{
    /// <summary>
    /// Keeps no state of its own apart from MainForm. Every method dereferences that field, so it
    /// must be assigned before RunBillSync runs, or the first control access throws
    /// NullReferenceException.
    /// </summary>
    internal sealed class DataSyncService
    {
        /// <summary>
        /// Target form for all output: Lb and ProgressIndicator show progress, Txterr collects
        /// errors, txtlog collects the log, and TxtAbort collects failed bill types. MainTabControl
        /// index 1 shows the log page and index 2 shows the error page.
        /// </summary>
        public K3Cloud数据接口.MainForm MainForm;

        /// <summary>
        /// Runs the whole sync on the UI thread in four stages: a row cap, a schema check, optional
        /// data checks, and then one WriteBill per bill row. Each stage that fails returns early.
        /// No exception is caught here, so an exception from a query or from WriteBill ends the run
        /// and leaves the remaining bills unprocessed.
        /// </summary>
        public void RunBillSync()
        {
            int billCount = 0;
            double elapsed = 0d;
            DateTime startTime;
            bool passed;
            // One slot per required column of the 写入命令 table. Only indices 0 to 19 are ever set;
            // slots 20 to 25 stay false and have no case in the reporting switch below, so they
            // never affect the result.
            bool[] columnFlags = new bool[26];
            // More than 10 rows is refused unless flag 40 of SessionState.ValidFlags is set. For
            // example, 11 rows with that flag false shows the warning and returns before any UI or
            // database work.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[40])
            {
                MessageBox.Show("试用用户，不支持10条以上数据转移，请注册为正式用户！", "警告", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // Taken before any database work, so the elapsed time reported at the end covers the
            // checks as well as the writes.
            startTime = DateTime.Now;
            MainForm.Lb.Visible = true;
            MainForm.Lb.Text = "正在检查参数验证写入类型...";
            // Both boxes are cleared and then given the same header sentence. Names of missing
            // columns are appended to Txterr after it by the loop below.
            MainForm.Txterr.Text = "";
            MainForm.txtlog.Text = "";
            MainForm.Txterr.Text = MainForm.Txterr.Text + "在【写入命令】表中，以下具体";
            MainForm.Txterr.Text = MainForm.Txterr.Text + "参数或数据前置或后置命令为空!";
            MainForm.Txterr.Refresh();
            MainForm.txtlog.Text = MainForm.txtlog.Text + "在【写入命令】表中，以下具体";
            MainForm.txtlog.Text = MainForm.txtlog.Text + "参数或数据前置或后置命令为空!";
            MainForm.txtlog.Refresh();
            // Starts true; any missing column, or any failed data check later on, sets it false.
            passed = true;
            MainForm.Lb.Refresh();
            MainForm.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string for every
            // connection in this file.
            using (OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
            {
                string ystrSql;
                OleDbCommand oleDbcmd;
                OleDbDataReader dReader;
                DataTable dtaParm;
                int loop;

                oleDbConnection.Open();
                // Selects the command rows whose 模板编码 matches SessionState.ClientVersion. The ? is
                // a positional placeholder: OLE DB binds parameters by their order, not by name.
                ystrSql = "select * from 写入命令";
                ystrSql = ystrSql + " Where 模板编码 = ? ";
                oleDbcmd = new OleDbCommand(ystrSql, oleDbConnection);
                oleDbcmd.Parameters.AddWithValue("?", Convert.ToString(SessionState.ClientVersion) ?? "");
                // A CommandTimeout of 0 lets the command wait without a time limit.
                oleDbcmd.CommandTimeout = 0;
                dReader = oleDbcmd.ExecuteReader();
                dtaParm = new DataTable();
                // Only the column schema of the loaded table is inspected, not its rows. An empty
                // result still has its columns, so the check behaves the same when no command row
                // exists for the template.
                dtaParm.Load(dReader);
                // Marks each required column name that the table exposes. Names not listed are
                // ignored, and a repeated name just sets the same flag again.
                for (loop = 0; loop <= dtaParm.Columns.Count - 1; loop++)
                {
                    string columname = dtaParm.Columns[loop].ColumnName;
                    switch (columname)
                    {
                        case "开始列号":
                          columnFlags[0] = true;
                          break;
                        case "结束列号":
                          columnFlags[1] = true;
                          break;
                        case "开始行号":
                          columnFlags[2] = true;
                          break;
                        case "结束行号":
                          columnFlags[3] = true;
                          break;
                        case "存放SHEET":
                          columnFlags[4] = true;
                          break;
                        case "存放路径":
                          columnFlags[5] = true;
                          break;
                        case "服务器地址":
                          columnFlags[6] = true;
                          break;
                        case "帐套编号":
                          columnFlags[7] = true;
                          break;
                        case "数据连接用户":
                          columnFlags[8] = true;
                          break;
                        case "数据连接密码":
                          columnFlags[9] = true;
                          break;
                        case "是否检查重复":
                          columnFlags[10] = true;
                          break;
                        case "检查重复SQL":
                          columnFlags[11] = true;
                          break;
                        case "检查开始列号":
                          columnFlags[12] = true;
                          break;
                        case "检查开始行号":
                          columnFlags[13] = true;
                          break;
                        case "是否开启日志":
                          columnFlags[14] = true;
                          break;
                        case "开启前置命令":
                          columnFlags[15] = true;
                          break;
                        case "开启后置命令":
                          columnFlags[16] = true;
                          break;
                        case "错误前置命令":
                          columnFlags[17] = true;
                          break;
                        case "错误后置命令":
                          columnFlags[18] = true;
                          break;
                        case "logon接口":
                          columnFlags[19] = true;
                          break;
                    }
                }
                // Appends the name of every missing column to Txterr and clears passed. Because
                // the loop does not stop at the first gap, all missing columns are reported in one
                // run.
                for (loop = 0; loop <= columnFlags.Length - 1; loop++)
                {
                    if (!columnFlags[loop])
                    {
                        switch (loop)
                        {
                            case 0:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "开始列";
                                passed = false;
                                break;
                            case 1:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "结束列";
                                passed = false;
                                break;
                            case 2:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "开始行";
                                passed = false;
                                break;
                            case 3:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "结束行";
                                passed = false;
                                break;
                            case 4:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "存放SHEET";
                                passed = false;
                                break;
                            case 5:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "存放路径";
                                passed = false;
                                break;
                            case 6:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "服务器地址";
                                passed = false;
                                break;
                            case 7:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "帐套编码";
                                passed = false;
                                break;
                            case 8:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "数据连接用户";
                                passed = false;
                                break;
                            case 9:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "数据连接密码";
                                passed = false;
                                break;
                            case 10:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "检查重复条件";
                                passed = false;
                                break;
                            case 11:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "检查重复SQL";
                                passed = false;
                                break;
                            case 12:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "检查开始列";
                                passed = false;
                                break;
                            case 13:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "检查开始行";
                                passed = false;
                                break;
                            case 14:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "是否开启日志";
                                passed = false;
                                break;
                            case 15:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "开启前置命令";
                                passed = false;
                                break;
                            case 16:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "开启后置命令";
                                passed = false;
                                break;
                            case 17:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "错误前置命令";
                                passed = false;
                                break;
                            case 18:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "错误后置命令";
                                passed = false;
                                break;
                            case 19:
                                MainForm.Txterr.Text = MainForm.Txterr.Text + "logon接口";
                                passed = false;
                                break;
                        }
                    }
                }
                dtaParm.Dispose();
                dReader.Close();
            }
            // A missing column stops the run before any data check or write. The error page (tab
            // 2) is shown so the appended names are visible.
            if (!passed)
            {
                Interaction.MsgBox("未设置【写入命令】请在【写入命令】双击模板页签中设置写入命令后运行", MsgBoxStyle.OkOnly, "警告");
                MainForm.Lb.Text = "";
                MainForm.Lb.Refresh();
                MainForm.MainTabControl.SelectedIndex = 2;
                MainForm.Refresh();
                return;
            }
            // Reset here because the data checks below reuse the same flag.
            passed = true;
            // TxtAbort starts with this text on every run. WriteBill appends the type of each bill
            // whose save, submit or audit is rejected.
            MainForm.TxtAbort.Text = "Abort_Enq.Txt";
            MainForm.MainTabControl.SelectedIndex = 1;
            // The six data checks below run only when IsApproved is set; otherwise the run goes
            // straight to writing bills.
            if (SessionState.IsApproved)
            {
                using (OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                {
                    string ystrSql;
                    OleDbCommand oleDbcmd;
                    OleDbDataReader dReader;

                    oleDbConnection.Open();
                    // The check query text is assembled from decoded pieces with
                    // SessionState.ClientVersion placed between them. The same shape is repeated
                    // for each of the six checks.
                    ystrSql = StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511280464);
                    ystrSql = ystrSql + StringDecoder.Decode(1508635977 ^ 1508637205) + SessionState.ClientVersion + StringDecoder.Decode(1264330365 ^ 1264342985);
                    oleDbcmd = new OleDbCommand(ystrSql, oleDbConnection);
                    dReader = oleDbcmd.ExecuteReader();
                    MainForm.Lb.Text = StringDecoder.Decode(-1549443950 ^ -1549456052);
                    MainForm.Lb.Refresh();
                    // Every returned row is checked and failures do not break the loop. All
                    // problem rows are therefore appended to Txterr before the decision is made
                    // once, after the sixth check.
                    while (dReader.Read())
                    {
                        // Pumps the message queue between rows so the form keeps repainting during
                        // long checks.
                        Application.DoEvents();
                        // A false return from ErpGateway.TryLoadBill2 marks this row as failed.
                        // The fourth argument differs between checks; here it is
                        // IntSettings2.TimeoutSeconds.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718691356), Convert.ToString(dReader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464405)]), Convert.ToString(dReader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005620582)]), IntSettings2.TimeoutSeconds))
                        {
                            MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-1482642865 ^ -1482643537) + Convert.ToString(dReader[StringDecoder.Decode(-1482642865 ^ -1482636143)]) + StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845415208);
                            passed = false;
                            // Brings the error page forward and scrolls it to the newest line
                            // after each failure, not only at the end.
                            ShowCheckError();
                        }
                    }
                    // The reader must be closed before the command is given new text and executed
                    // again, because an OLE DB connection allows only one open data reader.
                    dReader.Close();
                    // Reuses the same command object with new text for the second check.
                    ystrSql = StringDecoder.Decode(1508635977 ^ 1508607831);
                    ystrSql = ystrSql + StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474755653) + SessionState.ClientVersion + StringDecoder.Decode(1651179206 ^ 1651175862);
                    oleDbcmd.CommandText = ystrSql;
                    dReader = oleDbcmd.ExecuteReader();
                    MainForm.Lb.Text = StringDecoder.Decode(586015962 ^ 585995916);
                    MainForm.Lb.Refresh();
                    while (dReader.Read())
                    {
                        Application.DoEvents();
                        // Same pattern as the first check, with IntSettings2.BatchSize as the
                        // fourth argument.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(1277692173 << 3 ^ 1631602686), Convert.ToString(dReader[StringDecoder.Decode(1164646136 << 4 ^ 1454465314)]), Convert.ToString(dReader[StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718709232)]), IntSettings2.BatchSize))
                        {
                            MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222789044) + Convert.ToString(dReader[StringDecoder.Decode(565976776 ^ 565973098)]) + StringDecoder.Decode(1321775076 ^ 1321786754);
                            passed = false;
                            ShowCheckError();
                        }
                    }
                    dReader.Close();
                    ystrSql = StringDecoder.Decode(1269474787 ^ 1269487477);
                    ystrSql = ystrSql + StringDecoder.Decode(2141654226 << 4 ^ -93273476) + SessionState.ClientVersion + StringDecoder.Decode(-1014904730 ^ -1014908248);
                    oleDbcmd.CommandText = Convert.ToString(ystrSql);
                    dReader = oleDbcmd.ExecuteReader();
                    MainForm.Lb.Text = StringDecoder.Decode(~-1508531829 ^ 1508526338);
                    MainForm.Lb.Refresh();
                    while (dReader.Read())
                    {
                        Application.DoEvents();
                        // Third check. It passes the literal 1 as the fourth argument, and its
                        // failure message starts directly with the row value, without a leading
                        // piece.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218771404), Convert.ToString(dReader[StringDecoder.Decode(-570659787 ^ -570686773)]), Convert.ToString(dReader[StringDecoder.Decode(~-836359424 ^ 836353017)]), 1))
                        {
                            MainForm.Txterr.Text = MainForm.Txterr.Text + Convert.ToString(dReader[StringDecoder.Decode(1560397665 ^ 1560390047)]) + StringDecoder.Decode(1897733698 << 4 ^ 298948312);
                            passed = false;
                            ShowCheckError();
                        }
                    }
                    dReader.Close();
                    ystrSql = StringDecoder.Decode(-459297281 ^ -459284779);
                    ystrSql = ystrSql + StringDecoder.Decode(-(224897777) ^ -224896429) + SessionState.ClientVersion + StringDecoder.Decode(-1743631504 + -263379106 ^ -2007039572);
                    oleDbcmd.CommandText = Convert.ToString(ystrSql);
                    dReader = oleDbcmd.ExecuteReader();
                    MainForm.Lb.Text = StringDecoder.Decode(1314915865 ^ 1314944403);
                    MainForm.Lb.Refresh();
                    while (dReader.Read())
                    {
                        Application.DoEvents();
                        // Fourth check. It uses ErpGateway.QueryFirstValue instead of
                        // TryLoadBill2; an empty string counts as failure, and any non-empty value
                        // passes.
                        string firstValue = ErpGateway.QueryFirstValue(Convert.ToString(dReader[StringDecoder.Decode(-12474357 ^ -12466501)]), StringDecoder.Decode(47627905 + -1307333367 ^ -1259726826), Convert.ToString(dReader[StringDecoder.Decode(-(-222785620) ^ 222764882)]));
                        if (firstValue == "")
                        {
                            MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(1314915865 ^ 1314917369) + Convert.ToString(dReader[StringDecoder.Decode(-1804364295 ^ -1804338359)]) + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734189754);
                            passed = false;
                            ShowCheckError();
                        }
                    }
                    dReader.Close();
                    ystrSql = StringDecoder.Decode(1340944928 ^ 1340948984);
                    ystrSql = ystrSql + StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474755653) + SessionState.ClientVersion + StringDecoder.Decode(936446317 << 2 ^ -549170778);
                    oleDbcmd.CommandText = Convert.ToString(ystrSql);
                    dReader = oleDbcmd.ExecuteReader();
                    MainForm.Lb.Text = StringDecoder.Decode(-891464673 ^ -891466697);
                    MainForm.Lb.Refresh();
                    while (dReader.Read())
                    {
                        Application.DoEvents();
                        // Fifth check, with IntSettings2.DefaultMode as the fourth argument.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(-1025690180 ^ -1025692284), Convert.ToString(dReader[StringDecoder.Decode(149741408 ^ 149742134)]), Convert.ToString(dReader[StringDecoder.Decode(1321775076 ^ 1321779426)]), IntSettings2.DefaultMode))
                        {
                            MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511310284) + Convert.ToString(dReader[StringDecoder.Decode(-1833269755 ^ -1833256109)]) + StringDecoder.Decode(-845747266 ^ -845745166);
                            passed = false;
                            ShowCheckError();
                        }
                    }
                    dReader.Close();
                    ystrSql = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222757908);
                    ystrSql = ystrSql + StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262131500) + SessionState.ClientVersion + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623835782);
                    oleDbcmd.CommandText = Convert.ToString(ystrSql);
                    dReader = oleDbcmd.ExecuteReader();
                    MainForm.Lb.Text = StringDecoder.Decode(1560397665 ^ 1560392647);
                    MainForm.Lb.Refresh();
                    while (dReader.Read())
                    {
                        Application.DoEvents();
                        // Sixth check, with IntSettings2.PollIntervalMs as the fourth argument.
                        if (!ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668925538), Convert.ToString(dReader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136607255)]), Convert.ToString(dReader[StringDecoder.Decode(-1223389719 ^ -1223367953)]), IntSettings2.PollIntervalMs))
                        {
                            MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(-976626665 ^ -976629257) + Convert.ToString(dReader[StringDecoder.Decode(-1401177042 ^ -1401187034)]) + StringDecoder.Decode(unchecked(-(718374578)) ^ -718402056);
                            passed = false;
                            ShowCheckError();
                        }
                    }
                    dReader.Close();
                    // A failure in any of the six checks cancels the whole run before a single
                    // bill is written, and the error page is shown.
                    if (!passed)
                    {
                        MainForm.Lb.Text = "";
                        MainForm.Txterr.Text = MainForm.Txterr.Text + "数据库链接出错!或，非空检查等级表有数据为null…";
                        MainForm.Txterr.Refresh();
                        Interaction.MsgBox("非空检查有问题，已在日志窗口显示，请查阅修改!操作被取消!", MsgBoxStyle.OkOnly, "警告");
                        MainForm.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    oleDbcmd.Dispose();
                }
            }
            // Writing stage. It runs after the schema check passed and, when IsApproved is set,
            // after all data checks passed.
            using (OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion))
            {
                string ystrSql;
                OleDbCommand oleDbcmd;
                OleDbDataReader dReader;
                DataTable dtaResult;

                oleDbConnection.Open();
                // The bill list query is built from decoded pieces, with
                // SessionState.ClientVersion inserted after the first piece.
                ystrSql = StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36407914) + SessionState.ClientVersion + StringDecoder.Decode(-1223389719 ^ -1223387129);
                ystrSql += StringDecoder.Decode(-553220053 ^ -553190023);
                ystrSql += StringDecoder.Decode(~-836359424 ^ 836346245);
                ystrSql += StringDecoder.Decode(2131130859 << 2 ^ -65445260);
                oleDbcmd = new OleDbCommand(ystrSql, oleDbConnection);
                // First execution only counts the bill rows: Load drains the reader into a table,
                // and the table is discarded once its row count is taken.
                dReader = oleDbcmd.ExecuteReader();
                dtaResult = new DataTable();
                dtaResult.Load(dReader);
                billCount = dtaResult.Rows.Count;
                dtaResult.Dispose();
                // Second execution of the same command supplies the rows that are actually
                // iterated. The count and the iteration therefore come from two separate reads of
                // the same query.
                dReader = oleDbcmd.ExecuteReader();
                // With zero bills the progress bar stays hidden and the loop below does not run.
                if (billCount > 0)
                {
                    MainForm.ProgressIndicator.Maximum = billCount;
                    MainForm.ProgressIndicator.Visible = true;
                    MainForm.Lb.Visible = true;
                }
                // Cleared before any bill is written.
                SessionState.IsDirty = false;
                // One-based position of the current bill; it drives both the label text and the
                // progress bar value.
                int intloopx = 1;
                while (dReader.Read())
                {
                    MainForm.Lb.Text = "正在生成第" + intloopx + " 号单据，总数" + billCount + "...";
                    MainForm.Lb.Refresh();
                    // Runs from 1 up to billCount. For example, with 3 bills the values are 1, 2
                    // and 3, which stays within Maximum as long as the second execution returns as
                    // many rows as the first.
                    MainForm.ProgressIndicator.Value = intloopx;
                    MainForm.ProgressIndicator.Refresh();
                    // Passes the row's 写入类型, 二次校验, 错误前置命令 and 错误后置命令 columns as billNo,
                    // checkValue, billType and orgSql. A false return adds a line naming the row's
                    // 单据编码, and the loop continues with the next bill.
                    if (!this.WriteBill(Convert.ToString(dReader["写入类型"]), Convert.ToString(dReader["二次校验"]), Convert.ToString(dReader["错误前置命令"]), Convert.ToString(dReader["错误后置命令"])))
                    {
                        Application.DoEvents();
                        MainForm.Txterr.Text = MainForm.Txterr.Text + "源单 : " + Convert.ToString(dReader["单据编码"]) + "数据写入出错....";
                        MainForm.Txterr.Refresh();
                    }
                    MainForm.Refresh();
                    intloopx += 1;
                }
                // DateDiff with DateInterval.Second yields whole seconds between the start and
                // now.
                elapsed = DateAndTime.DateDiff(DateInterval.Second, startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                MainForm.StatusLabel.Text = "用时:" + Strings.Format(elapsed / 60d, "0.000000") + " ( Secs )";
                MainForm.ProgressIndicator.Visible = false;
                MainForm.Lb.Text = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262149716);
                dReader.Close();
            }
            // Recomputed after the reader is closed; this overwrites the label text set inside the
            // using block.
            elapsed = DateAndTime.DateDiff(DateInterval.Second, startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            MainForm.StatusLabel.Text = "用时:" + Strings.Format(elapsed / 60d, "0.000000") + " ( Secs )";
            MainForm.Lb.Refresh();
        }

        /// <summary>
        /// Makes the newest error visible: it repaints Txterr, switches to the error page, and
        /// moves the caret to the end so the view scrolls there.
        /// </summary>
        private void ShowCheckError()
        {
            MainForm.Txterr.Refresh();
            MainForm.MainTabControl.SelectedIndex = 2;
            MainForm.Txterr.Focus();
            MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
            MainForm.Txterr.ScrollToCaret();
            // Processes pending messages so the tab switch and scrolling are painted before the
            // caller continues its loop.
            Application.DoEvents();
        }

        /// <summary>
        /// Builds one bill from the staged rows, saves it, and on success submits and audits it. It
        /// returns true only when the save, submit and audit all report success.
        /// </summary>
        private bool WriteBill(string billNo, string checkValue, string billType, string orgSql)
        {
            TextBox log = MainForm.txtlog;
            // Starts a log entry with the current time and the bill type before any query or API
            // call.
            log.Text = log.Text + DateTime.Now + "单据类型:" + billType + StringDecoder.Decode(-516919413 ^ -516919931);
            using (OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion))
            {
                oleDbConnection.Open();
                // The staged-row query for one bill. SessionState.ClientVersion, billNo and
                // billType are concatenated into the SQL text.
                string sql = StringDecoder.Decode(~-836359424 ^ 836357433);
                sql = sql + StringDecoder.Decode(539804118 ^ 539809800) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734199532);
                sql = sql + StringDecoder.Decode(-1461891257 ^ -1461896845) + billNo + StringDecoder.Decode(-1401177042 ^ -1401173386) + billType + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264245597);
                sql += StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626357185);
                OleDbCommand command = new OleDbCommand(sql, oleDbConnection);
                // The reader stays open while the payload is built; its rows are consumed by the
                // loop further down.
                OleDbDataReader reader = command.ExecuteReader();
                // A new client is created and logged in for every bill, using the session's
                // address and login settings.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // Only a LoginResultType of 1 continues. Any other value returns false with no log
                // or error text, so the caller's generic write-error line is the only trace.
                int loginType = JObject.Parse(loginResult)["LoginResultType"].Value<int>();
                if (loginType != 1)
                {
                    return false;
                }

                // Form identifier passed to Save.
                string formId = StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626357179);
                // Left empty; it is sent as one of the save parameters.
                JArray needUpdateFields = new JArray();
                // Holds a single object with one key/value pair.
                JArray needReturnFields = new JArray();
                JObject returnField = new JObject();
                returnField.Add(StringDecoder.Decode(1456900792 ^ 1456900328), StringDecoder.Decode(-1804364295 ^ -1804344501));
                needReturnFields.Add(returnField);
                // Nine option values for the save parameters; option2 is the only empty one.
                string option1 = StringDecoder.Decode(~-2086189176 ^ 2086189589);
                string option2 = "";
                string option3 = StringDecoder.Decode(-1461891257 ^ -1461891799);
                string option4 = StringDecoder.Decode(437428798 ^ 437428316);
                string option5 = StringDecoder.Decode(1295153676 ^ 1295153262);
                string option6 = StringDecoder.Decode(1411227564 ^ 1411227086);
                string option7 = StringDecoder.Decode(586015962 ^ 586016440);
                string option8 = StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33223835);
                string option9 = StringDecoder.Decode(-1804364295 ^ -1804363877);
                // Collects the save parameters. The model is added last, after all staged rows
                // have been read.
                JObject parameters = new JObject();
                parameters.Add(StringDecoder.Decode(-853083340 ^ -853083832), needUpdateFields);
                parameters.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428283), needReturnFields);
                parameters.Add(StringDecoder.Decode(~-1186437358 ^ 1186437673), option1);
                parameters.Add(StringDecoder.Decode(1557292096 ^ 1557292706), option2);
                parameters.Add(StringDecoder.Decode(1241922757 ^ 1241923129), option3);
                parameters.Add(StringDecoder.Decode(-459297281 ^ -459297067), option4);
                parameters.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355356), option5);
                parameters.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807894), option6);
                parameters.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591024354), option7);
                parameters.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080665), option8);
                parameters.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100555123), option9);

                // Starts the bill model with a first property set to 0.
                JObject model = new JObject();
                model.Add(StringDecoder.Decode(463176879 ^ 463179707), 0);
                // Carries billNo under one key. The same object is added under several keys of the
                // model and of every entry and detail.
                JObject billRef = new JObject();
                billRef.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626389473), billNo);
                model.Add(StringDecoder.Decode(~-2086189176 ^ 2086194843), billRef);
                model.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144102315), checkValue);
                // billType is included in the model only when SessionState.Priority is 0.
                if (SessionState.Priority == 0)
                {
                    model.Add(StringDecoder.Decode(1824279551 ^ 1824275667), billType);
                }
                model.Add(StringDecoder.Decode(1612404971 ^ 1612394377), StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005649226));
                model.Add(StringDecoder.Decode(1050486580 ^ 1050517838), StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883832105));
                model.Add(StringDecoder.Decode(1411227564 ^ 1411246122), billRef);
                model.Add(StringDecoder.Decode(564799343 ^ 564830671), billRef);
                // A single-property object stored in the model under its own key.
                JObject currency = new JObject();
                currency.Add(StringDecoder.Decode(-1014904730 ^ -1014903702), StringDecoder.Decode(378943817 ^ 378939491));
                model.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100543775), currency);
                // Attached to the model now, while still empty. The loop fills it through the same
                // reference, so no re-add is needed.
                JArray entries = new JArray();
                model.Add(StringDecoder.Decode(-1578886959 ^ -1578885305), entries);

                // Counts staged rows so that header fields are written only on the first one. It
                // is a short, so more than 65535 rows would wrap it back to 1.
                short rowIndex = 0;
                // Maps each grouping key to its entry object so rows sharing a key end up under
                // one entry.
                Dictionary<string, JObject> entryMap = new Dictionary<string, JObject>();
                // With no staged rows at all, the model keeps no header fields and an empty
                // entries array, and it is still sent to Save.
                while (reader.Read())
                {
                    string value;
                    rowIndex++;
                    // Header fields come from the first staged row only; later rows contribute
                    // entries and details.
                    if (rowIndex == 1)
                    {
                        JObject headRef1 = new JObject();
                        value = Convert.ToString(reader[StringDecoder.Decode(-1223389719 ^ -1223367941)]);
                        headRef1.Add(StringDecoder.Decode(-758617702 ^ -758616682), value);
                        model.Add(StringDecoder.Decode(-1804364295 ^ -1804344763), headRef1);
                        value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149400127)]);
                        model.Add(StringDecoder.Decode(564799343 ^ 564830637), value);
                        JObject headRef2 = new JObject();
                        value = Convert.ToString(reader[StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668919538)]);
                        headRef2.Add(StringDecoder.Decode(-1014904730 ^ -1014903702), value);
                        model.Add(StringDecoder.Decode(1506986634 ^ 1506983278), headRef2);
                        JObject orgRef = new JObject();
                        // Runs orgSql through ErpGateway.QueryFirstInt. The resulting id goes into
                        // one object, which is stored under two model keys.
                        int orgId = ErpGateway.QueryFirstInt(orgSql);
                        orgRef.Add(StringDecoder.Decode(565976776 ^ 565969964), orgId);
                        model.Add(StringDecoder.Decode(-1578886959 ^ -1578892349), orgRef);
                        model.Add(StringDecoder.Decode(-1223389719 ^ -1223363121), checkValue);
                        model.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718689312), orgRef);
                        model.Add(StringDecoder.Decode(2141654226 << 4 ^ -93276832), checkValue);
                        // Copies extra header fields driven by column names. A column whose name
                        // starts with one two-character prefix becomes a plain string property. A
                        // column with the other prefix becomes a one-key object. In both cases the
                        // prefix is removed from the property name.
                        for (int column = 0; column < reader.FieldCount; column++)
                        {
                            string columnName = reader.GetName(column);
                            // Substring(0, 2) throws for a column name shorter than two
                            // characters. JObject.Add throws if the name after removing the prefix
                            // matches a property the model already has.
                            if (columnName.Substring(0, 2) == StringDecoder.Decode(~-1307809919 ^ 1307828260))
                            {
                                model.Add(columnName.Substring(2, columnName.Length - 2), Convert.ToString(reader[columnName]));
                            }
                            if (columnName.Substring(0, 2) == StringDecoder.Decode(1879443545 ^ 1879470139))
                            {
                                JObject numberRef = new JObject();
                                string numberKey = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925615);
                                numberRef[numberKey] = Convert.ToString(reader[columnName]);
                                model.Add(columnName.Substring(2, columnName.Length - 2), numberRef);
                            }
                        }
                    }

                    // Grouping key for entries. A null column value converts to an empty string,
                    // so such rows are grouped under "".
                    string entryKey = Convert.ToString(reader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36408646)]);
                    JObject entry;
                    JArray subEntries;
                    // For staged rows keyed A, A, B, the first A creates an entry, the second A
                    // reuses it, and B creates a second entry. The result is two entries, with two
                    // details under A and one under B.
                    if (entryMap.ContainsKey(entryKey))
                    {
                        entry = entryMap[entryKey];
                        subEntries = entry[StringDecoder.Decode(1241922757 ^ 1241954841)] as JArray;
                    }
                    else
                    {
                        // A new key creates an entry in row order, registers it in entryMap, and
                        // fills its fields from this row. Values from later rows with the same key
                        // are ignored at entry level.
                        entry = new JObject();
                        entries.Add(entry);
                        entryMap.Add(entryKey, entry);
                        entry.Add(StringDecoder.Decode(951930285 ^ 951962457), Convert.ToString(reader[StringDecoder.Decode(-553220053 ^ -553252209)]));
                        JObject materialRef = new JObject();
                        materialRef.Add(StringDecoder.Decode(-1461891257 ^ -1461892277), entryKey);
                        entry.Add(StringDecoder.Decode(-1025690180 ^ -1025684022), materialRef);
                        // The return value of TryLoadBill2 is not used here, so its outcome does
                        // not affect the payload.
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136623423), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788245903)]), billNo, IntSettings2.PollIntervalMs);
                        // StringSettings.RegionCode is placed in one object that is stored under
                        // two entry keys.
                        value = StringSettings.RegionCode;
                        JObject unitRef = new JObject();
                        unitRef.Add(StringDecoder.Decode(1651179206 ^ 1651178186), value);
                        entry.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007037346), unitRef);
                        entry.Add(StringDecoder.Decode(1411227564 ^ 1411232176), unitRef);
                        double quantity = Convert.ToDouble(reader[StringDecoder.Decode(1321775076 ^ 1321741662)]);
                        entry.Add(StringDecoder.Decode(1604961519 ^ 1604959309), quantity);
                        entry.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035387034), quantity);
                        value = Convert.ToString(reader[StringDecoder.Decode(565976776 ^ 566008846)]);
                        JObject stockRef = new JObject();
                        stockRef.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757397), value);
                        entry.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222194550), stockRef);
                        entry.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275165307), Convert.ToDouble(reader[StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275166641)]));
                        JObject statusRef = new JObject();
                        // The status object carries a constant value rather than a column value.
                        value = StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259711308);
                        statusRef.Add(StringDecoder.Decode(-976626665 ^ -976627685), value);
                        entry.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24621580), statusRef);
                        string entryText = Convert.ToString(reader[StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591057338)]);
                        entry.Add(StringDecoder.Decode(672908641 ^ 672915181), entryText);
                        entry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -149608), StringDecoder.Decode(565976776 ^ 565969378));
                        JObject sourceRef = new JObject();
                        sourceRef.Add(StringDecoder.Decode(1787225619 ^ 1787224607), billNo);
                        entry.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222759384), sourceRef);
                        entry.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249073), StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149407057));
                        entry.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406389), billRef);
                        entry.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138919848), checkValue);
                        // Attached to the new entry and kept in subEntries, so the detail added
                        // below lands under it.
                        subEntries = new JArray();
                        entry.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591058364), subEntries);
                    }

                    // Every staged row adds one detail, including the row that just created its
                    // entry.
                    JObject detail = new JObject();
                    subEntries.Add(detail);
                    detail.Add(StringDecoder.Decode(1824279551 ^ 1824312501), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(718374578)) ^ -718341212)]));
                    value = Convert.ToString(reader[StringDecoder.Decode(-459297281 ^ -459307785)]);
                    JObject detailMaterial = new JObject();
                    detailMaterial.Add(StringDecoder.Decode(-1384095688 ^ -1384094668), value);
                    detail.Add(StringDecoder.Decode(-1967494588 ^ -1967461086), detailMaterial);
                    // As at the entry level, the result of TryLoadBill2 is ignored.
                    ErpGateway.TryLoadBill2(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895269630), Convert.ToString(reader[StringDecoder.Decode(-1223389719 ^ -1223383839)]), billNo, IntSettings2.PollIntervalMs);
                    value = StringSettings.RegionCode;
                    JObject detailUnit = new JObject();
                    detailUnit.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474757397), value);
                    detail.Add(StringDecoder.Decode(-1644715538 ^ -1644747162), detailUnit);
                    detail.Add(StringDecoder.Decode(1264330365 ^ 1264361951), detailUnit);
                    // Same null and format rule as the entry quantity: a DBNull or non-numeric
                    // value throws.
                    double detailQuantity = Convert.ToDouble(reader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626358037)]);
                    detail.Add(StringDecoder.Decode(-958320926 ^ -958289626), detailQuantity);
                    detail.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727778411), detailQuantity);
                    value = Convert.ToString(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638957607)]);
                    JObject detailStock = new JObject();
                    detailStock.Add(StringDecoder.Decode(-217439239 ^ -217438219), value);
                    detail.Add(StringDecoder.Decode(-891464673 ^ -891431959), detailStock);
                    JObject detailStatus = new JObject();
                    value = StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632094737);
                    detailStatus.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735746838), value);
                    detail.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259674728), detailStatus);
                    string detailText = Convert.ToString(reader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623775208)]);
                    detail.Add(StringDecoder.Decode(149741408 ^ 149706586), detailText);
                    detail.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623773340), StringDecoder.Decode(672908641 ^ 672913995));
                    JObject detailSource = new JObject();
                    detailSource.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24629160), billNo);
                    detail.Add(StringDecoder.Decode(-758617702 ^ -758587106), detailSource);
                    detail.Add(StringDecoder.Decode(-1944616155 ^ -1944646779), StringDecoder.Decode(420268606 << 5 ^ 563691062));
                    detail.Add(StringDecoder.Decode(760075001 >> 2 ^ 190053496), billRef);
                    detail.Add(StringDecoder.Decode(378943817 ^ 378974637), checkValue);
                }
                // The model is attached only after all rows have been read, so entries and details
                // are complete when it is serialized.
                parameters.Add(StringDecoder.Decode(300211582 >> 5 ^ 9380163), model);
                // Serialized without indentation. The following Replace then acts on the whole
                // JSON text, keys and values alike.
                string json = parameters.ToString(Formatting.None);
                json = json.Replace(StringDecoder.Decode(672908641 ^ 672905323), StringDecoder.Decode(-1944616155 ^ -1944584683));
                // Save takes the form id and the JSON text. Its reply is parsed, and a three-level
                // path gives the success flag.
                string saveResult = client.Save(formId, json);
                JObject result = JObject.Parse(saveResult);
                bool isSuccess = result[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136619249)][StringDecoder.Decode(1264330365 ^ 1264329091)][StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474756359)].Value<bool>();
                if (isSuccess)
                {
                    // On success, the id comes from the reply and the number is taken from the
                    // first success entity only.
                    int id = result[StringDecoder.Decode(-936252426 ^ -936252392)][StringDecoder.Decode(425400566 ^ 425401004)].Value<int>();
                    JArray successEntities = JArray.Parse(result[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788211919)][StringDecoder.Decode(-140405765 - 410958854 ^ -551368631)].ToString());
                    string number = successEntities[0][StringDecoder.Decode(-908130927 ^ -908102979)].ToString();
                    // The number is inserted directly into the JSON text. A quote or backslash in
                    // it would produce invalid JSON for submit and audit.
                    // A rejected submit or audit appends the bill type to the abort log and returns
                    // false, as a rejected save does.
                    if (!JObject.Parse(client.Submit(StringDecoder.Decode(1879443545 ^ 1879477775), "{\"CreateOrgId\":0,\"Numbers\":[\"" + number + "\"],\"Ids\":\"\",\"SelectedPostId\":0,\"NetworkCtrl\":\"\",\"IgnoreInterationFlag\":\"\"}"))[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136619249)][StringDecoder.Decode(1264330365 ^ 1264329091)][StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474756359)].Value<bool>()
                        || !JObject.Parse(client.Audit(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36407742), "{\"CreateOrgId\":0,\"Numbers\":[\"" + number + "\"],\"Ids\":\"\",\"InterationFlags\":\"\",\"NetworkCtrl\":\"\",\"IsVerifyProcInst\":\"\",\"NetworkCtrl\":\"\",\"IgnoreInterationFlag\":\"\"}"))[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136619249)][StringDecoder.Decode(1264330365 ^ 1264329091)][StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474756359)].Value<bool>())
                    {
                        MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billType + StringDecoder.Decode(-1076029917 ^ -1076030419);
                        MainForm.MainTabControl.SelectedIndex = 2;
                        return false;
                    }
                    // Logs the saved id and number, and only after both submit and audit have
                    // reported success.
                    MainForm.txtlog.Text = MainForm.txtlog.Text + StringDecoder.Decode(1264330365 ^ 1264332131) + id + StringDecoder.Decode(446273902 ^ 446272094) + number + StringDecoder.Decode(-936252426 ^ -936252936);
                    // When IsPosted is set, the log is scrolled to its end and the log page is
                    // shown.
                    if (SessionState.IsPosted)
                    {
                        MainForm.txtlog.Focus();
                        MainForm.txtlog.Select(MainForm.txtlog.TextLength, 0);
                        MainForm.txtlog.ScrollToCaret();
                        MainForm.MainTabControl.SelectedIndex = 1;
                    }
                    return true;
                }
                // Save rejected: the bill type is appended to the abort text before the error
                // details are read.
                MainForm.TxtAbort.Text = MainForm.TxtAbort.Text + billType + StringDecoder.Decode(-1076029917 ^ -1076030419);
                // Reads the error list from the reply. Indexing errors[0] throws if the list is
                // empty, so at least one error entry is expected here.
                JArray errors = JArray.Parse(result[StringDecoder.Decode(1241922757 ^ 1241922347)][StringDecoder.Decode(1508635977 ^ 1508635319)][StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262132340)].ToString());
                string message = errors[0][StringDecoder.Decode(~-2086189176 ^ 2086187619)].ToString();
                // Only the first error message is reported. The error page is scrolled to it and
                // shown before false is returned.
                MainForm.Txterr.Text = MainForm.Txterr.Text + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149425271) + message + StringDecoder.Decode(47627905 + -1307333367 ^ -1259705980);
                MainForm.Txterr.Focus();
                MainForm.Txterr.Select(MainForm.Txterr.TextLength, 0);
                MainForm.Txterr.ScrollToCaret();
                MainForm.MainTabControl.SelectedIndex = 2;
                return false;
            }
        }
    }
}
