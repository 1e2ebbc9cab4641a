/*
 * Event handlers on the main form start a data export, three synchronization jobs and a bill
 * query. ExportClick builds a query text and a condition text from form fields plus one value read
 * through OleDb, stores both in SessionState and opens FrmK3Export. The three sync handlers share
 * one sequence: clear SessionState.PendingFilePath, show the shared FrmOpenA dialog, and run their
 * worker only when SessionState.DataSourceName is non-empty and SessionState.DialogCancelled is
 * false. QueryButtonClick logs in through K3CloudApiClient, runs a bill query filtered by company
 * and date range, fills a 36-column FlexCell grid and exports it to Excel.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using App.Records;
using BillSync;
using DataSync;
using FlexCell;
using K3CloudSync5;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        private void ExportClick(object sender, EventArgs e)
        {
            SessionState.TargetTableName = StringDecoder.Decode(990159936 >> 6 ^ 15227847);
            string currentDirectory = Directory.GetCurrentDirectory();
            // The working directory sits between the two decoded pieces, so the data source path
            // depends on where the process was started, not on the executable's folder.
            string connectionString = StringDecoder.Decode(1740485071 ^ 1740438379) + currentDirectory + StringDecoder.Decode(425400566 ^ 425350130);
            // The query starts as a decoded prefix, the raw FilterTextBox text and a decoded
            // suffix; later steps only append to it.
            string exportQuery = StringDecoder.Decode(-853083340 ^ -853251444) + FilterTextBox.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591272544);
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                connection.Open();
                string lookupSql = StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136524155) + SessionState.TargetTableName + StringDecoder.Decode(1264330365 ^ 1264348169);
                OleDbCommand command = new OleDbCommand(lookupSql, connection);
                // The reader is used for exactly one row.
                OleDbDataReader reader = command.ExecuteReader();
                reader.Read();
                // One column of the first lookup row is appended to the query, followed by a
                // decoded separator.
                exportQuery = unchecked(string.Concat(exportQuery, reader[StringDecoder.Decode(-1386725872 + -1758807913 ^ 1149264921)], StringDecoder.Decode(-(-1232592190) ^ 1232592688)));
                string queryPrefix = exportQuery;
                // Ten pieces alternate decoded literals with the start date, end date, customer
                // and end code. ToShortDateString follows the current culture, so the date text
                // changes with the machine's regional settings; for example, the same day prints
                // in a different order under different cultures.
                string[] queryParts = new string[10]
                {
                    queryPrefix,
                    StringDecoder.Decode(-1549443950 ^ -1549283752),
                    ExportStartDatePicker.Value.ToShortDateString(),
                    StringDecoder.Decode(1651179206 ^ 1651013136),
                    ExportEndDatePicker.Value.ToShortDateString(),
                    StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136524269),
                    CustomerBox.Text,
                    StringDecoder.Decode(271989741 << 2 ^ 1088054916),
                    ExportEndCodeBox.Text,
                    StringDecoder.Decode(1314915865 ^ 1315083581)
                };
                exportQuery = string.Concat(queryParts);
                // The reader is closed explicitly before the connection's using block disposes the
                // connection; the command object is not disposed here.
                reader.Close();
            }
            // Four decoded labels alternate with the account, company, middle database user name
            // and password boxes, giving an eight-piece condition text.
            string[] conditionParts = new string[8]
            {
                StringDecoder.Decode(-122797193 ^ -122809389),
                AccountFilterBox.Text,
                StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144092163),
                CompanyFilterBox.Text,
                StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36396848),
                MiddleDbUserNameBox.Text,
                StringDecoder.Decode(~-2086189176 ^ 2086201509),
                MiddleDbPasswordBox.Text
            };
            string conditionText = string.Concat(conditionParts);
            // Both texts go into SessionState before ShowDialog, since nothing is passed to the
            // FrmK3Export constructor.
            SessionState.ExportDataText = exportQuery;
            SessionState.ExportConditionText = conditionText;
            new FrmK3Export().ShowDialog();
        }

        /// <summary>
        /// Runs K3CloudBillSync2 after the data source dialog, following the sequence shared with
        /// the other two sync handlers.
        /// </summary>
        private void RunSyncClick(object sender, EventArgs e)
        {
            // Cleared before the dialog opens, so a path left from an earlier run is not carried
            // into this one.
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            // FrmOpenA.Default is one instance shared by all three handlers, and it is explicitly
            // hidden again after its modal run.
            FrmOpenA.Default.Visible = false;
            // Repaints the main form so the area the dialog covered is redrawn before the
            // synchronous work blocks the UI thread.
            Refresh();
            // Both checks are needed: a data source name may remain from an earlier run even when
            // this dialog was cancelled.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.DialogCancelled)
            {
                Cursor = Cursors.WaitCursor;
                K3CloudBillSync2 sync = new K3CloudBillSync2();
                sync.OwnerForm = this;
                // Runs synchronously on the UI thread; if it throws, the line below is skipped and
                // the wait cursor stays.
                sync.RunSync();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same dialog-then-run sequence as RunSyncClick, but it calls BillSyncWorker.SyncBills.
        /// </summary>
        private void LoadBillDataClick(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.DialogCancelled)
            {
                Cursor = Cursors.WaitCursor;
                BillSyncWorker worker = new BillSyncWorker();
                worker.OwnerForm = this;
                worker.SyncBills();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same dialog-then-run sequence, using DataImport7.K3CloudImporter, which takes the form
        /// through ParentForm rather than OwnerForm.
        /// </summary>
        private void LoadItemDataClick(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.DialogCancelled)
            {
                Cursor = Cursors.WaitCursor;
                DataImport7.K3CloudImporter importer = new DataImport7.K3CloudImporter();
                importer.ParentForm = this;
                importer.RunImport();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Credentials and the server URL all come from SessionState, so they must be set before
        /// this button is used.
        /// </summary>
        private void QueryButtonClick(object sender, EventArgs e)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // The login reply is parsed as JSON and one property is read as an integer; only the
            // value 1 continues, and any other value returns without any message.
            int resultType = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33194057)].Value<int>();
            if (resultType == 1)
            {
                string formId = StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36328134);
                string fieldKeys = StringDecoder.Decode(245029868 ^ 245275334);
                // The filter combines the company id with the start and end dates; Date drops the
                // time, and ToShortDateString prints the date in the current culture's format.
                string filterString = StringDecoder.Decode(1164646136 << 4 ^ 1454712320) + SessionState.CompanyId + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548893545) + StartDatePicker.Value.Date.ToShortDateString() + StringDecoder.Decode(990159936 >> 6 ^ 15590047) + EndDatePicker.Value.Date.ToShortDateString() + StringDecoder.Decode(564799343 ^ 564817179);
                string orderString = StringDecoder.Decode(-845747266 ^ -845767412);
                // All three counters are sent as zero; their meaning is defined by the server.
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject queryParams = new JObject();
                queryParams.Add(StringDecoder.Decode(936446317 << 2 ^ -549168144), formId);
                queryParams.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788222325), fieldKeys);
                queryParams.Add(StringDecoder.Decode(-1375058067 ^ -1375061753), filterString);
                queryParams.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275167713), orderString);
                queryParams.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232577438), topRowCount);
                queryParams.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138888756), startRow);
                queryParams.Add(StringDecoder.Decode(-1066751833 ^ -1066740119), limit);
                string queryJson = queryParams.ToString(Formatting.None);
                // Each inner list is one result row whose positions follow the order of the
                // requested field keys.
                List<List<object>> rows = client.ExecuteBillQuery(queryJson);
                // Row 0 holds the headers, so N result rows give N+1 grid rows; with 36 columns,
                // data sits in columns 1 to 35.
                resultGrid.Rows = rows.Count + 1;
                resultGrid.Cols = 36;
                if (rows.Count > 0)
                {
                    // Values 0–13 go to columns 1–14, value 14 is never read and column 15 stays
                    // empty, values 15–20 go to columns 16–21, column 22 stays empty, and values
                    // 21–33 go to columns 23–35. For example, row[21] lands in column 23.
                    for (int i = 0; i < rows.Count; i++)
                    {
                        List<object> row = rows[i];
                        // A direct string cast throws InvalidCastException when the value is a
                        // number or date, but passes null through; Convert.ToString also accepts
                        // non-string values.
                        resultGrid.Cell(i + 1, 1).Text = (string)row[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)row[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)row[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)row[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)row[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)row[7];
                        resultGrid.Cell(i + 1, 9).Text = (string)row[8];
                        // ToString throws NullReferenceException if this value is null, unlike the
                        // Convert.ToString calls.
                        resultGrid.Cell(i + 1, 10).Text = row[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = row[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = row[11].ToString();
                        resultGrid.Cell(i + 1, 13).Text = row[12].ToString();
                        resultGrid.Cell(i + 1, 14).Text = (string)row[13];
                        resultGrid.Cell(i + 1, 16).Text = (string)row[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)row[16];
                        resultGrid.Cell(i + 1, 18).Text = (string)row[17];
                        resultGrid.Cell(i + 1, 19).Text = (string)row[18];
                        resultGrid.Cell(i + 1, 20).Text = (string)row[19];
                        resultGrid.Cell(i + 1, 21).Text = (string)row[20];
                        resultGrid.Cell(i + 1, 23).Text = (string)row[21];
                        resultGrid.Cell(i + 1, 24).Text = (string)row[22];
                        resultGrid.Cell(i + 1, 25).Text = (string)row[23];
                        resultGrid.Cell(i + 1, 26).Text = Convert.ToString(row[24]);
                        resultGrid.Cell(i + 1, 27).Text = (string)row[25];
                        resultGrid.Cell(i + 1, 28).Text = (string)row[26];
                        resultGrid.Cell(i + 1, 29).Text = Convert.ToString(row[27]);
                        resultGrid.Cell(i + 1, 30).Text = Convert.ToString(row[28]);
                        resultGrid.Cell(i + 1, 31).Text = Convert.ToString(row[29]);
                        resultGrid.Cell(i + 1, 32).Text = Convert.ToString(row[30]);
                        resultGrid.Cell(i + 1, 33).Text = Convert.ToString(row[31]);
                        resultGrid.Cell(i + 1, 34).Text = Convert.ToString(row[32]);
                        resultGrid.Cell(i + 1, 35).Text = Convert.ToString(row[33]);
                    }
                }
                // Headers are written after the data, and columns 15 and 22 get headers even
                // though no data is put in them.
                resultGrid.Cell(0, 1).Text = StringDecoder.Decode(1164646136 << 4 ^ 1454388936);
                resultGrid.Cell(0, 2).Text = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952951709);
                resultGrid.Cell(0, 3).Text = StringDecoder.Decode(~971459849 ^ -971449258);
                resultGrid.Cell(0, 4).Text = StringDecoder.Decode(1321775076 ^ 1321771334);
                resultGrid.Cell(0, 5).Text = StringDecoder.Decode(~-836359424 ^ 836310691);
                resultGrid.Cell(0, 6).Text = StringDecoder.Decode(1787225619 ^ 1787185441);
                // Each numeric column gets a numeric mask, a fixed number of decimals and right
                // alignment: 6 decimals here, then 2, 0, 6 and 2 for columns 10 to 13.
                Column column6 = resultGrid.Column(6);
                column6.Mask = MaskEnum.TypeNumeric;
                column6.DecimalLength = 6;
                column6.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 7).Text = StringDecoder.Decode(-853083340 ^ -853109348);
                resultGrid.Cell(0, 8).Text = StringDecoder.Decode(unchecked(-(-222785620)) ^ 222779740);
                resultGrid.Cell(0, 9).Text = StringDecoder.Decode(-12474357 ^ -12466467);
                resultGrid.Cell(0, 10).Text = StringDecoder.Decode(1513663460 ^ 1513669982);
                Column column10 = resultGrid.Column(10);
                column10.Mask = MaskEnum.TypeNumeric;
                column10.DecimalLength = 2;
                column10.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 11).Text = StringDecoder.Decode(1879443545 ^ 1879449885);
                Column column11 = resultGrid.Column(11);
                column11.Mask = MaskEnum.TypeNumeric;
                column11.DecimalLength = 0;
                column11.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 12).Text = StringDecoder.Decode(463176879 ^ 463154069);
                Column column12 = resultGrid.Column(12);
                column12.Mask = MaskEnum.TypeNumeric;
                column12.DecimalLength = 6;
                column12.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 13).Text = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638968959);
                Column column13 = resultGrid.Column(13);
                column13.Mask = MaskEnum.TypeNumeric;
                column13.DecimalLength = 2;
                column13.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 14).Text = StringDecoder.Decode(~1518635174 ^ -1518646769);
                resultGrid.Cell(0, 15).Text = StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474764287);
                resultGrid.Cell(0, 16).Text = StringDecoder.Decode(-1014904730 ^ -1014913388);
                resultGrid.Cell(0, 17).Text = StringDecoder.Decode(~-1186437358 ^ 1186443677);
                resultGrid.Cell(0, 18).Text = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144076685);
                resultGrid.Cell(0, 19).Text = StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285970);
                resultGrid.Cell(0, 20).Text = StringDecoder.Decode(1456900792 ^ 1456923656);
                resultGrid.Cell(0, 21).Text = StringDecoder.Decode(-1644715538 ^ -1644700778);
                resultGrid.Cell(0, 22).Text = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100540473);
                resultGrid.Cell(0, 23).Text = StringDecoder.Decode(-1375058067 ^ -1375000845);
                resultGrid.Cell(0, 24).Text = StringDecoder.Decode(1604961519 ^ 1604955133);
                resultGrid.Cell(0, 25).Text = StringDecoder.Decode(-122797193 ^ -122742237);
                resultGrid.Cell(0, 26).Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035390682);
                Column column26 = resultGrid.Column(26);
                column26.Mask = MaskEnum.TypeNumeric;
                // Column 26 is the only column with 4 decimals; columns 29 to 35 use 0, 6, 2, 6,
                // 2, 2 and 6.
                column26.DecimalLength = 4;
                column26.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 27).Text = StringDecoder.Decode(1050486580 ^ 1050500466);
                resultGrid.Cell(0, 28).Text = StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007094354);
                resultGrid.Cell(0, 29).Text = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735750234);
                Column column29 = resultGrid.Column(29);
                column29.Mask = MaskEnum.TypeNumeric;
                column29.DecimalLength = 0;
                column29.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 30).Text = StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144108151);
                Column column30 = resultGrid.Column(30);
                column30.Mask = MaskEnum.TypeNumeric;
                column30.DecimalLength = 6;
                column30.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 31).Text = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591019436);
                Column column31 = resultGrid.Column(31);
                column31.Mask = MaskEnum.TypeNumeric;
                column31.DecimalLength = 2;
                column31.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 32).Text = StringDecoder.Decode(-217439239 ^ -217412417);
                Column column32 = resultGrid.Column(32);
                column32.Mask = MaskEnum.TypeNumeric;
                column32.DecimalLength = 6;
                column32.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 33).Text = StringDecoder.Decode(~-836359424 ^ 836296019);
                Column column33 = resultGrid.Column(33);
                column33.Mask = MaskEnum.TypeNumeric;
                column33.DecimalLength = 2;
                column33.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 34).Text = StringDecoder.Decode(1651179206 ^ 1651134894);
                Column column34 = resultGrid.Column(34);
                column34.Mask = MaskEnum.TypeNumeric;
                column34.DecimalLength = 2;
                column34.Alignment = AlignmentEnum.RightDow;
                resultGrid.Cell(0, 35).Text = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638960887);
                // Column 35 gets the mask and decimal length but keeps its default alignment.
                Column column35 = resultGrid.Column(35);
                column35.Mask = MaskEnum.TypeNumeric;
                column35.DecimalLength = 6;
                // Row numbers appear in column 0, which is why the data starts at column 1.
                resultGrid.DisplayRowNumber = true;
                // The confirmation message box is shown only when the export returns true; a false
                // result ends the handler silently.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(StringDecoder.Decode(1050486580 ^ 1050441014), StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638924551), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
