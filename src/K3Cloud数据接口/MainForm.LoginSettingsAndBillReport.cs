/*
 * Exchanges data with a K3 Cloud server through K3CloudApiClient and keeps connection settings in
 * a local OLE DB database. ExportBillsToExcel logs in with values held in SessionState and runs a
 * bill query filtered by SessionState.CompanyName and the two date pickers. It loads the rows into
 * resultGrid under a header row, formats several numeric columns and exports the grid to Excel.
 * ValidateAndSaveLogin tests two logins built from the settings text boxes; each one that succeeds
 * writes the box values to the local database and copies them into SessionState, where the export
 * then reads them. The two OpenDatabase handlers show the shared FrmOpenA dialog and then, if
 * SessionState allows it, run one of two import classes under a wait cursor.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Collections.Generic;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using System.IO;
using FlexCell;
using App.Records;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Logs in with SessionState.DatabaseAlias, TemplateName and LanguageCode, which
        /// ValidateAndSaveLogin fills from the account box, the second user box and DetailBox. So
        /// the export runs as whatever second login was last saved in this session. Nothing is
        /// queried or exported unless the login result's type field parses to exactly 1.
        /// </summary>
        private void ExportBillsToExcel(object e, EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            JObject loginJson = JObject.Parse(loginResult);
            // Reads a single integer out of the login reply JSON; a missing key or a non-numeric
            // value throws here, before any query is sent.
            int resultType = loginJson[Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889501615)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474786199);
                string fieldKeys = Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -203979602);
                // The filter is plain text with the company name and both dates spliced in via
                // ToShortDateString. Its date format therefore follows the current culture, and
                // the company name is inserted as it stands.
                string filterString = string.Concat(new string[] { Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295226316), SessionState.CompanyName, Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824373085), StartDatePicker.Value.Date.ToShortDateString(), Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557369934), EndDatePicker.Value.Date.ToShortDateString(), Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563678644) });
                string orderString = Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005622482);
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                // The four strings go in first, then three integers that are all zero;
                // ExecuteBillQuery receives the whole object as one compact JSON string.
                JObject query = new JObject();
                query.Add(Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459287621), formId);
                query.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007036774), fieldKeys);
                query.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967516626), filterString);
                query.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631598318), orderString);
                query.Add(Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623833180), topRowCount);
                query.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007036812), startRow);
                query.Add(Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459287759), limit);
                string queryJson = query.ToString(Newtonsoft.Json.Formatting.None);
                // Each inner list is one result row, and the loop below reads its values by
                // position, index 0 through 20.
                List<List<object>> rows = client.ExecuteBillQuery(queryJson);
                // Row 0 is reserved for the header, so 3 result rows give Rows = 4, with data in
                // grid rows 1 to 3. Cols = 22 leaves column 0 outside the data; columns 1 to 21
                // take the 21 values.
                resultGrid.Rows = rows.Count + 1;
                resultGrid.Cols = 22;
                // With an empty result the grid keeps only the header row, and the export below
                // still runs.
                if (rows.Count > 0)
                {
                    for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
                    {
                        List<object> row = rows[rowIndex];
                        // Value k of a row goes to column k + 1, so a row shorter than 21 values
                        // throws ArgumentOutOfRangeException. Convert.ToString turns a null into
                        // an empty string. A direct (string) cast throws InvalidCastException for
                        // a non-string value, and .ToString() throws on null.
                        // Convert.ToDateTime(null) yields DateTime.MinValue rather than failing.
                        resultGrid.Cell(rowIndex + 1, 1).Text = Convert.ToString(row[0]);
                        resultGrid.Cell(rowIndex + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        resultGrid.Cell(rowIndex + 1, 3).Text = (string)row[2];
                        resultGrid.Cell(rowIndex + 1, 4).Text = (string)row[3];
                        resultGrid.Cell(rowIndex + 1, 5).Text = (string)row[4];
                        resultGrid.Cell(rowIndex + 1, 6).Text = Convert.ToString(row[5]);
                        resultGrid.Cell(rowIndex + 1, 7).Text = (string)row[6];
                        resultGrid.Cell(rowIndex + 1, 8).Text = (string)row[7];
                        resultGrid.Cell(rowIndex + 1, 9).Text = Convert.ToString(row[8]);
                        resultGrid.Cell(rowIndex + 1, 10).Text = row[9].ToString();
                        resultGrid.Cell(rowIndex + 1, 11).Text = row[10].ToString();
                        resultGrid.Cell(rowIndex + 1, 12).Text = row[11].ToString();
                        resultGrid.Cell(rowIndex + 1, 13).Text = Convert.ToDateTime(row[12]).ToShortDateString();
                        resultGrid.Cell(rowIndex + 1, 14).Text = (string)row[13];
                        resultGrid.Cell(rowIndex + 1, 15).Text = row[14].ToString();
                        resultGrid.Cell(rowIndex + 1, 16).Text = (string)row[15];
                        resultGrid.Cell(rowIndex + 1, 17).Text = (string)row[16];
                        resultGrid.Cell(rowIndex + 1, 18).Text = (string)row[17];
                        resultGrid.Cell(rowIndex + 1, 19).Text = (string)row[18];
                        resultGrid.Cell(rowIndex + 1, 20).Text = Convert.ToString(row[19]);
                        resultGrid.Cell(rowIndex + 1, 21).Text = Convert.ToString(row[20]);
                    }
                }
                // Headers are written after the data. Setting Rows and Cols first already made row
                // 0 available, so the order does not matter.
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(378943817 ^ 379019265);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19539772);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456923672);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570662249);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(672908641 ^ 672859965);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836336589);
                // Each block of this shape gives a column currency masking, a fixed decimal count
                // and right alignment. Here column 6 shows 6 decimals; below, column 9 shows 2,
                // column 10 shows 0, column 11 shows 6, column 12 shows 2, column 20 shows 6 and
                // column 21 shows 0.
                Column qtyColumn = resultGrid.Column(6);
                qtyColumn.Mask = MaskEnum.CurrencyMask;
                qtyColumn.DecimalLength = 6;
                qtyColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891471177);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -137248);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33221861);
                Column priceColumn = resultGrid.Column(9);
                priceColumn.Mask = MaskEnum.CurrencyMask;
                priceColumn.DecimalLength = 2;
                priceColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222182202);
                Column freeColumn = resultGrid.Column(10);
                freeColumn.Mask = MaskEnum.CurrencyMask;
                freeColumn.DecimalLength = 0;
                freeColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(565976776 ^ 566014450);
                Column taxPriceColumn = resultGrid.Column(11);
                taxPriceColumn.Mask = MaskEnum.CurrencyMask;
                taxPriceColumn.DecimalLength = 6;
                taxPriceColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643480919);
                Column amountColumn = resultGrid.Column(12);
                amountColumn.Mask = MaskEnum.CurrencyMask;
                amountColumn.DecimalLength = 2;
                amountColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833204579);
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9385427);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770622394);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74276033);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853040556);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944659343);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513669878);
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(446273902 ^ 446238758);
                Column allAmountColumn = resultGrid.Column(20);
                allAmountColumn.Mask = MaskEnum.CurrencyMask;
                allAmountColumn.DecimalLength = 6;
                allAmountColumn.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976629929);
                Column taxAmountColumn = resultGrid.Column(21);
                taxAmountColumn.Mask = MaskEnum.CurrencyMask;
                taxAmountColumn.DecimalLength = 0;
                taxAmountColumn.Alignment = AlignmentEnum.RightCenter;
                // Turns on the grid's row numbering, so the output shows numbered rows.
                resultGrid.DisplayRowNumber = true;
                // Called with an empty string as the first argument. The confirmation box appears
                // only when the call returns true; a false return ends the handler silently.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144199287), Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459297317), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                // Reached when the login type is anything other than 1; no grid changes are made.
                MessageBox.Show(Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12565395), Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222171738), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// SortColumn is cleared before FrmOpenA opens, so that dialog starts with no sort column
        /// set. FrmOpenA.Default is one shared instance: it is shown modally and then hidden so it
        /// can be shown again later. Refresh repaints this form before the import, which may run
        /// for some time. BillImporter runs only when ClientVersion is non-empty and q90wCABAPF is
        /// false. The importer gets this form as its Window, and the cursor goes back to normal
        /// only after RunImport returns.
        /// </summary>
        private void OpenDatabaseAndRunWorker(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
            {
                Cursor = Cursors.WaitCursor;
                new DataImport10.BillImporter
                {
                    Window = this
                }.RunImport();
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Follows the same sequence as OpenDatabaseAndRunWorker, but with
        /// DataImport5.ImportProcessor and its HostForm property. It uses the same gate on
        /// ClientVersion and q90wCABAPF.
        /// </summary>
        private void OpenDatabaseAndRunLoginWorker(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
            {
                Cursor = Cursors.WaitCursor;
                new DataImport5.ImportProcessor
                {
                    HostForm = this
                }.RunImport();
                Cursor = Cursors.Default;
            }
        }
        /// <summary>
        /// Runs two separate logins, and the second runs whatever the first returned. The first
        /// sends the user name and password boxes. The second sends the second user box and
        /// DetailBox in the same argument positions. Each success writes a row to the local
        /// database and copies all the boxes into SessionState, so when both succeed both steps
        /// happen twice with identical values.
        /// </summary>
        private void ValidateAndSaveLogin(object e, EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(CloudServerAddressTextBox.Text);
            string loginResult = client.ValidateLogin(CloudAccountIdTextBox.Text, CloudUserNameTextBox.Text, CloudPasswordTextBox.Text, SessionState.DefaultPort);
            JObject loginJson = JObject.Parse(loginResult);
            // As in the export, only a type value of 1 counts as success; the message is prefixed
            // with the user name that was tried.
            int resultType = loginJson[Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340944438)].Value<int>();
            if (resultType == 1)
            {
                MessageBox.Show(CloudUserNameTextBox.Text + Resources.StringDecoder.urBtFrITOD(629256133 + -1749863140 ^ -1120594375), Resources.StringDecoder.urBtFrITOD(-(-551428635) ^ 551428671), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                string current = Directory.GetCurrentDirectory();
                // The database location is built from Directory.GetCurrentDirectory, so it follows
                // the process working directory rather than the executable's folder.
                string connectionString = Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639009159) + current + Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264414073);
                using (OleDbConnection conn = new OleDbConnection(connectionString))
                {
                    conn.Open();
                    // Every text value has each single quote doubled before it is spliced into the
                    // command text; for example, a'b becomes a''b. EnableCheck.Checked is appended
                    // through bool.ToString, so the text ends in True or False.
                    string cmdText = Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264440475) + CloudServerAddressTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944686533) + CloudAccountIdTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668820346) + CloudUserNameTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952991315) + CloudPasswordTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1374964711) + FilterTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922485968) + CloudSecondUserNameTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735692982) + DetailBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1015006296) + EnableCheck.Checked;
                    OleDbCommand cmd = new OleDbCommand(cmdText, conn);
                    cmd.ExecuteNonQuery();
                    // The command is disposed explicitly, while the using block closes the
                    // connection even if ExecuteNonQuery throws.
                    cmd.Dispose();
                }
                // These fields feed ExportBillsToExcel. LanguageCode and ReportTitle both take
                // DetailBox.Text, and the export passes LanguageCode as the third login argument.
                SessionState.ServerAddress = CloudServerAddressTextBox.Text;
                SessionState.DatabaseAlias = CloudAccountIdTextBox.Text;
                SessionState.LoginName = CloudUserNameTextBox.Text;
                SessionState.AccountCode = CloudPasswordTextBox.Text;
                SessionState.CompanyName = FilterTextBox.Text;
                SessionState.TemplateName = CloudSecondUserNameTextBox.Text;
                SessionState.LanguageCode = DetailBox.Text;
                SessionState.ReportTitle = DetailBox.Text;
            }
            else
            {
                // A failed first login only shows a message. It leaves SessionState and the
                // database as they were and falls through to the second login.
                MessageBox.Show(CloudUserNameTextBox.Text + Resources.StringDecoder.urBtFrITOD(-1644715538 ^ -1644801528), Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307809882), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            // A fresh client is created for the second login; the earlier client is not reused.
            client = new K3CloudApiClient(CloudServerAddressTextBox.Text);
            loginResult = client.ValidateLogin(CloudAccountIdTextBox.Text, CloudSecondUserNameTextBox.Text, DetailBox.Text, SessionState.DefaultPort);
            loginJson = JObject.Parse(loginResult);
            resultType = loginJson[Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718374056)].Value<int>();
            if (resultType == 1)
            {
                // The success message here is prefixed with the second user name, not the first.
                MessageBox.Show(CloudSecondUserNameTextBox.Text + Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050465772), Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241922785), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                string current = Directory.GetCurrentDirectory();
                string connectionString = Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982356964) + current + Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461975997);
                using (OleDbConnection conn = new OleDbConnection(connectionString))
                {
                    conn.Open();
                    // Builds and runs the same kind of write as the first success branch, with the
                    // same quote doubling. The stored values are the same boxes, so this row
                    // repeats the earlier one when both logins pass.
                    string cmdText = Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513707778) + CloudServerAddressTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740391121) + CloudAccountIdTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459383097) + CloudUserNameTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(751647727 ^ 751618233) + CloudPasswordTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035449574) + FilterTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508509403) + CloudSecondUserNameTextBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136565567) + DetailBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454414926) + EnableCheck.Checked;
                    OleDbCommand cmd = new OleDbCommand(cmdText, conn);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                // Sets SessionState exactly as the first branch does. After this handler, the
                // state reflects the boxes whenever at least one login succeeded.
                SessionState.ServerAddress = CloudServerAddressTextBox.Text;
                SessionState.DatabaseAlias = CloudAccountIdTextBox.Text;
                SessionState.LoginName = CloudUserNameTextBox.Text;
                SessionState.AccountCode = CloudPasswordTextBox.Text;
                SessionState.CompanyName = FilterTextBox.Text;
                SessionState.TemplateName = CloudSecondUserNameTextBox.Text;
                SessionState.LanguageCode = DetailBox.Text;
                SessionState.ReportTitle = DetailBox.Text;
            }
            else
            {
                // A failed second login shows its message prefixed with the second user name;
                // anything the first login saved stays in place.
                MessageBox.Show(CloudSecondUserNameTextBox.Text + Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549072394), Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487481722), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
