/*
 * Checks an uploaded table of order rows over OleDb and turns the rows into saved, submitted and
 * audited delivery notices through K3CloudApiClient. SyncBills first confirms that the table has
 * every required column. When the session is approved, it then runs six row checks through
 * ErpGateway. Finally it calls UploadBill once per row while a progress bar advances. UploadBill
 * builds one request from the matching rows and, for each entry, calls LoadCustomerLink or
 * LoadCorrectedCustomerLink and then LoadTaxRate or LoadNoticeRate. Those helpers pass results
 * forward through negativeFlag, the matched-customer fields and StartTicks, EndTicks and
 * DiscountRate in App.Records.SessionState, so they must run in that order.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using System.Data;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BillSync
{
    /// <summary>
    /// Runs one sync pass from a form. SyncBills drives the whole pass, and the private methods
    /// serve UploadBill. Every method reads or writes controls on OwnerForm, and WinForms controls
    /// may only be touched from the thread that created them, so calls must come from the form's UI
    /// thread.
    /// </summary>
    internal sealed class BillSyncWorker
    {
        /// <summary>
        /// Form that reports the run. Txterr collects errors, txtlog holds the running log and
        /// TxtAbort lists materials whose notice did not save. Tab 2 is selected whenever an error
        /// is shown and tab 1 after a success. It must be set before SyncBills runs, whose first
        /// use of it is showing Lb.
        /// </summary>
        public K3Cloud数据接口.MainForm OwnerForm;

        /// <summary>
        /// Customer name from the last single-row match found by LoadCustomerLink or
        /// LoadCorrectedCustomerLink, or empty when the lookup returned zero or several rows.
        /// UploadBill writes it into F_RL_DocumentRemarks of the current entry.
        /// </summary>
        private string matchedCustomerName;
        /// <summary>
        /// Customer number from the fourth column of that same match, or 0 when no single match was
        /// found. UploadBill writes it into F_RL_OldCustID of the current entry.
        /// </summary>
        private long matchedCustomerNumber;
        /// <summary>
        /// 1 when the current entry's amount is below zero, otherwise 0. UploadBill sets it per
        /// entry before calling a link loader. The loaders read it to choose between the APPLYID
        /// filter and the USTID filter, so it must be set first.
        /// </summary>
        private short negativeFlag;

        /// <summary>
        /// Runs in three stages: the column check, the row checks (only when IsApproved is set),
        /// and then the upload of each row. A missing column or any failed row check stops the pass
        /// before anything is uploaded. Upload failures are reported per row and do not stop the
        /// loop. Database and API exceptions are not caught here and end the call.
        /// </summary>
        public void SyncBills()
        {
            int rowIndex = 0;
            int rowCount = 0;
            double minutes = 0d;
            System.DateTime startTime; startTime = default(System.DateTime);
            bool allValid;
            // One slot per required column. Indexes 0 to 24 match the switch cases below. Slots 25
            // to 29 have no case in either switch, so they stay false without ever reporting a
            // column.
            bool[] columnFound = new bool[30];

            // The feature is refused only when RowCount is above 10 and flag 62 of ValidFlags is
            // not set. At 10 or below, the flag is not consulted. For example, RowCount 11 with
            // the flag false shows the message, and nothing else in the method runs.
            if (App.Records.SessionState.RowCount > 10 && !App.Records.SessionState.ValidFlags[62])
            {
                MessageBox.Show("该功能您没有使用权限，请联系管理员添加！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Start time for the elapsed-time status written at the very end.
                startTime = DateTime.Now;
                OwnerForm.Lb.Visible = true;
                // Both text boxes are cleared, so this run's log and errors start empty.
                OwnerForm.txtlog.Text = ("");
                OwnerForm.Txterr.Text = ("");

                OwnerForm.Lb.Text = ("正在检测表头存在的列。");
                // Each box gets a decoder header followed by the stage line. Refresh repaints
                // immediately, because the work below runs on the UI thread and would otherwise
                // block painting until it finishes.
                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(446273902 ^ 446233492);
                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("正在检测表头存在的列。" + "\r\n");
                OwnerForm.Txterr.Refresh();

                OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891537691);
                OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + ("正在检测表头存在的列。" + "\r\n");
                OwnerForm.txtlog.Refresh();

                // Stays true only while every check passes. Any missing column or failed row check
                // clears it.
                allValid = true;

                OwnerForm.Lb.Refresh();
                OwnerForm.Refresh();

                // The connection string comes from SessionState.ServerVersion. The table name
                // comes from SessionState.ClientVersion and is pasted as is into every query in
                // this file.
                using (OleDbConnection conn = new OleDbConnection(Convert.ToString(App.Records.SessionState.ServerVersion)))
                {
                    conn.Open();
                    string sql;
                    // Only the column layout matters here. The where clause names phoneNumber, so
                    // that column must exist for the query to run at all. DataTable.Load builds
                    // its columns from the reader's schema, so the check below still works when no
                    // row passes the filter.
                    sql = ("select top 1 * from " + App.Records.SessionState.ClientVersion + " where phoneNumber>''");
                    var cmd = new OleDbCommand(Convert.ToString(sql), conn);
                    var reader = cmd.ExecuteReader();
                    DataTable dataTable;
                    dataTable = new DataTable();
                    dataTable.Load(reader);

                    rowCount = dataTable.Rows.Count;
                    // Marks each known column name. A C# string switch compares ordinally, so
                    // matching is exact and case-sensitive: createorgid would not count as
                    // createOrgId.
                    for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
                    {
                        string columnName;
                        columnName = dataTable.Columns[i].ColumnName;
                        switch (columnName ?? "")
                        {
                            case "createOrgId":
                                {
                                    columnFound[0] = true;
                                    break;
                                }
                            case "materialNo":
                                {
                                    columnFound[1] = true;
                                    break;
                                }
                            case "quantity":
                                {
                                    columnFound[2] = true;
                                    break;
                                }
                            case "salesNo":
                                {
                                    columnFound[3] = true;
                                    break;
                                }
                            case "jdSalesNo":
                                {
                                    columnFound[4] = true;
                                    break;
                                }
                            case "taxinclAmount":
                                {
                                    columnFound[5] = true;
                                    break;
                                }
                            case "materialName":
                                {
                                    columnFound[6] = true;
                                    break;
                                }
                            case "orderDate":
                                {
                                    columnFound[7] = true;
                                    break;
                                }
                            case "jdRefundIdCreateOrgId":
                                {
                                    columnFound[8] = true;
                                    break;
                                }
                            case "jdSuppierNumber":
                                {
                                    columnFound[9] = true;
                                    break;
                                }
                            case "standardUnitCode":
                                {
                                    columnFound[10] = true;
                                    break;
                                }
                            case "documentstatus":
                                {
                                    columnFound[11] = true;
                                    break;
                                }
                            case "custOrdCode":
                                {
                                    columnFound[12] = true;
                                    break;
                                }
                            case "salesType":
                                {
                                    columnFound[13] = true;
                                    break;
                                }
                            case "createOrgName":
                                {
                                    columnFound[14] = true;
                                    break;
                                }
                            case "DELIVERYNOTICEENTRY_SUB_broken_hair":
                                {
                                    columnFound[15] = true;
                                    break;
                                }
                            case "customerNo":
                                {
                                    columnFound[16] = true;
                                    break;
                                }
                            case "customerName":
                                {
                                    columnFound[17] = true;
                                    break;
                                }
                            case "salesDate":
                                {
                                    columnFound[18] = true;
                                    break;
                                }
                            case "jdExtOrderNo":
                                {
                                    columnFound[19] = true;
                                    break;
                                }
                            case "iSCustOrderDate":
                                {
                                    columnFound[20] = true;
                                    break;
                                }
                            case "xhsId":
                                {
                                    columnFound[21] = true;
                                    break;
                                }
                            case "SalOrg":
                                {
                                    columnFound[22] = true;
                                    break;
                                }
                            case "priceMul":
                                {
                                    columnFound[23] = true;
                                    break;
                                }
                            case "whNumber":
                                {
                                    columnFound[24] = true;
                                    break;
                                }
                        }
                    }
                    // Every missing column adds its display name to Txterr, so the user sees the
                    // whole list at once rather than only the first gap. SalOrg and createOrgId
                    // report the same display name.
                    for (int i = 0; i <= columnFound.Length - 1; i++)
                    {
                        if (!columnFound[i])
                        {
                            switch (i)
                            {
                                case 0:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("销售中心代码" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 1:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("物料编号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 2:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("销售数量" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 3:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("销售单号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 4:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("京东单号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 5:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("含税金额" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 6:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("物料名称" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 7:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("订单日期" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 8:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("逆向创建组织" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 9:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("供应商号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 10:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("计价单位编号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 11:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("单据状态" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 12:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("客户单号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 13:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("订单类型" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 14:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("创建组织名称" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 15:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("损耗数量" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 16:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("客户编号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 17:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("客户名称" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 18:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("出库日期" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 19:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("京东参考单号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 20:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("单据日期" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 21:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("小红书单号" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 22:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("销售中心代码" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 23:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("价格系数" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                                case 24:
                                    {
                                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("仓库代码" + "\r\n");
                                        allValid = false;
                                        break;
                                    }
                            }
                        }
                    }
                    // The reader is closed before the using block disposes the connection.
                    dataTable.Dispose();
                    reader.Close();
                }
                // With a missing column the run ends here. The message box asks for the template
                // layout, the label is cleared, and tab 2 shows the list of missing names.
                if (!allValid)
                {
                    Interaction.MsgBox("表缺少必备字段，请按模板生成上传表。", MsgBoxStyle.OkOnly, "错误");
                    OwnerForm.Lb.Text = "";
                    OwnerForm.Lb.Refresh();
                    OwnerForm.MainTabControl.SelectedIndex = 2;
                    OwnerForm.Refresh();
                }
                else
                {
                    // Starts the row checks fresh. Each check below runs over every row and only
                    // clears this flag, so the user gets every failing row of every check before
                    // the run stops.
                    allValid = true;
                    // TxtAbort is reset to its heading. UploadBill later appends the materials
                    // whose notice failed to save.
                    OwnerForm.TxtAbort.Text = "开始【操作记录】" + "\r\n";
                    OwnerForm.MainTabControl.SelectedIndex = 1;
                    // Row checks run only when the session is approved. Otherwise the pass goes
                    // straight to the upload stage without them.
                    if (App.Records.SessionState.IsApproved)
                    {
                        using (OleDbConnection conn = new OleDbConnection(Convert.ToString(App.Records.SessionState.ServerVersion)))
                        {
                            conn.Open();
                            string sql;
                            bool found;
                            string unitValue;
                            // Rows with an empty or null materialNo are left out of this check and
                            // of the upload query. The later checks read every row regardless.
                            sql = ("select * from " + App.Records.SessionState.ClientVersion + " where materialNo>'' and materialNo is not null");
                            var cmd = new OleDbCommand(Convert.ToString(sql), conn);
                            var reader = cmd.ExecuteReader();
                            OwnerForm.Lb.Text = ("正在检查【销售中心代码 + 京东单号】是否重复。");
                            OwnerForm.Lb.Refresh();
                            // For each row, ErpGateway.TryLoadBill2 gets a kind key, two
                            // decoder-named column values and
                            // App.IntSettings.IntSettings2.BatchSize. A false result reports the
                            // row's ID as repeated and scrolls Txterr to the new line.
                            while (reader.Read())
                            {
                                // Pumps pending window messages between rows, so the form repaints
                                // and stays responsive during the lookups. The same call opens
                                // every row loop below.
                                System.Windows.Forms.Application.DoEvents();
                                found = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-(643147530) ^ -643165034), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-(643147530) ^ -643165348)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-(1591876197) ^ -1591966059)]), App.IntSettings.IntSettings2.BatchSize);
                                if (!found)
                                {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("正在检查【销售中心代码 + 京东单号】是否重复。" + "\r\n" + "ID：" + Convert.ToString(reader["ID"]) + "【销售中心代码 + 京东单号】重复" + "\r\n");
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            reader.Close();
                            // Selects rows for the same-method check. A row is read when its
                            // organization, joined on createOrgId = FNUMBER, has both
                            // F_TYE_CHECKBOX and F_TYE_CHECKBOX1 null or '0', or when its
                            // jdRefundIdCreateOrgId is filled. For example, a row whose
                            // organization has F_TYE_CHECKBOX = '1' and whose
                            // jdRefundIdCreateOrgId is empty is skipped. A row whose createOrgId
                            // has no organization is dropped by the inner join.
                            sql = ("SELECT A.*,B.F_TYE_CHECKBOX,B.F_TYE_CHECKBOX1 FROM " + App.Records.SessionState.ClientVersion + " A inner join T_ORG_ORGANIZATIONS B on A.createOrgId = B.FNUMBER where  ");
                            sql = sql + ("  (CASE when IsNull(B.F_TYE_CHECKBOX,'0') = '0' and IsNull(B.F_TYE_CHECKBOX1,'0') = '0' THEN '0' else '1'  end  = '0' ");
                            sql = sql + ("OR (CASE when isnull(A.jdRefundIdCreateOrgId,'') = '' THEN '0' else '1'  end  = '1') ) ");
                            // The same command object is reused with new text. The previous reader
                            // must be closed first, because an OleDb command serves only one open
                            // reader at a time.
                            cmd.CommandText = Convert.ToString(sql);
                            reader = cmd.ExecuteReader();
                            OwnerForm.Lb.Text = ("正在检查【逆向创建组织】和【销售中心代码】是否同方式售。");
                            OwnerForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // The last argument is the fixed value 1 here, whereas the
                                // duplicate check passed a setting.
                                found = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631648562), Convert.ToString(reader["jdRefundIdCreateOrgId"]), Convert.ToString(reader["createOrgId"]), 1);
                                if (!found)
                                {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("正在检查【逆向创建组织】和【销售中心代码】是否同方式售。" + "\r\n" + "ID：" + Convert.ToString(reader["ID"]) + "【逆向创建组织】和【销售中心代码】非同方式售" + "\r\n");
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            reader.Close();
                            // Reads every row, including those with an empty materialNo, and pairs
                            // SalOrg with createOrgId for the lookup.
                            sql = ("select SalOrg,createOrgId,orderDate,ID from " + App.Records.SessionState.ClientVersion + "");
                            cmd.CommandText = Convert.ToString(sql);
                            reader = cmd.ExecuteReader();
                            OwnerForm.Lb.Text = ("正在转换【SalOrg】和【销售中心代码】是否正确。");
                            OwnerForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                found = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557296070), Convert.ToString(reader["SalOrg"]), Convert.ToString(reader["createOrgId"]), 1);
                                if (!found)
                                {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + (Convert.ToString(reader["ID"]) + "【SalOrg】和【销售中心代码】不正确" + "\r\n");
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            reader.Close();
                            sql = ("select materialNo,createOrgId,ID from " + App.Records.SessionState.ClientVersion + "");
                            cmd.CommandText = Convert.ToString(sql);
                            reader = cmd.ExecuteReader();
                            OwnerForm.Lb.Text = ("正在转换物料编码是否存在编码列表。");
                            OwnerForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // The material lookup passes the row's materialNo and createOrgId.
                                // Its fourth argument is
                                // App.IntSettings.IntSettings2.TimeoutSeconds.
                                found = K3Cloud.Integration.ErpGateway.TryLoadBill2("物料", Convert.ToString(reader["materialNo"]), Convert.ToString(reader["createOrgId"]), App.IntSettings.IntSettings2.TimeoutSeconds);
                                if (!found)
                                {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("ID：" + Convert.ToString(reader["ID"]) + "物料编号使用未审核状态的编码" + "\r\n");
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            reader.Close();
                            sql = ("select standardUnitCode,orderDate,ID from " + App.Records.SessionState.ClientVersion + "");
                            cmd.CommandText = Convert.ToString(sql);
                            reader = cmd.ExecuteReader();
                            OwnerForm.Lb.Text = ("正在检查【计价单位编号】是否存在于基础资料。");
                            OwnerForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // QueryFirstValue returns a string for the row's standardUnitCode
                                // together with a decoder key and a decoder-named column. Only an
                                // exact empty string counts as a miss.
                                unitValue = K3Cloud.Integration.ErpGateway.QueryFirstValue(Convert.ToString(reader["standardUnitCode"]), Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144118175), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217366281)]));
                                if (unitValue == "")
                                {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("正在检查【计价单位编号】是否存在于基础资料" + "\r\n" + "ID：" + Convert.ToString(reader["ID"]) + "【计价单位编号】为空" + "\r\n");
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            reader.Close();
                            OwnerForm.Refresh();
                            sql = ("select whNumber,createOrgId,ID from " + App.Records.SessionState.ClientVersion + "");
                            cmd.CommandText = Convert.ToString(sql);
                            reader = cmd.ExecuteReader();
                            OwnerForm.Lb.Text = ("正在转换仓库代码是否存在编码列表。");
                            OwnerForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // The value looked up as the warehouse is whNumber.
                                found = K3Cloud.Integration.ErpGateway.TryLoadBill2("仓库", Convert.ToString(reader["whNumber"]), Convert.ToString(reader["createOrgId"]), App.IntSettings.IntSettings2.PollIntervalMs);
                                if (!found)
                                {
                                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("正在转换客户编码是否存在编码列表。" + "\r\n" + "ID：" + Convert.ToString(reader["ID"]) + "仓库代码使用未审核状态的编码" + "\r\n");
                                    OwnerForm.Txterr.Refresh();
                                    OwnerForm.MainTabControl.SelectedIndex = 2;
                                    OwnerForm.Txterr.Focus();
                                    OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                    OwnerForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                }
                            }
                            reader.Close();
                            // Any failed check stops the run before upload. The reasons stay in
                            // Txterr, a message box appears and tab 2 is shown. The return leaves
                            // the using block, so the connection is still closed.
                            if (!allValid)
                            {
                                OwnerForm.Lb.Text = "";
                                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("已终止导入数据。");
                                OwnerForm.Txterr.Refresh();
                                MessageBox.Show("已终止导入数据。", "提示");
                                OwnerForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            cmd.Dispose();
                        }
                    }
                    // Upload stage. It is reached once the column check passes and, when
                    // IsApproved is set, once every row check passes.
                    using (OleDbConnection conn = new OleDbConnection(App.Records.SessionState.ServerVersion))
                    {
                        conn.Open();
                        string sql;
                        // Uses the same filter as the duplicate check. The rows are read twice:
                        // once to count them for the progress bar and once to upload them.
                        sql = ("select * from " + App.Records.SessionState.ClientVersion + " where materialNo>'' and materialNo is not null");
                        var cmd = new OleDbCommand(sql, conn);
                        var reader = cmd.ExecuteReader();
                        DataTable dataTable;
                        dataTable = new DataTable();
                        dataTable.Load(reader);
                        rowCount = dataTable.Rows.Count;
                        dataTable.Dispose();

                        // A fresh reader runs the same query for the upload pass.
                        reader = cmd.ExecuteReader();
                        // With no rows the progress bar stays hidden, and the loop below does
                        // nothing.
                        if (rowCount > 0)
                        {
                            OwnerForm.ProgressIndicator.Maximum = rowCount;
                            OwnerForm.ProgressIndicator.Visible = true;
                            OwnerForm.Lb.Visible = true;
                        }

                        while (reader.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            // rowIndex counts from 0. The label shows it plus one, while the bar
                            // shows the raw value. On the third of ten rows the label reads 3/10
                            // and the bar value is 2.
                            OwnerForm.Lb.Text = "正在验证第：" + Convert.ToString(rowIndex + 1) + "/" + Convert.ToString(rowCount) + "行。";
                            OwnerForm.Lb.Refresh();
                            OwnerForm.ProgressIndicator.Value = rowIndex;
                            OwnerForm.ProgressIndicator.Refresh();
                            var appBase = new Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase();
                            appBase.DoEvents();
                            // Arguments go in this order: ID, jdSalesNo, materialNo, createOrgId,
                            // submitter, customerNo. UploadBill uses them in its own places, so keep
                            // this order in step with its parameter list. A failed row is reported
                            // and the loop carries on with the next row.
                            if (!UploadBill(Convert.ToString(reader["ID"]), Convert.ToString(reader["jdSalesNo"]), Convert.ToString(reader["materialNo"]), Convert.ToString(reader["createOrgId"]), Convert.ToString(reader["submitter"]), Convert.ToString(reader["customerNo"])))
                            {
                                // Only this generic line is added for a failed row. UploadBill
                                // writes its own detail to Txterr only when the save itself fails.
                                OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + ("ID：" + Convert.ToString(reader["ID"]) + "验证失败，请更正后再行上传!" + "\r\n");
                                OwnerForm.Txterr.Refresh();
                                OwnerForm.Txterr.Focus();
                                OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
                                OwnerForm.Txterr.ScrollToCaret();
                                OwnerForm.MainTabControl.SelectedIndex = 2;
                            }
                            else
                            {
                                OwnerForm.MainTabControl.SelectedIndex = 1;
                            }
                            OwnerForm.Refresh();
                            // Counted for every row, failed or not, so the bar and label track
                            // rows read rather than rows uploaded.
                            rowIndex = rowIndex + 1;
                        }
                        OwnerForm.ProgressIndicator.Visible = false;

                        reader.Close();
                    }
                    // DateDiff with "n" counts minutes between startTime and now. The status shows
                    // that count divided by 60 with two decimals, so 90 gives 1.50.
                    minutes = Microsoft.VisualBasic.DateAndTime.DateDiff("n", startTime, DateTime.Now);
                    OwnerForm.StatusLabel.Text = ("共计用时: " + Strings.Format(minutes / 60d, "0.00") + "分钟.");
                    // Leaves a fixed closing text from the decoder in the label.
                    OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(586015962 ^ 585984508);
                    OwnerForm.Lb.Refresh();
                }
            }
        }

        /// <summary>
        /// Builds and saves one delivery notice from every table row that matches all four keys. On
        /// success it submits and audits the notice. It returns true only when the save, submit and
        /// audit succeed. A failed login, save, submit or audit returns false.
        /// </summary>
        private bool UploadBill(string rowId, string salesNo, string materialNo, string orgId, string submitter, string customerNo)
        {
            // Each call starts with a timestamped log line naming the material.
            var logBox = OwnerForm.txtlog;
            logBox.Text = logBox.Text + Convert.ToString(DateTime.Now) + "开始执行【" + materialNo + "】\r\n";

            // Running totals over the matched rows, used only in the RuleInfo block. priceQtyTotal
            // adds quantity times priceMul, rounded to two places per row. qtyTotal adds the plain
            // quantity.
            double priceQtyTotal;
            double qtyTotal;
            priceQtyTotal = 0d;
            qtyTotal = 0d;

            OleDbCommand cmd;
            OleDbDataReader reader;
            K3CloudApiClient client;
            string loginResult;
            int loginType;
            string formId;

            // Everything below, including the API calls, runs inside this using block, so every
            // return path closes the connection.
            using (OleDbConnection conn = new OleDbConnection(App.Records.SessionState.ServerVersion))
            {
                conn.Open();
                string sql;
                sql = "select  *  from ";

                // OleDb binds ? placeholders by position, not by name. The four AddWithValue calls
                // must therefore stay in the order ID, materialNo, createOrgId, jdSalesNo used in
                // the text; the @ names only label them.
                sql = sql + App.Records.SessionState.ClientVersion + " where materialNo>'' and ID=?";
                sql = sql + " and materialNo=? and createOrgId=? and jdSalesNo=?";
                cmd = new OleDbCommand(sql, conn);
                cmd.Parameters.AddWithValue("@ID", rowId);
                cmd.Parameters.AddWithValue("@materialNo", materialNo);
                cmd.Parameters.AddWithValue("@createOrgId", orgId);
                cmd.Parameters.AddWithValue("@jdSalesNo", salesNo);
                reader = cmd.ExecuteReader();
                // A fresh client is built and logged in on every call, with four SessionState
                // values passed to ValidateLogin.
                client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
                loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
                // ValidateLogin returns JSON. LoginResultType is read from it as an integer.
                loginType = Convert.ToInt32(JObject.Parse(loginResult)["LoginResultType"]);

                // Only LoginResultType 1 goes on. Any other value reaches the final else and
                // returns false without writing to any text box.
                if (loginType == 1)
                {
                    // Form id of the delivery notice. The same id is used for Save, Submit and
                    // Audit.
                    formId = "SAL_DELIVERYNOTICE";
                    JArray emptyFields = new JArray();
                    JArray subSystems = new JArray();
                    JObject subSystem = new JObject();
                    // The subsystem list holds one entry with an empty SubSysId.
                    subSystem.Add("SubSysId", "");
                    subSystems.Add(subSystem);
                    string trueText = "true";
                    string emptyText = "";
                    // Option strings whose text comes from the decoder. extraOption1 and
                    // extraOption2 stay empty.
                    string option1 = Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936253032);
                    string option2 = Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050486102);
                    string option3 = Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644715124);
                    string option4 = Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120606589);
                    string option5 = Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967495130);
                    string extraOption1 = "";
                    string extraOption2 = "";

                    // Top-level request, with every key taken from the decoder. RuleInfo and the
                    // model are added after the row loop, so the request is complete only when it
                    // is serialized.
                    JObject request = new JObject();
                    request.Add(Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005641756), emptyFields);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384095080), subSystems);
                    request.Add(Resources.StringDecoder.urBtFrITOD(564799343 ^ 564798891), trueText);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15296001), emptyText);
                    request.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147254), option1);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24627330), option2);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223389529), option3);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12473503), option4);
                    request.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718683504), option5);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122797861), extraOption1);
                    request.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247493934), extraOption2);

                    // Bill model. JObject.Add throws when a key already exists, which is why the
                    // header fields below are added once, on the first matched row only.
                    JObject model = new JObject();
                    int posFlag = 0;
                    // F_RL_PosBool is always written as 0.
                    model.Add("F_RL_PosBool", posFlag);
                    // FBillTypeID is written only when Priority is 0, and then carries the
                    // materialNo argument. At any other Priority the key is left out.
                    if (App.Records.SessionState.Priority == 0)
                    {
                        model.Add("FBillTypeID", materialNo);
                    }
                    // salesNo holds the jdSalesNo value that SyncBills passes in. It is written as
                    // plain text under both FSaleOrgId and FStockOrgId, and later becomes FRULEID.
                    string saleOrg = salesNo;
                    model.Add("FSaleOrgId", saleOrg);
                    model.Add("FStockOrgId", saleOrg);
                    JObject customerRef = new JObject();
                    // The row's customerNo is the customer number. The same JObject fills all four
                    // customer roles and FORDERENTRY.
                    string value = customerNo;
                    customerRef.Add("FNUMBER", value);
                    model.Add("FCustomerID", customerRef);
                    model.Add("FPayCustomerID", customerRef);
                    model.Add("FReceiveCustomerID", customerRef);
                    model.Add("FSettleCustomerID", customerRef);
                    // dateRef wraps the orgId argument (the row's createOrgId) as FNUMBER. It
                    // fills FDemandDate here and two more decoder keys on the first row.
                    JObject dateRef = new JObject();
                    value = orgId;
                    dateRef.Add("FNUMBER", value);
                    model.Add("FDemandDate", dateRef);
                    JArray entries = new JArray();
                    // Counts matched rows. At 1 the header fields are filled; from 2 on only
                    // entries are added. Being a short, it wraps to negative after 32767.
                    short rowNumber = 0;
                    while (reader.Read())
                    {
                        rowNumber = (short)(rowNumber + 1);
                        // Example: rows with quantity 4 and priceMul 1.25, then quantity 2 and
                        // priceMul 0.333, add 5.00 and 0.67. That gives priceQtyTotal 5.67 and
                        // qtyTotal 6.
                        priceQtyTotal = priceQtyTotal + Math.Round(Convert.ToDouble(reader["quantity"]) * Convert.ToDouble(reader["priceMul"]), 2);
                        qtyTotal = qtyTotal + Convert.ToDouble(reader["quantity"]);
                        JObject entry = new JObject();
                        // Header block, filled from the first matched row only. Later rows with
                        // different values here have no effect on the header.
                        if (rowNumber == 1)
                        {
                            JObject unitRef = new JObject();
                            value = Convert.ToString(reader["createOrgId"]);
                            // F_RL_UnitId gets the row's createOrgId under a decoder key.
                            unitRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138886278), value);
                            model.Add("F_RL_UnitId", unitRef);
                            // deptId, salesNo and a decoder-named column each become a one-field
                            // reference object under FSalerDeptId, FSalOrgId and a decoder key.
                            value = Convert.ToString(reader["deptId"]);
                            JObject deptRef = new JObject();
                            deptRef.Add("FNUMBER", value);
                            model.Add("FSalerDeptId", deptRef);
                            value = Convert.ToString(reader["salesNo"]);
                            JObject salOrgRef = new JObject();
                            salOrgRef.Add("FNUMBER", value);
                            model.Add("FSalOrgId", salOrgRef);
                            value = Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557318504)]);
                            JObject stockOrgRef = new JObject();
                            stockOrgRef.Add("FNUMBER", value);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122750171), stockOrgRef);
                            JObject statusRef = new JObject();
                            // ErpGateway.QueryFirstInt turns the submitter argument into an int.
                            // The same statusRef, keyed by the lowercase fnumber, fills both
                            // Fdocumentstatus and FBillStatus.
                            int statusValue = K3Cloud.Integration.ErpGateway.QueryFirstInt(submitter);
                            statusRef.Add("fnumber", statusValue);
                            model.Add("Fdocumentstatus", statusRef);
                            model.Add("FBillStatus", statusRef);
                            model.Add(Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19730544), dateRef);
                            model.Add(Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086256609), dateRef);
                            // FForceStop is written as true on every notice.
                            model.Add("FForceStop", true);
                            // F_NWL_FACTORY, F_NWL_DZ, F_NWL_Text and F_NWL_Text1 are plain text
                            // copies of createOrgId, salesNo, documentRemarks and signSheetNo from
                            // the first row.
                            value = Convert.ToString(reader["createOrgId"]);
                            model.Add("F_NWL_FACTORY", value);
                            model.Add("F_NWL_DZ", Convert.ToString(reader["salesNo"]));
                            model.Add("F_NWL_Text", Convert.ToString(reader["documentRemarks"]));
                            model.Add("F_NWL_Text1", Convert.ToString(reader["signSheetNo"]));
                            // The Bill_sll value is wrapped once and used for both F_NWL_String
                            // and FCaption.
                            value = Convert.ToString(reader["Bill_sll"]);
                            JObject billRef = new JObject();
                            billRef.Add("FNUMBER", value);
                            model.Add("F_NWL_String", billRef);
                            model.Add("FCaption", billRef);
                            // subEntry gathers FBUSINESSTYPE from ErpGateway.FindBillNumber for
                            // rowId, FSALEORGID with the fixed number XSCK11_SYS, and an amount
                            // from a decoder-named column. It then goes into the model under a
                            // decoder key.
                            JObject subEntry = new JObject();
                            value = K3Cloud.Integration.ErpGateway.FindBillNumber(rowId);
                            JObject businessRef = new JObject();
                            businessRef.Add("FNUMBER", value);
                            subEntry.Add("FBUSINESSTYPE", businessRef);
                            JObject saleOrgRef = new JObject();
                            saleOrgRef.Add(Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264363761), "XSCK11_SYS");
                            subEntry.Add("FSALEORGID", saleOrgRef);
                            double subAmount = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944638441)]);
                            subEntry.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889471871), subAmount);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764850695), subEntry);
                            // Only the exact text 1900-01-01 selects the first branch. Any other
                            // text, including the empty string Convert.ToString gives for a null
                            // column, selects the second pair of decoder strings.
                            if (Convert.ToString(reader["deliveryDate"]) == "1900-01-01")
                            {
                                model.Add("FCslRejectDelvDate", Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340941142));
                            }
                            else
                            {
                                model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36333700), Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631662060));
                            }
                            // Copies prefixed columns straight into the model. A column named
                            // F_xxx adds key xxx with its text value, and H_xxx adds key xxx
                            // holding {FBMID: value}. For example, F_NWL_Extra becomes NWL_Extra.
                            // A column name shorter than two characters makes Substring throw, and
                            // a stripped name matching a key already in the model makes Add throw.
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string columnName;
                                columnName = reader.GetName(i);
                                if (columnName.Substring(0, 2) == "F_")
                                {
                                    model.Add(columnName.Substring(2, columnName.Length - 2), Convert.ToString(reader[columnName]));
                                }
                                if (columnName.Substring(0, 2) == "H_")
                                {
                                    var baseRef = new JObject();
                                    string baseKey;
                                    string baseValue;
                                    baseKey = "FBMID";
                                    baseValue = Convert.ToString(reader[columnName]);
                                    baseRef[baseKey] = baseValue;
                                    model.Add(columnName.Substring(2, columnName.Length - 2), baseRef);
                                }
                            }
                        }
                        // From here on, fields are written for every matched row, including the
                        // first.
                        value = Convert.ToString(reader["materialNo"]);
                        JObject materialRef = new JObject();
                        materialRef.Add("FNUMBER", value);
                        entry.Add("FMaterialId", materialRef);
                        // Called with the warehouse kind and two decoder-named columns, as in the
                        // warehouse check of SyncBills.
                        K3Cloud.Integration.ErpGateway.TryLoadBill2("仓库", Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487471190)]), Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513736426)]), App.IntSettings.IntSettings2.PollIntervalMs);
                        // Material source, price unit and stock unit come from
                        // ApiModel.StringSettings, so every entry carries the same three numbers.
                        value = ApiModel.StringSettings.ChannelName;
                        JObject sourceRef = new JObject();
                        sourceRef.Add("FNUMBER", value);
                        entry.Add("FMaterialSource", sourceRef);
                        // qtyValue and amountValue are read once per row and reused. amountValue
                        // fills three entry keys, sets negativeFlag, and becomes F_RL_COAmount of
                        // the link entry.
                        double qtyValue = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122802739)]);
                        double amountValue = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563728008)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264191937), qtyValue);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967467752), amountValue);
                        value = ApiModel.StringSettings.EndpointUrl;
                        JObject priceUnitRef = new JObject();
                        priceUnitRef.Add("FNUMBER", value);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833287865), priceUnitRef);
                        value = ApiModel.StringSettings.RegionCode;
                        JObject stockUnitRef = new JObject();
                        stockUnitRef.Add("FNUMBER", value);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190037804), stockUnitRef);
                        double priceValue = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952902211)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563691374), priceValue);
                        // freeValue is written under two keys. When it is exactly 0, a true flag
                        // goes under one decoder key; otherwise false goes under a different one.
                        double freeValue = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734180390)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275146313), freeValue);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298877866), freeValue);
                        if (freeValue == 0d)
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321857288), true);
                        }
                        else
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578809795), false);
                        }
                        // Convert.ToInt16 throws for a value outside -32768 to 32767.
                        short rowType = Convert.ToInt16(reader[Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375048151)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120654917), rowType);
                        // Three pairs follow, each a plain amount from one column, then the
                        // product of two other columns rounded to two places. For example, 2.5
                        // times 1.333 gives 3.3325, stored as 3.33.
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631662016), Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758554570)]));
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570618885), Math.Round(Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511245696)]) * Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(586015962 ^ 585976808)]), 2));
                        entry.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549109158), Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810054586)]));
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36333564), Math.Round(Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833293459)]) * Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340972306)]), 2));
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668855406), Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551389015)]));
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908169761), Math.Round(Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508596245)]) * Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557318514)]), 2));
                        // Convert.ToString turns a DBNull into an empty string, so a null
                        // organizeid leaves FStockOrgId off the entry, just as an empty one does.
                        value = Convert.ToString(reader["organizeid"]);
                        if (value != "")
                        {
                            JObject orgRef = new JObject();
                            orgRef.Add("FNUMBER", value);
                            entry.Add("FStockOrgId", orgRef);
                        }
                        entry.Add("FORDERENTRY", customerRef);
                        // The remark and the two values below come from decoder-named columns and
                        // are written unchanged.
                        string remark = Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810078186)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518723277), remark);
                        double firstValue = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007032716)]);
                        double secondValue = Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076004711)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549130726), firstValue);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883867261), secondValue);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651218010), amountValue);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958380456), amountValue);
                        // Zero counts as non-negative. The flag must be set here, before the link
                        // loader below, which reads it to choose its query.
                        if (amountValue < 0d)
                        {
                            negativeFlag = 1;
                        }
                        else
                        {
                            negativeFlag = 0;
                        }
                        JArray linkEntries;
                        JObject linkEntry;
                        // Rows whose name_check_result is 正确 or 匹配值不存在 use LoadCustomerLink. Every
                        // other value, including empty, uses LoadCorrectedCustomerLink. Both fill
                        // StartTicks, EndTicks, matchedCustomerName and matchedCustomerNumber,
                        // which this entry and its link entry read right after.
                        if (Convert.ToString(reader["name_check_result"]) == "正确" || Convert.ToString(reader["name_check_result"]) == "匹配值不存在")
                        {
                            // Looked up by the row's supplierTaxpayer and Id. If login fails
                            // inside the loader, the shared values keep whatever the previous row
                            // left.
                            LoadCustomerLink(reader["supplierTaxpayer"].ToString(), Convert.ToInt64(reader["Id"]));
                            if (negativeFlag == 1)
                            {
                                entry.Add("F_RL_DocumentRemarks", matchedCustomerName);
                                entry.Add("F_RL_CheckBox2", "与供应商不符1");
                                entry.Add("F_RL_Text2", Convert.ToString(reader["supplierTaxpayer"]));
                                entry.Add("F_RL_OldCustID", matchedCustomerNumber);
                                linkEntries = new JArray();
                                linkEntry = new JObject();
                                // LoadTaxRate reads the StartTicks and EndTicks just set by the
                                // link loader and stores DiscountRate, which F_RL_HRAmount picks
                                // up below. The link loader, the rate loader and the link entry
                                // must stay in this order.
                                LoadTaxRate(App.Records.SessionState.StartTicks, App.Records.SessionState.EndTicks);
                                // This branch writes FEntryID as the text "0". The other three
                                // branches take FEntryID from the decoder.
                                linkEntry.Add("FEntryID", "0");
                                linkEntry.Add("F_RL_DocumentRemarks2", "与供应商不符");
                                linkEntry.Add("F_RL_OldCustID2", App.Records.SessionState.StartTicks);
                                linkEntry.Add("F_RL_CustID", App.Records.SessionState.EndTicks);
                                linkEntry.Add("F_RL_HRAmount", App.Records.SessionState.DiscountRate);
                                linkEntry.Add("F_RL_COAmount", amountValue);
                                linkEntries.Add(linkEntry);
                                // Each entry gets its own one-element F_TYE_SALBILLENTRY2 list.
                                entry.Add("F_TYE_SALBILLENTRY2", linkEntries);
                            }
                            else
                            {
                                entry.Add("F_RL_DocumentRemarks", matchedCustomerName);
                                entry.Add("F_RL_CheckBox2", "与供应商不符");
                                entry.Add("F_RL_Text2", Convert.ToString(reader["supplierTaxpayer"]));
                                entry.Add("F_RL_OldCustID", matchedCustomerNumber);
                                linkEntries = new JArray();
                                linkEntry = new JObject();
                                LoadTaxRate(App.Records.SessionState.StartTicks, App.Records.SessionState.EndTicks);
                                linkEntry.Add("FEntryID", Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086261611));
                                linkEntry.Add("F_RL_DocumentRemarks2", "销售员");
                                linkEntry.Add("F_RL_OldCustID2", App.Records.SessionState.StartTicks);
                                linkEntry.Add("F_RL_CustID", App.Records.SessionState.EndTicks);
                                linkEntry.Add("F_RL_HRAmount", App.Records.SessionState.DiscountRate);
                                linkEntry.Add("F_RL_COAmount", amountValue);
                                linkEntries.Add(linkEntry);
                                entry.Add("F_TYE_SALBILLENTRY2", linkEntries);
                            }
                        }
                        else
                        {
                            // Same pattern as above, but through LoadCorrectedCustomerLink.
                            // Besides the shared keys, this path adds two extra decoder key-value
                            // pairs to the entry.
                            LoadCorrectedCustomerLink(reader["supplierTaxpayer"].ToString(), Convert.ToInt64(reader["Id"]));
                            if (negativeFlag == 1)
                            {
                                entry.Add("F_RL_DocumentRemarks", matchedCustomerName);
                                entry.Add("F_RL_CheckBox2", "名称修正为");
                                entry.Add(Resources.StringDecoder.urBtFrITOD(378943817 ^ 379015887), Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9386709));
                                entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735658154), Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570591175));
                                entry.Add("F_RL_Text2", Convert.ToString(reader["supplierTaxpayer"]));
                                entry.Add("F_RL_OldCustID", matchedCustomerNumber);
                                linkEntries = new JArray();
                                linkEntry = new JObject();
                                LoadTaxRate(App.Records.SessionState.StartTicks, App.Records.SessionState.EndTicks);
                                linkEntry.Add("FEntryID", Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518723957));
                                linkEntry.Add("F_RL_DocumentRemarks2", "名称不一致修正");
                                linkEntry.Add("F_RL_OldCustID2", App.Records.SessionState.StartTicks);
                                linkEntry.Add("F_RL_CustID", App.Records.SessionState.EndTicks);
                                linkEntry.Add("F_RL_HRAmount", App.Records.SessionState.DiscountRate);
                                linkEntry.Add("F_RL_COAmount", amountValue);
                                linkEntries.Add(linkEntry);
                                entry.Add("F_TYE_SALBILLENTRY2", linkEntries);
                            }
                            else
                            {
                                entry.Add("F_RL_DocumentRemarks", matchedCustomerName);
                                entry.Add("F_RL_CheckBox2", Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218730942));
                                entry.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425358192), Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551435813));
                                entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632050847), Resources.StringDecoder.urBtFrITOD(-(1136617759) ^ -1136557331));
                                entry.Add("F_RL_Text2", Convert.ToString(reader["supplierTaxpayer"]));
                                entry.Add("F_RL_OldCustID", matchedCustomerNumber);
                                linkEntries = new JArray();
                                linkEntry = new JObject();
                                // Only this branch calls LoadNoticeRate instead of LoadTaxRate, so
                                // DiscountRate comes from F_RL_JD.
                                LoadNoticeRate(App.Records.SessionState.StartTicks, App.Records.SessionState.EndTicks);
                                linkEntry.Add("FEntryID", Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549519040));
                                linkEntry.Add("F_RL_DocumentRemarks2", "名称不一致修正为");
                                linkEntry.Add("F_RL_OldCustID2", App.Records.SessionState.StartTicks);
                                linkEntry.Add("F_RL_CustID", App.Records.SessionState.EndTicks);
                                linkEntry.Add("F_RL_HRAmount", App.Records.SessionState.DiscountRate);
                                linkEntry.Add("F_RL_COAmount", amountValue);
                                linkEntries.Add(linkEntry);
                                entry.Add("F_TYE_SALBILLENTRY2", linkEntries);
                            }
                        }
                        // Every matched row adds exactly one entry, in reader order.
                        entries.Add(entry);
                    }
                    // RuleInfo has one rule. FRULEID is the salesNo argument and FBATCHQTY is
                    // fixed at 100. F_RL_DKQTY and F_RL_REMAINCOUNT get qtyTotal, while FPUSHCOUNT
                    // and F_RL_MATCHCOUNT get priceQtyTotal. With the earlier example, that is 6
                    // and 5.67.
                    JArray ruleList = new JArray();
                    JObject rule = new JObject();
                    rule.Add("FRULEID", salesNo);
                    rule.Add("FBATCHQTY", 100);
                    rule.Add("F_RL_DKQTY", qtyTotal);
                    rule.Add("FPUSHCOUNT", priceQtyTotal);
                    rule.Add("F_RL_MATCHCOUNT", priceQtyTotal);
                    rule.Add("F_RL_REMAINCOUNT", qtyTotal);
                    ruleList.Add(rule);
                    request.Add("RuleInfo", ruleList);
                    // Entries go under FSaleOrderEntry. If no row matched, the list is empty and
                    // the model lacks every first-row header field.
                    model.Add("FSaleOrderEntry", entries);
                    request.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549182948), model);
                    // Serialized without indentation. One text replacement with two decoder
                    // strings is then applied to the whole JSON before Save.
                    string json = request.ToString(Formatting.None);
                    json = json.Replace(Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100542391), Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461898633));
                    string saveResult = client.Save(formId, json);
                    JObject result = JObject.Parse(saveResult);
                    // Success is read from a three-level path in the save result. A missing level
                    // makes the indexer yield null, and the next index then throws.
                    bool success = Convert.ToBoolean(result[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591025290)][Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076031011)][Resources.StringDecoder.urBtFrITOD(-(1535323844) ^ -1535321822)]);
                    if (success == true)
                    {
                        // billId and billNumber come from the save result. billNumber is taken
                        // from the first success entity and wrapped in decoder text to form the
                        // Submit and Audit payloads.
                        int billId = Convert.ToInt32(result[Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668929968)][Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259705904)]);
                        JArray successEntities = JArray.Parse(result[Resources.StringDecoder.urBtFrITOD(564799343 ^ 564797569)][Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314920869)].ToString());
                        string billNumber = successEntities[0][Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570680551)].ToString();
                        // Submit must come before Audit. False is returned when either of them
                        // fails.
                        JObject submitResult = JObject.Parse(client.Submit(formId, Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456898812) + billNumber + Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217437317)));
                        // A failed Submit or Audit returns false without writing to Txterr or
                        // TxtAbort, so SyncBills adds only its generic line for the row.
                        if (Convert.ToBoolean(submitResult[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591025290)][Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076031011)][Resources.StringDecoder.urBtFrITOD(-(1535323844) ^ -1535321822)]) == false)
                        {
                            return false;
                        }
                        JObject auditResult = JObject.Parse(client.Audit(formId, Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824277435) + billNumber + Resources.StringDecoder.urBtFrITOD(565976776 ^ 565974994)));
                        if (Convert.ToBoolean(auditResult[Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591025290)][Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076031011)][Resources.StringDecoder.urBtFrITOD(-(1535323844) ^ -1535321822)]) == false)
                        {
                            return false;
                        }

                        var resultLog = OwnerForm.txtlog;
                        // The log line names the saved bill by id and number.
                        resultLog.Text = resultLog.Text + "生成销售发货通知" + billId + ",编码：" + billNumber + Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845411528);

                        // With IsPosted set, the log gets focus, scrolls to its end and tab 1 is
                        // shown. Otherwise the view is left as it is.
                        if (App.Records.SessionState.IsPosted)
                        {
                            OwnerForm.txtlog.Focus();
                            OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
                            OwnerForm.txtlog.ScrollToCaret();
                            OwnerForm.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    else
                    {
                        // A failed save records the material in TxtAbort and the first error
                        // message from the result in Txterr, then shows tab 2. Later errors in the
                        // list are not shown.
                        var abortBox = OwnerForm.TxtAbort;
                        abortBox.Text = abortBox.Text + materialNo + "未生成成功！" + "\r\n";
                        JArray errors = JArray.Parse(result[Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487482036)][Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19549786)][Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086187635)].ToString());
                        string errorMessage = errors[0][Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668928598)].ToString();
                        OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + "未生成成功,生成异常信息：" + errorMessage + "。" + "\r\n";
                        OwnerForm.MainTabControl.SelectedIndex = 2;
                        return false;
                    }
                }
                else
                {
                    // Reached when login did not return type 1. Nothing is built or saved.
                    return false;
                }
            }
        }

        /// <summary>
        /// Sets SessionState.DiscountRate for a USTID and custID pair through ExecuteBillQuery on a
        /// freshly logged-in client. One result row stores that row's first column; zero or several
        /// rows store 0. If login fails, DiscountRate is left unchanged from before.
        /// </summary>
        private void LoadTaxRate(long ustId, long customerId)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginType = Convert.ToInt32(JObject.Parse(loginResult)["LoginResultType"]);
            if (loginType == 1)
            {
                // The query JSON carries an app number, an auth token and the SQL text. ustId and
                // customerId are longs written as digits, so 12 and 34 give USTID=12 and
                // custID=34.
                string appNumber = "<QUERY_APP_NUMBER>";
                string authToken = "<QUERY_AUTH_TOKEN>";
                string sqlText = "select * from [ELTETIA_LINK].[ELTETIA].[dbo].Link_UTF8_TaxrateText where USTID=" + ustId + " and custID=" + customerId;
                string domainName = "";
                // domainName is sent empty, and page, lines and queryType are all sent as 0.
                int page = 0;
                int lines = 0;
                int queryType = 0;
                var query = new JObject();
                query.Add("number", appNumber);
                query.Add("authtoken", authToken);
                query.Add("sqltext", sqlText);
                query.Add("domainName", domainName);
                query.Add("intPage", page);
                query.Add("intLines", lines);
                query.Add("type", queryType);
                string queryJson = query.ToString(Formatting.None);
                List<List<object>> rows;
                // ExecuteBillQuery returns the result rows as lists of objects. The row count
                // decides the outcome below.
                rows = client.ExecuteBillQuery(queryJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
                {
                    List<object> row;
                    row = rows[0];
                    App.Records.SessionState.DiscountRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    App.Records.SessionState.DiscountRate = 0d;
                }
            }
        }

        /// <summary>
        /// Same flow as LoadTaxRate, against a different table, storing its F_RL_JD value as
        /// DiscountRate. One row stores the value, any other count stores 0, and a failed login
        /// changes nothing.
        /// </summary>
        private void LoadNoticeRate(long ustId, long customerId)
        {
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginType = Convert.ToInt32(JObject.Parse(loginResult)["LoginResultType"]);
            if (loginType == 1)
            {
                string appNumber = "<QUERY_APP_NUMBER>";
                string authToken = "<QUERY_AUTH_TOKEN>";
                string sqlText = "select F_RL_JD from [ELTETIA_LINK].[ELTETIA].[dbo].Link_UTF8_FHNotString2 where USTID=" + ustId + " and custID=" + customerId;
                string domainName = "";
                int page = 0;
                int lines = 0;
                int queryType = 0;
                var query = new JObject();
                query.Add("number", appNumber);
                query.Add("authtoken", authToken);
                query.Add("sqltext", sqlText);
                query.Add("domainName", domainName);
                query.Add("intPage", page);
                query.Add("intLines", lines);
                query.Add("type", queryType);
                string queryJson = query.ToString(Formatting.None);
                List<List<object>> rows;
                rows = client.ExecuteBillQuery(queryJson);
                int rowCount = rows.Count;
                if (rowCount == 1)
                {
                    List<object> row;
                    row = rows[0];
                    App.Records.SessionState.DiscountRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    App.Records.SessionState.DiscountRate = 0d;
                }
            }
        }

        /// <summary>
        /// Fills the shared customer link for one row: StartTicks and EndTicks in SessionState from
        /// USTID and custID, and matchedCustomerName and matchedCustomerNumber from custName and
        /// custnumber. Exactly one result row is needed. Any other count resets all four to 0 or
        /// empty, and a failed login changes nothing.
        /// </summary>
        private void LoadCustomerLink(string taxpayer, long rowId)
        {
            string appNumber = "";
            string authToken = "";
            string sqlText = "";
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginType = Convert.ToInt32(JObject.Parse(loginResult)["LoginResultType"]);
            if (loginType == 1)
            {
                string domainName;
                int page;
                int lines;
                int queryType;
                JObject query;
                string queryJson;
                List<List<object>> rows;
                int rowCount;
                List<object> row;
                // negativeFlag picks the filter column. When it is 1, rowId is matched against
                // APPLYID with one app number and token; otherwise it is matched against USTID
                // with another. The taxpayer text is quoted through ToSqlLiteral, while rowId is a
                // long and is written as digits.
                if (negativeFlag == 1)
                {
                    appNumber = "<LINK_APP_NUMBER_A>";
                    authToken = "<LINK_AUTH_TOKEN_A>";
                    sqlText = "select USTID,custID,custName,custnumber from [ELTETIA_LINK].[ELTETIA].[dbo].Link_UTF8_CORP_DATA where ID=" + ToSqlLiteral(taxpayer) + " and APPLYID=" + rowId;
                }
                else
                {
                    appNumber = "<LINK_APP_NUMBER_B>";
                    authToken = "<LINK_AUTH_TOKEN_B>";
                    sqlText = "select USTID,custID,custName,custnumber from [ELTETIA_LINK].[ELTETIA].[dbo].Link_UTF8_CORP_DATA where ID=" + ToSqlLiteral(taxpayer) + " and USTID=" + rowId;
                }
                domainName = "";
                page = 0;
                lines = 0;
                queryType = 0;
                query = new JObject();
                query.Add("number", appNumber);
                query.Add("authtoken", authToken);
                query.Add("sqltext", sqlText);
                query.Add("domainName", domainName);
                query.Add("intPage", page);
                query.Add("intLines", lines);
                query.Add("type", queryType);
                queryJson = query.ToString(Formatting.None);
                rows = client.ExecuteBillQuery(queryJson);
                rowCount = rows.Count;
                // The four columns are read by position, in the order of the select list: USTID,
                // custID, custName, custnumber.
                if (rowCount == 1)
                {
                    row = rows[0];
                    App.Records.SessionState.StartTicks = Convert.ToInt64(row[0]);
                    App.Records.SessionState.EndTicks = Convert.ToInt64(row[1]);
                    matchedCustomerName = Convert.ToString(row[2]);
                    matchedCustomerNumber = Convert.ToInt64(row[3]);
                }
                else
                {
                    App.Records.SessionState.StartTicks = 0L;
                    App.Records.SessionState.EndTicks = 0L;
                    matchedCustomerName = "";
                    matchedCustomerNumber = 0L;
                }
            }
        }

        /// <summary>
        /// Wraps text in single quotes and doubles each embedded quote. A null input becomes ''.
        /// For ab'c the result is 'ab''c'.
        /// </summary>
        private static string ToSqlLiteral(string text)
        {
            return "'" + (text ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Same query shape and result handling as LoadCustomerLink, sent with a different app
        /// number and token pair. The choice between the APPLYID and USTID filters again follows
        /// negativeFlag, so UploadBill must set the flag before calling it.
        /// </summary>
        private void LoadCorrectedCustomerLink(string taxpayer, long rowId)
        {
            string appNumber = "";
            string authToken = "";
            string sqlText = "";
            K3CloudApiClient client = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
            int loginType = Convert.ToInt32(JObject.Parse(loginResult)["LoginResultType"]);
            if (loginType == 1)
            {
                string domainName;
                int page;
                int lines;
                int queryType;
                JObject query;
                string queryJson;
                List<List<object>> rows;
                int rowCount;
                List<object> row;
                if (negativeFlag == 1)
                {
                    appNumber = "<FIX_APP_NUMBER_A>";
                    authToken = "<FIX_AUTH_TOKEN_A>";
                    sqlText = "select USTID,custID,custName,custnumber from [ELTETIA_LINK].[ELTETIA].[dbo].Link_UTF8_CORP_DATA where ID=" + ToSqlLiteral(taxpayer) + " and APPLYID=" + rowId;
                }
                else
                {
                    appNumber = "<FIX_APP_NUMBER_B>";
                    authToken = "<FIX_AUTH_TOKEN_B>";
                    sqlText = "select USTID,custID,custName,custnumber from [ELTETIA_LINK].[ELTETIA].[dbo].Link_UTF8_CORP_DATA where ID=" + ToSqlLiteral(taxpayer) + " and USTID=" + rowId;
                }
                domainName = "";
                page = 0;
                lines = 0;
                queryType = 0;
                query = new JObject();
                query.Add("number", appNumber);
                query.Add("authtoken", authToken);
                query.Add("sqltext", sqlText);
                query.Add("domainName", domainName);
                query.Add("intPage", page);
                query.Add("intLines", lines);
                query.Add("type", queryType);
                queryJson = query.ToString(Formatting.None);
                rows = client.ExecuteBillQuery(queryJson);
                rowCount = rows.Count;
                // As in LoadCustomerLink, only a single result row fills the shared values. Zero
                // or several rows reset them, so the entry then carries an empty name and 0.
                if (rowCount == 1)
                {
                    row = rows[0];
                    App.Records.SessionState.StartTicks = Convert.ToInt64(row[0]);
                    App.Records.SessionState.EndTicks = Convert.ToInt64(row[1]);
                    matchedCustomerName = Convert.ToString(row[2]);
                    matchedCustomerNumber = Convert.ToInt64(row[3]);
                }
                else
                {
                    App.Records.SessionState.StartTicks = 0L;
                    App.Records.SessionState.EndTicks = 0L;
                    matchedCustomerName = "";
                    matchedCustomerNumber = 0L;
                }
            }
        }
    }
}
