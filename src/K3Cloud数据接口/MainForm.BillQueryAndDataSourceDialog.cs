/*
 * Handles four form events that work against a remote service through SessionState. QueryBills
 * checks the session with ValidateLogin, sends one JSON bill query built from the session company
 * name and the two date pickers, writes the returned rows into resultGrid under a header row, then
 * calls the grid's Excel export. The other three handlers share one opening sequence: clear
 * SessionState.SortColumn, show FrmOpenA.Default modally, hide it and repaint. Two of them then
 * run an importer or a sync worker, but only when SessionState.ClientVersion is non-empty and
 * SessionState.q90wCABAPF is false.
 */
namespace K3Cloud数据接口
{
    using App.Records;
    using DataImport7;
    using FlexCell;
    using BillSync;
    using Kingdee.BOS.WebApi.Client;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using StringDecoder = Resources.StringDecoder;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Runs the whole query, fill and export flow synchronously on the UI thread, and resizes
        /// resultGrid on every call, so earlier results are replaced.
        /// </summary>
        private void QueryBills(object e, EventArgs o)
        {
            // A new client is built on each call from SessionState.ServerAddress, and the login
            // check and the query both go through this one instance.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            // The login reply is parsed as JSON and one property is read as an integer. Only the
            // value 1 lets the query run; any other value shows the message in the else branch. A
            // reply that is not valid JSON throws from JToken.Parse.
            if (Convert.ToInt32(JToken.Parse(client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort))[StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035355524)].Value<int>()) == 1)
            {
                string fromObject = StringDecoder.urBtFrITOD(1651179206 ^ 1651133234);
                string str9 = StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -590872998);
                // Single quotes in the company name are doubled so the name stays one quoted
                // literal inside the filter text, and a null company name becomes empty. Each
                // picker contributes only its date part, in the current culture's short date
                // format, so a picker set to 3 March at 14:20 adds just the date with no time.
                string filterString = StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204201648) + (SessionState.CompanyName ?? "").Replace("'", "''") + StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623869022) + StartDatePicker.Value.Date.ToShortDateString() + StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454415758) + EndDatePicker.Value.Date.ToShortDateString() + StringDecoder.urBtFrITOD(1604961519 ^ 1604947611);
                string formId = StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695274098);
                // The three integer parameters are all zero and go into the query object
                // unchanged.
                int num12 = 0;
                int num13 = 0;
                int num14 = 0;
                // The request body is one flat JSON object with seven properties: the four strings
                // above and the three zeros. It is serialized without indentation.
                JObject obj2 = new JObject();
                obj2.Add(StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551376463), fromObject);
                obj2.Add(StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007036774), str9);
                obj2.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086192669), filterString);
                obj2.Add(StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788222375), formId);
                obj2.Add(StringDecoder.urBtFrITOD(149741408 ^ 149725632), num12);
                obj2.Add(StringDecoder.urBtFrITOD(1241922757 ^ 1241924223), num13);
                obj2.Add(StringDecoder.urBtFrITOD(245029868 ^ 245015842), num14);
                string json = obj2.ToString(Formatting.None, new JsonConverter[0]);
                // The result holds one inner list per record, with the fields in the order the
                // query requested, and the loop below reads them by position.
                List<List<object>> list = client.ExecuteBillQuery(json);
                // Row 0 holds the headers, so N records need N + 1 rows, and zero records leave
                // only the header row. Setting 26 columns gives column indexes 0 to 25.
                this.resultGrid.Rows = list.Count + 1;
                this.resultGrid.Cols = 0x1A;
                // Rows are filled only when at least one record came back.
                if (list.Count > 0)
                {
                    // Each record must carry at least 24 fields (indexes 0 to 23) or indexing
                    // throws. A direct (string) cast throws when a field is not a string, and
                    // .ToString() throws on a null field. Convert.ToString turns null into an
                    // empty string, and Convert.ToDateTime on a null field yields
                    // DateTime.MinValue.
                    for (int i = 0; i < list.Count; i++)
                    {
                        List<object> list2 = list[i];
                        this.resultGrid.Cell(i + 1, 1).Text = (string) list2[0];
                        this.resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
                        this.resultGrid.Cell(i + 1, 3).Text = (string) list2[2];
                        this.resultGrid.Cell(i + 1, 4).Text = (string) list2[3];
                        this.resultGrid.Cell(i + 1, 5).Text = (string) list2[4];
                        this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
                        this.resultGrid.Cell(i + 1, 7).Text = (string) list2[6];
                        this.resultGrid.Cell(i + 1, 8).Text = (string) list2[7];
                        this.resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list2[8]);
                        this.resultGrid.Cell(i + 1, 10).Text = list2[9].ToString();
                        this.resultGrid.Cell(i + 1, 11).Text = list2[10].ToString();
                        this.resultGrid.Cell(i + 1, 12).Text = list2[11].ToString();
                        this.resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list2[12]);
                        this.resultGrid.Cell(i + 1, 14).Text = (string) list2[13];
                        this.resultGrid.Cell(i + 1, 15).Text = list2[14].ToString();
                        this.resultGrid.Cell(i + 1, 0x10).Text = (string) list2[15];
                        this.resultGrid.Cell(i + 1, 0x11).Text = (string) list2[0x10];
                        this.resultGrid.Cell(i + 1, 0x12).Text = Convert.ToString(list2[0x11]);
                        // From here the field index trails the grid column by two, so field 18
                        // goes to column 20 and field 23 to column 25. Above this line it trails
                        // by one.
                        this.resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list2[0x12]);
                        this.resultGrid.Cell(i + 1, 0x15).Text = Convert.ToString(list2[0x13]);
                        this.resultGrid.Cell(i + 1, 0x16).Text = Convert.ToString(list2[20]);
                        this.resultGrid.Cell(i + 1, 0x17).Text = Convert.ToString(list2[0x15]);
                        this.resultGrid.Cell(i + 1, 0x18).Text = Convert.ToString(list2[0x16]);
                        this.resultGrid.Cell(i + 1, 0x19).Text = Convert.ToString(list2[0x17]);
                    }
                }
                // Header texts and column formats are applied after the data. Each numeric column
                // gets a mask, a fixed number of decimals and right alignment.
                this.resultGrid.Cell(0, 1).Text = StringDecoder.urBtFrITOD(-1401177042 ^ -1401233632);
                this.resultGrid.Cell(0, 2).Text = StringDecoder.urBtFrITOD(1411227564 ^ 1411248436);
                this.resultGrid.Cell(0, 3).Text = StringDecoder.urBtFrITOD(-1482642865 ^ -1482636049);
                this.resultGrid.Cell(0, 4).Text = StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952944303);
                this.resultGrid.Cell(0, 5).Text = StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222220322);
                this.resultGrid.Cell(0, 6).Text = StringDecoder.urBtFrITOD(425400566 ^ 425441220);
                // Column 6 shows six decimals. The same three-step format is repeated for columns
                // 9, 10, 11, 12, 19, 23 and 25, with 2, 0, 6, 2, 0, 4 and 0 decimals.
                this.resultGrid.Column(6).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(6).DecimalLength = 6;
                this.resultGrid.Column(6).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 7).Text = StringDecoder.urBtFrITOD(-976626665 ^ -976637249);
                this.resultGrid.Cell(0, 8).Text = StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727820987);
                this.resultGrid.Cell(0, 9).Text = StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626367319);
                this.resultGrid.Column(9).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(9).DecimalLength = 2;
                this.resultGrid.Column(9).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 10).Text = StringDecoder.urBtFrITOD(-459297281 ^ -459307845);
                this.resultGrid.Column(10).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(10).DecimalLength = 0;
                this.resultGrid.Column(10).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 11).Text = StringDecoder.urBtFrITOD(378943817 ^ 378967667);
                this.resultGrid.Column(11).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(11).DecimalLength = 6;
                this.resultGrid.Column(11).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 12).Text = StringDecoder.urBtFrITOD(-1401177042 ^ -1401220238);
                this.resultGrid.Column(12).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(12).DecimalLength = 2;
                this.resultGrid.Column(12).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 13).Text = StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845416464);
                this.resultGrid.Cell(0, 14).Text = StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19685068);
                this.resultGrid.Cell(0, 15).Text = StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718708760);
                this.resultGrid.Cell(0, 0x10).Text = StringDecoder.urBtFrITOD(-936252426 ^ -936295190);
                this.resultGrid.Cell(0, 0x11).Text = StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895251446);
                this.resultGrid.Cell(0, 0x12).Text = StringDecoder.urBtFrITOD(1050486580 ^ 1050500428);
                this.resultGrid.Cell(0, 0x13).Text = StringDecoder.urBtFrITOD(-570659787 ^ -570681679);
                this.resultGrid.Column(0x13).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(0x13).DecimalLength = 0;
                this.resultGrid.Column(0x13).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 20).Text = StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93319294);
                this.resultGrid.Cell(0, 0x15).Text = StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548860823);
                this.resultGrid.Cell(0, 0x16).Text = StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591966079);
                this.resultGrid.Cell(0, 0x17).Text = StringDecoder.urBtFrITOD(539804118 ^ 539773086);
                this.resultGrid.Column(0x17).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(0x17).DecimalLength = 4;
                this.resultGrid.Column(0x17).Alignment = AlignmentEnum.RightCenter;
                this.resultGrid.Cell(0, 0x18).Text = StringDecoder.urBtFrITOD(446273902 ^ 446233160);
                this.resultGrid.Cell(0, 0x19).Text = StringDecoder.urBtFrITOD(-74199989 ^ -74195189);
                this.resultGrid.Column(0x19).Mask = MaskEnum.Numeric;
                this.resultGrid.Column(0x19).DecimalLength = 0;
                this.resultGrid.Column(0x19).Alignment = AlignmentEnum.RightCenter;
                // Row numbers are switched on only after filling and formatting, just before the
                // export call.
                this.resultGrid.DisplayRowNumber = true;
                // The export starts right after formatting. The message box appears only when
                // ExportToExcel returns true; a false result shows nothing.
                if (this.resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(StringDecoder.urBtFrITOD(1269474787 ^ 1269363657), StringDecoder.urBtFrITOD(-12474357 ^ -12474321), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                // Reached when the login value is anything but 1. No query is sent and the grid is
                // left as it was.
                MessageBox.Show(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734098298), StringDecoder.urBtFrITOD(1411227564 ^ 1411227528), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Clears the sort column and shows FrmOpenA.Default as a modal dialog. Then, if the
        /// session holds a client version and q90wCABAPF is false, it runs K3CloudImporter with
        /// this form as ParentForm.
        /// </summary>
        private void ShowBillsClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            // ShowDialog blocks until the dialog closes, so the condition below sees whatever
            // SessionState values the dialog left behind. All three handlers reuse this same
            // Default instance.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // An empty or null ClientVersion, or a true q90wCABAPF, skips the import entirely, and
            // the handler ends after the repaint.
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
            {
                // The wait cursor covers only the import call and is set back to the default once
                // RunImport returns.
                this.Cursor = Cursors.WaitCursor;
                new K3CloudImporter { ParentForm = this }.RunImport();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same sequence and condition as ShowBillsClick, except the work step is
        /// BillSyncWorker.SyncBills with this form as OwnerForm.
        /// </summary>
        private void ExportBillsClick(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
            {
                this.Cursor = Cursors.WaitCursor;
                // As in ShowBillsClick, the cursor change spans only this call.
                new BillSyncWorker { OwnerForm = this }.SyncBills();
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Performs only the shared opening sequence: clear the sort column, show FrmOpenA.Default
        /// modally, hide it and repaint, with no follow-up work.
        /// </summary>
        private void OpenLoginDialog(object e, EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
        }
    }
}
