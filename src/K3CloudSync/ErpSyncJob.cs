/*
 * Checks an OLE DB account database in stages, then pushes each account through the K3Cloud Web
 * API, reporting progress and problems in the controls of the host form. RunSync first checks that
 * the account table has an expected set of columns. When SessionState.IsApproved is true, it then
 * runs several read-only checks; each calls ErpGateway once per row and clears one shared
 * pass/fail flag on any failure. Last, it walks the accounts of valid subsystems and hands each
 * one to SyncBill. SyncBill writes a log row, logs in to the Web API, builds a JSON Model and
 * saves, submits and audits it, calling LoadTaxRate, which stores a balance figure in
 * SessionState.TaxRate for SyncBill to read back. SessionState supplies the connection string, the
 * table-name suffix and the login settings.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;

namespace K3CloudSync
{
    /// <summary>
    /// Holds no state of its own apart from HostForm; everything else it needs is read from, or
    /// written to, the static SessionState and the settings classes.
    /// </summary>
    internal sealed class ErpSyncJob
    {
        /// <summary>
        /// Must be set before RunSync is called: status text goes to Lb, problems to Txterr,
        /// progress notes to txtlog, counts to ProgressIndicator, and the elapsed time to
        /// StatusLabel.
        /// </summary>
        public K3Cloud数据接口.MainForm HostForm;

        /// <summary>
        /// Runs the whole check-and-restore pass. The do/while(true) body runs only once, because
        /// every path ends in break or return; break is how a failed column check skips the
        /// remaining stages. Errors found inside a stage are collected in Txterr and the stage
        /// carries on, so a single run lists every failing row instead of stopping at the first.
        /// </summary>
        public void RunSync()
        {
            // Elapsed whole seconds between TempD and the end of the final pass, shown as minutes
            // in StatusLabel.
            long TempA = 0;
            // Row count of the current query, loaded in full before the rows are walked, and used
            // as the progress bar Maximum.
            int TempB = 0;
            // Start time of the run; it is taken again inside the loop, after the permission
            // check, so the time spent on a refused run is never measured.
            DateTime TempD;
            TempD = default(DateTime);
            // Overall pass/fail flag. It is set true once the checks begin and set false by any
            // failing row or missing column, and it is only read at the two decision points that
            // follow the column check and the approved-only checks.
            bool? TempE = default(bool?);
            TempE = false;
            // One slot per expected column of the account table. Only slots 0 to 24 have a column
            // name and an error label; slots 25 to 29 stay false but have no case in the report
            // switch, so they never produce output.
            bool[] TempF = new bool[30];
            // Row counter fed to ProgressIndicator.Value; it is reset before each stage that shows
            // progress.
            int TempH = 0;
            do
            {
                // Permission gate. The run is refused only when both conditions hold. With
                // RowCount 11 and ValidFlags[74] false, the message (not a super administrator, no
                // right to restore the account set) is shown and nothing else happens. With
                // RowCount 10, the run goes on whatever the flag holds.
                if (SessionState.RowCount > 10 && !SessionState.ValidFlags[74])
                {
                    MessageBox.Show("您不是超级管理员，也没有恢复账套的权限。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                // Taken here so the elapsed time covers every stage, including the column check.
                TempD = DateTime.Now;
                // Clears both output boxes so that only this run's messages are shown; every later
                // stage appends to them.
                HostForm.Lb.Visible = true;
                HostForm.Txterr.Text = "";
                HostForm.txtlog.Text = "";
                // The status text says the run is checking whether the account count matches the
                // master account set; the same line is echoed into Txterr and, after a separator,
                // into txtlog.
                HostForm.Lb.Text = "开始检查科目数量与总管理账套是否相符 ！";
                HostForm.Txterr.Text = HostForm.Txterr.Text + "开始检查科目数量与总管理账套是否相符 !";
                HostForm.Txterr.Refresh();
                HostForm.txtlog.Text = HostForm.txtlog.Text + "-------------------------------------------------------------";
                HostForm.txtlog.Text = HostForm.txtlog.Text + '\n' + "开始检查科目数量与总管理账套是否相符 ！";
                HostForm.txtlog.Refresh();
                // From here on, any check may set the flag back to false; nothing sets it true
                // again except the else branch after the column check.
                TempE = true;

                // Forces a repaint so that the cleared boxes and the new status text appear before
                // the blocking database work starts.
                HostForm.Lb.Refresh();
                HostForm.Refresh();

                // SessionState.ServerVersion is used as the OLE DB connection string, and
                // SessionState.ClientVersion as a suffix appended to every table name, so all
                // queries in the run target the same set of suffixed tables.
                using (OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                {
                    conn.Open();
                    // Every row is loaded only so that the column names can be read from
                    // dt.Columns; the row data of this query is not used.
                    string kmSql = "select * from [T_BD_ACCOUNT" + SessionState.ClientVersion + "]";
                    OleDbCommand cmd = new OleDbCommand(Convert.ToString(kmSql), conn);
                    OleDbDataReader rest = cmd.ExecuteReader();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    TempH = 0;
                    dt.Load(rest);
                    TempH = 0;
                    // Marks each expected column that the table has. A string switch compares
                    // ordinally and is case-sensitive, so a column must match its case label
                    // exactly, including the mixed-case FISOutCASH; columns that are not listed
                    // are ignored.
                    for (int i = 0; i <= dt.Columns.Count - 1; i++)
                    {
                        string col = dt.Columns[i].ColumnName;
                        switch (col)
                        {
                            case "FACCOUNTID":
                                {
                                    TempF[0] = true;
                                    break;
                                }

                            case "FACCOUNTTABLEID":
                                {
                                    TempF[1] = true;
                                    break;
                                }

                            case "FACCOUNTCODE":
                                {
                                    TempF[2] = true;
                                    break;
                                }

                            case "FACCOUNTGROUPID":
                                {
                                    TempF[3] = true;
                                    break;
                                }

                            case "FACCOUNTTYPEID":
                                {
                                    TempF[4] = true;
                                    break;
                                }

                            case "FGROUP":
                                {
                                    TempF[5] = true;
                                    break;
                                }

                            case "FCASH":
                                {
                                    TempF[6] = true;
                                    break;
                                }

                            case "FACCOUNTCLASS":
                                {
                                    TempF[7] = true;
                                    break;
                                }

                            case "FBANK":
                                {
                                    TempF[8] = true;
                                    break;
                                }

                            case "FDIRECTION":
                                {
                                    TempF[9] = true;
                                    break;
                                }

                            case "FISOutCASH":
                                {
                                    TempF[10] = true;
                                    break;
                                }

                            case "FISOUTBANK":
                                {
                                    TempF[11] = true;
                                    break;
                                }

                            case "FISYSCONTROL":
                                {
                                    TempF[12] = true;
                                    break;
                                }

                            case "FISMNYSCONTROL":
                                {
                                    TempF[13] = true;
                                    break;
                                }

                            case "FISDEPARTMENT":
                                {
                                    TempF[14] = true;
                                    break;
                                }

                            case "FISCASHFLOW":
                                {
                                    TempF[15] = true;
                                    break;
                                }

                            case "FISPROJECT":
                                {
                                    TempF[16] = true;
                                    break;
                                }

                            case "FISCUST":
                                {
                                    TempF[17] = true;
                                    break;
                                }

                            case "FISSUPPLIER":
                                {
                                    TempF[18] = true;
                                    break;
                                }

                            case "FOUTASSID":
                                {
                                    TempF[19] = true;
                                    break;
                                }

                            case "FISEMP":
                                {
                                    TempF[20] = true;
                                    break;
                                }

                            case "FISAUXCOST":
                                {
                                    TempF[21] = true;
                                    break;
                                }

                            case "FCREATORID":
                                {
                                    TempF[22] = true;
                                    break;
                                }

                            case "FMODIFY":
                                {
                                    TempF[23] = true;
                                    break;
                                }

                            case "FPENDORID":
                                {
                                    TempF[24] = true;
                                    break;
                                }
                        }
                    }
                    // Slot 3 is forced true after the scan, so a table without FACCOUNTGROUPID
                    // passes, and the case 3 label below is never written.
                    TempF[3] = true;
                    // Appends one Chinese field label to Txterr for each expected column that was
                    // not found, and clears the pass flag. Each missing column is reported, not
                    // just the first one.
                    for (int i = 0; i <= TempF.Length - 1; i++)
                    {
                        if (!TempF[i])
                        {
                            switch (i)
                            {
                                case 0:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "扩展ID";
                                        TempE = false;
                                        break;
                                    }

                                case 1:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "会计科目ID";
                                        TempE = false;
                                        break;
                                    }

                                case 2:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "科目编码";
                                        TempE = false;
                                        break;
                                    }

                                case 3:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "科目类别ID";
                                        TempE = false;
                                        break;
                                    }

                                case 4:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "科目子类别ID";
                                        TempE = false;
                                        break;
                                    }

                                case 5:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "科目组别ID";
                                        TempE = false;
                                        break;
                                    }

                                case 6:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "余额方向";
                                        TempE = false;
                                        break;
                                    }

                                case 7:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "现金科目";
                                        TempE = false;
                                        break;
                                    }

                                case 8:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "序时簿核算";
                                        TempE = false;
                                        break;
                                    }

                                case 9:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "银行科目";
                                        TempE = false;
                                        break;
                                    }

                                case 10:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "外币现金外币";
                                        TempE = false;
                                        break;
                                    }

                                case 11:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "外币银行外币";
                                        TempE = false;
                                        break;
                                    }

                                case 12:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "控制系统";
                                        TempE = false;
                                        break;
                                    }

                                case 13:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "控制多余额";
                                        TempE = false;
                                        break;
                                    }

                                case 14:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "部门核算";
                                        TempE = false;
                                        break;
                                    }

                                case 15:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "现金流量";
                                        TempE = false;
                                        break;
                                    }

                                case 16:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "项目核算";
                                        TempE = false;
                                        break;
                                    }

                                case 17:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "核算个人往来";
                                        TempE = false;
                                        break;
                                    }

                                case 18:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "供应商核算";
                                        TempE = false;
                                        break;
                                    }

                                case 19:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "辅助属性类别ID";
                                        TempE = false;
                                        break;
                                    }

                                case 20:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "职员核算";
                                        TempE = false;
                                        break;
                                    }

                                case 21:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "辅助成本项目核算";
                                        TempE = false;
                                        break;
                                    }

                                case 22:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "创建人";
                                        TempE = false;
                                        break;
                                    }

                                case 23:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "修改人";
                                        TempE = false;
                                        break;
                                    }

                                case 24:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + "作废";
                                        TempE = false;
                                        break;
                                    }
                            }
                        }
                    }
                    // The table and the reader are released before the using block closes the
                    // connection.
                    dt.Dispose();
                    rest.Close();
                }

                // When any expected column is missing, the user is told that the restore failed
                // because the backup account table has different fields, and break leaves the run
                // without running any later stage.
                if (!Convert.ToBoolean((bool?)TempE))
                {
                    HostForm.Lb.Text = "";
                    MessageBox.Show("恢复失败，备份账套科目表字段有不同的字段。", "提示");
                    HostForm.Lb.Text = "";
                    HostForm.Lb.Refresh();
                    // Tab index 2 is the tab selected every time errors are written to Txterr in
                    // this class.
                    HostForm.MainTabControl.SelectedIndex = 2;
                    HostForm.Refresh();
                    break;
                }
                else
                {
                    // The flag is already true on this path; it stays true as the starting state
                    // for the approved-only checks.
                    TempE = true;
                }
                // These consistency checks run only when IsApproved is exactly true; a false value
                // skips straight to the final pass.
                if (SessionState.IsApproved == true)
                {
                    // A new connection is opened for this block; it is disposed, together with
                    // every reader left on it, when the using block ends.
                    using (OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                    {
                        conn.Open();
                        string kmSql = "select * from [T_BD_ACCOUNT" + SessionState.ClientVersion + "]";
                        OleDbCommand cmd = new OleDbCommand(Convert.ToString(kmSql), conn);
                        // Counting pattern used by several stages: the first reader is drained
                        // into a DataTable to count its rows, then the command is executed again
                        // to get a fresh reader for the row loop, because Load has already used up
                        // the first one.
                        OleDbDataReader rest = cmd.ExecuteReader();
                        System.Data.DataTable dt = new System.Data.DataTable();
                        dt.Load(rest);
                        TempB = dt.Rows.Count;
                        dt.Dispose();
                        rest = cmd.ExecuteReader();
                        // The bar's Maximum is only changed when there are rows. With zero rows
                        // the loop below never runs, so the old Maximum is never exceeded.
                        if (TempB > 0)
                        {
                            HostForm.ProgressIndicator.Maximum = TempB;
                            HostForm.ProgressIndicator.Visible = true;
                            HostForm.Lb.Visible = true;
                        }
                        // Reset so that the first row read sets Value to 1; after the last row,
                        // Value equals Maximum.
                        TempH = 0;
                        HostForm.Lb.Text = "检查科目表数量...";
                        HostForm.Lb.Refresh();
                        // Checks each account row in turn and reports every row that fails, not
                        // just the first.
                        while (rest.Read())
                        {
                            TempH += 1;
                            // TempH is an int, and its value is fed straight into
                            // ProgressIndicator.Value. It must stay within the maximum set above,
                            // which holds because the same query supplies both the count and the
                            // rows.
                            HostForm.ProgressIndicator.Value = (int)TempH;
                            HostForm.ProgressIndicator.Refresh();
                            // Lets the form process pending messages between rows, so the progress
                            // bar and the text boxes repaint during a long loop.
                            Application.DoEvents();
                            // Columns 19 and 20 of the account row go to ErpGateway.TryLoadBill2
                            // together with IntSettings2.BatchSize. A false result adds column 19
                            // and a note that the item must be newly created to Txterr, and clears
                            // the pass flag.
                            if (!ErpGateway.TryLoadBill2("", Convert.ToString(rest[19]), Convert.ToString(rest[20]), IntSettings2.BatchSize))
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + Convert.ToString(rest[19]) + "项目必须要新建!";
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                // Putting the caret at the end of the text and scrolling to it
                                // keeps the newest error line visible; the same three calls follow
                                // every error below.
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        rest.Close();
                        HostForm.ProgressIndicator.Visible = false;

                        // Selects the accounts that have no row in T_BD_ACCOUNTDUE: the right join
                        // keeps every account, and the null test on the left key keeps only the
                        // unmatched ones. The columns are, in order, direction, id and code, which
                        // the loop reads as positions 0, 1 and 2.
                        cmd.CommandText = "select T_BD_ACCOUNT" + SessionState.ClientVersion + ".FDIRECTION, T_BD_ACCOUNT" + SessionState.ClientVersion + ".FACCOUNTID, T_BD_ACCOUNT" + SessionState.ClientVersion + ".FACCOUNTCODE from T_BD_ACCOUNTDUE" + SessionState.ClientVersion + " right join T_BD_ACCOUNT" + SessionState.ClientVersion + " on T_BD_ACCOUNTDUE" + SessionState.ClientVersion + ".FACCOUNTID=T_BD_ACCOUNT" + SessionState.ClientVersion + ".FACCOUNTID where T_BD_ACCOUNTDUE" + SessionState.ClientVersion + ".FACCOUNTID is null order by T_BD_ACCOUNT" + SessionState.ClientVersion + ".FSID,T_BD_ACCOUNT" + SessionState.ClientVersion + ".FACCOUNTCODE";
                        rest = cmd.ExecuteReader();
                        dt = new System.Data.DataTable();
                        dt.Load(rest);
                        TempB = dt.Rows.Count;
                        dt.Dispose();
                        // Re-executed for the same counting reason as the first stage.
                        rest = cmd.ExecuteReader();
                        if (TempB > 0)
                        {
                            HostForm.ProgressIndicator.Maximum = TempB;
                            HostForm.ProgressIndicator.Visible = true;
                            HostForm.Lb.Visible = true;
                        }
                        // Starts at 0 so that Value runs from 1 to the row count.
                        TempH = 0;
                        HostForm.Lb.Text = "检查科目余额方向...";
                        HostForm.Lb.Refresh();
                        while (rest.Read())
                        {
                            Application.DoEvents();
                            TempH += 1;
                            HostForm.ProgressIndicator.Value = (int)TempH;
                            HostForm.ProgressIndicator.Refresh();
                            // Passes the account code, then the id, with
                            // IntSettings2.PollIntervalMs. A false result reports the code with a
                            // note that the account has amounts incurred, and that the period must
                            // first be reversed to the start of the month before restoring.
                            bool isWhat = ErpGateway.TryLoadBill2("", Convert.ToString(rest[2]), Convert.ToString(rest[1]), IntSettings2.PollIntervalMs);
                            if (!isWhat)
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + Convert.ToString(rest[2]) + '-' + "存在发生额，请先反结账至月初期后，再进行恢复！";
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        // The progress bar is hidden between stages; the stage that follows runs
                        // without it.
                        rest.Close();
                        HostForm.ProgressIndicator.Visible = false;
                        // Accounts without a row in T_GL_BALANCE. Because of select * over the
                        // join, T_GL_BALANCE's columns come first, so positions 2 and 3 fall
                        // within T_GL_BALANCE's own columns; their meaning depends on that table's
                        // column order.
                        cmd.CommandText = "select * from T_GL_BALANCE" + SessionState.ClientVersion + " right join T_BD_ACCOUNT" + SessionState.ClientVersion + " on T_GL_BALANCE" + SessionState.ClientVersion + ".FACCOUNTID=T_BD_ACCOUNT" + SessionState.ClientVersion + ".FACCOUNTID where T_GL_BALANCE" + SessionState.ClientVersion + ".FACCOUNTID is null order by FSID,FACCOUNTCODE";
                        rest = cmd.ExecuteReader();
                        HostForm.Lb.Text = "检查科目总账余额数量...";
                        HostForm.Lb.Refresh();
                        // This stage shows no progress count; only the status text changes.
                        while (rest.Read())
                        {
                            Application.DoEvents();
                            // The last argument is the fixed value 1, where the other stages pass
                            // a setting.
                            if (!ErpGateway.TryLoadBill2("", Convert.ToString(rest[3]), Convert.ToString(rest[2]), 1))
                            {
                                // There is no line break before this message, so consecutive
                                // failures run together on one line of Txterr. The text says the
                                // balance should be initialised to 0, since otherwise the opening
                                // period reads 0 and profit-and-loss accounts cannot be carried
                                // forward.
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Convert.ToString(rest[3]) + "-" + "科目余额应该初始化为0，请在业务系统中检查初始余额是否时为0，否则这样会导致初始区间取数为0，无法结转损益科目！";
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        // Each stage closes its reader before the command is reused, because the
                        // connection can only have one open reader at a time.
                        rest.Close();
                        cmd.CommandText = "" + SessionState.ClientVersion + "";
                        rest = cmd.ExecuteReader();
                        HostForm.Lb.Text = "";
                        HostForm.Lb.Refresh();
                        while (rest.Read())
                        {
                            Application.DoEvents();
                            if (!ErpGateway.TryLoadBill2("", Convert.ToString(rest[""]), Convert.ToString(rest[""]), IntSettings2.TimeoutSeconds))
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Convert.ToString(rest[""]);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        rest.Close();
                        cmd.CommandText = "" + SessionState.ClientVersion + "";
                        rest = cmd.ExecuteReader();
                        HostForm.Lb.Text = "";
                        HostForm.Lb.Refresh();
                        while (rest.Read())
                        {
                            Application.DoEvents();
                            string foundValue = ErpGateway.QueryFirstValue(Convert.ToString(rest[""]), "", Convert.ToString(rest[""]));
                            if (foundValue == "")
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Convert.ToString(rest[""]);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        rest.Close();
                        cmd.CommandText = "" + SessionState.ClientVersion + "";
                        rest = cmd.ExecuteReader();
                        HostForm.Lb.Text = "";
                        HostForm.Lb.Refresh();
                        while (rest.Read())
                        {
                            Application.DoEvents();
                            if (!ErpGateway.TryLoadBill2("", Convert.ToString(rest[""]), Convert.ToString(rest[""]), IntSettings2.MaxRetries))
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Convert.ToString(rest[""]);
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        rest.Close();
                        // Balance rows whose opening value differs from the ending value, or whose
                        // balance differs from the year balance.
                        cmd.CommandText = "select * from T_GL_BALANCE" + SessionState.ClientVersion + " WHERE FINITBALANCE<>FENDBALANCE OR FBALANCE<>FYEARBALANCE";
                        rest = cmd.ExecuteReader();
                        HostForm.Lb.Text = "检查科目总账余额是否为0...";
                        HostForm.Lb.Refresh();
                        while (rest.Read())
                        {
                            Application.DoEvents();
                            // A row is reported only when all four columns differ from their
                            // literals; a match on any single one excuses it. For example, a row
                            // whose column 1 is "1" is skipped even if its other three columns
                            // match none of their values. Column 34 must exist in the result,
                            // otherwise the indexer throws.
                            if (Convert.ToString(rest[1]) != "1" && Convert.ToString(rest[2]) != "88888" && Convert.ToString(rest[5]) != "033" && Convert.ToString(rest[34]) != "17934046")
                            {
                                HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + Convert.ToString(rest[3]) + '-' + "科目余额应该为空或期初调整为0！";
                                HostForm.Txterr.Refresh();
                                HostForm.MainTabControl.SelectedIndex = 2;
                                HostForm.Txterr.Focus();
                                HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                HostForm.Txterr.ScrollToCaret();
                                TempE = false;
                                Application.DoEvents();
                            }
                        }
                        // The form is repainted before the voucher stage, which loads its rows in
                        // full before showing any progress.
                        rest.Close();
                        HostForm.Refresh();
                        // Every voucher row is loaded, first to count the rows and then again to
                        // walk them, using the same two-execution pattern.
                        cmd.CommandText = "select * from T_GL_VOUCHER" + SessionState.ClientVersion + "";
                        rest = cmd.ExecuteReader();
                        dt = new System.Data.DataTable();
                        dt.Load(rest);
                        TempB = dt.Rows.Count;
                        dt.Dispose();
                        rest = cmd.ExecuteReader();
                        if (TempB > 0)
                        {
                            HostForm.ProgressIndicator.Maximum = TempB;
                            HostForm.ProgressIndicator.Visible = true;
                            HostForm.Lb.Visible = true;
                        }
                        // Reset so that the progress value runs from 1 to the voucher count.
                        TempH = 0;
                        HostForm.Lb.Text = "检查凭证...";
                        HostForm.Lb.Refresh();
                        while (rest.Read())
                        {
                            TempH += 1;
                            HostForm.ProgressIndicator.Value = (int)TempH;
                            HostForm.ProgressIndicator.Refresh();
                            string fstatus = rest[""].ToString();
                            switch (fstatus)
                            {
                                // Only vouchers with status "B" are checked; every other status
                                // falls to default and is ignored.
                                case "B":
                                    {
                                        // Column 13 is converted with Convert.ToInt64, which
                                        // throws on DBNull or on text that is not numeric, so a
                                        // voucher with status "B" must have a whole number there.
                                        // A false result reports columns 3 and 6 as an approved
                                        // voucher that was saved before review.
                                        if (!ErpGateway.TryLoadInventory(rest[1].ToString(), Convert.ToInt64(rest[13]), rest[0].ToString()))
                                        {
                                            HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + Convert.ToString(rest[3]) + '-' + Convert.ToString(rest[6]) + '-' + "核准状态凭证，未审先保存！";
                                            HostForm.Txterr.Refresh();
                                            HostForm.MainTabControl.SelectedIndex = 2;
                                            HostForm.Txterr.Focus();
                                            HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                            HostForm.Txterr.ScrollToCaret();
                                            TempE = false;
                                            Application.DoEvents();
                                        }

                                        break;
                                    }

                                default:
                                    {
                                        break;
                                    }
                            }
                        }
                        // After the voucher loop, the approved-only checks are complete and the
                        // flag holds the combined result of all of them.
                        rest.Close();
                        HostForm.ProgressIndicator.Visible = false;
                        // Any failure in the approved-only checks ends the run here. The final
                        // restore pass does not run, and no elapsed time is written to
                        // StatusLabel.
                        if (!Convert.ToBoolean((bool?)TempE))
                        {
                            HostForm.Lb.Text = "";
                            HostForm.Txterr.Text = HostForm.Txterr.Text + '\n' + "-------------------------------------------";
                            HostForm.Txterr.Refresh();
                            // The message says the root account set's data has problems and the
                            // program will exit; only this method returns, on the error tab.
                            MessageBox.Show("根账套数据有异常，程序退出", "提示");
                            HostForm.MainTabControl.SelectedIndex = 2;
                            return;
                        }
                        cmd.Dispose();
                    }
                }
                // The final pass runs whenever the column check passed, whether or not IsApproved
                // is true.
                using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
                {
                    conn.Open();
                    // Keeps only the accounts whose subsystem has FISVALID=1, adds the subsystem's
                    // fName as the last column, and sorts by subsystem and then by fnumber.
                    string kmSql = "select T_BD_ACCOUNT" + SessionState.ClientVersion + ".*,t_FNC_SUBSYS.fName from T_BD_ACCOUNT" + SessionState.ClientVersion + " INNER JOIN t_FNC_SUBSYS on T_BD_ACCOUNT" + SessionState.ClientVersion + ".FSID=t_FNC_SUBSYS.FSID and t_FNC_SUBSYS.FISVALID=1 ";
                    kmSql = kmSql + "order by T_BD_ACCOUNT" + SessionState.ClientVersion + ".FSID,T_BD_ACCOUNT" + SessionState.ClientVersion + ".fnumber";
                    OleDbCommand cmd = new OleDbCommand(kmSql, conn);
                    OleDbDataReader rest = cmd.ExecuteReader();
                    System.Data.DataTable dt = new System.Data.DataTable();
                    dt.Load(rest);
                    // Counted in advance so that the status line can show a running position out
                    // of the total.
                    TempB = dt.Rows.Count;
                    dt.Dispose();
                    // A second execution gives a fresh reader after the count has used up the
                    // first.
                    rest = cmd.ExecuteReader();
                    if (TempB > 0)
                    {
                        HostForm.ProgressIndicator.Maximum = TempB;
                        HostForm.ProgressIndicator.Visible = true;
                        HostForm.Lb.Visible = true;
                    }
                    // Cleared at the start of the final pass; nothing in this class reads it.
                    SessionState.IsDirty = false;
                    // Starts at 1 because the counter is shown and assigned before it is
                    // incremented. With 50 rows, the first row shows "1/50" and Value 1, the last
                    // shows "50/50" and Value 50, and the final increment to 51 is never assigned.
                    TempH = 1;
                    while (rest.Read())
                    {
                        // The status line is rewritten and repainted for every row, giving a live
                        // position within the total.
                        HostForm.Lb.Text = "正在检查 " + Convert.ToString(TempH) + "/" + Convert.ToString(TempB) + " 记录。";
                        HostForm.Lb.Refresh();
                        HostForm.ProgressIndicator.Value = (int)TempH;
                        HostForm.ProgressIndicator.Refresh();
                        // Positions 23, 22, 27, 36 and 25 of T_BD_ACCOUNT.* are passed as the org
                        // number, date, bill number, customer number and staff key. They depend on
                        // the table's column order, because the appended fName column comes after
                        // all of them.
                        if (!SyncBill(Convert.ToString(rest[23]), Convert.ToString(rest[22]), Convert.ToString(rest[27]), Convert.ToString(rest[36]), Convert.ToString(rest[25])))
                        {
                            Application.DoEvents();
                            // A false result from SyncBill only adds a warning: the account has
                            // amounts incurred this period, so the balance table in the risk
                            // prompt may not show the correct balance. The pass flag is untouched,
                            // and the loop goes on to the next account.
                            HostForm.Txterr.Text = HostForm.Txterr.Text + System.Environment.NewLine + Convert.ToString(rest[18]) + '-' + "本期有发生额，恢复账套前系统任务栏风险提示中的科目余额表可能无法反应正确余额!";
                            HostForm.Txterr.Refresh();
                        }
                        HostForm.Refresh();
                        // Incremented after the row has been shown, so the next row shows the next
                        // position.
                        TempH += 1;
                    }
                    // The reader is closed once every account has been handed to SyncBill.
                    rest.Close();
                    // DateDiff with "s" counts whole seconds from the start time taken at the
                    // beginning of the run.
                    TempA = DateAndTime.DateDiff("s", TempD, DateTime.Now);
                    // The seconds are divided by 60.0 before formatting, so 150 seconds gives 2.5
                    // minutes.
                    HostForm.StatusLabel.Text = "耗时：" + Strings.Format(TempA / 60d, "") + "分钟";
                    HostForm.ProgressIndicator.Visible = false;
                    HostForm.Lb.Text = "";
                }
                HostForm.Lb.Refresh();
                // Ends the single pass of the do/while.
                break;
            } while (true);
        }

        /// <summary>
        /// Handles one account. It appends a line to txtlog, inserts a row into T_SEC_USERLOG, logs
        /// in to the Web API and builds a JSON save request from the rows of the reader it opens.
        /// Returns true only when Save reports IsSuccess. It returns false when the login result is
        /// not 1, in which case nothing is written to Txterr, or when Save fails, in which case the
        /// first error message is written to Txterr.
        /// </summary>
        private bool SyncBill(string orgNumber, string billDate, string billNo, string customerNumber, string staffKey)
        {
            // The text is appended without a leading line break, so it continues the last line of
            // txtlog.
            System.Windows.Forms.TextBox gi = HostForm.txtlog;
            gi.Text = gi.Text + DateTime.Now + "、恢复过程:" + billNo;
            using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
            {
                conn.Open();
                string ysql;
                // The insert's first two values are a fixed literal and the table suffix; the
                // other three come from positional parameters.
                ysql = "Insert into T_SEC_USERLOG Values(";
                ysql = ysql + "'MRKJPLIMR6JPQO3GQAEI5IL7MQRYU3C5'" + ",'" + SessionState.ClientVersion + "'";
                // OLE DB binds ? placeholders by position, not by name, so the three AddWithValue
                // calls below must stay in the same order as these placeholders.
                ysql = ysql + ",?" + ",0,?" + ",?";
                ysql = ysql + ")";
                OleDbCommand cmd = new OleDbCommand(ysql, conn);
                // Bound in order: the date, a message made of a restore prefix, the org number and
                // the bill number, and then the customer number.
                cmd.Parameters.AddWithValue("?", billDate);
                cmd.Parameters.AddWithValue("?", "恢复账套：" + orgNumber + "、恢复过程:" + billNo);
                cmd.Parameters.AddWithValue("?", customerNumber);
                // This reader is also the row source of the entry loop further down; each row it
                // returns becomes one entry in the saved model.
                OleDbDataReader rest = cmd.ExecuteReader();
                // A new client is created and logged in on every call, so each account costs one
                // login request.
                var client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
                string result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON, and its LoginResultType is read as an int.
                int State = (int)Newtonsoft.Json.Linq.JObject.Parse(result)["LoginResultType"];
                // Any other login result returns false at once, without writing anything to
                // Txterr.
                if (State == 1)  // 成功
                {
                    // The same form id is used for Save, Submit and Audit, so all three calls act
                    // on one kind of record.
                    string FormId = "BD_ACCOUNT";
                    // Data is added to the envelope while still empty; the request body carries
                    // whatever it holds when Datas is serialised.
                    var Data = new Newtonsoft.Json.Linq.JArray();
                    var FieldKeys = new Newtonsoft.Json.Linq.JArray();
                    var FieldKey = new Newtonsoft.Json.Linq.JObject();
                    // Asks for FName as the only field key.
                    FieldKey.Add("FieldKey", "FName");
                    FieldKeys.Add(FieldKey);
                    string option1 = "";
                    string option2 = "";
                    string option3 = "";
                    string option4 = "";
                    string option5 = "";
                    string option6 = "";
                    string option7 = "";
                    string option8 = "";
                    string option9 = "";
                    var Datas = new Newtonsoft.Json.Linq.JObject();
                    Datas.Add("", Data);
                    Datas.Add("", FieldKeys);
                    Datas.Add("", option1);
                    Datas.Add("", option2);
                    Datas.Add("", option3);
                    Datas.Add("", option4);
                    Datas.Add("", option5);
                    Datas.Add("", option6);
                    Datas.Add("", option7);
                    Datas.Add("", option8);
                    Datas.Add("", option9);

                    var model = new Newtonsoft.Json.Linq.JObject();
                    int FID = 0;
                    model.Add("", FID);
                    // The bill number is put into the model only when SessionState.Priority is 0.
                    if (SessionState.Priority == 0)
                    {
                        model.Add("", billNo);
                    }
                    // The date text from the account row is added unchanged.
                    string dateText = billDate;
                    model.Add("", dateText);
                    var orgItem = new Newtonsoft.Json.Linq.JObject();
                    string text = orgNumber;
                    orgItem.Add("", text);
                    model.Add("", orgItem);
                    model.Add("", orgItem);
                    model.Add("", orgItem);
                    var customerItem = new Newtonsoft.Json.Linq.JObject();
                    text = customerNumber;
                    customerItem.Add("", text);
                    model.Add("", customerItem);
                    var staffItem = new Newtonsoft.Json.Linq.JObject();
                    // The staff key is turned into an int id by ErpGateway.QueryFirstInt, and the
                    // same reference object is added twice.
                    int staffId = ErpGateway.QueryFirstInt(staffKey);
                    staffItem.Add("", staffId);
                    model.Add("", staffItem);
                    model.Add("", staffItem);
                    var financeItem = new Newtonsoft.Json.Linq.JObject();
                    var entries = new Newtonsoft.Json.Linq.JArray();
                    // Counts the rows read; it only decides which row also fills the header.
                    short rowNo = 0;
                    while (rest.Read())
                    {
                        rowNo++;
                        var entry = new Newtonsoft.Json.Linq.JObject();
                        // Header values are taken from the first row alone; later rows only add
                        // entries.
                        if (rowNo == 1)
                        {
                            var headItem1 = new Newtonsoft.Json.Linq.JObject();
                            text = Convert.ToString(rest[""]);
                            headItem1.Add("", text);
                            model.Add("", headItem1);
                            text = Convert.ToString(rest[""]);
                            var headItem2 = new Newtonsoft.Json.Linq.JObject();
                            headItem2.Add("", text);
                            model.Add("", headItem2);
                            model.Add("", Convert.ToString(rest[""]));
                            var headItem3 = new Newtonsoft.Json.Linq.JObject();
                            headItem3.Add("", Convert.ToString(rest[""]));
                            model.Add("", headItem3);
                            model.Add("", Convert.ToString(rest[""]));
                            model.Add("", "");
                            model.Add("", "");
                            model.Add("", "");
                            financeItem.Add("", orgItem);
                            // The bill reference is looked up by ErpGateway.FindBillNumber from
                            // the org number.
                            text = ErpGateway.FindBillNumber(orgNumber);
                            var billItem = new Newtonsoft.Json.Linq.JObject();
                            billItem.Add("", text);
                            financeItem.Add("", billItem);
                            var flagItem = new Newtonsoft.Json.Linq.JObject();
                            flagItem.Add("", "");
                            financeItem.Add("", flagItem);
                            bool isTrue = true;
                            financeItem.Add("", isTrue);
                            model.Add("", financeItem);
                            // Copies prefixed columns into the header with their first two
                            // characters removed, so an n-character name becomes its last n−2
                            // characters. Every column name must be at least two characters long,
                            // because Substring(0, 2) throws ArgumentOutOfRangeException
                            // otherwise.
                            for (int i = 0; i < rest.FieldCount; i++)
                            {
                                string fieldName = rest.GetName(i);
                                // The two checks test the same two-character slice; the first adds
                                // the value as a string, the second as a nested object.
                                if (fieldName.Substring(0, 2) == "")
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(rest[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == "")
                                {
                                    var refItem = new Newtonsoft.Json.Linq.JObject();
                                    refItem[""] = Convert.ToString(rest[fieldName]);
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), refItem);
                                }
                            }
                        }
                        // Every row read adds one entry, including the first row, which has also
                        // filled the header.
                        string rowType = "";
                        entry.Add("", rowType);
                        text = Convert.ToString(rest[""]);
                        var materialItem = new Newtonsoft.Json.Linq.JObject();
                        materialItem.Add("", text);
                        entry.Add("", materialItem);
                        // The return value of this call is ignored; a false result neither stops
                        // the entry nor clears any flag.
                        ErpGateway.TryLoadBill2("", Convert.ToString(rest[""]), Convert.ToString(rest[""]), IntSettings2.PollIntervalMs);
                        // The three settings are read again for every row and wrapped as reference
                        // objects; the region and channel objects are each added twice.
                        text = StringSettings.RegionCode;
                        var regionItem = new Newtonsoft.Json.Linq.JObject();
                        regionItem.Add("", text);
                        entry.Add("", regionItem);
                        entry.Add("", regionItem);
                        text = StringSettings.EndpointUrl;
                        var endpointItem = new Newtonsoft.Json.Linq.JObject();
                        endpointItem.Add("", text);
                        entry.Add("", endpointItem);
                        text = StringSettings.ChannelName;
                        var channelItem = new Newtonsoft.Json.Linq.JObject();
                        channelItem.Add("", text);
                        entry.Add("", channelItem);
                        entry.Add("", channelItem);
                        double qty = Convert.ToDouble(rest[""]);
                        double price = Convert.ToDouble(rest[""]);
                        entry.Add("", qty);
                        entry.Add("", qty);
                        entry.Add("", qty);
                        entry.Add("", price);
                        // Removes a percentage rate from a gross figure: gross / (1 + rate / 100).
                        // A gross of 113 with a rate of 13 gives 113 / 1.13 = 100.
                        double netPrice = Convert.ToDouble(rest[""]) / (1d + Convert.ToDouble(rest[""]) / 100d);
                        entry.Add("", netPrice);
                        double amount = Convert.ToDouble(rest[""]);
                        entry.Add("", amount);
                        // The optional reference is added only when the column text is not empty,
                        // so such an entry simply has no key for it.
                        text = Convert.ToString(rest[""]);
                        if (text != "")
                        {
                            var optionalItem = new Newtonsoft.Json.Linq.JObject();
                            optionalItem.Add("", text);
                            entry.Add("", optionalItem);
                        }
                        // Convert.ToInt16 throws OverflowException for values outside −32768 to
                        // 32767.
                        short seq = Convert.ToInt16(rest[""]);
                        entry.Add("", seq);
                        text = Convert.ToString(rest[""]);
                        var unitItem = new Newtonsoft.Json.Linq.JObject();
                        unitItem.Add("", text);
                        entry.Add("", unitItem);
                        string note = Convert.ToString(rest[""]);
                        entry.Add("", note);
                        // Only the rows where kind matches the literal get the inventory call and,
                        // possibly, the link row.
                        string kind = rest[""].ToString();
                        if (kind == "")
                        {
                            // The result of this call is ignored.
                            ErpGateway.TryLoadInventory(rest[""].ToString(), Convert.ToInt64(rest[""]), rest[""].ToString());
                            // The link row is built only when SessionState.StartTicks is not zero.
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add("", "");
                                entry.Add("", rest[""].ToString());
                                entry.Add("", rest[""].ToString());
                                entry.Add("", rest[""].ToString());
                                entry.Add("", SessionState.EndTicks);
                                var linkRows = new Newtonsoft.Json.Linq.JArray();
                                var linkRow = new Newtonsoft.Json.Linq.JObject();
                                // Must run before the two reads of SessionState.TaxRate below,
                                // because it stores the looked-up value there. If its login fails,
                                // TaxRate keeps whatever value it had before.
                                LoadTaxRate(SessionState.StartTicks, SessionState.EndTicks);
                                entry.Add("", qty);
                                linkRow.Add("", "");
                                linkRow.Add("", "");
                                linkRow.Add("", SessionState.StartTicks);
                                linkRow.Add("", SessionState.EndTicks);
                                // The same rate and price are each written twice into the link
                                // row.
                                linkRow.Add("", SessionState.TaxRate);
                                linkRow.Add("", price);
                                linkRow.Add("", SessionState.TaxRate);
                                linkRow.Add("", price);
                                // Each qualifying entry gets a list with exactly one link row.
                                linkRows.Add(linkRow);
                                entry.Add("", linkRows);
                            }
                        }
                        // Does the same prefix copying as the header loop, but into the entry,
                        // with the same rule that column names be at least two characters long.
                        for (int i = 0; i < rest.FieldCount; i++)
                        {
                            string fieldName = rest.GetName(i);
                            if (fieldName.Substring(0, 2) == "")
                            {
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(rest[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == "")
                            {
                                var refItem = new Newtonsoft.Json.Linq.JObject();
                                refItem[""] = Convert.ToString(rest[fieldName]);
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), refItem);
                            }
                        }
                        // The entry is added only after all of its fields are set.
                        entries.Add(entry);
                    }
                    // The entries and the header both go under the Model key of the request
                    // envelope.
                    model.Add("", entries);
                    Datas.Add("Model", model);
                    string Jss;
                    // Compact JSON in which every occurrence of the text null is replaced with two
                    // single quotes. The replacement is textual, so it also changes those four
                    // letters when they appear inside any string value.
                    Jss = Datas.ToString(Newtonsoft.Json.Formatting.None, null).Replace("null", "''");
                    // The reply's Result.ResponseStatus.IsSuccess decides which branch runs; a
                    // reply without these keys makes the indexers below fail.
                    var Results = client.Save(FormId, Jss);
                    Newtonsoft.Json.Linq.JObject js4 = Newtonsoft.Json.Linq.JObject.Parse(Results);
                    // Convert.ToBoolean reads the JSON token to decide between the success and
                    // failure branches.
                    bool jsok = Convert.ToBoolean(js4["Result"]["ResponseStatus"]["IsSuccess"]);
                    if (jsok)
                    {
                        // Only the first element of the returned array is used, so the save is
                        // expected to produce at least one record.
                        int js1 = (int)js4["Result"][""];
                        var returned = Newtonsoft.Json.Linq.JArray.Parse(js4["Result"][""].ToString());
                        string js3 = returned[0][""].ToString();
                        // Submit and then Audit are sent for the saved id in that order; neither
                        // reply is inspected, and true is returned whatever they contain.
                        var Resultssubmit = client.Submit(FormId, "[{\"Id\":" + js3 + "}]");
                        var SubmitResult = client.Audit(FormId, "[{\"Id\":" + js3 + "}]");
                        HostForm.txtlog.Text = HostForm.txtlog.Text + "、帐套ID:[" + js1 + "、备份账套FID:" + js3 + "]恢复完成！";
                        // When SessionState.IsPosted is set, the log box is scrolled to its newest
                        // line, and tab 1 is selected.
                        if (SessionState.IsPosted)
                        {
                            HostForm.txtlog.Focus();
                            HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
                            HostForm.txtlog.ScrollToCaret();
                            HostForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    else
                    {
                        // Only the first error message is shown, appended to Txterr with a note
                        // that the restore failed.
                        var js = Newtonsoft.Json.Linq.JArray.Parse(js4["Result"]["ResponseStatus"]["Errors"].ToString());
                        Results = js[0]["Message"].ToString();
                        HostForm.Txterr.Text = HostForm.Txterr.Text + "、同步帐套" + Results + "恢复失败！";
                        HostForm.MainTabControl.SelectedIndex = 2;
                        return false;
                    }
                }
                else
                {
                    // A login result other than 1 fails quietly; the caller then shows its own
                    // warning for this account.
                    return false;
                }
            }
        }

        /// <summary>
        /// Looks up one balance row through the Web API and stores its first column in
        /// SessionState.TaxRate. It logs in again on every call. If the login fails, TaxRate is
        /// left unchanged; if the query returns other than exactly one row, TaxRate becomes 0.
        /// </summary>
        private void LoadTaxRate(long headId, long entryId)
        {
            // A separate client and login from SyncBill's, so each call costs its own login
            // request.
            var client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            string result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int State = (int)Newtonsoft.Json.Linq.JObject.Parse(result)["LoginResultType"];
            // Only a login result of 1 goes on to the query; anything else returns without
            // touching TaxRate.
            if (State == 1)  // 成功
            {
                string FormId = "GL_BALANCE";
                string FSubSystemId = "KJ";
                // The filter is built by string concatenation of the two longs; with headId 5 and
                // entryId 1001 it reads FACCBOOKID=5 And FACCOUNTID=1001.
                string FilterStr = "FACCBOOKID=" + headId + " And FACCOUNTID=" + entryId;
                string OrderString = "";
                // The three zero values are sent as given, in the query model with the form id,
                // subsystem and filter.
                int TopRowCount = 0;
                int StartRow = 0;
                int Limit = 0;
                var model = new Newtonsoft.Json.Linq.JObject();
                model.Add("FormId", FormId);
                model.Add("FSubSystemId", FSubSystemId);
                model.Add("FilterStr", FilterStr);
                model.Add("OrderString", OrderString);
                model.Add("TopRowCount", TopRowCount);
                model.Add("StartRow", StartRow);
                model.Add("Limit", Limit);
                string modelStr = model.ToString(Newtonsoft.Json.Formatting.None, (Newtonsoft.Json.JsonConverter[])null);
                // Returns a list of rows; each row is indexed by the position of its column.
                var list = client.ExecuteBillQuery(modelStr);
                int resultlist = list.Count;
                // Exactly one row is required. With zero rows, or with two or more, the rate is
                // set to 0, so a missing or ambiguous balance never leaves an old rate in place.
                if (resultlist == 1)
                {
                    var item = list[0];
                    SessionState.TaxRate = Convert.ToDouble(item[0]);
                }
                else
                {
                    // Setting 0 here makes sure a failed lookup never leaves the previous
                    // account's rate for the next entry to read.
                    SessionState.TaxRate = 0;
                }
            }
        }
    }
}
