/*
 * Handles the main form's buttons for importing data, saving connection settings, switching the
 * import mode and exporting a report. Both import handlers first show the FrmOpenA dialog modally.
 * They then pass the form to an import object only when SessionState holds a non-empty client
 * version and no cancellation. InitializeDatabaseClick and TestConnectionClick open a SQL Server
 * connection built from text-box values, then write those values through an OLE DB connection
 * whose string embeds the current working directory. The two panel handlers run one of two OLE DB
 * commands and toggle the condition controls. LoadReportClick fills resultGrid from a filtered
 * query and exports it.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using App.Records;
using FlexCell;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Resources;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        private void ImportBasicDataClick(object sender, global::System.EventArgs e)
        {
            // Clears the shared sort column before the dialog runs, so the import does not pick up
            // a sort choice left from an earlier run.
            SessionState.SortColumn = "";
            // ShowDialog blocks until the user closes FrmOpenA, so the SessionState checks below
            // see whatever the dialog stored.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            // Repaints the form straight away so the area the dialog covered is redrawn before a
            // possibly long import starts.
            this.Refresh();
            // Both conditions must hold: a null or empty ClientVersion, or IsCancelled set to
            // true, ends the handler without importing anything.
            if (!string.IsNullOrEmpty(SessionState.ClientVersion))
            {
                if (!SessionState.IsCancelled)
                {
                    this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                    // The validator gets this form as HostForm before ImportData runs. The wait
                    // cursor set just above stays until ImportData returns.
                    global::DataImport3.ImportValidator validator = new global::DataImport3.ImportValidator();
                    validator.HostForm = this;
                    validator.ImportData();
                    this.Cursor = global::System.Windows.Forms.Cursors.Default;
                }
            }
        }

        private void ImportDetailDataClick(object sender, global::System.EventArgs e)
        {
            // Follows the same dialog-then-check sequence as ImportBasicDataClick, but hands the
            // work to a DataImporter instead of an ImportValidator.
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion))
            {
                if (!SessionState.IsCancelled)
                {
                    this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
                    // The importer receives this form through ParentForm before Import is called.
                    global::DataImport6.DataImporter importer = new global::DataImport6.DataImporter();
                    importer.ParentForm = this;
                    importer.Import();
                    this.Cursor = global::System.Windows.Forms.Cursors.Default;
                }
            }
        }

        private void InitializeDatabaseClick(object sender, global::System.EventArgs e)
        {
            global::System.Data.SqlClient.SqlConnection sqlConnection = new global::System.Data.SqlClient.SqlConnection();
            // Builds the SQL Server connection string by placing decoded text between the account,
            // company, user name and password box values. The values are inserted unescaped, in
            // that order.
            sqlConnection.ConnectionString = string.Concat(new string[] { StringDecoder.Decode(1456900792 ^ 1456921116), AccountFilterBox.Text, StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275178449), CompanyFilterBox.Text, StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144092273), MiddleDbUserNameBox.Text, StringDecoder.Decode(~-1508531829 ^ 1508511398), MiddleDbPasswordBox.Text });
            // Any failure in Open or in the command below raises an exception out of the handler,
            // so the success message and the OLE DB write are reached only after the command has
            // run.
            sqlConnection.Open();
            string text = StringDecoder.Decode(-1076029917 ^ -1075879161);
            global::System.Data.SqlClient.SqlCommand sqlCommand = new global::System.Data.SqlClient.SqlCommand(text, sqlConnection);
            // Runs one fixed decoded command on the SQL Server connection. It uses no text-box
            // values.
            sqlCommand.ExecuteNonQuery();
            sqlConnection.Close();
            global::System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(378943817 ^ 378814899), StringDecoder.Decode(1314915865 ^ 1314915901), global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Exclamation);
            string currentDirectory = global::System.IO.Directory.GetCurrentDirectory();
            // Places the current working directory between two decoded pieces. The OLE DB
            // connection string therefore changes with the directory the process runs from.
            string text2 = StringDecoder.Decode(-217439239 ^ -217355939) + currentDirectory + StringDecoder.Decode(unchecked(-(224897777)) ^ -224846325);
            global::System.Data.OleDb.OleDbConnection oleDbConnection = new global::System.Data.OleDb.OleDbConnection(text2);
            try
            {
                oleDbConnection.Open();
                // Each value has its single quotes doubled, so a quote typed in a box (for example
                // O'Neil becomes O''Neil) stays inside its quoted literal in the command text.
                string text3 = string.Concat(new string[] { StringDecoder.Decode(-122797193 ^ -122930565), AccountFilterBox.Text.Replace("'", "''"), StringDecoder.Decode(1506986634 ^ 1506849740), CompanyFilterBox.Text.Replace("'", "''"), StringDecoder.Decode(-459297281 ^ -459418461), MiddleDbUserNameBox.Text.Replace("'", "''"), StringDecoder.Decode(unchecked(-(718374578)) ^ -718536652), MiddleDbPasswordBox.Text.Replace("'", "''"), StringDecoder.Decode(1164412270 ^ 1164431130) });
                global::System.Data.OleDb.OleDbCommand oleDbCommand = new global::System.Data.OleDb.OleDbCommand(text3, oleDbConnection);
                oleDbCommand.ExecuteNonQuery();
                oleDbCommand.Dispose();
            }
            finally
            {
                // The finally block disposes the OLE DB connection whether the insert succeeds or
                // throws. The exception still propagates to the caller.
                if (oleDbConnection != null)
                {
                    ((global::System.IDisposable)oleDbConnection).Dispose();
                }
            }
        }

        private void HideUserPanelClick(object sender, global::System.EventArgs e)
        {
            string currentDirectory = global::System.IO.Directory.GetCurrentDirectory();
            // The OLE DB connection string is built from the working directory in the same way as
            // in the other handlers.
            string text = StringDecoder.Decode(-1401177042 ^ -1401227638) + currentDirectory + StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149484451);
            using (global::System.Data.OleDb.OleDbConnection oleDbConnection = new global::System.Data.OleDb.OleDbConnection(text))
            {
                oleDbConnection.Open();
                // The command chosen depends on FileImportRadio. When it is checked, the condition
                // group and the buser and bunit controls are hidden; otherwise they are shown.
                if (FileImportRadio.Checked)
                {
                    // This command and the one in the else branch differ only in their decoded
                    // text. Exactly one of them runs per click.
                    string text2 = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718844786);
                    global::System.Data.OleDb.OleDbCommand oleDbCommand = new global::System.Data.OleDb.OleDbCommand(text2, oleDbConnection);
                    oleDbCommand.ExecuteNonQuery();
                    ConditionGroup.Visible = false;
                    buser.Visible = false;
                    bunit.Visible = false;
                }
                else
                {
                    // Runs when FileImportRadio is not checked, and shows the condition controls
                    // again.
                    string text3 = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718845166);
                    global::System.Data.OleDb.OleDbCommand oleDbCommand2 = new global::System.Data.OleDb.OleDbCommand(text3, oleDbConnection);
                    oleDbCommand2.ExecuteNonQuery();
                    ConditionGroup.Visible = true;
                    buser.Visible = true;
                    bunit.Visible = true;
                }
            }
        }

        private void ShowUserPanelClick(object sender, global::System.EventArgs e)
        {
            string currentDirectory = global::System.IO.Directory.GetCurrentDirectory();
            // Mirrors HideUserPanelClick but tests MiddleDatabaseImportRadio. A checked box shows
            // the condition controls, and an unchecked one hides them.
            string text = StringDecoder.Decode(1295153676 ^ 1295200424) + currentDirectory + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551314191);
            using (global::System.Data.OleDb.OleDbConnection oleDbConnection = new global::System.Data.OleDb.OleDbConnection(text))
            {
                oleDbConnection.Open();
                // If neither radio handler has run yet, the controls keep whatever visibility the
                // designer gave them.
                if (MiddleDatabaseImportRadio.Checked)
                {
                    string text2 = StringDecoder.Decode(-217439239 ^ -217556483);
                    global::System.Data.OleDb.OleDbCommand oleDbCommand = new global::System.Data.OleDb.OleDbCommand(text2, oleDbConnection);
                    oleDbCommand.ExecuteNonQuery();
                    ConditionGroup.Visible = true;
                    buser.Visible = true;
                    bunit.Visible = true;
                }
                else
                {
                    // This is the alternate command, used when the middle-database option is not
                    // checked.
                    string text3 = StringDecoder.Decode(1879443545 ^ 1879339457);
                    global::System.Data.OleDb.OleDbCommand oleDbCommand2 = new global::System.Data.OleDb.OleDbCommand(text3, oleDbConnection);
                    oleDbCommand2.ExecuteNonQuery();
                    ConditionGroup.Visible = false;
                    buser.Visible = false;
                    bunit.Visible = false;
                }
            }
        }

        private void OnSyncClick(object sender, global::System.EventArgs e)
        {
            // The wait cursor is set before the sync job is created, and it is restored only after
            // RunSync returns.
            this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
            global::ErpDataSync2.StockSyncJob job = new global::ErpDataSync2.StockSyncJob();
            // The job receives this form through OwnerForm before RunSync starts.
            job.OwnerForm = this;
            job.RunSync();
            this.Cursor = global::System.Windows.Forms.Cursors.Default;
        }

        private void OnRefreshClick(object sender, global::System.EventArgs e)
        {
            // Follows the same pattern as OnSyncClick, with a ConnectionRefreshRunner that gets
            // the form through its Form property.
            this.Cursor = global::System.Windows.Forms.Cursors.WaitCursor;
            global::ErpDataRefresh.ConnectionRefreshRunner runner = new global::ErpDataRefresh.ConnectionRefreshRunner();
            runner.Form = this;
            runner.RunRefresh();
            this.Cursor = global::System.Windows.Forms.Cursors.Default;
        }

        private void LoadReportClick(object sender, global::System.EventArgs e)
        {
            // text2 ends up holding the connection string, made of decoded pieces around the
            // server, database, user and password box values. text is then reused for the query.
            string text = StringDecoder.Decode(1295153676 ^ 1295133352) + ServerTextBox.Text;
            string text2 = text;
            text = string.Concat(new string[] { text2, StringDecoder.Decode(-140707255 ^ -140727553), DatabaseTextBox.Text, StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638945255), UserTextBox.Text, StringDecoder.Decode(936446317 << 2 ^ -549161626), PasswordTextBox.Text });
            text2 = text;
            // The query text inserts the filter, customer and item values with single quotes
            // doubled. The two dates go in through DateTime.ToString(), so their format follows
            // the current culture.
            text = string.Concat(new string[] { StringDecoder.Decode(~-2086189176 ^ 2086322695), FilterTextBox.Text.Replace("'", "''"), StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735911860), PeriodStartDatePicker.Value.ToString(), StringDecoder.Decode(672908641 ^ 672746935), PeriodEndDatePicker.Value.ToString(), StringDecoder.Decode(~-2086189176 ^ 2086285451), CustomerTextBox.Text.Replace("'", "''"), StringDecoder.Decode(-553220053 ^ -553385701), ItemNameTextBox.Text.Replace("'", "''"), StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275180819) });
            global::System.Data.SqlClient.SqlConnection sqlConnection = new global::System.Data.SqlClient.SqlConnection(text2);
            try
            {
                sqlConnection.Open();
                global::System.Data.SqlClient.SqlCommand sqlCommand = new global::System.Data.SqlClient.SqlCommand(text, sqlConnection);
                // The first reader is used only to count rows. DataTable.Load reads it to the end
                // and closes it, which lets the same command run again on this connection at the
                // line that re-executes the query.
                global::System.Data.SqlClient.SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                global::System.Data.DataTable dataTable = new global::System.Data.DataTable();
                dataTable.Load(sqlDataReader);
                int num = dataTable.Rows.Count;
                dataTable.Dispose();
                // Row 0 holds the headers, so the grid needs one extra row. For example, 3 records
                // give Rows = 4, with data in rows 1 to 3.
                resultGrid.Rows = num + 1;
                // Uses 22 columns: the data fill columns 1 to 21, and column 0 is left for row
                // numbers once DisplayRowNumber is turned on.
                resultGrid.Cols = 22;
                sqlDataReader = sqlCommand.ExecuteReader();
                int num2 = 0;
                // num2 counts records from 0. Each record is written to grid row num2 + 1, below
                // the header row.
                while (sqlDataReader.Read())
                {
                    // Convert.ToString turns a database null into an empty string, so columns
                    // filled this way show blank text for missing values.
                    resultGrid.Cell(num2 + 1, 1).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591071792)]);
                    // The value is converted to DateTime and written as a short date in the
                    // current culture. A database null here throws an exception instead of leaving
                    // the cell blank.
                    resultGrid.Cell(num2 + 1, 2).Text = global::System.Convert.ToDateTime(sqlDataReader[StringDecoder.Decode(-1066751833 ^ -1066744257)]).ToShortDateString();
                    // Columns 3 to 5 use a direct string cast. A non-string or null value throws
                    // an InvalidCastException instead of producing empty text.
                    resultGrid.Cell(num2 + 1, 3).Text = (global::System.String)sqlDataReader[StringDecoder.Decode(-459297281 ^ -459291809)];
                    resultGrid.Cell(num2 + 1, 4).Text = (global::System.String)sqlDataReader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456169)];
                    resultGrid.Cell(num2 + 1, 5).Text = (global::System.String)sqlDataReader[StringDecoder.Decode(1560397665 ^ 1560347965)];
                    resultGrid.Cell(num2 + 1, 6).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(1889502137 ^ 1889479819)]);
                    resultGrid.Cell(num2 + 1, 7).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922520042)]);
                    resultGrid.Cell(num2 + 1, 8).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(936446317 << 2 ^ -549188420)]);
                    resultGrid.Cell(num2 + 1, 9).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(-15295715 ^ -15272537)]);
                    resultGrid.Cell(num2 + 1, 10).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(1456900792 ^ 1456907260)]);
                    resultGrid.Cell(num2 + 1, 11).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005604186)]);
                    resultGrid.Cell(num2 + 1, 12).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735773766)]);
                    resultGrid.Cell(num2 + 1, 13).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(-(-222785620)) ^ 222720716)]);
                    resultGrid.Cell(num2 + 1, 14).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(1612404971 ^ 1612401619)]);
                    resultGrid.Cell(num2 + 1, 15).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883803389)]);
                    resultGrid.Cell(num2 + 1, 16).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727772359)]);
                    resultGrid.Cell(num2 + 1, 17).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643409771)]);
                    resultGrid.Cell(num2 + 1, 18).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(-549623992 << 4 ^ -204001836)]);
                    resultGrid.Cell(num2 + 1, 19).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735724556)]);
                    resultGrid.Cell(num2 + 1, 20).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591907117)]);
                    resultGrid.Cell(num2 + 1, 21).Text = System.Convert.ToString(sqlDataReader[StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626386605)]);
                    num2++;
                }
                // Closes the second reader before the headers are written. The data pass is
                // complete at this point.
                sqlDataReader.Close();
                resultGrid.Cell(0, 1).Text = StringDecoder.Decode(~1518635174 ^ -1518719471);
                resultGrid.Cell(0, 2).Text = StringDecoder.Decode(-12474357 ^ -12466541);
                resultGrid.Cell(0, 3).Text = StringDecoder.Decode(1314915865 ^ 1314941113);
                resultGrid.Cell(0, 4).Text = StringDecoder.Decode(-1066751833 ^ -1066752507);
                resultGrid.Cell(0, 5).Text = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551414359);
                resultGrid.Cell(0, 6).Text = StringDecoder.Decode(-1578886959 ^ -1578846237);
                // Column 6 gets a digital mask with 6 decimals and right alignment. The same
                // pattern is used for columns 11 and 20 (6 decimals), 9 and 12 (2 decimals), and
                // 10 and 21 (no decimals).
                global::FlexCell.Column column = resultGrid.Column(6);
                column.Mask = global::FlexCell.MaskEnum.Digital;
                column.DecimalLength = 6;
                column.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = StringDecoder.Decode(629784192 >> 5 ^ 19669852);
                resultGrid.Cell(0, 8).Text = StringDecoder.Decode(1251109136 >> 6 ^ 19554476);
                resultGrid.Cell(0, 9).Text = StringDecoder.Decode(300211582 >> 5 ^ 9390161);
                global::FlexCell.Column column2 = resultGrid.Column(9);
                column2.Mask = global::FlexCell.MaskEnum.Digital;
                column2.DecimalLength = 2;
                column2.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = StringDecoder.Decode(2131130859 << 2 ^ -65417496);
                global::FlexCell.Column column3 = resultGrid.Column(10);
                column3.Mask = global::FlexCell.MaskEnum.Digital;
                column3.DecimalLength = 0;
                column3.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735773732);
                global::FlexCell.Column column4 = resultGrid.Column(11);
                column4.Mask = global::FlexCell.MaskEnum.Digital;
                column4.DecimalLength = 6;
                column4.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = StringDecoder.Decode(378943817 ^ 378967573);
                global::FlexCell.Column column5 = resultGrid.Column(12);
                column5.Mask = global::FlexCell.MaskEnum.Digital;
                column5.DecimalLength = 2;
                column5.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922449370);
                resultGrid.Cell(0, 14).Text = StringDecoder.Decode(~1518635174 ^ -1518640031);
                resultGrid.Cell(0, 15).Text = StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626367251);
                resultGrid.Cell(0, 16).Text = StringDecoder.Decode(1269474787 ^ 1269549719);
                resultGrid.Cell(0, 17).Text = StringDecoder.Decode(2131130859 << 2 ^ -65487156);
                resultGrid.Cell(0, 18).Text = StringDecoder.Decode(-570659787 ^ -570608287);
                resultGrid.Cell(0, 19).Text = StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638952497);
                resultGrid.Cell(0, 20).Text = StringDecoder.Decode(~-1186437358 ^ 1186402725);
                resultGrid.Cell(0, 21).Text = StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895268766);
                global::FlexCell.Column column6 = resultGrid.Column(21);
                column6.Mask = global::FlexCell.MaskEnum.Digital;
                column6.DecimalLength = 0;
                column6.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                global::FlexCell.Column column7 = resultGrid.Column(20);
                column7.Mask = global::FlexCell.MaskEnum.Digital;
                column7.DecimalLength = 6;
                column7.Alignment = global::FlexCell.AlignmentEnum.RightCenter;
                // Turns on the row-number display in column 0, which the data loop above never
                // writes to.
                resultGrid.DisplayRowNumber = true;
                // The confirmation message appears only when ExportToExcel returns true. When it
                // returns false, the handler ends without a message.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    global::System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(437428798 ^ 437473532), StringDecoder.Decode(1604961519 ^ 1604961483), global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Exclamation);
                }
            }
            finally
            {
                // The finally block disposes the SQL connection even if a query, a cast or the
                // export throws.
                if (sqlConnection != null)
                {
                    ((global::System.IDisposable)sqlConnection).Dispose();
                }
            }
        }

        private void TestConnectionClick(object sender, global::System.EventArgs e)
        {
            global::System.Data.SqlClient.SqlConnection sqlConnection = new global::System.Data.SqlClient.SqlConnection();
            // Builds the connection string from decoded text around the server, database, user and
            // password boxes. These are the same four boxes LoadReportClick uses.
            sqlConnection.ConnectionString = string.Concat(new string[] { StringDecoder.Decode(~-1186437358 ^ 1186449481), ServerTextBox.Text, StringDecoder.Decode(1241922757 ^ 1241934963), DatabaseTextBox.Text, StringDecoder.Decode(1264330365 ^ 1264350905), UserTextBox.Text, StringDecoder.Decode(-1770644296 ^ -1770632086), PasswordTextBox.Text });
            // Opening and closing right away serves only as a connection test. A failure throws
            // here, before the message, the save and the session update run.
            sqlConnection.Open();
            sqlConnection.Close();
            global::System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(629784192 >> 5 ^ 19805454), StringDecoder.Decode(751647727 ^ 751647691), global::System.Windows.Forms.MessageBoxButtons.OK, global::System.Windows.Forms.MessageBoxIcon.Exclamation);
            string currentDirectory = global::System.IO.Directory.GetCurrentDirectory();
            // Points the OLE DB connection at a location derived from the current working
            // directory, in the same way as the other handlers.
            string text = StringDecoder.Decode(1651179206 ^ 1651225698) + currentDirectory + StringDecoder.Decode(1506986634 ^ 1507033486);
            global::System.Data.OleDb.OleDbConnection oleDbConnection = new global::System.Data.OleDb.OleDbConnection(text);
            try
            {
                oleDbConnection.Open();
                // Writes the four connection values with single quotes doubled. The password box
                // value is stored along with the others.
                string text2 = string.Concat(new string[] { StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535223706), ServerTextBox.Text.Replace("'", "''"), StringDecoder.Decode(1314915865 ^ 1315077983), DatabaseTextBox.Text.Replace("'", "''"), StringDecoder.Decode(~-1307809919 ^ 1307697442), UserTextBox.Text.Replace("'", "''"), StringDecoder.Decode(unchecked(-(718374578)) ^ -718536652), PasswordTextBox.Text.Replace("'", "''"), StringDecoder.Decode(-936252426 ^ -936271486) });
                global::System.Data.OleDb.OleDbCommand oleDbCommand = new global::System.Data.OleDb.OleDbCommand(text2, oleDbConnection);
                oleDbCommand.ExecuteNonQuery();
                oleDbCommand.Dispose();
            }
            finally
            {
                if (oleDbConnection != null)
                {
                    ((global::System.IDisposable)oleDbConnection).Dispose();
                }
            }
            // Copies the four boxes into SessionState only after the test connection and the OLE
            // DB write have both succeeded. AddressLine takes the server, CityName the database,
            // RegionName the user and CountryName the password.
            SessionState.AddressLine = ServerTextBox.Text;
            SessionState.CityName = DatabaseTextBox.Text;
            SessionState.RegionName = UserTextBox.Text;
            SessionState.CountryName = PasswordTextBox.Text;
        }
    }
}
