/*
 * Imports documents from an OLE DB source into a K3Cloud server through the Kingdee Web API client
 * and reports all progress in controls of a WinForms host form. RunImport first applies a session
 * guard. It then queries the source to confirm that twenty expected columns are present.
 * Optionally it runs six lookup passes that check referenced values through ErpGateway. Finally it
 * streams the import rows and calls ImportBill once per row. ImportBill logs in, rebuilds one
 * document as JSON from a second query, then saves, submits and audits it, using LoadSourceLinkA
 * or LoadSourceLinkB for linked rows; those two pass their results back through shared fields in
 * App.Records.SessionState.
 */
namespace DataImport4
{
    sealed class DataImporter
    {
        /// <summary>
        /// Form whose labels, text boxes, tab control and progress bar receive every status, log
        /// and error text; RunImport and ImportBill read its controls directly, so it must be
        /// assigned before RunImport gets past the opening guard.
        /// </summary>
        public K3Cloud数据接口.MainForm HostForm;
        /// <summary>
        /// Runs the whole import on the calling thread and updates HostForm controls directly, so
        /// it expects to be called on the thread that owns the form; the Application.DoEvents calls
        /// inside the loops let the form repaint and handle input while database and server calls
        /// are in progress.
        /// </summary>
        public void RunImport()
        {
            // Row total of the final import query; it sets the progress bar maximum and appears as
            // the total in the per-row status text.
            int rowCount = 0;
            // Holds the DateAndTime.DateDiff result between startTime and the end of the run; it
            // is divided by 60 for display.
            double elapsedSeconds = 0;
            System.DateTime startTime = default(System.DateTime);
            // Set true before the checks start and turned false by any failed check; it decides
            // both whether the column check passed and whether the second pass lets the import go
            // ahead.
            bool allValid;
            // One flag per expected column, indexed the same way as the switch cases below; the
            // column loop sets a slot to true when it meets the matching name, and a slot left
            // false produces one message.
            bool[] columnFound = new bool[26];
            // Guard: when FailureCount is above 10 and slot 40 of ActivatedLetters is false, a
            // warning box is shown and nothing else runs. For example, FailureCount 11 with slot
            // 40 false blocks the run, while FailureCount 10 lets it continue whatever slot 40
            // holds.
            if ((App.Records.SessionState.FailureCount > 10) && (!App.Records.SessionState.ActivatedLetters[40]))
            {
                System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824279551), Resources.StringDecoder.urBtFrITOD((780298172 - -225344164) ^ 1005642308), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
            }
            else
            {
                // Taken before any database work, so the elapsed time shown at the end covers the
                // column check and the optional passes as well as the import itself.
                startTime = System.DateTime.Now;
                HostForm.Lb.Visible = true;
                HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631602756);
                // Both text boxes are cleared and given fixed header lines, with Refresh after
                // each group, so the text is painted before the blocking database calls below keep
                // the UI thread busy.
                HostForm.Txterr.Text = "";
                HostForm.txtlog.Text = "";
                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(539804118 ^ 539799376);
                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459297369);
                HostForm.Txterr.Refresh();
                HostForm.txtlog.Text = HostForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD((-1743631504 + -263379106) ^ -2007032760);
                HostForm.txtlog.Text = HostForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461891297);
                HostForm.txtlog.Refresh();
                allValid = true;
                HostForm.Lb.Refresh();
                HostForm.Refresh();
                // First connection: the source query is run only to learn its column names.
                // CommandTimeout 0 below lets the command wait without a time limit, as ADO.NET
                // defines for a zero value.
                using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(App.Records.SessionState.ConnectionString)))
                {
                    connection.Open();
                    // The query text is joined from fixed pieces with DataSourceName placed in the
                    // middle, so the same check applies to whichever source the session names.
                    string sql = Resources.StringDecoder.urBtFrITOD(951930285 ^ 951927745);
                    sql = sql + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770646980) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD((-1743631504 + -263379106) ^ -2007008168);
                    System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(sql), connection);
                    command.CommandTimeout = 0;
                    System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                    System.Data.DataTable table = new System.Data.DataTable();
                    // Load reads the whole result into the table, but only table.Columns is used
                    // afterwards.
                    table.Load(reader);
                    int index = 0;
                    // Matches each column name against the fixed names with string ==, so case and
                    // spacing must match exactly. A name that matches nothing is ignored, and a
                    // repeated name just sets the same flag again.
                    while (index <= table.Columns.Count - 1)
                    {
                        string columnName = table.Columns[index].ColumnName;
                        if (columnName == Resources.StringDecoder.urBtFrITOD((-27575765 + -8800791) ^ -36397428))
                            columnFound[0] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644703922))
                            columnFound[1] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(565976776 ^ 565997664))
                            columnFound[2] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944588907))
                            columnFound[3] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(-(-788213537) ^ 788203049))
                            columnFound[4] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718708820))
                            columnFound[5] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735725020))
                            columnFound[6] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482636157))
                            columnFound[7] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(672908641 ^ 672902071))
                            columnFound[8] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(425400566 ^ 425424424))
                            columnFound[9] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570666653))
                            columnFound[10] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321779458))
                            columnFound[11] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD((1261092703 ^ -1175760163) ^ -222198928))
                            columnFound[12] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD((1057489755 - -204641045) ^ 1262141184))
                            columnFound[13] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604966359))
                            columnFound[14] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456923718))
                            columnFound[15] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264339323))
                            columnFound[16] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164413900))
                            columnFound[17] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557269330))
                            columnFound[18] = true;
                        else if (columnName == Resources.StringDecoder.urBtFrITOD(586015962 ^ 586020762))
                            columnFound[19] = true;
                        index++;
                    }
                    // Turns each false flag into its own message in Txterr, so the user sees every
                    // missing column at once instead of only the first. For example, if only the
                    // columns for slots 3 and 7 are absent, two messages are appended in that
                    // order and allValid becomes false.
                    index = 0;
                    while (index <= columnFound.Length - 1)
                    {
                        if (!columnFound[index])
                        {
                            switch (index)
                            {
                                case 0:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-1743631504 + -263379106) ^ -2007032368);
                                        allValid = false;
                                        break;
                                    }
                                case 1:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-(224897777) ^ -224904631);
                                        allValid = false;
                                        break;
                                    }
                                case 2:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508612647);
                                        allValid = false;
                                        break;
                                    }
                                case 3:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122802975);
                                        allValid = false;
                                        break;
                                    }
                                case 4:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967504432);
                                        allValid = false;
                                        break;
                                    }
                                case 5:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(751647727 ^ 751653935);
                                        allValid = false;
                                        break;
                                    }
                                case 6:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-1410744610 ^ -735728021) ^ 2144108381);
                                        allValid = false;
                                        break;
                                    }
                                case 7:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-(-1035356050)) ^ 1035351936);
                                        allValid = false;
                                        break;
                                    }
                                case 8:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735725350);
                                        allValid = false;
                                        break;
                                    }
                                case 9:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((1437600474 ^ -1894121271) ^ -626361737);
                                        allValid = false;
                                        break;
                                    }
                                case 10:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-(224897777) ^ -224892831);
                                        allValid = false;
                                        break;
                                    }
                                case 11:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(308656770 ^ 308660750);
                                        allValid = false;
                                        break;
                                    }
                                case 12:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644703402);
                                        allValid = false;
                                        break;
                                    }
                                case 13:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770637756);
                                        allValid = false;
                                        break;
                                    }
                                case 14:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375055307);
                                        allValid = false;
                                        break;
                                    }
                                case 15:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(308656770 ^ 308660838);
                                        allValid = false;
                                        break;
                                    }
                                case 16:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014908566);
                                        allValid = false;
                                        break;
                                    }
                                case 17:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-(-1035356050) ^ 1035356452);
                                        allValid = false;
                                        break;
                                    }
                                case 18:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217427263);
                                        allValid = false;
                                        break;
                                    }
                                case 19:
                                    {
                                        HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770649288);
                                        allValid = false;
                                        break;
                                    }
                            }
                        }
                        index = index + 1;
                    }
                    // Table and reader are released here, before the using block closes the
                    // connection.
                    table.Dispose();
                    reader.Close();
                }
                // A failed column check shows a message box, clears the status label and switches
                // to tab 2, where Txterr lists the missing columns; no code runs after this
                // branch, so nothing is imported.
                if (!allValid)
                {
                    Microsoft.VisualBasic.Interaction.MsgBox(Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944613841), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727810967));
                    HostForm.Lb.Text = "";
                    HostForm.Lb.Refresh();
                    HostForm.MainTabControl.SelectedIndex = 2;
                    HostForm.Refresh();
                }
                else
                {
                    // TxtAbort gets a fixed starting text and tab 1 is shown before any row is
                    // sent; ImportBill later appends the number of each rejected document to
                    // TxtAbort.
                    HostForm.TxtAbort.Text = Resources.StringDecoder.urBtFrITOD((-(-1883824131)) ^ 1883804007);
                    HostForm.MainTabControl.SelectedIndex = 1;
                    // Optional second pass: six queries on the source, each checked row by row
                    // before anything is imported. All six run to the end even after a failure, so
                    // Txterr collects every problem, and only then does a failure stop the run.
                    if (App.Records.SessionState.SecondPassEnabled)
                    {
                        allValid = true;
                        // All six passes share this connection and one command object; only
                        // CommandText changes between them.
                        using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(System.Convert.ToString(App.Records.SessionState.ConnectionString)))
                        {
                            connection.Open();
                            string sql = Resources.StringDecoder.urBtFrITOD(425400566 ^ 425421194);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(-(718374578) ^ -718375406) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD((51857068 - 526615493) ^ -474762413);
                            System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(System.Convert.ToString(sql), connection);
                            System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                            // The status label names the current pass and is refreshed at once,
                            // because the loop below keeps the UI thread busy apart from its
                            // DoEvents calls.
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD((-1743631504 + -263379106) ^ -2007039216);
                            HostForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // Checks one row through TryLoadBill2 with a fixed first argument,
                                // two columns of the row and a value from IntSettings2; false
                                // marks the row as failing. Convert.ToString turns a DBNull column
                                // into an empty string, so a null value is passed as empty text
                                // instead of throwing.
                                bool found = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(586015962 ^ 586008104), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518659193)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644704024)]), App.IntSettings.IntSettings2.TimeoutSeconds);
                                if (!found)
                                {
                                    // A failing row adds one line to Txterr: a fixed prefix, one
                                    // column of the row and a fixed suffix. The form then switches
                                    // to tab 2 and puts the caret at the end of Txterr, so
                                    // ScrollToCaret brings the newest line into view.
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-666112423 - -1298223318) ^ 632107727) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((425400566 ^ 425424424))]) + Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217427433);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            // The reader is closed before the command runs again, because this
                            // connection is reused and an OLE DB connection in ADO.NET allows only
                            // one open reader at a time.
                            reader.Close();
                            sql = Resources.StringDecoder.urBtFrITOD((-(-1883824131)) ^ 1883804189);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340947836) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144083909);
                            command.CommandText = sql;
                            reader = command.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560393015);
                            HostForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // Second pass: same pattern with its own query and fixed texts,
                                // passing BatchSize as the last argument of TryLoadBill2.
                                bool found = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD((-599119846 ^ -148132951) ^ 727813157), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958324672)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-1410744610 ^ -735728021) ^ 2144108467)]), App.IntSettings.IntSettings2.BatchSize);
                                if (!found)
                                {
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-553220053 ^ -553220661)) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((1456900792 ^ 1456899098))]) + Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787204725);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            reader.Close();
                            sql = Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087937826);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264331041) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076009747);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314918767);
                            HostForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // Third pass: the last argument to TryLoadBill2 is the literal 1
                                // rather than a setting.
                                bool exists = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD((-2018711621 ^ -145001115) ^ 1895269720), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked((-2039083828) + 1938528375) ^ -100545603)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050495026)]), 1);
                                if (!exists)
                                {
                                    // Unlike the other passes, this message starts with the row's
                                    // column value and has no fixed prefix.
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(245029868 ^ 245019922)]) + Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734190052);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            reader.Close();
                            sql = Resources.StringDecoder.urBtFrITOD((399096865 + -990121865) ^ -591011918);
                            sql = sql + Resources.StringDecoder.urBtFrITOD((-1458983880 ^ -1983958851) ^ 548836313) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740489389);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD((-678514653 - -1189823497) ^ 511281062);
                            HostForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // Fourth pass uses QueryFirstValue instead of TryLoadBill2. Only
                                // an empty string counts as not found; any other text, even
                                // whitespace, counts as found.
                                string value = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120630191)]), Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967515176), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241928643)]));
                                if (value == "")
                                {
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-1384095688 ^ -1384092200)) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-958320926 ^ -958316462))]) + Resources.StringDecoder.urBtFrITOD((300211582 >> 5) ^ 9393485);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            reader.Close();
                            sql = Resources.StringDecoder.urBtFrITOD(-(1591876197) ^ -1591896509);
                            sql = sql + Resources.StringDecoder.urBtFrITOD(-(1535323844) ^ -1535320480) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295126046);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560403785);
                            HostForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // Fifth pass: TryLoadBill2 again, with aurp2kQuyg from
                                // IntSettings2 as the last argument.
                                bool exists = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD((-599119846 ^ -148132951) ^ 727817099), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651164048)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549454444)]), App.IntSettings.IntSettings2.aurp2kQuyg);
                                if (!exists)
                                {
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((-(-1035356050) ^ 1035356786)) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((300211582 >> 5) ^ 9378749)]) + Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891466669);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            reader.Close();
                            sql = Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952957253);
                            sql = sql + Resources.StringDecoder.urBtFrITOD((~(-836359424)) ^ 836361123) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958309736);
                            command.CommandText = System.Convert.ToString(sql);
                            reader = command.ExecuteReader();
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087937298);
                            HostForm.Lb.Refresh();
                            while (reader.Read())
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // Sixth pass passes PollIntervalMs, the same setting ImportBill
                                // passes in its own per-row TryLoadBill2 call.
                                bool exists = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087961492), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190012854)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(539804118 ^ 539799248)]), App.IntSettings.IntSettings2.PollIntervalMs);
                                if (!exists)
                                {
                                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879442873) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65417564)]) + Resources.StringDecoder.urBtFrITOD((479456805 ^ -2061691597) ^ -1718710368);
                                    HostForm.Txterr.Refresh();
                                    HostForm.MainTabControl.SelectedIndex = 2;
                                    HostForm.Txterr.Focus();
                                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                                    HostForm.Txterr.ScrollToCaret();
                                    allValid = false;
                                    System.Windows.Forms.Application.DoEvents();
                                }
                            }
                            reader.Close();
                            // Any failure across the six passes ends the run here, with a closing
                            // line in Txterr, a message box and tab 2 shown, so no document is
                            // sent; the return leaves the using block, which still disposes the
                            // connection.
                            if (!allValid)
                            {
                                HostForm.Lb.Text = "";
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD((1740485071 ^ 1740488223));
                                HostForm.Txterr.Refresh();
                                Microsoft.VisualBasic.Interaction.MsgBox(Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638928093), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638924551));
                                HostForm.MainTabControl.SelectedIndex = 2;
                                return;
                            }
                            command.Dispose();
                        }
                    }
                    // Main import: a further connection, opened whether or not the second pass
                    // ran.
                    using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ConnectionString))
                    {
                        connection.Open();
                        // The import query is joined from five pieces, with DataSourceName after
                        // the first.
                        string sql = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456930398) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623811346) + Resources.StringDecoder.urBtFrITOD(463176879 ^ 463204861) + Resources.StringDecoder.urBtFrITOD((~1518635174) ^ -1518665181) + Resources.StringDecoder.urBtFrITOD(-(1136617759) ^ -1136598195);
                        System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, connection);
                        System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                        System.Data.DataTable table = new System.Data.DataTable();
                        table.Load(reader);
                        // The same command is executed twice. The first result is loaded into a
                        // table only to count rows for the progress bar; the second is streamed
                        // row by row. If the source changes between the two runs, the count can
                        // differ from what the loop reads.
                        rowCount = table.Rows.Count;
                        table.Dispose();
                        reader = command.ExecuteReader();
                        // With zero rows, Maximum and visibility are left as they were, and the
                        // loop below does not run.
                        if (rowCount > 0)
                        {
                            HostForm.ProgressIndicator.Maximum = rowCount;
                            HostForm.ProgressIndicator.Visible = true;
                            HostForm.Lb.Visible = true;
                        }
                        // IsBusy is set to false before the row loop starts; nothing in this
                        // method sets it back to true.
                        App.Records.SessionState.IsBusy = false;
                        // Counting starts at 1, so the progress value equals Maximum on the last
                        // row: with 3 rows the bar takes the values 1, 2 and 3. ProgressBar.Value
                        // must stay within Minimum and Maximum, so streaming more rows than
                        // rowCount would throw.
                        int rowIndex = 1;
                        while (reader.Read())
                        {
                            // Status text shows the current row number and the total, joined with
                            // fixed text pieces.
                            HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066751717) + System.Convert.ToString(rowIndex) + Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833241631) + System.Convert.ToString(rowCount) + Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718710560);
                            HostForm.Lb.Refresh();
                            HostForm.ProgressIndicator.Value = rowIndex;
                            HostForm.ProgressIndicator.Refresh();
                            // Six columns are passed as strings in the order orgNumber, dateText,
                            // billNo, partnerNumber, lookupText, typeNumber. A false result only
                            // appends a line to Txterr and the loop goes on, so one failed
                            // document does not stop the others.
                            if (!ImportBill(System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076004571)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-459297281 ^ -459291801))]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((unchecked((-1386725872) + -1758807913) ^ 1149409287))]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549172374)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050495434)]), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264330975)])))
                            {
                                System.Windows.Forms.Application.DoEvents();
                                // The failure line names the row by one column; when ImportBill
                                // failed at Save, Submit or Audit, it has already written a more
                                // detailed server message above this line.
                                HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824278047) + System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(586015962 ^ 585992826)]) + Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764911799);
                                HostForm.Txterr.Refresh();
                            }
                            HostForm.Refresh();
                            rowIndex++;
                        }
                        // DateDiff uses a fixed interval text from StringDecoder; the result is
                        // divided by 60 before formatting with a fixed pattern, so a DateDiff
                        // result of 90 is formatted from 1.5.
                        elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD((-(718374578) ^ -718375044)), startTime, System.DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                        HostForm.StatusLabel.Text = Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375057579) + Microsoft.VisualBasic.Strings.Format((elapsedSeconds) / (60), Resources.StringDecoder.urBtFrITOD((629784192 >> 5) ^ 19678134)) + Resources.StringDecoder.urBtFrITOD((-1529850518 >> 1) ^ -764926737);
                        HostForm.ProgressIndicator.Visible = false;
                        HostForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(245029868 ^ 245018056);
                        reader.Close();
                    }
                    // Elapsed time is computed and shown again after the connection has closed,
                    // with its own fixed texts, so this status text replaces the one set inside
                    // the block.
                    elapsedSeconds = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD((-(-222785620) ^ 222789222)), startTime, System.DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                    HostForm.StatusLabel.Text = Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612404435) + Microsoft.VisualBasic.Strings.Format((elapsedSeconds) / (60), Resources.StringDecoder.urBtFrITOD(446273902 ^ 446273324)) + Resources.StringDecoder.urBtFrITOD((unchecked(-666112423 - -1298223318) ^ 632107381));
                    HostForm.Lb.Refresh();
                }
            }
        }
        /// <summary>
        /// Imports one document: it reads the document's rows filtered by orgNumber and billNo,
        /// logs in, builds a save request with a header model and one entry per row, then calls
        /// Save, Submit and Audit. It returns true only when all three report success; a failed
        /// login or a rejected call returns false, while malformed data or replies throw.
        /// </summary>
        bool ImportBill(string orgNumber, string dateText, string billNo, string partnerNumber, string lookupText, string typeNumber)
        {
            // A timestamped line with billNo is logged before any database or server call, so a
            // document that later fails still appears in txtlog.
            System.Windows.Forms.TextBox logBox = HostForm.txtlog;
            logBox.Text = logBox.Text + System.Convert.ToString(System.DateTime.Now) + Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638930579) + billNo + Resources.StringDecoder.urBtFrITOD(437428798 ^ 437428272);
            using (System.Data.OleDb.OleDbConnection connection = new System.Data.OleDb.OleDbConnection(App.Records.SessionState.ConnectionString))
            {
                connection.Open();
                // Each single quote in orgNumber and billNo is doubled before the value is joined
                // into the query text; DataSourceName is joined as it stands.
                string sql = Resources.StringDecoder.urBtFrITOD((922480922 - -296287536) ^ 1218770828) + Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879445895) + App.Records.SessionState.DataSourceName + Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643459067) + Resources.StringDecoder.urBtFrITOD(-(1644715538) ^ -1644701734) + orgNumber.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718401770) + billNo.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764911423);
                sql = sql + Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461896909);
                System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand(sql, connection);
                // The reader is opened here and read later, inside the entry loop; it is not
                // closed explicitly, and disposing the connection at the end of the using block
                // ends it.
                System.Data.OleDb.OleDbDataReader reader = command.ExecuteReader();
                // A new client logs in for every document with the session credentials. The login
                // reply must hold 1 in the checked field; any other value returns false without
                // writing to Txterr or TxtAbort.
                Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerUrl);
                string loginResult = client.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
                int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952930067)]);
                if (loginType == 1)
                {
                    string formId = Resources.StringDecoder.urBtFrITOD((-1576200930 >> 6) ^ -24624444);
                    // updateFields stays empty, and returnFields holds one object with a single
                    // fixed key and value.
                    Newtonsoft.Json.Linq.JArray updateFields = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JArray returnFields = new Newtonsoft.Json.Linq.JArray();
                    Newtonsoft.Json.Linq.JObject returnField = new Newtonsoft.Json.Linq.JObject();
                    returnField.Add(Resources.StringDecoder.urBtFrITOD((~1518635174) ^ -1518635767), Resources.StringDecoder.urBtFrITOD((-27575765 + -8800791) ^ -36403546));
                    returnFields.Add(returnField);
                    // Nine fixed option values, one of them empty, are added to the request below,
                    // each under its own key and in this order; JObject keeps insertion order when
                    // serialized.
                    string saveOption1 = Resources.StringDecoder.urBtFrITOD(463176879 ^ 463177421);
                    string saveOption2 = "";
                    string saveOption3 = Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15296141);
                    string saveOption4 = Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12473751);
                    string saveOption5 = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944616633);
                    string saveOption6 = Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516919831);
                    string saveOption7 = Resources.StringDecoder.urBtFrITOD((300211582 >> 5) ^ 9381001);
                    string saveOption8 = Resources.StringDecoder.urBtFrITOD(463176879 ^ 463204971);
                    string saveOption9 = Resources.StringDecoder.urBtFrITOD((-983556502 ^ -1990073587) ^ 1275199237);
                    Newtonsoft.Json.Linq.JObject request = new Newtonsoft.Json.Linq.JObject();
                    request.Add(Resources.StringDecoder.urBtFrITOD((420268606 << 5) ^ 563692988), updateFields);
                    request.Add(Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612405323), returnFields);
                    request.Add(Resources.StringDecoder.urBtFrITOD(780298172 - -225344164 ^ 1005641892), saveOption1);
                    request.Add(Resources.StringDecoder.urBtFrITOD((1889502137 ^ 1889501531)), saveOption2);
                    request.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604961811), saveOption3);
                    request.Add(Resources.StringDecoder.urBtFrITOD(-678514653 - -1189823497 ^ 511309574), saveOption4);
                    request.Add(Resources.StringDecoder.urBtFrITOD(565976776 ^ 565976454), saveOption5);
                    request.Add(Resources.StringDecoder.urBtFrITOD((-2018711621 ^ -145001115) ^ 1895272884), saveOption6);
                    request.Add(Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390635), saveOption7);
                    request.Add(Resources.StringDecoder.urBtFrITOD((420268606 << 5) ^ 563692652), saveOption8);
                    request.Add(Resources.StringDecoder.urBtFrITOD((149741408 ^ 149740718)), saveOption9);
                    Newtonsoft.Json.Linq.JObject model = new Newtonsoft.Json.Linq.JObject();
                    // The model's id field is set to 0 before saving.
                    int emptyId = 0;
                    model.Add(Resources.StringDecoder.urBtFrITOD((-1644715538) ^ -1644713222), emptyId);
                    Newtonsoft.Json.Linq.JObject orgRef = new Newtonsoft.Json.Linq.JObject();
                    // orgRef is one object used under three model keys and again in every entry,
                    // so all of those places carry the same orgNumber.
                    string text = orgNumber;
                    orgRef.Add(Resources.StringDecoder.urBtFrITOD((~(-1508531829) ^ 1508530808)), text);
                    model.Add(Resources.StringDecoder.urBtFrITOD((672908641 ^ 672904077)), orgRef);
                    model.Add(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241926595), orgRef);
                    // dateText is sent exactly as read, with no parsing here, and the first row
                    // reuses it under two more model keys.
                    string dateValue = dateText;
                    model.Add(Resources.StringDecoder.urBtFrITOD((-1076029917 ^ -1076010691)), dateValue);
                    // Only when ReviewMode is 0 does the model carry billNo; for any other value
                    // that key is left out.
                    if (App.Records.SessionState.ReviewMode == 0)
                    {
                        model.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308661678), billNo);
                    }
                    // typeNumber and partnerNumber come from the RunImport row, and each is
                    // wrapped in its own one-key object.
                    Newtonsoft.Json.Linq.JObject typeRef = new Newtonsoft.Json.Linq.JObject();
                    typeRef.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879444565), typeNumber);
                    model.Add(Resources.StringDecoder.urBtFrITOD((-217439239 ^ -217426745)), typeRef);
                    Newtonsoft.Json.Linq.JObject partnerRef = new Newtonsoft.Json.Linq.JObject();
                    partnerRef.Add(Resources.StringDecoder.urBtFrITOD((-122797193 ^ -122796165)), partnerNumber);
                    model.Add(Resources.StringDecoder.urBtFrITOD((-983556502 ^ -1990073587) ^ 1275169335), partnerRef);
                    // A key with a fixed value, orgRef under a further key and a fixed one-key
                    // object follow; none of these depend on the row data.
                    model.Add(Resources.StringDecoder.urBtFrITOD((2141654226 << 4) ^ -93275582), Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19682014));
                    model.Add(Resources.StringDecoder.urBtFrITOD((unchecked(-666112423 - -1298223318) ^ 632113321)), orgRef);
                    Newtonsoft.Json.Linq.JObject fixedRef = new Newtonsoft.Json.Linq.JObject();
                    fixedRef.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425401594), Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651175404));
                    model.Add(Resources.StringDecoder.urBtFrITOD((-599119846 ^ -148132951) ^ 727839761), fixedRef);
                    Newtonsoft.Json.Linq.JArray entries = new Newtonsoft.Json.Linq.JArray();
                    // rowNumber counts the rows as they are read. Only the first row fills header
                    // fields into the model, while every row adds one entry.
                    short rowNumber = 0;
                    while (reader.Read())
                    {
                        rowNumber = (short)(rowNumber + 1);
                        Newtonsoft.Json.Linq.JObject entry = new Newtonsoft.Json.Linq.JObject();
                        // This block runs for the first row only; running it for a second row
                        // would throw, because JObject.Add rejects a property name already present
                        // and these keys are fixed.
                        if (rowNumber == 1)
                        {
                            Newtonsoft.Json.Linq.JObject headRef1 = new Newtonsoft.Json.Linq.JObject();
                            // Two header references and two plain header values are read from
                            // columns of the first row.
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-(-222785620) ^ 222764870))]);
                            headRef1.Add(Resources.StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232591154), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718711126), headRef1);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384114194), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74210589)]));
                            Newtonsoft.Json.Linq.JObject headRef2 = new Newtonsoft.Json.Linq.JObject();
                            text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735724970)]);
                            headRef2.Add(Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506987654), text);
                            model.Add(Resources.StringDecoder.urBtFrITOD((1437600474 ^ -1894121271) ^ -626360841), headRef2);
                            model.Add(Resources.StringDecoder.urBtFrITOD(~(-1307809919) ^ 1307832192), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971453716)]));
                            Newtonsoft.Json.Linq.JObject idRef = new Newtonsoft.Json.Linq.JObject();
                            // QueryFirstInt turns lookupText into an integer id. The same idRef
                            // object is stored under two model keys, and each is followed by
                            // dateValue under another key.
                            int lookupId = K3Cloud.Integration.ErpGateway.QueryFirstInt(lookupText);
                            idRef.Add(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241916961), lookupId);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-(1136617759) ^ -1136620045), idRef);
                            model.Add(Resources.StringDecoder.urBtFrITOD((-1461891257 ^ -1461897375)), dateValue);
                            model.Add(Resources.StringDecoder.urBtFrITOD((760075001 >> 2) ^ 190017096), idRef);
                            model.Add(Resources.StringDecoder.urBtFrITOD(-(-788213537) ^ 788223841), dateValue);
                            // Copies extra header columns by name prefix. A column whose first two
                            // characters match one fixed prefix is added as plain text; one
                            // matching a second prefix becomes a one-key object. The key is the
                            // name without its first two characters, so a six-character name keeps
                            // its last four. A name shorter than two characters makes Substring
                            // throw, and a stripped name that matches an existing model key makes
                            // Add throw.
                            int fieldIndex = 0;
                            while (fieldIndex < reader.FieldCount)
                            {
                                string fieldName = reader.GetName(fieldIndex);
                                if (fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD((~(-2086189176) ^ 2086191149)))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), System.Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD((420268606 << 5) ^ 563691426))
                                {
                                    Newtonsoft.Json.Linq.JObject fieldRef = new Newtonsoft.Json.Linq.JObject();
                                    string refKey = Resources.StringDecoder.urBtFrITOD((-1025690180 ^ -1025691216));
                                    string refValue = System.Convert.ToString(reader[fieldName]);
                                    fieldRef[refKey] = refValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
                                }
                                fieldIndex++;
                            }
                        }
                        // Each row becomes one entry. The first value goes through
                        // Convert.ToInt16, so DBNull or a value outside -32768 to 32767 in that
                        // column throws and aborts the document.
                        entry.Add(Resources.StringDecoder.urBtFrITOD(446273902 ^ 446292228), System.Convert.ToInt16(reader[Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087962356)]));
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1560397665 ^ 1560407657)]);
                        Newtonsoft.Json.Linq.JObject materialRef = new Newtonsoft.Json.Linq.JObject();
                        materialRef.Add(Resources.StringDecoder.urBtFrITOD(-(1482642865) ^ -1482641853), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked((-2094072618) - 505633302) ^ 1695275702), materialRef);
                        // Each row also triggers a TryLoadBill2 call with one column of the row,
                        // orgNumber and PollIntervalMs.
                        bool materialFound = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1057489755 - -204641045 ^ 1262125136), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-(-1035356050) ^ 1035366042))]), orgNumber, App.IntSettings.IntSettings2.PollIntervalMs);
                        // RegionCode comes from ApiModel.StringSettings, not from the row, so
                        // every entry gets the same value; the same regionRef object is added
                        // under two entry keys.
                        text = ApiModel.StringSettings.RegionCode;
                        Newtonsoft.Json.Linq.JObject regionRef = new Newtonsoft.Json.Linq.JObject();
                        regionRef.Add(Resources.StringDecoder.urBtFrITOD((-27575765 + -8800791) ^ -36375528), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232577966), regionRef);
                        double quantity = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025680634)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD((-1076029917 ^ -1076007295)), quantity);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(-1578886959 ^ -1578879283), regionRef);
                        double price = System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482636147)]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD((-122797193 ^ -122799143)), price);
                        entry.Add(Resources.StringDecoder.urBtFrITOD((~1518635174) ^ -1518661657), System.Convert.ToDouble(reader[Resources.StringDecoder.urBtFrITOD((-459297281 ^ -459291853))]));
                        // This column and its companion are added only when the first is not
                        // empty. Convert.ToString returns an empty string for DBNull, so a null
                        // value also leaves both keys out.
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456923722)]);
                        if (text != "")
                        {
                            entry.Add(Resources.StringDecoder.urBtFrITOD((-1537909915 ^ -979340434) ^ 1643466969), text);
                            entry.Add(Resources.StringDecoder.urBtFrITOD((-516919413 ^ -516941979)), System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-758617702 ^ -758628118))]));
                        }
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(672908641 ^ 672921655)]);
                        Newtonsoft.Json.Linq.JObject stockRef = new Newtonsoft.Json.Linq.JObject();
                        stockRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262129788), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD((378943817 ^ 378945601)), stockRef);
                        // This column is nested two levels deep: a one-key inner object inside a
                        // one-key outer object.
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136592889)]);
                        Newtonsoft.Json.Linq.JObject outerRef = new Newtonsoft.Json.Linq.JObject();
                        Newtonsoft.Json.Linq.JObject innerRef = new Newtonsoft.Json.Linq.JObject();
                        innerRef.Add(Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076030929), text);
                        outerRef.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958310402), innerRef);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65429786), outerRef);
                        // Optional reference: added only when the column text is not empty, so a
                        // DBNull or empty value leaves the key out.
                        text = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833244461)]);
                        if (text != "")
                        {
                            Newtonsoft.Json.Linq.JObject optionalRef = new Newtonsoft.Json.Linq.JObject();
                            optionalRef.Add(Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461892277), text);
                            entry.Add(Resources.StringDecoder.urBtFrITOD(751647727 ^ 751649419), optionalRef);
                        }
                        // A fixed key and value, then a new one-key object with orgNumber that is
                        // built afresh for each entry, unlike the shared orgRef.
                        entry.Add(Resources.StringDecoder.urBtFrITOD((-122797193 ^ -122799609)), Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269480137));
                        Newtonsoft.Json.Linq.JObject entryOrgRef = new Newtonsoft.Json.Linq.JObject();
                        text = orgNumber;
                        entryOrgRef.Add(Resources.StringDecoder.urBtFrITOD(~(-1508531829) ^ 1508530808), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632112803), entryOrgRef);
                        Newtonsoft.Json.Linq.JObject fixedEntryRef = new Newtonsoft.Json.Linq.JObject();
                        text = Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513657562);
                        fixedEntryRef.Add(Resources.StringDecoder.urBtFrITOD((-74199989 ^ -74201017)), text);
                        entry.Add(Resources.StringDecoder.urBtFrITOD((990159936 >> 6) ^ 15493937), fixedEntryRef);
                        // One text column is copied as plain text, followed by two fixed pairs and
                        // orgRef, the same object already used in the header.
                        string entryText = System.Convert.ToString(reader[Resources.StringDecoder.urBtFrITOD((-(1136617759) ^ -1136622119))]);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087936116), entryText);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(564799343 ^ 564813495), Resources.StringDecoder.urBtFrITOD(446273902 ^ 446292120));
                        entry.Add(Resources.StringDecoder.urBtFrITOD((1824279551 ^ 1824272877)), orgRef);
                        entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218745442), Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506986212));
                        // The source type column chooses between the two link lookups by exact
                        // string comparison; a value matching neither adds no link fields to the
                        // entry.
                        string sourceType = reader[Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461897983)].ToString();
                        if (sourceType == Resources.StringDecoder.urBtFrITOD(586015962 ^ 585997960))
                        {
                            // LoadSourceLinkA writes HeadId, EntryId, TaxRate and DiscountRate
                            // into SessionState, and the test below decides on the shared HeadId.
                            // The sequence column goes through Convert.ToInt64, which throws on
                            // DBNull or on non-numeric text.
                            bool linkFound = LoadSourceLinkA(reader[Resources.StringDecoder.urBtFrITOD((-1384095688 ^ -1384113600))].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513673056)]), reader[Resources.StringDecoder.urBtFrITOD((unchecked((-2039083828) + 1938528375) ^ -100561845))].ToString());
                            // The lookup sets HeadId to 0 when no source row is found, so only a
                            // non-zero HeadId adds the link fields.
                            if (App.Records.SessionState.HeadId != 0L)
                            {
                                entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035353346), Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804341333));
                                entry.Add(Resources.StringDecoder.urBtFrITOD((378943817 ^ 378946553)), reader[Resources.StringDecoder.urBtFrITOD((unchecked((-1386725872) + -1758807913) ^ 1149406431))].ToString());
                                // The link array holds one object built from fixed texts, the
                                // shared HeadId, EntryId and TaxRate, and this row's quantity. For
                                // example, with HeadId 1001, EntryId 2002, TaxRate 13 and quantity
                                // 5, the object carries 1001, 2002, 13.0 and 5.0 under its keys.
                                Newtonsoft.Json.Linq.JArray links = new Newtonsoft.Json.Linq.JArray();
                                Newtonsoft.Json.Linq.JObject link = new Newtonsoft.Json.Linq.JObject();
                                link.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437442806), Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474761197));
                                link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136595489), Resources.StringDecoder.urBtFrITOD((-1375058067 ^ -1375060961)));
                                link.Add(Resources.StringDecoder.urBtFrITOD((-516919413 ^ -516942803)), App.Records.SessionState.HeadId);
                                link.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631597500), App.Records.SessionState.EntryId);
                                link.Add(Resources.StringDecoder.urBtFrITOD(149741408 ^ 149726362), App.Records.SessionState.TaxRate);
                                link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262152262), quantity);
                                links.Add(link);
                                entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922515246), links);
                            }
                        }
                        else if (sourceType == Resources.StringDecoder.urBtFrITOD((~(-1307809919) ^ 1307832046)))
                        {
                            // Second source type: the same pattern through LoadSourceLinkB, with
                            // its own fixed keys and values in the entry and the link.
                            bool linkFound = LoadSourceLinkB(reader[Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321784732)].ToString(), System.Convert.ToInt64(reader[Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456926780)]), reader[Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100561845)].ToString());
                            if (App.Records.SessionState.HeadId != 0L)
                            {
                                entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222759620), Resources.StringDecoder.urBtFrITOD((1164646136 << 4) ^ 1454446864));
                                entry.Add(Resources.StringDecoder.urBtFrITOD((425400566 ^ 425419334)), reader[Resources.StringDecoder.urBtFrITOD((1513663460 ^ 1513673116))].ToString());
                                Newtonsoft.Json.Linq.JArray links = new Newtonsoft.Json.Linq.JArray();
                                Newtonsoft.Json.Linq.JObject link = new Newtonsoft.Json.Linq.JObject();
                                link.Add(Resources.StringDecoder.urBtFrITOD((-(224897777) ^ -224907321)), Resources.StringDecoder.urBtFrITOD(unchecked((-1386725872) + -1758807913) ^ 1149405743));
                                link.Add(Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612391381), Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264343735));
                                link.Add(Resources.StringDecoder.urBtFrITOD((-976626665 ^ -976640079)), App.Records.SessionState.HeadId);
                                link.Add(Resources.StringDecoder.urBtFrITOD((unchecked(-(-1922514242)) ^ 1922516630)), App.Records.SessionState.EntryId);
                                link.Add(Resources.StringDecoder.urBtFrITOD((539804118 ^ 539802156)), App.Records.SessionState.TaxRate);
                                link.Add(Resources.StringDecoder.urBtFrITOD(~(-836359424) ^ 836348105), quantity);
                                links.Add(link);
                                entry.Add(Resources.StringDecoder.urBtFrITOD((-983556502 ^ -1990073587) ^ 1275166987), links);
                            }
                        }

                        // The same prefix-based copy as for the header, applied to the entry for
                        // every row. Short names and names that clash with existing entry keys
                        // throw in the same way.
                        int columnIndex = 0;
                        while (columnIndex < reader.FieldCount)
                        {
                            string entryFieldName = reader.GetName(columnIndex);
                            if (entryFieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD((-599119846 ^ -148132951) ^ 727842633))
                            {
                                entry.Add(entryFieldName.Substring(2, entryFieldName.Length - 2), System.Convert.ToString(reader[entryFieldName]));
                            }
                            if (entryFieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530) ^ -643160588)))
                            {
                                Newtonsoft.Json.Linq.JObject fieldRef = new Newtonsoft.Json.Linq.JObject();
                                string refKey = Resources.StringDecoder.urBtFrITOD((-381761763 - -242876505) ^ -138886278);
                                string refValue = System.Convert.ToString(reader[entryFieldName]);
                                fieldRef[refKey] = refValue;
                                entry.Add(entryFieldName.Substring(2, entryFieldName.Length - 2), fieldRef);
                            }
                            columnIndex++;
                        }
                        // Entries are appended in reader order, so they follow the row order of
                        // the source query.
                        entries.Add(entry);
                    }
                    // The entries array goes into the model last, and the model is added to the
                    // request after all options.
                    model.Add(Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314914703), entries);
                    request.Add(Resources.StringDecoder.urBtFrITOD((-381761763 - -242876505) ^ -138886946), model);
                    // Serialized without indentation. A fixed text replacement then runs over the
                    // whole JSON string before sending, so it also changes any data value that
                    // contains that text.
                    string json = request.ToString(Newtonsoft.Json.Formatting.None, null);
                    json = json.Replace(Resources.StringDecoder.urBtFrITOD(-(1136617759) ^ -1136595989), Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824274127));
                    // Save sends the form id and the JSON. The reply is parsed, and a boolean
                    // three levels deep tells whether it succeeded; a reply without that path
                    // throws here.
                    string response = client.Save(formId, json);
                    Newtonsoft.Json.Linq.JObject result = Newtonsoft.Json.Linq.JObject.Parse(response);
                    bool success = Newtonsoft.Json.Linq.Extensions.Value<bool>(result[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264329107)][Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493702)][Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976628727)]);
                    if (success)
                    {
                        // On success, the saved id and the number from the first item of a
                        // returned array are read. Submit and Audit receive billNumber, not
                        // billNo, placed between fixed texts.
                        int savedId = Newtonsoft.Json.Linq.Extensions.Value<int>(result[Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384093738)][Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223389261)]);
                        Newtonsoft.Json.Linq.JArray numbers = Newtonsoft.Json.Linq.JArray.Parse(result[Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454467182)][Resources.StringDecoder.urBtFrITOD((-140405765 - 410958854) ^ -551368631)].ToString());
                        string billNumber = numbers[0][Resources.StringDecoder.urBtFrITOD(unchecked((-877505358) - 1572050924) ^ 1845414890)].ToString();
                        // Audit is sent only after an accepted submit. A rejected submit or audit takes the
                        // failure path below with its own reply.
                        result = Newtonsoft.Json.Linq.JObject.Parse(client.Submit(Resources.StringDecoder.urBtFrITOD((-1461891257 ^ -1461896745)), Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474748225) + billNumber + Resources.StringDecoder.urBtFrITOD((-1384095688 ^ -1384101726))));
                        if (Newtonsoft.Json.Linq.Extensions.Value<bool>(result[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264329107)][Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493702)][Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976628727)]))
                        {
                            result = Newtonsoft.Json.Linq.JObject.Parse(client.Audit(Resources.StringDecoder.urBtFrITOD((-599119846 ^ -148132951) ^ 727840035), Resources.StringDecoder.urBtFrITOD(463176879 ^ 463187191) + billNumber + Resources.StringDecoder.urBtFrITOD((1264330365 ^ 1264324299))));
                        }
                        // This test reads whichever reply result holds last: the Audit reply when
                        // Submit succeeded, otherwise the Submit reply.
                        if (Newtonsoft.Json.Linq.Extensions.Value<bool>(result[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264329107)][Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967493702)][Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976628727)]))
                        {
                            System.Windows.Forms.TextBox resultLogBox = HostForm.txtlog;
                            // The saved id and billNumber are logged to txtlog. When ExportEnabled
                            // is set, txtlog is also scrolled to its end and tab 1 is shown.
                            resultLogBox.Text = resultLogBox.Text + Resources.StringDecoder.urBtFrITOD((-1932141800 ^ -1443146268) ^ 623805922) + savedId + Resources.StringDecoder.urBtFrITOD((-810081490 ^ -810080226)) + billNumber + Resources.StringDecoder.urBtFrITOD((-976626665 ^ -976626151));
                            if (App.Records.SessionState.ExportEnabled)
                            {
                                HostForm.txtlog.Focus();
                                HostForm.txtlog.Select(HostForm.txtlog.TextLength, 0);
                                HostForm.txtlog.ScrollToCaret();
                                HostForm.MainTabControl.SelectedIndex = 1;
                            }
                            return true;
                        }
                    }
                    // Shared failure path for Save, Submit and Audit: billNo goes to TxtAbort, and
                    // the first error message of the last reply goes to Txterr, then tab 2 is
                    // shown. errors[0] is read directly, so a failed reply with an empty error
                    // list throws instead of returning false.
                    System.Windows.Forms.TextBox abortBox = HostForm.TxtAbort;
                    abortBox.Text = abortBox.Text + billNo + Resources.StringDecoder.urBtFrITOD((-1025690180 ^ -1025689678));
                    Newtonsoft.Json.Linq.JArray errors = Newtonsoft.Json.Linq.JArray.Parse(result[Resources.StringDecoder.urBtFrITOD(unchecked((1877634282 - -681587196) ^ -1735747320))][Resources.StringDecoder.urBtFrITOD((-1482642865 ^ -1482641999))][Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140 ^ -1120604443))].ToString());
                    string errorMessage = errors[0][Resources.StringDecoder.urBtFrITOD(672908641 ^ 672911221)].ToString();
                    HostForm.Txterr.Text = HostForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(425400566 ^ 425408550) + errorMessage + Resources.StringDecoder.urBtFrITOD((unchecked(51857068 - 526615493) ^ -474758935));
                    HostForm.Txterr.Focus();
                    HostForm.Txterr.Select(HostForm.Txterr.TextLength, 0);
                    HostForm.Txterr.ScrollToCaret();
                    HostForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                else
                {
                    // A failed login returns false with no text of its own, so the failure line
                    // that RunImport appends is the only trace.
                    return false;
                }
            }
        }
        /// <summary>
        /// Looks up the source row for a link and publishes its values through
        /// App.Records.SessionState, which ImportBill reads right after the call. It logs in with a
        /// new client, runs ExecuteBillQuery with a JSON query whose filter joins sourceBillNo and
        /// sourceSeq, and copies the first four values of the first row. Zero rows reset the four
        /// fields to zero and return false; a failed login returns false and leaves them as they
        /// were.
        /// </summary>
        bool LoadSourceLinkB(string sourceBillNo, long sourceSeq, string sourceText)
        {
            // formId, fieldKeys and filter start empty and receive fixed texts only after a
            // successful login.
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerUrl);
            string loginResult = client.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982309714)]);
            if (loginType == 1)
            {
                formId = Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604956799);
                fieldKeys = Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384112790);
                // The filter joins fixed text, sourceBillNo as given and sourceSeq in its default
                // decimal form, so a sourceSeq of 3 adds the single character 3.
                filter = Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12462631) + sourceBillNo + Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758638720) + sourceSeq;
                // The empty order and the three zero values are sent unchanged as the remaining
                // query keys.
                string orderBy = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                Newtonsoft.Json.Linq.JObject query = new Newtonsoft.Json.Linq.JObject();
                query.Add(Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944584863), formId);
                query.Add(Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482632165), fieldKeys);
                query.Add(Resources.StringDecoder.urBtFrITOD((-(-1883824131)) ^ 1883807337), filter);
                query.Add(Resources.StringDecoder.urBtFrITOD(~(-2086189176) ^ 2086192881), orderBy);
                query.Add(Resources.StringDecoder.urBtFrITOD(-(247494372) ^ -247466052), topRowCount);
                query.Add(Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810066540), startRow);
                query.Add(Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549458852), limit);
                string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
                // ExecuteBillQuery returns rows as lists of objects; when several rows match, only
                // rows[0] is used.
                System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(queryJson);
                int rowCount = rows.Count;
                if (rowCount >= 1)
                {
                    // Values are taken by position, so the order of returned fields must be
                    // HeadId, EntryId, TaxRate, DiscountRate, and a row with fewer than four
                    // values throws. A first row of 1001, 2002, 13, 0 sets HeadId 1001, EntryId
                    // 2002, TaxRate 13.0 and DiscountRate 0.
                    System.Collections.Generic.List<object> firstRow = rows[0];
                    App.Records.SessionState.HeadId = System.Convert.ToInt64(firstRow[0]);
                    App.Records.SessionState.EntryId = System.Convert.ToInt64(firstRow[1]);
                    App.Records.SessionState.TaxRate = System.Convert.ToDouble(firstRow[2]);
                    App.Records.SessionState.DiscountRate = System.Convert.ToDouble(firstRow[3]);
                    return true;
                }
                else
                {
                    // Resetting to zero makes ImportBill see HeadId 0 and skip the link for this
                    // row instead of reusing ids from an earlier row.
                    App.Records.SessionState.HeadId = 0L;
                    App.Records.SessionState.EntryId = 0L;
                    App.Records.SessionState.TaxRate = 0;
                    App.Records.SessionState.DiscountRate = 0;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Same steps as LoadSourceLinkB, with its own form id, field keys and filter texts;
        /// ImportBill calls it for the first source type. It writes the same four SessionState
        /// fields in the same way, so the code after either call reads them identically.
        /// </summary>
        bool LoadSourceLinkA(string sourceBillNo, long sourceSeq, string sourceText)
        {
            string formId = "";
            string fieldKeys = "";
            string filter = "";
            Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerUrl);
            string loginResult = client.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int loginType = Newtonsoft.Json.Linq.Extensions.Value<int>(Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557292630)]);
            if (loginType == 1)
            {
                // Only these three texts and the query key texts differ from LoadSourceLinkB; the
                // filter joins sourceBillNo and sourceSeq in the same way.
                formId = Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651147924);
                fieldKeys = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944584711);
                filter = Resources.StringDecoder.urBtFrITOD((-(-1035356050)) ^ 1035352640) + sourceBillNo + Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19674094) + sourceSeq;
                string orderBy = "";
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                Newtonsoft.Json.Linq.JObject query = new Newtonsoft.Json.Linq.JObject();
                query.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232577402), formId);
                query.Add(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557273108), fieldKeys);
                query.Add(Resources.StringDecoder.urBtFrITOD((-1576200930 >> 6) ^ -24622530), filter);
                query.Add(Resources.StringDecoder.urBtFrITOD(unchecked((-877505358) - 1572050924) ^ 1845412416), orderBy);
                query.Add(Resources.StringDecoder.urBtFrITOD((-553220053 ^ -553191797)), topRowCount);
                query.Add(Resources.StringDecoder.urBtFrITOD((-1014904730 ^ -1014909220)), startRow);
                query.Add(Resources.StringDecoder.urBtFrITOD((1456900792 ^ 1456927862)), limit);
                string queryJson = query.ToString(Newtonsoft.Json.Formatting.None, null);
                // Only rows[0] supplies values, again by position; further rows are ignored.
                System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(queryJson);
                int rowCount = rows.Count;
                if (rowCount >= 1)
                {
                    System.Collections.Generic.List<object> firstRow = rows[0];
                    App.Records.SessionState.HeadId = System.Convert.ToInt64(firstRow[0]);
                    App.Records.SessionState.EntryId = System.Convert.ToInt64(firstRow[1]);
                    App.Records.SessionState.TaxRate = System.Convert.ToDouble(firstRow[2]);
                    App.Records.SessionState.DiscountRate = System.Convert.ToDouble(firstRow[3]);
                    return true;
                }
                else
                {
                    // Zeroed fields make ImportBill leave the link fields out of this row's entry.
                    App.Records.SessionState.HeadId = 0L;
                    App.Records.SessionState.EntryId = 0L;
                    App.Records.SessionState.TaxRate = 0;
                    App.Records.SessionState.DiscountRate = 0;
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
