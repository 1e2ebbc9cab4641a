/*
 * Reads rows from an OleDb source, checks them, and turns them into documents saved through
 * K3CloudApiClient, reporting progress and problems on the owner form. RunSync does the work in
 * three stages. First it confirms that a result set has 19 expected columns. Next, when
 * SessionState.IsApproved is set, it runs five lookup checks through ErpGateway. Last, it loops
 * over the import rows and calls SaveBill once for each. SaveBill runs a query built from that
 * row's customer, organisation and date values, builds a JSON request from the rows it returns,
 * and calls Save, Submit and Audit in that order. Connection strings, SQL fragments, JSON keys and
 * messages all come from StringDecoder, and SessionState supplies the connection and login values
 * that both methods read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;
using StringDecoder = Resources.StringDecoder;

namespace K3CloudSync9
{
    /// <summary>
    /// Sealed worker whose only field is ownerForm. All other inputs are read at call time from the
    /// static SessionState, IntSettings2 and StringSettings, and the only shared value it writes is
    /// SessionState.IsDirty.
    /// </summary>
    sealed class DataSyncWorker
    {
        /// <summary>
        /// Form that receives all output: its labels, text boxes, progress bar and tab control. It
        /// must be assigned before RunSync is called. Apart from the early return on the flag
        /// check, the first thing RunSync does is write to ownerForm.Lb, which throws
        /// NullReferenceException when this field is null.
        /// </summary>
        public K3Cloud数据接口.MainForm ownerForm;

        /// <summary>
        /// Runs the whole sync synchronously and touches form controls throughout, so it must run
        /// on the thread that owns ownerForm. It returns early without saving anything on the flag
        /// check, on any missing column, or when any pre-check fails. Otherwise it passes every
        /// import row to SaveBill; a failed row is logged and the loop moves on to the next one.
        /// </summary>
        public void RunSync()
        {
            int totalCount;
            double elapsedSeconds = 0;
            var startTime = default(DateTime);
            bool allValid;
            // One flag per expected column, set in the schema loop below and read by the switch
            // that reports missing columns.
            bool[] columnFound = new bool[26];

            // This guard applies only when SessionState.RowCount is above 10. In that case
            // SessionState.ValidFlags[43] must be true, or a warning box is shown and nothing else
            // runs. When RowCount is 10 or less the flag is never read.
            if (SessionState.RowCount > 10)
            {
                if (!SessionState.ValidFlags[43])
                {
                    MessageBox.Show(StringDecoder.Decode(-1535323844 ^ -1535323844), StringDecoder.Decode(-1375058067 ^ -1375058103), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
            }

            // startTime is taken before any UI reset or query, so the elapsed figure reported at
            // the end covers the column check, the pre-checks and the import together.
            startTime = DateAndTime.Now;
            ownerForm.Lb.Visible = true;
            ownerForm.Lb.Text = StringDecoder.Decode(1506986634 ^ 1506986662);
            // Both text boxes are cleared before the new header lines are appended, so each run's
            // error and log output starts empty and does not build up across runs.
            ownerForm.Txterr.Text = "";
            ownerForm.txtlog.Text = "";
            ownerForm.Txterr.Text += StringDecoder.Decode(-1833269755 ^ -1833272845);
            ownerForm.Txterr.Text += StringDecoder.Decode(-1066751833 ^ -1066751745);
            // Refresh repaints the control at once. This method holds the UI thread until it
            // returns or calls DoEvents, so without it the header lines would not appear until
            // much later.
            ownerForm.Txterr.Refresh();
            ownerForm.txtlog.Text += StringDecoder.Decode(-718374578 ^ -718371144);
            ownerForm.txtlog.Text += StringDecoder.Decode(-217439239 ^ -217439327);
            ownerForm.txtlog.Refresh();

            // allValid starts true and is only ever set to false. A single missing column, or a
            // single failed row in any pre-check, is enough to stop the later stages.
            allValid = true;

            ownerForm.Lb.Refresh();
            ownerForm.Refresh();

            // SessionState.ServerVersion is used as the OleDb connection string here and for every
            // other connection in this class. The using block closes the connection even when a
            // query throws.
            using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
            {
                connection.Open();
                string sql;
                sql = StringDecoder.Decode(1787225619 ^ 1787226239);
                // The SQL is put together from decoded fragments, with SessionState.ClientVersion
                // spliced between them as raw text.
                sql += StringDecoder.Decode(1824279551 ^ 1824277883) + SessionState.ClientVersion + StringDecoder.Decode(446273902 ^ 446273528);

                OleDbCommand command = new OleDbCommand(Convert.ToString(sql), connection);
                // A CommandTimeout of 0 lets this query run with no time limit. A slow source
                // therefore keeps the UI thread waiting instead of raising a timeout.
                command.CommandTimeout = 0;
                OleDbDataReader reader;
                reader = command.ExecuteReader();

                DataTable table = new DataTable();
                // DataTable.Load reads the whole result set, but this stage uses only the column
                // schema; the row values are never examined.
                table.Load(reader);
                // Each column name is compared with 19 decoded names using exact, case-sensitive
                // string equality. A match sets the flag at the same position. A column that
                // matches none is ignored, so extra columns never cause a failure.
                for (int i = 0; i <= table.Columns.Count - 1; i++)
                {
                    string columnName = table.Columns[i].ColumnName;
                    if (columnName == StringDecoder.Decode(-1944616155 ^ -1944588867))
                        columnFound[0] = true;
                    else if (columnName == StringDecoder.Decode(~-1508531829 ^ 1508520148))
                        columnFound[1] = true;
                    else if (columnName == StringDecoder.Decode(-1136617759 ^ -1136592823))
                        columnFound[2] = true;
                    else if (columnName == StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005620432))
                        columnFound[3] = true;
                    else if (columnName == StringDecoder.Decode(-553220053 ^ -553213661))
                        columnFound[4] = true;
                    else if (columnName == StringDecoder.Decode(437428798 ^ 437494330))
                        columnFound[5] = true;
                    else if (columnName == StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695271938))
                        columnFound[6] = true;
                    else if (columnName == StringDecoder.Decode(-982309192 ^ -982300556))
                        columnFound[7] = true;
                    else if (columnName == StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222198956))
                        columnFound[8] = true;
                    else if (columnName == StringDecoder.Decode(1241922757 ^ 1241928219))
                        columnFound[9] = true;
                    else if (columnName == StringDecoder.Decode(1269474787 ^ 1269471413))
                        columnFound[10] = true;
                    else if (columnName == StringDecoder.Decode(1050486580 ^ 1050495442))
                        columnFound[11] = true;
                    else if (columnName == StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100545615))
                        columnFound[12] = true;
                    else if (columnName == StringDecoder.Decode(-516919413 ^ -516929797))
                        columnFound[13] = true;
                    else if (columnName == StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895268838))
                        columnFound[14] = true;
                    else if (columnName == StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591019418))
                        columnFound[15] = true;
                    else if (columnName == StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120629785))
                        columnFound[16] = true;
                    else if (columnName == StringDecoder.Decode(-936252426 ^ -936278812))
                        columnFound[17] = true;
                    else if (columnName == StringDecoder.Decode(-1944616155 ^ -1944612763))
                        columnFound[18] = true;
                }
                // For each flag still unset, the matching case appends its own decoded message.
                // The error box therefore lists every missing column at once instead of stopping
                // at the first. For example, if positions 2 and 7 were never matched, cases 2 and
                // 7 each add a line and allValid ends up false.
                for (int i = 0; i <= columnFound.Length - 1; i++)
                {
                    if (!(columnFound[i]))
                    {
                        switch (i)
                        {
                            case 0:
                                ownerForm.Txterr.Text += StringDecoder.Decode(-1482642865 ^ -1482635951);
                                allValid = false;
                                break;
                            case 1:
                                ownerForm.Txterr.Text += StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222199100);
                                allValid = false;
                                break;
                            case 2:
                                ownerForm.Txterr.Text += StringDecoder.Decode(-74199989 ^ -74210523);
                                allValid = false;
                                break;
                            case 3:
                                ownerForm.Txterr.Text += StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035347972);
                                allValid = false;
                                break;
                            case 4:
                                ownerForm.Txterr.Text += StringDecoder.Decode(760075001 >> 2 ^ 190012714);
                                allValid = false;
                                break;
                            case 5:
                                ownerForm.Txterr.Text += StringDecoder.Decode(~-2086189176 ^ 2086254695);
                                allValid = false;
                                break;
                            case 6:
                                ownerForm.Txterr.Text += StringDecoder.Decode(1251109136 >> 6 ^ 19539532);
                                allValid = false;
                                break;
                            case 7:
                                ownerForm.Txterr.Text += StringDecoder.Decode(~-1508531829 ^ 1508519526);
                                allValid = false;
                                break;
                            case 8:
                                ownerForm.Txterr.Text += StringDecoder.Decode(~971459849 ^ -971455798);
                                allValid = false;
                                break;
                            case 9:
                                ownerForm.Txterr.Text += StringDecoder.Decode(-1644715538 ^ -1644703350);
                                allValid = false;
                                break;
                            case 10:
                                ownerForm.Txterr.Text += StringDecoder.Decode(1897733698 << 4 ^ 298965326);
                                allValid = false;
                                break;
                            case 11:
                                ownerForm.Txterr.Text += StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626361697);
                                allValid = false;
                                break;
                            case 12:
                                ownerForm.Txterr.Text += StringDecoder.Decode(425400566 ^ 425420878);
                                allValid = false;
                                break;
                            case 13:
                                ownerForm.Txterr.Text += StringDecoder.Decode(~-1307809919 ^ 1307816578);
                                allValid = false;
                                break;
                            case 14:
                                ownerForm.Txterr.Text += StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845406110);
                                allValid = false;
                                break;
                            case 15:
                                ownerForm.Txterr.Text += StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623836696);
                                allValid = false;
                                break;
                            case 16:
                                ownerForm.Txterr.Text += StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922518094);
                                allValid = false;
                                break;
                            case 17:
                                ownerForm.Txterr.Text += StringDecoder.Decode(-1770644296 ^ -1770623616);
                                allValid = false;
                                break;
                            case 18:
                                ownerForm.Txterr.Text += StringDecoder.Decode(-140707255 ^ -140709943);
                                allValid = false;
                                break;
                        }
                    }
                }
                // The table and reader are released before the connection closes at the end of the
                // using block.
                table.Dispose();
                reader.Close();
            }

            // A missing column ends the run here. A message box is shown, the status label is
            // cleared and tab index 2 is selected. Neither the pre-checks nor the import run.
            if (!(allValid))
            {
                Interaction.MsgBox(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626391783), MsgBoxStyle.OkOnly, StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626390473));
                ownerForm.Lb.Text = "";
                ownerForm.Lb.Refresh();
                ownerForm.MainTabControl.SelectedIndex = 2;

                ownerForm.Refresh();
            }
            else
            {
                // When SessionState.IsApproved is false, the five pre-checks are skipped entirely
                // and control goes straight to the import block.
                if (SessionState.IsApproved)
                {
                    allValid = true;

                    // One connection and one command serve all five checks, with only CommandText
                    // changing between them. Each reader is closed before the next ExecuteReader,
                    // because the connection serves only one open reader at a time.
                    using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
                    {
                        connection.Open();

                        string sql;
                        sql = StringDecoder.Decode(1824279551 ^ 1824275075);
                        sql += StringDecoder.Decode(1897733698 << 4 ^ 298969980) + SessionState.ClientVersion + StringDecoder.Decode(1277692173 << 3 ^ 1631634250);
                        OleDbCommand command = new OleDbCommand(Convert.ToString(sql), connection);
                        OleDbDataReader reader;
                        // Unlike the column-check command, this command keeps the provider's
                        // default CommandTimeout.
                        reader = command.ExecuteReader();

                        ownerForm.Lb.Text = StringDecoder.Decode(-1549443950 ^ -1549456052);
                        ownerForm.Lb.Refresh();

                        bool loaded;
                        bool found;
                        // Each row is passed to ErpGateway.TryLoadBill2 with a decoded first
                        // argument, two column values and IntSettings2.TimeoutSeconds. A false
                        // result appends a line that includes another column of the row, scrolls
                        // the error box to the end and clears allValid. The loop then continues,
                        // so every failing row is listed, not just the first.
                        while (reader.Read())
                        {
                            // DoEvents lets pending window messages, including input, be processed
                            // between rows, so the window keeps repainting during a long check.
                            System.Windows.Forms.Application.DoEvents();
                            loaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264235483), Convert.ToString(reader[StringDecoder.Decode(-853083340 ^ -853109270)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(718374578)) ^ -718399928)]), IntSettings2.TimeoutSeconds);
                            if (!(loaded))
                            {
                                ownerForm.Txterr.Text += StringDecoder.Decode(539804118 ^ 539806774) + Convert.ToString(reader[StringDecoder.Decode(-74199989 ^ -74210667)]) + StringDecoder.Decode(-936252426 ^ -936273384);
                                ownerForm.Txterr.Refresh();
                                ownerForm.MainTabControl.SelectedIndex = 2;
                                ownerForm.Txterr.Focus();
                                // Selecting a zero-length range at TextLength and then calling
                                // ScrollToCaret brings the newest error line into view.
                                ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
                                ownerForm.Txterr.ScrollToCaret();
                                allValid = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        reader.Close();

                        // The second check reuses the same command with new text and the same
                        // ClientVersion splicing.
                        sql = StringDecoder.Decode(446273902 ^ 446295032);
                        sql += StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005645116) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035390128);
                        command.CommandText = Convert.ToString(sql);

                        reader = command.ExecuteReader();

                        ownerForm.Lb.Text = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735751280);
                        ownerForm.Lb.Refresh();

                        while (reader.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            // Same pattern as the first check, except that the last argument to
                            // TryLoadBill2 is the fixed value 1 rather than an IntSettings2 value.
                            found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-908130927 ^ -908127721), Convert.ToString(reader[StringDecoder.Decode(-1482642865 ^ -1482636111)]), Convert.ToString(reader[StringDecoder.Decode(425400566 ^ 425424880)]), 1);
                            if (!(found))
                            {
                                // Here the failure line is the row value followed by decoded text,
                                // with no leading text.
                                ownerForm.Txterr.Text += Convert.ToString(reader[StringDecoder.Decode(-1833269755 ^ -1833244421)]) + StringDecoder.Decode(-853083340 ^ -853112372);
                                ownerForm.Txterr.Refresh();
                                ownerForm.MainTabControl.SelectedIndex = 2;
                                ownerForm.Txterr.Focus();
                                ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
                                ownerForm.Txterr.ScrollToCaret();
                                allValid = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        reader.Close();

                        // The third check does not call TryLoadBill2. It asks
                        // ErpGateway.QueryFirstValue for a value built from two columns and a
                        // decoded argument.
                        sql = StringDecoder.Decode(-1384095688 ^ -1384115438);
                        sql += StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735749190) + SessionState.ClientVersion + StringDecoder.Decode(565976776 ^ 565996970);
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();

                        ownerForm.Lb.Text = StringDecoder.Decode(-1461891257 ^ -1461895987);
                        ownerForm.Lb.Refresh();

                        while (reader.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            string value;
                            value = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-1833269755 ^ -1833244491)]), StringDecoder.Decode(1264330365 ^ 1264342497), Convert.ToString(reader[StringDecoder.Decode(149741408 ^ 149729382)]));

                            // Only an exactly empty string counts as a miss. Any other returned
                            // text, including whitespace, passes the check.
                            if (value == "")
                            {
                                ownerForm.Txterr.Text += StringDecoder.Decode(-459297281 ^ -459300833) + Convert.ToString(reader[StringDecoder.Decode(1264330365 ^ 1264339149)]) + StringDecoder.Decode(245029868 ^ 245016650);
                                ownerForm.Txterr.Refresh();
                                ownerForm.MainTabControl.SelectedIndex = 2;
                                ownerForm.Txterr.Focus();
                                ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
                                ownerForm.Txterr.ScrollToCaret();
                                allValid = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        reader.Close();
                        // Fourth check, with the same loop shape as the first two and
                        // IntSettings2.RetryCount as the last argument to TryLoadBill2.
                        sql = StringDecoder.Decode(-1482642865 ^ -1482630761);
                        sql += StringDecoder.Decode(unchecked(-(247494372)) ^ -247495104) + SessionState.ClientVersion
                        + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275169141);
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();

                        ownerForm.Lb.Text = StringDecoder.Decode(1164646136 << 4 ^ 1454471080);
                        ownerForm.Lb.Refresh();

                        while (reader.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();

                            found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-908130927 ^ -908124759), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883823445)]), Convert.ToString(reader[StringDecoder.Decode(-1833269755 ^ -1833244413)]), IntSettings2.RetryCount);
                            if (!(found))
                            {
                                ownerForm.Txterr.Text += StringDecoder.Decode(unchecked(-(224897777)) ^ -224896785) + Convert.ToString(reader[StringDecoder.Decode(1164646136 << 4 ^ 1454461654)]) + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718688934);
                                ownerForm.Txterr.Refresh();
                                ownerForm.MainTabControl.SelectedIndex = 2;
                                ownerForm.Txterr.Focus();
                                ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
                                ownerForm.Txterr.ScrollToCaret();
                                allValid = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        reader.Close();

                        // Fifth check, passing IntSettings2.PollIntervalMs as the last argument.
                        sql = StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262150192);
                        sql += StringDecoder.Decode(-958320926 ^ -958324290) + SessionState.ClientVersion
                         + StringDecoder.Decode(1612404971 ^ 1612393617);
                        command.CommandText = Convert.ToString(sql);
                        reader = command.ExecuteReader();

                        ownerForm.Lb.Text = StringDecoder.Decode(-1549443950 ^ -1549457356);
                        ownerForm.Lb.Refresh();

                        while (reader.Read())
                        {
                            System.Windows.Forms.Application.DoEvents();
                            found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-810081490 ^ -810076914), Convert.ToString(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727820987)]), Convert.ToString(reader[StringDecoder.Decode(1411227564 ^ 1411248298)]), IntSettings2.PollIntervalMs);
                            if (!(found))
                            {
                                ownerForm.Txterr.Text += StringDecoder.Decode(2131130859 << 2 ^ -65410484) + Convert.ToString(reader[StringDecoder.Decode(565976776 ^ 565983168)]) + StringDecoder.Decode(-516919413 ^ -516940995);
                                ownerForm.Txterr.Refresh();
                                ownerForm.MainTabControl.SelectedIndex = 2;
                                ownerForm.Txterr.Focus();
                                ownerForm.Txterr.Select(ownerForm.Txterr.TextLength, 0);
                                ownerForm.Txterr.ScrollToCaret();
                                allValid = false;
                                System.Windows.Forms.Application.DoEvents();
                            }
                        }
                        reader.Close();

                        // All five checks run to completion before this test, so the error box
                        // already holds every failure from every check. If any failed, a summary
                        // line and a message box are shown and the method returns without
                        // importing.
                        if (!(allValid))
                        {
                            ownerForm.Lb.Text = "";
                            ownerForm.Txterr.Text += StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632107263);
                            ownerForm.Txterr.Refresh();
                            Interaction.MsgBox(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487479972), MsgBoxStyle.OkOnly, StringDecoder.Decode(308656770 ^ 308656806));
                            ownerForm.MainTabControl.SelectedIndex = 2;
                            return;
                        }
                        // Reached only when every pre-check passed.
                        command.Dispose();
                    }
                }

                // Import stage. It runs when all columns were found and the pre-checks either were
                // skipped or all passed.
                using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
                {
                    connection.Open();

                    string sql;
                    // Here ClientVersion comes right after the first decoded fragment, and three
                    // more fragments follow it.
                    sql = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952995129) + SessionState.ClientVersion
                    + StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275193481);
                    sql += StringDecoder.Decode(1269474787 ^ 1269485745);
                    sql += StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668865752);
                    OleDbCommand command = new OleDbCommand(sql, connection);
                    OleDbDataReader reader;
                    reader = command.ExecuteReader();
                    DataTable table;

                    table = new DataTable();
                    // The query runs twice. This first pass loads every row into a DataTable only
                    // to count them, so the progress bar maximum is known before the second
                    // ExecuteReader streams the same rows. For example, 40 rows give Maximum 40,
                    // and the bar then moves from 1 to 40.
                    table.Load(reader);
                    totalCount = table.Rows.Count;
                    table.Dispose();
                    reader = command.ExecuteReader();

                    // With a count of zero the progress bar is left as it was. The loop below
                    // finds no rows, so only the elapsed-time status changes.
                    if (totalCount > 0)
                    {
                        ownerForm.ProgressIndicator.Maximum = totalCount;
                        ownerForm.ProgressIndicator.Visible = true;
                        ownerForm.Lb.Visible = true;
                    }

                    // SessionState.IsDirty is cleared before any row is saved, whether or not the
                    // loop goes on to save anything.
                    SessionState.IsDirty = false;
                    int rowIndex;
                    // rowIndex starts at 1 so it can be written straight to
                    // ProgressIndicator.Value. The last row sets Value equal to Maximum.
                    rowIndex = 1;

                    while (reader.Read())
                    {
                        // The label is rebuilt and repainted for every row: decoded text, the
                        // current row number, decoded text, the total, and closing decoded text.
                        ownerForm.Lb.Text = StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734201504) + Convert.ToString(rowIndex) + StringDecoder.Decode(unchecked(-(247494372)) ^ -247464712) + Convert.ToString(totalCount) + StringDecoder.Decode(-1223389719 ^ -1223362529);
                        ownerForm.Lb.Refresh();
                        ownerForm.ProgressIndicator.Value = rowIndex;
                        ownerForm.ProgressIndicator.Refresh();

                        // Five columns of the current row are passed to SaveBill in parameter
                        // order. SaveBill writes its own error detail only when the ERP reports a
                        // failure; this branch adds a line naming another column of the row. A
                        // failed save neither stops the loop nor changes allValid.
                        if (SaveBill(Convert.ToString(reader[StringDecoder.Decode(245029868 ^ 245019882)]), Convert.ToString(reader[StringDecoder.Decode(-810081490 ^ -810070602)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668919456)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-(-788213537)) ^ 788218241)]), Convert.ToString(reader[StringDecoder.Decode(-140707255 ^ -140733257)])) == false)
                        {
                            System.Windows.Forms.Application.DoEvents();
                            ownerForm.Txterr.Text += StringDecoder.Decode(-758617702 ^ -758619014) + Convert.ToString(reader[StringDecoder.Decode(-1549443950 ^ -1549454798)]) + StringDecoder.Decode(1513663460 ^ 1513728812);
                            ownerForm.Txterr.Refresh();
                        }

                        ownerForm.Refresh();
                        rowIndex++;
                    }

                    // The DateDiff interval comes from a decoded string. The result is divided by
                    // 60 and then formatted with a decoded pattern, so a difference of 150 becomes
                    // 2.5 before formatting.
                    elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(378943817 ^ 378943355), startTime, DateAndTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                    ownerForm.StatusLabel.Text = StringDecoder.Decode(-15295715 ^ -15297243) + Strings.Format(elapsedSeconds / 60d, StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734205278)) + StringDecoder.Decode(-810081490 ^ -810078860);
                    // The progress bar is hidden once every row has been handled, and the label
                    // gets its final decoded text before the reader closes.
                    ownerForm.ProgressIndicator.Visible = false;

                    ownerForm.Lb.Text = StringDecoder.Decode(1604961519 ^ 1604956875);
                    reader.Close();
                }
                // Recomputes the difference from startTime after the import connection has closed.
                // It overwrites the status label written inside the block, so the later
                // measurement is the one left on screen.
                elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(unchecked(-(643147530)) ^ -643148092), startTime, DateAndTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                ownerForm.StatusLabel.Text = StringDecoder.Decode(1295153676 ^ 1295152180) + Strings.Format(elapsedSeconds / 60d, StringDecoder.Decode(~-2086189176 ^ 2086188597)) + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734205254);
                ownerForm.Lb.Refresh();
            }
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal. For
        /// example, a'b becomes a''b, and text with no quote comes back unchanged. Null is returned
        /// as null, which string concatenation then treats as empty.
        /// </summary>
        private static string SqlQuote(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds one ERP sales document from the staging detail rows that share the same customer,
        /// organisation and date, then saves, submits and audits it. Returns false if the login
        /// fails or the save, submit or audit reports failure. Returns true once all three succeed.
        /// </summary>
        private bool SaveBill(string orgNumber, string customerNumber, string saleOrgNumber, string billDate, string invoiceKey)
        {
            // The current log text is captured and a line with the current time and billDate is
            // appended before any database or ERP call, so the line is written even when the save
            // later fails.
            object logText;
            logText = ownerForm.txtlog.Text;
            ownerForm.txtlog.Text = logText + System.Convert.ToString(DateAndTime.Now) + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36378204) + billDate + StringDecoder.Decode(1824279551 ^ 1824279025);

            try
            {
                // Any exception from here down ends in the catch below, which returns false
                // without writing an error line. This includes database errors, JSON parse errors,
                // a missing JSON level read through a null, and bad list indexes.
                using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
                {
                    connection.Open();
                    string sql;
                    sql = StringDecoder.Decode(-1025690180 ^ -1025692550);
                    sql += StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36378166) + SessionState.ClientVersion + StringDecoder.Decode(-217439239 ^ -217433591);
                    // customerNumber, orgNumber and billDate go through SqlQuote before being
                    // placed between decoded fragments, so values that contain apostrophes still
                    // form valid literals.
                    sql = sql + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36415762) + SqlQuote(customerNumber) + StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232526802) + SqlQuote(orgNumber) + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591013184) + SqlQuote(billDate) + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623821960);
                    sql += StringDecoder.Decode(-1549443950 ^ -1549416160);

                    OleDbCommand command = new OleDbCommand(sql, connection);
                    OleDbDataReader reader;
                    // This reader stays open while the login and request building below run, and
                    // it supplies one entry per row read.
                    reader = command.ExecuteReader();

                    K3CloudApiClient client;
                    // A new client is created and logged in on every SaveBill call, so each
                    // document saved costs its own login request to SessionState.ServerAddress.
                    client = new K3CloudApiClient(SessionState.ServerAddress);

                    string loginResult;
                    loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);

                    int loginStatus;
                    // The login response is parsed as JSON and one decoded property is read as an
                    // int. Only the value 1 continues; any other value returns false with no
                    // message in the error box.
                    loginStatus = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194057)].Value<int>();

                    if (loginStatus == 1)
                    {
                        string formId;
                        formId = StringDecoder.Decode(~-836359424 ^ 836294135);

                        // updateFields stays an empty array, and returnFields holds one object
                        // with a decoded key and value. Both go into the request under decoded
                        // keys.
                        JArray updateFields = new JArray();
                        JArray returnFields = new JArray();

                        JObject returnField = new JObject();
                        returnField.Add(StringDecoder.Decode(1164412270 ^ 1164412734), StringDecoder.Decode(1651179206 ^ 1651148916));
                        returnFields.Add(returnField);

                        // The nine option values are added to the request in order below. option2,
                        // option8 and option9 are sent as empty strings.
                        string option1;
                        option1 = StringDecoder.Decode(425400566 ^ 425400980);
                        string option2;
                        option2 = "";
                        string option3 = StringDecoder.Decode(1251109136 >> 6 ^ 19549130);
                        string option4 = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952930151);
                        string option5 = StringDecoder.Decode(1557292096 ^ 1557292578);
                        string option6 = StringDecoder.Decode(1241922757 ^ 1241923239);
                        string option7 = StringDecoder.Decode(-1833269755 ^ -1833270169);
                        string option8 = "";
                        string option9 = "";

                        JObject request = new JObject();
                        request.Add(StringDecoder.Decode(1557292096 ^ 1557292604), updateFields);
                        request.Add(StringDecoder.Decode(-1833269755 ^ -1833270107), returnFields);
                        request.Add(StringDecoder.Decode(-982309192 ^ -982309764), option1);
                        request.Add(StringDecoder.Decode(-1014904730 ^ -1014904188), option2);
                        request.Add(StringDecoder.Decode(1264330365 ^ 1264329857), option3);
                        request.Add(StringDecoder.Decode(586015962 ^ 586016752), option4);
                        request.Add(StringDecoder.Decode(-549623992 << 4 ^ -204048434), option5);
                        request.Add(StringDecoder.Decode(-853083340 ^ -853084066), option6);
                        request.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355156), option7);
                        request.Add(StringDecoder.Decode(751647727 ^ 751646787), option8);
                        request.Add(StringDecoder.Decode(-15295715 ^ -15296301), option9);

                        JObject model = new JObject();
                        int billId;
                        // billId is always 0 in the model built here.
                        billId = 0;
                        model.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764927583), billId);

                        // The billDate property goes into the model only when
                        // SessionState.Priority is 0. For any other value the date still filters
                        // the query above but is not sent.
                        if (SessionState.Priority == 0)
                        {
                            model.Add(StringDecoder.Decode(-982309192 ^ -982298220), billDate);
                        }

                        string customer;
                        customer = customerNumber;
                        model.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149403577), customer);
                        // orgRef wraps orgNumber in a one-property object. It goes into the model
                        // under two keys, and each entry later adds it under another key.
                        JObject orgRef = new JObject();

                        string text;
                        text = orgNumber;
                        orgRef.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877225), text);
                        model.Add(StringDecoder.Decode(1050486580 ^ 1050497496), orgRef);
                        model.Add(StringDecoder.Decode(1506986634 ^ 1506961496), StringDecoder.Decode(-9192908 >> 6 ^ -142910));
                        model.Add(StringDecoder.Decode(1612404971 ^ 1612446235), orgRef);

                        JObject saleOrgRef = new JObject();
                        saleOrgRef.Add(StringDecoder.Decode(1879443545 ^ 1879444565), saleOrgNumber);
                        model.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232579182), saleOrgRef);

                        // entries collects one JObject per row read. entryIndex counts rows so
                        // that model-level properties are taken from the first row only. If the
                        // query returns no rows, entries stays empty and no first-row properties
                        // are added, but the request is still saved.
                        JArray entries = new JArray();
                        short entryIndex;
                        entryIndex = 0;

                        while (reader.Read())
                        {
                            entryIndex++;
                            JObject entry = new JObject();

                            // The first row fills model-level properties: an org reference from
                            // one column, a plain value from another, a reference whose number
                            // comes from ErpGateway.QueryFirstValue with orgNumber, and the int
                            // from ErpGateway.QueryFirstInt(invoiceKey) wrapped in one object and
                            // placed under two keys.
                            if (entryIndex == 1)
                            {
                                JObject headOrgRef = new JObject();
                                text = System.Convert.ToString(reader[StringDecoder.Decode(-1549443950 ^ -1549454464)]);
                                headOrgRef.Add(StringDecoder.Decode(629784192 >> 5 ^ 19679736), text);
                                model.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19545624), headOrgRef);

                                model.Add(StringDecoder.Decode(~-2086189176 ^ 2086254919), Convert.ToString(reader[StringDecoder.Decode(586015962 ^ 585992818)]));

                                JObject currencyRef = new JObject();
                                text = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-1482642865 ^ -1482636033)]), StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535335776), orgNumber);
                                currencyRef.Add(StringDecoder.Decode(-1401177042 ^ -1401178078), text);
                                model.Add(StringDecoder.Decode(936446317 << 2 ^ -549170608), currencyRef);

                                JObject decimalRef = new JObject();
                                int decimals;
                                decimals = ErpGateway.QueryFirstInt(invoiceKey);
                                decimalRef.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631605388), decimals);
                                model.Add(StringDecoder.Decode(751647727 ^ 751640857), decimalRef);
                                model.Add(StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735752204), decimalRef);
                                // A column whose first two characters equal one decoded prefix is
                                // copied to the model as a string. A column matching a second
                                // prefix is wrapped in an object under a decoded key. Either way
                                // the property name drops the first two characters: a 9-character
                                // column becomes a 7-character key through Substring(2, Length -
                                // 2).
                                for (int i = 0; i <= reader.FieldCount - 1; i++)
                                {
                                    string fieldName = reader.GetName(i);
                                    // A column name shorter than two characters makes Substring(0,
                                    // 2) throw ArgumentOutOfRangeException. A stripped name that
                                    // matches a key already in the model makes JObject.Add throw.
                                    // Both end in the outer catch with a false result.
                                    if (fieldName.Substring(0, 2) == StringDecoder.Decode(751647727 ^ 751649717))
                                    {
                                        model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
                                    }
                                    if (fieldName.Substring(0, 2) == StringDecoder.Decode(1241922757 ^ 1241924775))
                                    {
                                        JObject fieldRef = new JObject();

                                        string refKey = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718681830);
                                        string refValue;
                                        refValue = System.Convert.ToString(reader[fieldName]);
                                        fieldRef[refKey] = refValue;
                                        model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                    }
                                }
                            }

                            // From here every row, the first one included, builds its own entry,
                            // starting with a reference object filled from one column.
                            text = System.Convert.ToString(reader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36382436)]);
                            JObject materialRef = new JObject();
                            materialRef.Add(StringDecoder.Decode(1889502137 ^ 1889503157), text);
                            entry.Add(StringDecoder.Decode(-1833269755 ^ -1833238925), materialRef);

                            ErpGateway.TryLoadBill2(StringDecoder.Decode(-459297281 ^ -459293729), System.Convert.ToString(reader[StringDecoder.Decode(-516919413 ^ -516929917)]), System.Convert.ToString(reader[StringDecoder.Decode(unchecked(-(643147530)) ^ -643155984)]), IntSettings2.PollIntervalMs);
                            // The number in the unit reference is the same
                            // StringSettings.RegionCode value for every row.
                            text = StringSettings.RegionCode;
                            JObject unitRef = new JObject();
                            unitRef.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222786648), text);
                            entry.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734191500), unitRef);

                            long basePrice;
                            // ErpGateway.QueryFirstBillId returns a long from orgNumber, three
                            // columns, an empty string and 0. taxPrice subtracts one numeric
                            // column from it, so 120 and 20 give 100. The same taxPrice goes into
                            // the entry under two keys.
                            basePrice = ErpGateway.QueryFirstBillId(orgNumber, System.Convert.ToString(reader[StringDecoder.Decode(1251109136 >> 6 ^ 19559666)]), System.Convert.ToString(reader[StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535313868)]), System.Convert.ToString(reader[StringDecoder.Decode(425400566 ^ 425424416)]), "", 0);
                            double taxPrice;
                            taxPrice = basePrice - System.Convert.ToDouble(reader[StringDecoder.Decode(1506986634 ^ 1507052174)]);

                            entry.Add(StringDecoder.Decode(1264330365 ^ 1264396091), taxPrice);

                            double quantity;
                            quantity = Convert.ToDouble(reader[StringDecoder.Decode(1314915865 ^ 1314941147)]);
                            entry.Add(StringDecoder.Decode(672908641 ^ 672906703), quantity);
                            entry.Add(StringDecoder.Decode(1740485071 ^ 1740491121), Convert.ToDouble(reader[StringDecoder.Decode(420268606 << 5 ^ 563685644)]));

                            // The two properties below are added only when this column is not
                            // empty. Convert.ToString turns DBNull into an empty string, so a null
                            // value also leaves both properties out.
                            text = System.Convert.ToString(reader[StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218740408)]);

                            if (text != "")
                            {
                                entry.Add(StringDecoder.Decode(1411227564 ^ 1411245950), text);
                                entry.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548856939), Convert.ToString(reader[StringDecoder.Decode(1897733698 << 4 ^ 298962256)]));
                            }

                            text = System.Convert.ToString(reader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643451741)]);

                            JObject netPriceRef = new JObject();
                            netPriceRef.Add(StringDecoder.Decode(437428798 ^ 437429810), text);
                            entry.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895295958), netPriceRef);

                            text = Convert.ToString(reader[StringDecoder.Decode(2131130859 << 2 ^ -65435318)]);
                            JObject taxRateRef = new JObject();

                            // taxRateRef holds another object rather than a plain value, so this
                            // property is nested two levels deep.
                            JObject taxRateNumber = new JObject();
                            taxRateNumber.Add(StringDecoder.Decode(446273902 ^ 446274914), text);
                            taxRateRef.Add(StringDecoder.Decode(-549623992 << 4 ^ -204075620), taxRateNumber);

                            entry.Add(StringDecoder.Decode(-810081490 ^ -810067356), taxRateRef);
                            text = System.Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632115705)]);

                            // The discount reference is added only when its column is not empty,
                            // using the same DBNull-to-empty rule as above.
                            if (text != "")
                            {
                                JObject discountRef = new JObject();
                                discountRef.Add(StringDecoder.Decode(1557292096 ^ 1557291084), text);
                                entry.Add(StringDecoder.Decode(1897733698 << 4 ^ 298949956), discountRef);
                            }

                            // Several entry properties do not depend on the row: a fixed decoded
                            // number in stockUnitRef, the customer value, a fixed decoded value,
                            // orgNumber in stockRef, a second fixed decoded value, and the shared
                            // orgRef.
                            JObject stockUnitRef = new JObject();

                            text = StringDecoder.Decode(1506986634 ^ 1506997684);
                            stockUnitRef.Add(StringDecoder.Decode(1456900792 ^ 1456901812), text);
                            entry.Add(StringDecoder.Decode(-1549443950 ^ -1549458126), stockUnitRef);
                            entry.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695233308), customer);
                            entry.Add(StringDecoder.Decode(1824279551 ^ 1824273039), StringDecoder.Decode(420268606 << 5 ^ 563697898));

                            JObject stockRef = new JObject();
                            text = orgNumber;
                            stockRef.Add(StringDecoder.Decode(-1014904730 ^ -1014903702), text);
                            entry.Add(StringDecoder.Decode(951930285 ^ 951923745), stockRef);

                            string remark;
                            remark = System.Convert.ToString(reader[StringDecoder.Decode(-853083340 ^ -853088244)]);
                            entry.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36415546), remark);
                            entry.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535334172), StringDecoder.Decode(1340944928 ^ 1340951510));

                            entry.Add(StringDecoder.Decode(760075001 >> 2 ^ 189992620), orgRef);
                            entry.Add(StringDecoder.Decode(951930285 ^ 951864561), taxPrice);

                            // Same prefix mapping as for the model, but with two other decoded
                            // prefixes and writing into the entry. The short-name and
                            // duplicate-key exceptions apply here too.
                            for (int i = 0; i <= reader.FieldCount - 1; i++)
                            {
                                string fieldName = reader.GetName(i);

                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264250323))
                                {
                                    entry.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(-958320926 ^ -958311456))
                                {
                                    JObject fieldRef = new JObject();

                                    string refKey = StringDecoder.Decode(1604961519 ^ 1604960483);
                                    string refValue;
                                    refValue = Convert.ToString(reader[fieldName]);
                                    fieldRef[refKey] = refValue;
                                    entry.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                }
                            }

                            entries.Add(entry);
                        }
                        // The entry array joins the model only after the reader is exhausted, and
                        // the model is attached to the request last.
                        model.Add(StringDecoder.Decode(~-1508531829 ^ 1508557330), entries);
                        request.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308676), model);
                        string json;
                        // The request is serialized without indentation. Every occurrence of one
                        // decoded substring in the whole JSON text is then replaced with another,
                        // which affects keys and values alike.
                        json = request.ToString(Newtonsoft.Json.Formatting.None);

                        json = json.Replace(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33226581), StringDecoder.Decode(1506986634 ^ 1506981818));
                        string saveResult;
                        // Save receives formId and the JSON text. The reply is parsed, and success
                        // is read from a three-level path.
                        saveResult = client.Save(formId, json);
                        JObject result;
                        result = JObject.Parse(saveResult);

                        bool isSuccess;
                        isSuccess = result[StringDecoder.Decode(-516919413 ^ -516921243)][StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887032)][StringDecoder.Decode(unchecked(-(-222785620)) ^ 222787658)].Value<bool>();

                        if (isSuccess)
                        {
                            int newId;
                            // On success the new id and the number from the first success entity
                            // are read. The number, not the id, goes into the Submit and Audit
                            // arguments.
                            newId = result[StringDecoder.Decode(565976776 ^ 565975334)][StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618309)].Value<int>();

                            JArray successEntities;
                            successEntities = JArray.Parse(result[StringDecoder.Decode(-74199989 ^ -74200155)][StringDecoder.Decode(~-1307809919 ^ 1307805634)].ToString());

                            string billNumber;
                            billNumber = successEntities[0][StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952957481)].ToString();

                            // Submit runs before Audit because the ERP audits a submitted document.
                            // A rejected Submit or Audit shows its first error and returns false.
                            JObject stepResult;
                            // The Submit argument is the bill number placed between two decoded
                            // fragments. Audit builds its own argument the same way with different
                            // fragments.
                            stepResult = JObject.Parse(client.Submit(formId, StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474756445) + billNumber + StringDecoder.Decode(1164412270 ^ 1164414444)));
                            if (stepResult[StringDecoder.Decode(-516919413 ^ -516921243)][StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887032)][StringDecoder.Decode(unchecked(-(-222785620)) ^ 222787658)].Value<bool>())
                            {
                                stepResult = JObject.Parse(client.Audit(formId, StringDecoder.Decode(-122797193 ^ -122795213) + billNumber + StringDecoder.Decode(-1401177042 ^ -1401178828)));
                            }
                            // stepResult holds the reply from whichever call ran last. When Submit
                            // fails, Audit is skipped and this test reads the Submit reply.
                            if (!stepResult[StringDecoder.Decode(-516919413 ^ -516921243)][StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887032)][StringDecoder.Decode(unchecked(-(-222785620)) ^ 222787658)].Value<bool>())
                            {
                                // Only the first error in the array is shown. An empty array makes
                                // the [0] index throw, which ends in the catch with no message.
                                JArray stepErrors = JArray.Parse(stepResult[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887016)][StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623806722)]
                                [StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895274714)].ToString());
                                ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.Decode(300211582 >> 5 ^ 9373243) + stepErrors[0][StringDecoder.Decode(1411227564 ^ 1411225016)].ToString() + StringDecoder.Decode(-140707255 ^ -140707769);
                                ownerForm.MainTabControl.SelectedIndex = 2;
                                return false;
                            }
                            // A saved document is logged with newId and billNumber. Its save in
                            // the ERP stands even if a later row fails.
                            ownerForm.txtlog.Text = ownerForm.txtlog.Text + StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120604161) + newId + StringDecoder.Decode(unchecked(-(247494372)) ^ -247496148) + billNumber + StringDecoder.Decode(463176879 ^ 463177377);

                            // When SessionState.IsPosted is set, the log box scrolls to its end
                            // and tab index 1 is selected.
                            if (SessionState.IsPosted)
                            {
                                ownerForm.txtlog.Focus();
                                ownerForm.txtlog.Select(ownerForm.txtlog.TextLength, 0);
                                ownerForm.txtlog.ScrollToCaret();
                                ownerForm.MainTabControl.SelectedIndex = 1;
                            }

                            // Returns true only after Save, Submit and Audit have all reported
                            // success.
                            return true;
                        }
                        else
                        {
                            // On a failed save, the first error in the reply's error array is
                            // read, and an empty array throws into the catch.
                            JArray errors = JArray.Parse(result[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138887016)][StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623806722)]
                            [StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895274714)].ToString());

                            string errorMessage = errors[0][StringDecoder.Decode(1411227564 ^ 1411225016)].ToString();

                            ownerForm.Txterr.Text = ownerForm.Txterr.Text + StringDecoder.Decode(300211582 >> 5 ^ 9373243) + errorMessage + StringDecoder.Decode(-140707255 ^ -140707769);
                            ownerForm.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                    }
                    else
                    {
                        // A login status other than 1 returns false without writing anything to
                        // the error box, and leaving the using block closes the connection.
                        return false;
                    }
                }
            }
            catch (Exception)
            {
                // Every exception returns false with no detail, so the line RunSync adds for the
                // row is then the only trace in the error box.
                return false;
            }
        }
    }
}
