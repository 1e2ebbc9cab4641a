/*
 * Checks a local return-goods staging table and uploads its rows to a Kingdee K3Cloud ERP as
 * sales-return bills through the Web API client. RunImport runs on the UI thread in three phases:
 * it confirms the staging table has the expected columns, then runs a series of ERP lookup passes
 * when SessionState.IsApproved is set, then calls UploadReturnBill for each selected row.
 * UploadReturnBill reads the matching local rows, builds one JSON save request, and saves, submits
 * and audits the bill. LoadReturnEntry, LoadMaterialRate and LoadBatchRate return nothing; they
 * write their query results into shared SessionState fields, which their callers read straight
 * after the call. All feedback goes into controls on Form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using K3Cloud数据接口;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;
using Resources;

namespace K3CloudDataImport
{
    /// <summary>
    /// Keeps no state of its own apart from Form. Every status text, error line and progress value
    /// goes into that form's controls, so Form must be set before RunImport is called or the first
    /// control access throws. Results of ERP lookups pass between methods through static
    /// SessionState fields, not through return values.
    /// </summary>
    internal sealed class DataImporter
    {
        /// <summary>
        /// The host window. Txterr collects validation and upload errors, txtlog collects progress
        /// lines, Lb shows the current step, ProgressIndicator tracks row progress, and
        /// MainTabControl is switched to show the relevant page (index 2 after errors, index 1 for
        /// the log).
        /// </summary>
        public MainForm Form;
        /// <summary>
        /// Runs the whole job. Any phase that fails returns early, so later phases never run, and
        /// no bill is uploaded after a failed column or reference check. The UI stays responsive
        /// only because each loop calls Application.DoEvents and Refresh; nothing runs on a
        /// background thread.
        /// </summary>
        public void RunImport()
        {
            // rowTotal is the row count of the most recent counting query. It sets
            // ProgressIndicator.Maximum for the pass that follows and appears in the "row n of
            // total" status text during upload.
            int rowTotal = 0;
            // Filled only at the end of the upload phase, from the time between startTime and now,
            // and shown in the status bar as minutes.
            double elapsedSeconds = 0d;
            DateTime startTime = default(DateTime);
            bool passed;
            // One slot per expected column, set when the column is present. The array has 30
            // slots, but slots 22, 28 and 29 have no matching case in the report switch below, so
            // they can never cause a failure.
            bool[] columnFound = new bool[30];
            // When SessionState.RowCount is above 10 and ValidFlags[89] is not set, the method
            // only shows a no-permission warning and does nothing else. At 10 rows or fewer the
            // flag is not checked at all.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[89])
            {
                MessageBox.Show("你没有权限,请与管理员联系!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                // Recorded before any work starts, so the elapsed time shown at the end includes
                // the column check, the lookup passes and the upload.
                startTime = DateTime.Now;
                Form.Lb.Visible = true;
                // Both text boxes are cleared, so each run shows only its own errors and log
                // lines.
                Form.Txterr.Text = "";
                Form.txtlog.Text = "";
                Form.Lb.Text = "开始验数.";
                Form.Txterr.Text = Form.Txterr.Text + "--------------------------------------------------------------------------------------------------------" + "\n";
                Form.Txterr.Text = Form.Txterr.Text + "正在进行表头、表体数据验证.....," + "\n";
                Form.Txterr.Refresh();
                Form.txtlog.Text = Form.txtlog.Text + "--------------------------------------------------------------------------------------------------------" + "\n";
                Form.txtlog.Text = Form.txtlog.Text + "开始执行异常退货单处理.....," + "\n";
                Form.txtlog.Refresh();
                // passed starts true, and every failed check sets it to false without stopping the
                // loop. A single run therefore reports every missing column, or every bad row,
                // before it decides to stop.
                passed = true;
                Form.Lb.Refresh();
                Form.Refresh();
                // SessionState.ServerVersion is used as the OLE DB connection string for the local
                // staging database throughout the method, and a new connection is opened for each
                // phase.
                OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                string commandText;
                OleDbCommand command;
                OleDbDataReader reader;
                DataTable table;
                // The counter feeds ProgressIndicator.Value directly.
                int rowIndex;
                try
                {
                    connection.Open();
                    // SessionState.ClientVersion is placed straight after TOP, so it caps the rows
                    // read and must hold a number. Only the column set of this result matters
                    // here, not its rows.
                    commandText = "SELECT TOP " + SessionState.ClientVersion + " * ";
                    commandText += "FROM RESTOCK_Z ";
                    command = new OleDbCommand(Convert.ToString(commandText), connection);
                    reader = command.ExecuteReader();
                    table = new DataTable();
                    // The data is loaded into a DataTable only so that its Columns collection can
                    // be read. The row data is discarded when the table is disposed.
                    table.Load(reader);
                    // Looks up each column name in the switch. Unknown names are ignored, and a
                    // name that appears twice only sets the same slot again.
                    for (int columnIndex = 0; columnIndex <= table.Columns.Count - 1; columnIndex++)
                    {
                        string columnName = table.Columns[columnIndex].ColumnName;
                        switch (columnName)
                        {
                            case "F0_0":
                                columnFound[0] = true; break;
                            case "F0_1":
                                columnFound[1] = true; break;
                            case "F0_2":
                                columnFound[2] = true; break;
                            // F1_3 and F1_4 set each other's slot (F1_3 sets 4, F1_4 sets 3). Slot
                            // 3 is then forced true below, so a missing F1_4 is never reported,
                            // while a missing F1_3 produces the slot-4 message.
                            case "F1_3":
                                columnFound[4] = true; break;
                            case "F1_4":
                                columnFound[3] = true; break;
                            case "F1_5":
                                columnFound[5] = true; break;
                            case "F1_6":
                                columnFound[6] = true; break;
                            case "F1_7":
                                columnFound[7] = true; break;
                            case "F1_8":
                                columnFound[8] = true; break;
                            case "F1_9":
                                columnFound[9] = true; break;
                            case "F1_10":
                                columnFound[10] = true; break;
                            case "F1_11":
                                columnFound[11] = true; break;
                            case "F1_12":
                                columnFound[12] = true; break;
                            case "F1_13":
                                columnFound[13] = true; break;
                            case "F2_14":
                                columnFound[14] = true; break;
                            case "F2_15":
                                columnFound[15] = true; break;
                            case "F2_16":
                                columnFound[16] = true; break;
                            case "F2_17":
                                columnFound[17] = true; break;
                            case "F2_18":
                                columnFound[18] = true; break;
                            case "F2_19":
                                columnFound[19] = true; break;
                            case "F2_20":
                                columnFound[20] = true; break;
                            case "F2_21":
                                columnFound[21] = true; break;
                            // From F2_22 on, each column sets the slot one above its number (F2_22
                            // sets 23, up to F2_26 setting 27). Slot 22 is never set and has no
                            // message.
                            case "F2_22":
                                columnFound[23] = true; break;
                            case "F2_23":
                                columnFound[24] = true; break;
                            case "F2_24":
                                columnFound[25] = true; break;
                            case "F2_25":
                                columnFound[26] = true; break;
                            case "F2_26":
                                columnFound[27] = true; break;
                        }
                    }
                    // Forces slot 3 to pass whatever the scan found, so the slot-3 message below
                    // can never appear.
                    columnFound[3] = true;
                    // Checks all 30 slots in order. Missing columns are appended to Txterr in slot
                    // order, so if F0_0 and F2_14 are both absent, the header-number line comes
                    // before the body-number line.
                    for (int flagIndex = 0; flagIndex <= columnFound.Length - 1; flagIndex++)
                    {
                        if (!columnFound[flagIndex])
                        {
                            // Slots 0 to 13 report header fields ("表头") and slots 14 to 27 report
                            // body fields ("表身"). Each message names the business field in
                            // Chinese, not the column name, so a maintainer has to use the switch
                            // above to find the column for a message.
                            switch (flagIndex)
                            {
                                case 0:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“单据编号” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 1:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“单据日期” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 2:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“供应商编码” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 3:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“供应商名称” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 4:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“采购员名称” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 5:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“物料编码” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 6:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“母批次号” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 7:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“实到数量” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 8:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“备注” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 9:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“ID” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 10:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“退货日期” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 11:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“源单号” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 12:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“USERID” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 13:
                                    Form.Txterr.Text = Form.Txterr.Text + "表头:“CREATE_TIME” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 14:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“单据编号” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 15:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“物料编码” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 16:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“实退数量” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 17:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“仓库名称” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 18:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“事业部名称” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 19:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“成品来源物料” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 20:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“数量” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 21:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“批次号” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 23:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“编码” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 24:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“名称” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 25:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“单价” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 26:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“含税单价” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                                case 27:
                                    Form.Txterr.Text = Form.Txterr.Text + "表身:“生产日期” 字段没找到?" + "\n";
                                    passed = false;
                                    break;
                            }
                        }
                    }
                    // Releases the schema-only table and reader before the connection is disposed
                    // in the finally block.
                    table.Dispose();
                    reader.Close();
                }
                finally
                {
                    // Runs even when the query throws (for example, when the staging table is
                    // missing), so the connection is always released before the exception leaves
                    // RunImport.
                    if (connection != null)
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
                // If any column check failed, the user is warned, the error page (tab 2) is shown,
                // and the method returns before any ERP lookup or upload is tried.
                if (!passed)
                {
                    Form.Lb.Text = "";
                    MessageBox.Show("红字数据表字段缺失,请检查!", "提示");
                    Form.Lb.Text = "";
                    Form.Lb.Refresh();
                    Form.MainTabControl.SelectedIndex = 2;
                    Form.Refresh();
                    return;
                }
                // Resets the flag for the reference checks, although the column phase can only
                // reach this line with passed still true.
                passed = true;
                // The ERP lookup passes run only when SessionState.IsApproved is true. When it is
                // false, the method goes straight to the upload phase below without checking any
                // reference against the ERP.
                if (SessionState.IsApproved)
                {
                    // A new connection is needed because the column-phase connection was disposed
                    // in its finally block.
                    connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                    try
                    {
                        connection.Open();
                        // Each pass builds its SQL from decoded fragments with
                        // SessionState.ClientVersion in the middle as the row cap, just as the
                        // column check did.
                        commandText = StringDecoder.Decode(unchecked(-(224897777)) ^ -224802903);
                        commandText = commandText + StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007007854) + SessionState.ClientVersion + StringDecoder.Decode(1506986634 ^ 1507037380);
                        command = new OleDbCommand(Convert.ToString(commandText), connection);
                        reader = command.ExecuteReader();
                        table = new DataTable();
                        table.Load(reader);
                        // The first execution only counts the rows. The command is then run again
                        // to get a new reader for the row-by-row pass, because the first reader
                        // was used up by table.Load.
                        rowTotal = table.Rows.Count;
                        table.Dispose();
                        reader = command.ExecuteReader();
                        // With zero rows the progress bar keeps its previous Maximum and stays
                        // hidden. The loop below does not run in that case, so Value is never set
                        // past Maximum.
                        if (rowTotal > 0)
                        {
                            Form.ProgressIndicator.Maximum = rowTotal;
                            Form.ProgressIndicator.Visible = true;
                            Form.Lb.Visible = true;
                        }
                        // Starts at 0 and is incremented before use, so the first row sets Value
                        // to 1 and the last row sets it to rowTotal, which equals Maximum.
                        rowIndex = 0;
                        Form.Lb.Text = "数据表头验证.....";
                        Form.Lb.Refresh();
                        // Each pass walks every row and stops at the end of the reader, not at the
                        // first error, so all failing rows are listed.
                        while (reader.Read())
                        {
                            rowIndex++;
                            Form.ProgressIndicator.Value = rowIndex;
                            Form.ProgressIndicator.Refresh();
                            // Pumps pending window messages so the label, progress bar and error
                            // box repaint during long passes. Button clicks can also be handled
                            // during this call, which can run code in the middle of this method.
                            Application.DoEvents();
                            // Checks the row against the ERP using a decoded form key and two of
                            // the row's column values. The fourth argument differs from pass to
                            // pass (IntSettings2 values or the literal 1), and each pass passes it
                            // unchanged.
                            bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-(-1232592190) ^ 1232589480), Convert.ToString(reader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474756027)]), Convert.ToString(reader[StringDecoder.Decode(760075001 >> 2 ^ 189982416)]), IntSettings2.BatchSize);
                            // A failed lookup does not stop the pass. It adds one line to Txterr,
                            // moves the caret to the end so the newest line is visible, shows the
                            // error tab and clears passed.
                            if (!found)
                            {
                                TextBox txterr = Form.Txterr;
                                // The error line names the bill by its F0_0 value so the user can
                                // find the source row.
                                txterr.Text = txterr.Text + "数据关联错误,单据编码:" + Convert.ToString(reader["F0_0"]) + " 请修正" + "\n";
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        // The reader must be closed before the same command is run again, because
                        // an OLE DB connection allows only one open reader at a time here.
                        reader.Close();
                        Form.ProgressIndicator.Visible = false;
                        // The second pass reuses the command object and changes only its text. It
                        // has no counting query and does not update the progress bar, so only the
                        // label shows its progress.
                        commandText = StringDecoder.Decode(1314915865 ^ 1315017925);
                        commandText = commandText + StringDecoder.Decode(~1518635174 ^ -1518635003) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591926427);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        Form.Lb.Text = "数据表身验证.....";
                        Form.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            // This pass passes a fixed 1 as the last argument, unlike the first
                            // pass, which passes IntSettings2.BatchSize.
                            bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(~-836359424 ^ 836331429), Convert.ToString(reader[StringDecoder.Decode(1604961519 ^ 1604912819)]), Convert.ToString(reader[StringDecoder.Decode(1612404971 ^ 1612368517)]), 1);
                            if (!found)
                            {
                                TextBox txterr = Form.Txterr;
                                // The message is assembled from decoded text around a column
                                // value, in the same prefix-value-suffix form as the plain-text
                                // message in the first pass.
                                txterr.Text = txterr.Text + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695264544) + Convert.ToString(reader[StringDecoder.Decode(-(247494372) ^ -247510208)]) + StringDecoder.Decode(-(247494372) ^ -247509924);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        reader.Close();
                        // Third pass. Like the first pass, it counts rows first so the progress
                        // bar can track it.
                        commandText = StringDecoder.Decode(~-2086189176 ^ 2086218607);
                        commandText = commandText + StringDecoder.Decode(271989741 << 2 ^ 1087955176) + SessionState.ClientVersion + StringDecoder.Decode(~-1508531829 ^ 1508518414);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        table = new DataTable();
                        table.Load(reader);
                        rowTotal = table.Rows.Count;
                        table.Dispose();
                        reader = command.ExecuteReader();
                        if (rowTotal > 0)
                        {
                            Form.ProgressIndicator.Maximum = rowTotal;
                            Form.ProgressIndicator.Visible = true;
                            Form.Lb.Visible = true;
                        }
                        rowIndex = 0;
                        Form.Lb.Text = "暂估入库数据检查.....";
                        Form.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            rowIndex++;
                            Form.ProgressIndicator.Value = rowIndex;
                            Form.ProgressIndicator.Refresh();
                            // The last argument here is IntSettings2.PollIntervalMs. The same
                            // value is passed to TryLoadBill2 again during upload, in
                            // UploadReturnBill.
                            bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(1340944928 ^ 1340941312), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136607255)]), Convert.ToString(reader[StringDecoder.Decode(-1833269755 ^ -1833233301)]), IntSettings2.PollIntervalMs);
                            if (!found)
                            {
                                TextBox txterr = Form.Txterr;
                                txterr.Text = txterr.Text + StringDecoder.Decode(-1384095688 ^ -1384092200) + Convert.ToString(reader[StringDecoder.Decode(-1804364295 ^ -1804354319)]) + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487495148);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        reader.Close();
                        Form.ProgressIndicator.Visible = false;
                        // Fourth pass: no row count and no progress bar, and a fixed 1 as the last
                        // argument, like the second pass.
                        commandText = StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591970103);
                        commandText = commandText + StringDecoder.Decode(1740485071 ^ 1740488339) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(718374578)) ^ -718343572);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035358436);
                        Form.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(1824279551 ^ 1824283769), Convert.ToString(reader[StringDecoder.Decode(1314915865 ^ 1314941159)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551336549)]), 1);
                            if (!found)
                            {
                                TextBox txterr = Form.Txterr;
                                // Unlike the other passes, this message starts with the column
                                // value and has only a decoded suffix.
                                txterr.Text = txterr.Text + Convert.ToString(reader[StringDecoder.Decode(~-1186437358 ^ 1186461203)]) + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643469555);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        reader.Close();
                        // Fifth pass. It passes IntSettings2.TimeoutSeconds as the last argument
                        // and has no progress bar.
                        commandText = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138849028);
                        commandText = commandText + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695264156) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591081848);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(1277692173 << 3 ^ 1631660630);
                        Form.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1401177042 ^ -1401210906), Convert.ToString(reader[StringDecoder.Decode(-1461891257 ^ -1461965095)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33230897)]), IntSettings2.TimeoutSeconds);
                            if (!found)
                            {
                                TextBox txterr = Form.Txterr;
                                txterr.Text = txterr.Text + StringDecoder.Decode(-(224897777) ^ -224896785) + Convert.ToString(reader[StringDecoder.Decode(-(-1922514242) ^ 1922456796)]) + StringDecoder.Decode(-(224897777) ^ -224839843);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        reader.Close();
                        // Sixth pass. It checks a reference with QueryFirstValue instead of
                        // TryLoadBill2, using two column values and a decoded middle argument.
                        commandText = StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136589531);
                        commandText = commandText + StringDecoder.Decode(-1770644296 ^ -1770646556) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259726616);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(271989741 << 2 ^ 1087937598);
                        Form.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            string lookupValue = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-936252426 ^ -936278714)]), StringDecoder.Decode(1879443545 ^ 1879473093), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922477868)]));
                            // An empty string counts as "not found". A non-empty result passes and
                            // is not used further.
                            if (lookupValue == "")
                            {
                                TextBox txterr = Form.Txterr;
                                txterr.Text = txterr.Text + StringDecoder.Decode(-958320926 ^ -958323966) + Convert.ToString(reader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623829068)]) + StringDecoder.Decode(446273902 ^ 446294728);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        reader.Close();
                        // Seventh pass. It passes IntSettings2.LookupMode as the last argument.
                        commandText = StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695166780);
                        commandText = commandText + StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232589410) + SessionState.ClientVersion + StringDecoder.Decode(751647727 ^ 751652861);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        Form.Lb.Text = StringDecoder.Decode(1411227564 ^ 1411221380);
                        Form.Lb.Refresh();
                        while (reader.Read())
                        {
                            Application.DoEvents();
                            bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788215577), Convert.ToString(reader[StringDecoder.Decode(1241922757 ^ 1241907603)]), Convert.ToString(reader[StringDecoder.Decode(-549623992 << 4 ^ -203954450)]), IntSettings2.LookupMode);
                            if (!found)
                            {
                                TextBox txterr = Form.Txterr;
                                txterr.Text = txterr.Text + StringDecoder.Decode(-1066751833 ^ -1066752697) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007019624)]) + StringDecoder.Decode(-(247494372) ^ -247492272);
                                Form.Txterr.Refresh();
                                Form.MainTabControl.SelectedIndex = 2;
                                Form.Txterr.Focus();
                                Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                Form.Txterr.ScrollToCaret();
                                passed = false;
                                Application.DoEvents();
                            }
                        }
                        reader.Close();
                        Form.Refresh();
                        // Eighth and last check pass. It counts rows for the progress bar and then
                        // checks each row in one of two ways, depending on a type column.
                        commandText = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551418697);
                        commandText = commandText + StringDecoder.Decode(1879443545 ^ 1879443205) + SessionState.ClientVersion + StringDecoder.Decode(-1549443950 ^ -1549411230);
                        command.CommandText = Convert.ToString(commandText);
                        reader = command.ExecuteReader();
                        table = new DataTable();
                        table.Load(reader);
                        rowTotal = table.Rows.Count;
                        table.Dispose();
                        reader = command.ExecuteReader();
                        if (rowTotal > 0)
                        {
                            Form.ProgressIndicator.Maximum = rowTotal;
                            Form.ProgressIndicator.Visible = true;
                            Form.Lb.Visible = true;
                        }
                        rowIndex = 0;
                        Form.Lb.Text = StringDecoder.Decode(-908130927 ^ -908098423);
                        Form.Lb.Refresh();
                        // This loop does not call DoEvents on every row, only after a failure, so
                        // the window may not repaint during long runs of passing rows.
                        while (reader.Read())
                        {
                            rowIndex++;
                            Form.ProgressIndicator.Value = rowIndex;
                            Form.ProgressIndicator.Refresh();
                            // The type value picks the check. A row whose type matches neither
                            // decoded value is skipped without an error.
                            string kind = reader[StringDecoder.Decode(-976626665 ^ -976640431)].ToString();
                            if (kind == StringDecoder.Decode(149741408 ^ 149703662))
                            {
                                // The first type is checked with TryLoadQuantities, using a text
                                // column, a column converted to Int64 and a second text column. A
                                // non-numeric or null value in the Int64 column makes
                                // Convert.ToInt64 throw and ends the pass.
                                bool matched = ErpGateway.TryLoadQuantities(reader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413566)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100540473)]), reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511302948)].ToString());
                                if (!matched)
                                {
                                    TextBox txterr = Form.Txterr;
                                    // The six-part message is Txterr's current text, then decoded
                                    // text, a column value, decoded text, a second column value,
                                    // and decoded closing text, joined with string.Concat.
                                    string[] parts = new string[6];
                                    parts[0] = Form.Txterr.Text;
                                    parts[1] = StringDecoder.Decode(~-1186437358 ^ 1186417535);
                                    parts[2] = Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591894045)]);
                                    parts[3] = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100567325);
                                    parts[4] = Convert.ToString(reader[StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591014372)]);
                                    parts[5] = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551397693);
                                    txterr.Text = string.Concat(parts);
                                    Form.Txterr.Refresh();
                                    Form.MainTabControl.SelectedIndex = 2;
                                    Form.Txterr.Focus();
                                    Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                    Form.Txterr.ScrollToCaret();
                                    passed = false;
                                    Application.DoEvents();
                                }
                            }
                            else if (kind == StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259659752))
                            {
                                // The second type is checked through LoadReturnEntry, which
                                // returns nothing. It leaves SessionState.StartTicks non-zero only
                                // when the ERP query finds exactly one matching entry.
                                LoadReturnEntry(reader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264249681)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(1050486580 ^ 1050500528)]), reader[StringDecoder.Decode(446273902 ^ 446279782)].ToString());
                                // Zero means LoadReturnEntry found no entry or more than one. If
                                // that method's login fails, it leaves StartTicks unchanged, and
                                // this test sees the value left by an earlier row.
                                if (SessionState.StartTicks == 0L)
                                {
                                    TextBox txterr = Form.Txterr;
                                    string[] parts = new string[6];
                                    parts[0] = Form.Txterr.Text;
                                    parts[1] = StringDecoder.Decode(-549623992 << 4 ^ -204036334);
                                    parts[2] = Convert.ToString(reader[StringDecoder.Decode(586015962 ^ 585997986)]);
                                    parts[3] = StringDecoder.Decode(-1384095688 ^ -1384074344);
                                    parts[4] = Convert.ToString(reader[StringDecoder.Decode(-12474357 ^ -12463473)]);
                                    parts[5] = StringDecoder.Decode(1889502137 ^ 1889469071);
                                    txterr.Text = string.Concat(parts);
                                    Form.Txterr.Refresh();
                                    Form.MainTabControl.SelectedIndex = 2;
                                    Form.Txterr.Focus();
                                    Form.Txterr.Select(Form.Txterr.TextLength, 0);
                                    Form.Txterr.ScrollToCaret();
                                    passed = false;
                                    Application.DoEvents();
                                }
                            }
                        }
                        reader.Close();
                        Form.ProgressIndicator.Visible = false;
                        // If any lookup in any pass failed, nothing is uploaded. The return runs
                        // inside the try block, so the finally block still disposes the
                        // connection.
                        if (!passed)
                        {
                            Form.Lb.Text = "";
                            Form.Txterr.Text += "销售退货单数据校验未通过,未上传数据,请检查修改!\n";
                            Form.Txterr.Refresh();
                            MessageBox.Show("销售退货单数据校验未通过,未上传数据,请检查修改!", "提示");
                            Form.MainTabControl.SelectedIndex = 2;
                            return;
                        }
                        // Reached only when every pass succeeded.
                        command.Dispose();
                    }
                    finally
                    {
                        if (connection != null)
                        {
                            ((IDisposable)connection).Dispose();
                        }
                    }
                }
                // Upload phase. It runs after successful lookups, or directly after the column
                // check when IsApproved is false.
                connection = new OleDbConnection(SessionState.ServerVersion);
                try
                {
                    connection.Open();
                    commandText = "SELECT TOP " + SessionState.ClientVersion + " * ";
                    commandText += "FROM RESTOCK_Z ";
                    // Only rows whose F2_14 column equals 物料 are uploaded. Rows of other kinds in
                    // the staging table are never sent from here.
                    commandText += "Where F2_14 = '物料' ";
                    // Sorting by F0_0 and then F2_1 descending keeps rows of the same F0_0
                    // together, so bills are uploaded grouped by that column.
                    commandText += "ORDER BY F0_0,F2_1 desc ";
                    command = new OleDbCommand(commandText, connection);
                    reader = command.ExecuteReader();
                    table = new DataTable();
                    table.Load(reader);
                    rowTotal = table.Rows.Count;
                    table.Dispose();
                    reader = command.ExecuteReader();
                    if (rowTotal > 0)
                    {
                        Form.ProgressIndicator.Maximum = rowTotal;
                        Form.ProgressIndicator.Visible = true;
                        Form.Lb.Visible = true;
                    }
                    // Cleared before the upload loop. Nothing in this method sets it again.
                    SessionState.IsDirty = false;
                    // Starts at 1 (the other loops start at 0) because this counter is shown and
                    // used as the progress value before it is incremented. The first row therefore
                    // reads "row 1 of N".
                    rowIndex = 1;
                    while (reader.Read())
                    {
                        Form.Lb.Text = string.Concat(new string[]
                        {
                        "正在获取第",
                        Convert.ToString(rowIndex),
                        "行/共",
                        Convert.ToString(rowTotal),
                        "行资料."
                        });
                        Form.Lb.Refresh();
                        Form.ProgressIndicator.Value = (int)rowIndex;
                        Form.ProgressIndicator.Refresh();
                        // Each selected row starts its own upload. The arguments are F0_0, F2_1,
                        // F2_5, F2_2 and F2_11, in the order orgNumber, billNo, rowNo,
                        // partnerNumber, typeName. A false result is logged and the loop goes on
                        // to the next row.
                        if (!UploadReturnBill(Convert.ToString(reader["F0_0"]), Convert.ToString(reader["F2_1"]), Convert.ToString(reader["F2_5"]), Convert.ToString(reader["F2_2"]), Convert.ToString(reader["F2_11"])))
                        {
                            Application.DoEvents();
                            TextBox txterr = Form.Txterr;
                            // Only this short line is added here. UploadReturnBill has already
                            // written any ERP error text to Txterr itself.
                            txterr.Text = txterr.Text + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138884458) + Convert.ToString(reader[StringDecoder.Decode(149741408 ^ 149729728)]) + StringDecoder.Decode(-1384095688 ^ -1383992186);
                            Form.Txterr.Refresh();
                        }
                        Form.Refresh();
                        rowIndex++;
                    }
                    // Counts whole seconds from startTime to now through the Visual Basic DateDiff
                    // helper. The week arguments do not matter for a seconds interval.
                    elapsedSeconds = DateAndTime.DateDiff("s", (object)startTime, (object)DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                    // Shown in minutes to five decimals. For example, 90 elapsed seconds gives 90
                    // / 60 = 1.5, displayed as "1.50000".
                    Form.StatusLabel.Text = "正生成数据锁检查数据,验证数据共用时: " + Strings.Format(elapsedSeconds / 60d, "0.00000") + "分钟";
                    Form.ProgressIndicator.Visible = false;
                    Form.Lb.Text = "数据验证结束.";
                    reader.Close();
                }
                finally
                {
                    if (connection != null)
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
                // This repaint runs after the upload connection has been disposed, so the final
                // label text appears once everything has finished.
                Form.Lb.Refresh();
            }
        }
        /// <summary>
        /// Builds one sales-return bill from the local rows that match this row's keys and saves it
        /// in the ERP. When the save succeeds, the bill is also submitted and audited. Returns true
        /// only when the save, submit and audit all report success; returns false when the login
        /// fails or any of them is rejected.
        /// </summary>
        private bool UploadReturnBill(string orgNumber, string billNo, string rowNo, string partnerNumber, string typeName)
        {
            // Adds a timestamped "processing row N" line to the log before any database or ERP
            // call. The line appears even if the upload later fails.
            TextBox txtlog = Form.txtlog;
            string logText = txtlog.Text;
            string[] parts = new string[5];
            parts[0] = logText;
            parts[1] = Convert.ToString(DateTime.Now);
            parts[2] = "获取第";
            parts[3] = rowNo;
            parts[4] = "行，处理中.....\n";
            txtlog.Text = string.Concat(parts);
            // Opens its own connection for each call, separate from the one RunImport holds open
            // during the upload loop.
            OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();
                // The row query is built from decoded fragments with ClientVersion as the row cap.
                // The four key values are quoted with EscapeQuotes so an apostrophe in any of them
                // cannot end the SQL literal early.
                string sql = StringDecoder.Decode(300211582 >> 5 ^ 9387821);
                sql = sql + StringDecoder.Decode(unchecked(-(718374578)) ^ -718380912) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535326004);
                parts = new string[10];
                parts[0] = sql;
                parts[1] = StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487519276);
                parts[2] = EscapeQuotes(billNo);
                parts[3] = StringDecoder.Decode(245029868 ^ 245059338);
                parts[4] = EscapeQuotes(orgNumber);
                parts[5] = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727840235);
                parts[6] = EscapeQuotes(rowNo);
                parts[7] = StringDecoder.Decode(unchecked(-(224897777)) ^ -224851943);
                parts[8] = EscapeQuotes(partnerNumber);
                parts[9] = StringDecoder.Decode(unchecked(-(643147530)) ^ -643165566);
                sql = string.Concat(parts);
                sql += StringDecoder.Decode(463176879 ^ 463162687);
                // This reader stays open through the whole ERP login and request build. The bill's
                // rows are read from it inside the loop below, after the login succeeds.
                OleDbCommand command = new OleDbCommand(sql, connection);
                OleDbDataReader reader = command.ExecuteReader();
                // A new API client is created and logged in on every call, so each uploaded row
                // costs a login of its own.
                Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
                string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The code treats a LoginResultType of 1 as a successful login. Any other value
                // skips the whole upload and returns false at the end without writing an error
                // message.
                int loginType = Extensions.Value<int>(JObject.Parse(loginResult)["LoginResultType"]);
                if (loginType == 1)
                {
                    // The same form key is used for Save, Submit and Audit, so all three calls act
                    // on the same bill type.
                    string formId = "SAL_RETURNSTOCK";
                    JArray updateFields = new JArray();
                    JArray returnFields = new JArray();
                    // The single-entry field array and the nine option strings (some decoded, some
                    // empty) go into the top level of the save request, next to the model object
                    // built below.
                    JObject returnField = new JObject();
                    returnField.Add(StringDecoder.Decode(~-836359424 ^ 836359855), StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487494640));
                    returnFields.Add(returnField);
                    string option1 = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952930151);
                    string option2 = "";
                    string option3 = StringDecoder.Decode(~-1307809919 ^ 1307810320);
                    string option4 = StringDecoder.Decode(672908641 ^ 672909059);
                    string option5 = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262130194);
                    string option6 = StringDecoder.Decode(565976776 ^ 565976234);
                    string option7 = StringDecoder.Decode(990159936 >> 6 ^ 15470835);
                    string option8 = "";
                    string option9 = "";
                    JObject saveRequest = new JObject();
                    saveRequest.Add(StringDecoder.Decode(300211582 >> 5 ^ 9381015), updateFields);
                    saveRequest.Add(StringDecoder.Decode(951930285 ^ 951930637), returnFields);
                    saveRequest.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227309), option1);
                    saveRequest.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259706008), option2);
                    saveRequest.Add(StringDecoder.Decode(-549623992 << 4 ^ -204048772), option3);
                    saveRequest.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264226819), option4);
                    saveRequest.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807922), option5);
                    saveRequest.Add(StringDecoder.Decode(-1025690180 ^ -1025689898), option6);
                    saveRequest.Add(StringDecoder.Decode(-1578886959 ^ -1578886313), option7);
                    saveRequest.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643146918), option8);
                    saveRequest.Add(StringDecoder.Decode(1241922757 ^ 1241923339), option9);
                    // The model starts with an id of 0 so that the save creates a new bill instead
                    // of updating an existing one.
                    JObject model = new JObject();
                    int newId = 0;
                    model.Add(StringDecoder.Decode(951930285 ^ 951928505), newId);
                    // The row number is written to the model only when SessionState.Priority is 0.
                    // Otherwise the model has no such field.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275169355), rowNo);
                    }
                    model.Add(StringDecoder.Decode(-516919413 ^ -516941675), billNo);
                    // This same JObject is added under two model keys here, under a finance key,
                    // and under a key in every entry, so all of them carry the same organisation
                    // number.
                    JObject orgRef = new JObject();
                    orgRef.Add(StringDecoder.Decode(-1223389719 ^ -1223390747), orgNumber);
                    model.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845485972), orgRef);
                    model.Add(StringDecoder.Decode(-845747266 ^ -845709676), orgRef);
                    JObject partnerRef = new JObject();
                    partnerRef.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365639), partnerNumber);
                    model.Add(StringDecoder.Decode(1269474787 ^ 1269510307), partnerRef);
                    JObject typeRef = new JObject();
                    // Turns the type name into the integer id that both type keys below refer to.
                    int typeId = ErpGateway.QueryFirstInt(typeName);
                    typeRef.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718689294), typeId);
                    model.Add(StringDecoder.Decode(-140707255 ^ -140713793), typeRef);
                    model.Add(StringDecoder.Decode(~971459849 ^ -971462172), typeRef);
                    model.Add(StringDecoder.Decode(-1401177042 ^ -1401173172), StringDecoder.Decode(~1518635174 ^ -1518638989));
                    // Filled only once, from the first row, and attached to the model in that same
                    // step. Later rows add only entries.
                    JObject financeInfo = new JObject();
                    JArray entries = new JArray();
                    short readCount = 0;
                    string value;
                    // Each local row returned by the query becomes one entry in the bill. If there
                    // are no rows, the bill is sent with an empty entry array and no head fields
                    // from the table.
                    while (reader.Read())
                    {
                        readCount++;
                        JObject entry = new JObject();
                        // Header and finance fields are taken from the first row only. Values in
                        // the same columns on later rows are ignored.
                        if (readCount == 1)
                        {
                            JObject headRef1 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(1787225619 ^ 1787201793)]);
                            headRef1.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643146502), value);
                            model.Add(StringDecoder.Decode(300211582 >> 5 ^ 9392471), headRef1);
                            value = Convert.ToString(reader[StringDecoder.Decode(2131130859 << 2 ^ -65501646)]);
                            JObject headRef2 = new JObject();
                            headRef2.Add(StringDecoder.Decode(-122797193 ^ -122796165), value);
                            model.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33232647), headRef2);
                            model.Add(StringDecoder.Decode(1740485071 ^ 1740383421), Convert.ToString(reader[StringDecoder.Decode(~-2086189176 ^ 2086196959)]));
                            value = Convert.ToString(reader[StringDecoder.Decode(-9192908 >> 6 ^ -193356)]);
                            JObject financeRef1 = new JObject();
                            financeRef1.Add(StringDecoder.Decode(-74199989 ^ -74201017), value);
                            financeInfo.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035391368), financeRef1);
                            financeInfo.Add(StringDecoder.Decode(629784192 >> 5 ^ 19695388), orgRef);
                            financeInfo.Add(StringDecoder.Decode(-1549443950 ^ -1549415816), true);
                            // The finance block's number reference is looked up from the
                            // organisation number through ErpGateway, not read from the local
                            // table.
                            value = ErpGateway.FindBillNumber(orgNumber);
                            JObject financeRef2 = new JObject();
                            financeRef2.Add(StringDecoder.Decode(-12474357 ^ -12473337), value);
                            financeInfo.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259691744), financeRef2);
                            JObject financeRef3 = new JObject();
                            financeRef3.Add(StringDecoder.Decode(-1644715538 ^ -1644744862), StringDecoder.Decode(1340944928 ^ 1340980366));
                            financeInfo.Add(StringDecoder.Decode(1513663460 ^ 1513629032), financeRef3);
                            double exchangeRate = Convert.ToDouble(reader[StringDecoder.Decode(-982309192 ^ -982283894)]);
                            financeInfo.Add(StringDecoder.Decode(425400566 ^ 425432624), exchangeRate);
                            bool financeFlag = true;
                            financeInfo.Add(StringDecoder.Decode(-459297281 ^ -459326731), financeFlag);
                            model.Add(StringDecoder.Decode(-1401177042 ^ -1401187526), financeInfo);
                            // Columns whose first two characters match one decoded prefix are
                            // copied into the model as plain strings. Columns that match a second
                            // prefix are wrapped as an object with one decoded key. In both cases
                            // the key is the column name with those two characters removed, so an
                            // eight-character name gives a six-character key.
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                string fieldName = reader.GetName(i);
                                // Substring(0, 2) throws for a column name shorter than two
                                // characters. JObject.Add throws if the stripped name matches a
                                // key already in the model.
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(951930285 ^ 951924215))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(-1576200930 >> 6 ^ -24622026))
                                {
                                    JObject numberRef = new JObject();
                                    string numberKey = StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668930126);
                                    string numberValue = Convert.ToString(reader[fieldName]);
                                    numberRef[numberKey] = numberValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), numberRef);
                                }
                            }
                        }
                        // Every entry gets the same decoded mode value and the shared orgRef. The
                        // other fields come from the current row.
                        string entryMode = StringDecoder.Decode(951930285 ^ 951944849);
                        entry.Add(StringDecoder.Decode(-810081490 ^ -810048038), entryMode);
                        value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007016506)]);
                        JObject materialRef = new JObject();
                        materialRef.Add(StringDecoder.Decode(-122797193 ^ -122796165), value);
                        // The material is sent as a nested reference object, not as a plain
                        // string.
                        entry.Add(StringDecoder.Decode(539804118 ^ 539802016), materialRef);
                        ErpGateway.TryLoadBill2(StringDecoder.Decode(-958320926 ^ -958318398), Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764935235)]), Convert.ToString(reader[StringDecoder.Decode(-758617702 ^ -758514700)]), IntSettings2.PollIntervalMs);
                        // Two entry keys point to one object holding StringSettings.ProfileName,
                        // and the next reference holds StringSettings.EndpointUrl. These values
                        // come from settings, not from the row.
                        value = StringSettings.ProfileName;
                        JObject profileRef = new JObject();
                        profileRef.Add(StringDecoder.Decode(-1066751833 ^ -1066750805), value);
                        entry.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511282364), profileRef);
                        entry.Add(StringDecoder.Decode(751647727 ^ 751678599), profileRef);
                        value = StringSettings.EndpointUrl;
                        JObject endpointRef = new JObject();
                        endpointRef.Add(StringDecoder.Decode(~971459849 ^ -971458822), value);
                        entry.Add(StringDecoder.Decode(-958320926 ^ -958350478), endpointRef);
                        // Quantity and price are taken from the row as they are. price is also
                        // reused below in any link rows.
                        double quantity = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285910)]);
                        double price = Convert.ToDouble(reader[StringDecoder.Decode(1164646136 << 4 ^ 1454499528)]);
                        entry.Add(StringDecoder.Decode(-1401177042 ^ -1401213906), quantity);
                        entry.Add(StringDecoder.Decode(-1482642865 ^ -1482673487), price);
                        // Divides one amount column by one plus the rate column read as a
                        // percentage. For example, an amount of 113 with a rate of 13 gives 113 /
                        // (1 + 13 / 100) = 100. A rate of -100 divides by zero and gives an
                        // infinite or NaN double.
                        double netAmount = Convert.ToDouble(reader[StringDecoder.Decode(-853083340 ^ -853126130)]) / (1d + Convert.ToDouble(reader[StringDecoder.Decode(1560397665 ^ 1560407589)]) / 100d);
                        entry.Add(StringDecoder.Decode(463176879 ^ 463207425), netAmount);
                        double amount = Convert.ToDouble(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727788681)]);
                        entry.Add(StringDecoder.Decode(-553220053 ^ -553237243), amount);
                        bool entryFlag = false;
                        entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204002708), entryFlag);
                        string entryText = StringDecoder.Decode(1164646136 << 4 ^ 1454469290);
                        entry.Add(StringDecoder.Decode(-74199989 ^ -74252053), entryText);
                        entry.Add(StringDecoder.Decode(-1401177042 ^ -1401196202), orgRef);
                        value = Convert.ToString(reader[StringDecoder.Decode(-74199989 ^ -74210659)]);
                        // The stock-status reference is added only when its column is non-empty.
                        // An empty column leaves the key out of the entry entirely.
                        if (value != "")
                        {
                            JObject stockStatusRef = new JObject();
                            stockStatusRef.Add(StringDecoder.Decode(-1770644296 ^ -1770645324), value);
                            entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232577626), stockStatusRef);
                        }
                        value = Convert.ToString(reader[StringDecoder.Decode(1506986634 ^ 1506976888)]);
                        // Both values are added together, and only when the first column is
                        // non-empty, so an entry carries either both fields or neither.
                        if (value != "")
                        {
                            entry.Add(StringDecoder.Decode(-1644715538 ^ -1644701380), value);
                            entry.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643162088), Convert.ToString(reader[StringDecoder.Decode(1651179206 ^ 1651169206)]));
                        }
                        // This value must convert to a 16-bit integer, or Convert.ToInt16 throws.
                        short freeFlag = Convert.ToInt16(reader[StringDecoder.Decode(1740485071 ^ 1740478603)]);
                        entry.Add(StringDecoder.Decode(-908130927 ^ -908080949), freeFlag);
                        value = Convert.ToString(reader[StringDecoder.Decode(378943817 ^ 378930207)]);
                        JObject stockRef = new JObject();
                        stockRef.Add(StringDecoder.Decode(463176879 ^ 463175843), value);
                        entry.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454446216), stockRef);
                        // The location is wrapped two levels deep: a decoded key holding an object
                        // that holds the number value.
                        value = Convert.ToString(reader[StringDecoder.Decode(-1644715538 ^ -1644703992)]);
                        JObject locationRef = new JObject();
                        JObject locationValue = new JObject();
                        locationValue.Add(StringDecoder.Decode(425400566 ^ 425401594), value);
                        locationRef.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668917086), locationValue);
                        entry.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535334282), locationRef);
                        string lotText = Convert.ToString(reader[StringDecoder.Decode(~-1307809919 ^ 1307806534)]);
                        entry.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224804699), lotText);
                        // The row's type decides which source lookup runs and whether a link block
                        // is added. A type matching neither value gets no link fields.
                        string kind = reader[StringDecoder.Decode(-1944616155 ^ -1944585885)].ToString();
                        if (kind == StringDecoder.Decode(-1066751833 ^ -1066779607))
                        {
                            // The result is ignored. The code instead tests
                            // SessionState.StartTicks straight after the call to decide whether to
                            // add link fields.
                            ErpGateway.TryLoadQuantities(reader[StringDecoder.Decode(1264330365 ^ 1264344069)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(unchecked(-(224897777)) ^ -224907381)]), reader[StringDecoder.Decode(-1375058067 ^ -1375048091)].ToString());
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138848568), StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734165906));
                                entry.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734192044), reader[StringDecoder.Decode(1050486580 ^ 1050500428)].ToString());
                                entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204018214), reader[StringDecoder.Decode(-982309192 ^ -982295360)].ToString());
                                entry.Add(StringDecoder.Decode(-1375058067 ^ -1374955841), reader[StringDecoder.Decode(~971459849 ^ -971454322)].ToString());
                                // SessionState.EndTicks is written to the entry before
                                // LoadBatchRate runs, so this uses the value already in place
                                // before that call.
                                entry.Add(StringDecoder.Decode(990159936 >> 6 ^ 15502335), SessionState.EndTicks);
                                JArray linkRows = new JArray();
                                JObject linkRow = new JObject();
                                // Must run before the link row reads SessionState.TaxRate. It sets
                                // TaxRate to the queried value, to 0 when the query does not
                                // return exactly one row, or leaves it unchanged when its login
                                // fails.
                                LoadBatchRate(SessionState.StartTicks, SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(-1401177042 ^ -1401174298), StringDecoder.Decode(-853083340 ^ -853053724));
                                linkRow.Add(StringDecoder.Decode(425400566 ^ 425419720), StringDecoder.Decode(-1223389719 ^ -1223420117));
                                linkRow.Add(StringDecoder.Decode(1889502137 ^ 1889531935), SessionState.StartTicks);
                                linkRow.Add(StringDecoder.Decode(1604961519 ^ 1604960059), SessionState.EndTicks);
                                // The same TaxRate and price go into two pairs of link keys.
                                linkRow.Add(StringDecoder.Decode(-1944616155 ^ -1944586017), SessionState.TaxRate);
                                linkRow.Add(StringDecoder.Decode(-853083340 ^ -853113086), price);
                                linkRow.Add(StringDecoder.Decode(-1375058067 ^ -1374957207), SessionState.TaxRate);
                                linkRow.Add(StringDecoder.Decode(1164646136 << 4 ^ 1454438850), price);
                                linkRows.Add(linkRow);
                                entry.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695276716), linkRows);
                            }
                        }
                        else if (kind == StringDecoder.Decode(-1223389719 ^ -1223296901))
                        {
                            // For the second type, LoadReturnEntry fills StartTicks, EndTicks,
                            // ContactPhone and ElapsedTicks for this row, and the block below
                            // reads all four.
                            LoadReturnEntry(reader[StringDecoder.Decode(-(643147530) ^ -643161458)].ToString(), Convert.ToInt64(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632112555)]), reader[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511302948)].ToString());
                            // Zero means the ERP query found no entry or more than one, so this
                            // entry is sent without link fields.
                            if (SessionState.StartTicks != 0L)
                            {
                                entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551336373), StringDecoder.Decode(~-1186437358 ^ 1186393471));
                                entry.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406231), reader[StringDecoder.Decode(1241922757 ^ 1241925309)].ToString());
                                entry.Add(StringDecoder.Decode(1740485071 ^ 1740449941), SessionState.ContactPhone);
                                entry.Add(StringDecoder.Decode(~971459849 ^ -971494504), SessionState.ElapsedTicks);
                                JArray linkRows = new JArray();
                                JObject linkRow = new JObject();
                                // Overwrites TaxRate for this entry before the link row reads it.
                                // The first type uses LoadBatchRate for the same purpose.
                                LoadMaterialRate(SessionState.StartTicks, SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(-908130927 ^ -908099751), StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035457000));
                                linkRow.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413880), StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668827376));
                                linkRow.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413728), SessionState.StartTicks);
                                linkRow.Add(StringDecoder.Decode(-758617702 ^ -758640050), SessionState.EndTicks);
                                linkRow.Add(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952956671), SessionState.TaxRate);
                                linkRow.Add(StringDecoder.Decode(-1944616155 ^ -1944584429), price);
                                linkRow.Add(StringDecoder.Decode(1295153676 ^ 1295248392), SessionState.TaxRate);
                                linkRow.Add(StringDecoder.Decode(149741408 ^ 149768482), price);
                                linkRows.Add(linkRow);
                                entry.Add(StringDecoder.Decode(-1967494588 ^ -1967516120), linkRows);
                            }
                        }
                        // The same two-prefix copy as for the head, applied to this entry with
                        // entry-level prefixes. It runs for every row, so each entry gets its own
                        // prefixed columns.
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            string fieldName = reader.GetName(i);
                            if (fieldName.Substring(0, 2) == StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005624986))
                            {
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                            }
                            if (fieldName.Substring(0, 2) == StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487492704))
                            {
                                JObject numberRef = new JObject();
                                string numberKey = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005643372);
                                string numberValue = Convert.ToString(reader[fieldName]);
                                numberRef[numberKey] = numberValue;
                                entry.Add(fieldName.Substring(2, fieldName.Length - 2), numberRef);
                            }
                        }
                        // Each entry is added to the array in reader order, which follows the row
                        // query's order.
                        entries.Add(entry);
                    }
                    model.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195465), entries);
                    saveRequest.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877069), model);
                    // Formatting value 0 writes the JSON without indentation. The result then goes
                    // through one decoded text replacement before it is sent.
                    string json = ((JToken)saveRequest).ToString(0, null);
                    json = json.Replace(StringDecoder.Decode(446273902 ^ 446293092), StringDecoder.Decode(-845747266 ^ -845769074));
                    // Only one Save call is made per bill, whatever the number of rows.
                    string response = client.Save(formId, json);
                    JObject result = JObject.Parse(response);
                    // Success is a boolean read through three nested decoded keys of the response.
                    // A missing key makes the indexer chain return null and throw before the flag
                    // is read.
                    bool success = Extensions.Value<bool>(result[StringDecoder.Decode(-1549443950 ^ -1549444228)][StringDecoder.Decode(-1770644296 ^ -1770644666)][StringDecoder.Decode(1340944928 ^ 1340947006)]);
                    if (success)
                    {
                        // The id and number come from the save response. The log line below prints
                        // this id after its row-number label.
                        int id = Extensions.Value<int>(result[StringDecoder.Decode(-1223389719 ^ -1223390713)][StringDecoder.Decode(-1076029917 ^ -1076030343)]);
                        JArray savedEntities = JArray.Parse(result[StringDecoder.Decode(463176879 ^ 463176513)][StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149430043)].ToString());
                        // Only the first saved entity is used. Its number is then put into the
                        // Submit and Audit payloads between decoded prefix and suffix text.
                        string number = savedEntities[0][StringDecoder.Decode(672908641 ^ 672903757)].ToString();
                        // Submit and Audit are each checked; a rejection is shown in Txterr and
                        // false is returned, while the saved bill stays in the ERP.
                        JObject submitResult = JObject.Parse(client.Submit(formId, StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952927553) + number + StringDecoder.Decode(-1066751833 ^ -1066754011)));
                        // The same three-key status path is used to check the submit result.
                        if (!Extensions.Value<bool>(submitResult[StringDecoder.Decode(-1549443950 ^ -1549444228)][StringDecoder.Decode(-1770644296 ^ -1770644666)][StringDecoder.Decode(1340944928 ^ 1340947006)]))
                        {
                            Form.Txterr.Text = Form.Txterr.Text + "销退单已保存,提交失败,单据号:" + number + "\n";
                            Form.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // Audit is reached only after a successful submit, so an audited bill has
                        // always been saved and submitted in this call.
                        JObject auditResult = JObject.Parse(client.Audit(formId, StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36374448) + number + StringDecoder.Decode(-1833269755 ^ -1833264679)));
                        if (!Extensions.Value<bool>(auditResult[StringDecoder.Decode(-1549443950 ^ -1549444228)][StringDecoder.Decode(-1770644296 ^ -1770644666)][StringDecoder.Decode(1340944928 ^ 1340947006)]))
                        {
                            Form.Txterr.Text = Form.Txterr.Text + "销退单已保存并提交,审核失败,单据号:" + number + "\n";
                            Form.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // On full success one line is added to the log. Txterr gets nothing for
                        // this bill.
                        TextBox log = Form.txtlog;
                        log.Text = string.Concat(new object[]
                        {
                        log.Text,
                        "----- -- - - -       - - - > 行号 ",
                        id,
                        " 销退单新增、提交、审核成功,单据号:",
                        number,
                        "\n"
                        });
                        // Moves to the log tab and scrolls to the new line only when
                        // SessionState.IsPosted is set. Otherwise the current tab stays.
                        if (SessionState.IsPosted)
                        {
                            Form.txtlog.Focus();
                            Form.txtlog.Select(Form.txtlog.TextLength, 0);
                            Form.txtlog.ScrollToCaret();
                            Form.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // Reached when Save reports failure. Only the first error's message is shown,
                    // and an empty error array makes errors[0] throw.
                    JArray errors = JArray.Parse(result[StringDecoder.Decode(-1025690180 ^ -1025691054)][StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035354220)][StringDecoder.Decode(1879443545 ^ 1879442013)].ToString());
                    string message = errors[0][StringDecoder.Decode(1560397665 ^ 1560399221)].ToString();
                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1482642865 ^ -1482650977) + message + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705980);
                    Form.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached only when login failed. No message is written for this case.
                return false;
            }
            finally
            {
                // Disposes the connection even if an ERP call or a value conversion throws. The
                // exception still goes up to RunImport's upload loop.
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL or filter literal.
        /// For example, it's becomes it''s. Null is returned as null, and string.Concat adds
        /// nothing for it.
        /// </summary>
        private static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// Looks up one source entry in the ERP from a material number, an entry id and a bill
        /// number, and puts the result in SessionState. Callers test StartTicks for zero straight
        /// after the call to see whether a single match was found.
        /// </summary>
        private void LoadReturnEntry(string materialNumber, long entryId, string billNo)
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            // Creates and logs in its own client on every call, in the same way as
            // UploadReturnBill.
            Kingdee.BOS.WebApi.Client.K3CloudApiClient k3CloudApiClient = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Extensions.Value<int>(JObject.Parse(loginResult)["LoginResultType"]);
            // If login fails, none of the four SessionState fields is touched, so callers see the
            // values left by the previous lookup.
            if (loginType == 1)
            {
                formId = StringDecoder.Decode(1277692173 << 3 ^ 1631665658);
                fieldKeys = StringDecoder.Decode(-1025690180 ^ -1025749508);
                object[] filterParts = new object[7];
                filterParts[0] = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262152610);
                filterParts[1] = EscapeQuotes(materialNumber);
                filterParts[2] = StringDecoder.Decode(-976626665 ^ -976641523);
                filterParts[3] = entryId;
                filterParts[4] = StringDecoder.Decode(1050486580 ^ 1050535814);
                filterParts[5] = EscapeQuotes(billNo);
                filterParts[6] = StringDecoder.Decode(-853083340 ^ -853102272);
                // The two text values are quoted with EscapeQuotes. entryId is a long and is
                // written as digits. For example, entry 42 appears as 42 between the decoded
                // fragments.
                filter = string.Concat(filterParts);
                string orderString = "";
                // The query request names the form, the fields to return and the filter.
                // OrderString is empty and the three count fields are 0.
                JObject jobject = new JObject
                {
                    {
                        "FormId",
                        formId
                    },
                    {
                        "FieldKeys",
                        fieldKeys
                    },
                    {
                        "FilterString",
                        filter
                    },
                    {
                        "OrderString",
                        orderString
                    },
                    {
                        "TopRowCount",
                        0
                    },
                    {
                        "StartRow",
                        0
                    },
                    {
                        "Limit",
                        0
                    }
                };
                // Serialised without indentation, as in UploadReturnBill, before being passed to
                // ExecuteBillQuery.
                string strJData = ((JToken)jobject).ToString(0, null);
                List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(strJData);
                // Exactly one row is treated as a match. Zero rows and two or more rows both reset
                // the state, so an ambiguous match is treated the same as a missing one.
                if (rows.Count == 1)
                {
                    List<object> row = rows[0];
                    // The row's columns are read by position, so their order must follow the
                    // decoded field list. A non-numeric value in column 0, 1 or 3 makes the Int64
                    // conversion throw.
                    SessionState.StartTicks = Convert.ToInt64(row[0]);
                    SessionState.EndTicks = Convert.ToInt64(row[1]);
                    SessionState.ContactPhone = Convert.ToString(row[2]);
                    SessionState.ElapsedTicks = Convert.ToInt64(row[3]);
                }
                else
                {
                    // Resetting StartTicks to 0 is the signal that callers test to decide that
                    // there was no single match.
                    SessionState.StartTicks = 0L;
                    SessionState.EndTicks = 0L;
                    SessionState.ContactPhone = "";
                    SessionState.ElapsedTicks = 0L;
                }
            }
        }
        /// <summary>
        /// Reads one rate from the ERP for the given pair of ids and stores it in
        /// SessionState.TaxRate. It works like LoadBatchRate and differs only in the decoded form,
        /// field and filter text.
        /// </summary>
        private void LoadMaterialRate(long billId, long lotId)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient k3CloudApiClient = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Extensions.Value<int>(JObject.Parse(loginResult)["LoginResultType"]);
            if (loginType == 1)
            {
                string formId = StringDecoder.Decode(~971459849 ^ -971389084);
                string fieldKeys = StringDecoder.Decode(~-1186437358 ^ 1186336309);
                // The filter is a decoded fragment, billId, another decoded fragment, then lotId,
                // with both longs written as digits. For example, ids 100 and 7 give prefix +
                // "100" + middle + "7".
                string filter = string.Concat(new object[]
                {
                StringDecoder.Decode(149741408 ^ 149701276),
                billId,
                StringDecoder.Decode(-1461891257 ^ -1461952771),
                lotId
                });
                string orderString = "";
                JObject jobject = new JObject
                {
                    {
                        "FormId",
                        formId
                    },
                    {
                        "FieldKeys",
                        fieldKeys
                    },
                    {
                        "FilterString",
                        filter
                    },
                    {
                        "OrderString",
                        orderString
                    },
                    {
                        "TopRowCount",
                        0
                    },
                    {
                        "StartRow",
                        0
                    },
                    {
                        "Limit",
                        0
                    }
                };
                string strJData = ((JToken)jobject).ToString(0, null);
                List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(strJData);
                // Only a single returned row sets the rate, from its first column.
                if (rows.Count == 1)
                {
                    List<object> row = rows[0];
                    SessionState.TaxRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    // No match or several matches set the rate to 0, which is then written into
                    // the link row as it is.
                    SessionState.TaxRate = 0.0;
                }
            }
        }
        /// <summary>
        /// Same flow as LoadMaterialRate, but queries a different decoded form. Called from
        /// UploadReturnBill only for the first entry type, just before that entry's link row reads
        /// TaxRate.
        /// </summary>
        private void LoadBatchRate(long billId, long lotId)
        {
            Kingdee.BOS.WebApi.Client.K3CloudApiClient k3CloudApiClient = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginType = Extensions.Value<int>(JObject.Parse(loginResult)["LoginResultType"]);
            if (loginType == 1)
            {
                // Only the form, field and filter text differ from LoadMaterialRate. The rest of
                // the request is built the same way.
                string formId = StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264190887);
                string fieldKeys = StringDecoder.Decode(-217439239 ^ -217336609);
                string filter = string.Concat(new object[]
                {
                StringDecoder.Decode(1557292096 ^ 1557330364),
                billId,
                StringDecoder.Decode(1506986634 ^ 1506956418),
                lotId
                });
                string orderString = "";
                JObject jobject = new JObject
                {
                    {
                        "FormId",
                        formId
                    },
                    {
                        "FieldKeys",
                        fieldKeys
                    },
                    {
                        "FilterString",
                        filter
                    },
                    {
                        "OrderString",
                        orderString
                    },
                    {
                        "TopRowCount",
                        0
                    },
                    {
                        "StartRow",
                        0
                    },
                    {
                        "Limit",
                        0
                    }
                };
                string strJData = ((JToken)jobject).ToString(0, null);
                List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(strJData);
                if (rows.Count == 1)
                {
                    List<object> row = rows[0];
                    // Overwrites the shared TaxRate that LoadMaterialRate also writes. Whichever
                    // of the two ran last for an entry decides the rate in its link row.
                    SessionState.TaxRate = Convert.ToDouble(row[0]);
                }
                else
                {
                    SessionState.TaxRate = 0.0;
                }
            }
        }
    }
}
