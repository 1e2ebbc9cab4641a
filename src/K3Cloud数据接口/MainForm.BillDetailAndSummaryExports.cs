/*
 * Exports bill data from a K3Cloud server to Excel through the form's FlexCell grid, and starts a
 * bill sync after a login dialog. Each export handler builds a new K3CloudApiClient and validates
 * the login with values kept in SessionState. It then sends one bill query as a compact JSON
 * string, fills one grid row per returned record under a header row, sets number formats on some
 * columns and calls the grid's Excel export. The login handler reads the outcome of a modal dialog
 * from SessionState and, when that outcome allows it, runs a BillSyncService that is owned by this
 * form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Microsoft.VisualBasic;
using FlexCell;
using App.Records;
using BillSync3;

namespace K3Cloud数据接口
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Detail export handler; it shares the resultGrid with the summary export, so each run
        /// resets the grid's row and column counts before it writes anything.
        /// </summary>
        private void ExportDetailClick2(object sender, EventArgs e)
        {
            // A new client is created and logged in on each click, so server, database and
            // language changes made in SessionState take effect on the next export without any
            // other step.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // The login response is parsed as JSON and one decoded property is read as an int;
            // only the value 1 leads on, and any other value ends the handler with no message and
            // no grid change.
            int r1 = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-1375058067 ^ -1375058565)].Value<int>();
            // 判断是否登录成功
            if (r1 == 1)
            {
                string FormId = Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883780213);
                string FieldKeys = Resources.StringDecoder.Decode(-1804364295 ^ -1804480745);
                // The filter joins the company name and both picker dates between decoded
                // fragments; .Date drops the time, and ToShortDateString formats in the current
                // culture, so the text sent depends on the machine's regional settings.
                string FilterString = Resources.StringDecoder.Decode(-549623992 << 4 ^ -204180202) + SessionState.CompanyName + Resources.StringDecoder.Decode(308656770 ^ 308561952) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643436037) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695279284);
                string OrderString = Resources.StringDecoder.Decode(951930285 ^ 951925535);
                // All three paging values stay zero and go into the request as they are.
                int TopRowCount = 0;
                int Limit = 0;
                int StartRow = 0;
                // Each query argument is added under a key that comes from StringDecoder.Decode,
                // so the request's property names are only known at run time.
                JObject para = new JObject();
                para.Add(Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718713006), FormId);
                para.Add(Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952955729), FieldKeys);
                para.Add(Resources.StringDecoder.Decode(1164412270 ^ 1164442372), FilterString);
                para.Add(Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120626073), OrderString);
                para.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668915426), TopRowCount);
                para.Add(Resources.StringDecoder.Decode(-1482642865 ^ -1482631947), Limit);
                para.Add(Resources.StringDecoder.Decode(425400566 ^ 425420344), StartRow);
                // Formatting.None serializes the request as one line of JSON, which is what
                // ExecuteBillQuery takes.
                var save = para.ToString(Formatting.None);
                // Each inner list is one result row, with its values in the order of FieldKeys;
                // the indexes used below rely on that order.
                List<List<object>> orders = client.ExecuteBillQuery(save);

                // Row 0 is kept for headers, so five returned records give Rows = 6, with the data
                // in rows 1 through 5.
                resultGrid.Rows = orders.Count + 1;
                // Twenty-four columns leave index 0 unused by this code, and the data fills
                // columns 1 to 23.
                resultGrid.Cols = 24;
                if (orders.Count > 0)
                {
                    var i = 0;
                    // Record i goes to grid row i + 1, and its field k goes to column k + 1.
                    for (i = 0; i <= orders.Count - 1; i++)
                    {
                        var order = orders[i];
                        // A (string) cast accepts a string or null; a value of any other runtime
                        // type throws InvalidCastException and stops the export partway through.
                        resultGrid.Cell(i + 1, 1).Text = (string)order[0];
                        // Convert.ToDateTime turns a null field into DateTime.MinValue rather than
                        // throwing, so an empty date shows as the minimum date.
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(order[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)order[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)order[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)order[4];
                        // Convert.ToString gives an empty string for null, so this field can hold
                        // any type or none.
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(order[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)order[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)order[7];
                        resultGrid.Cell(i + 1, 9).Text = (string)order[8];
                        // These fields use ToString(), which accepts any non-null type but throws
                        // NullReferenceException on null.
                        resultGrid.Cell(i + 1, 10).Text = order[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = order[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = order[11].ToString();
                        resultGrid.Cell(i + 1, 13).Text = order[12].ToString();
                        resultGrid.Cell(i + 1, 14).Text = (string)order[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)order[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)order[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)order[16];
                        resultGrid.Cell(i + 1, 18).Text = order[17].ToString();
                        resultGrid.Cell(i + 1, 19).Text = (string)order[18];
                        resultGrid.Cell(i + 1, 20).Text = (string)order[19];
                        resultGrid.Cell(i + 1, 21).Text = (string)order[20];
                        resultGrid.Cell(i + 1, 22).Text = (string)order[21];
                        resultGrid.Cell(i + 1, 23).Text = (string)order[22];
                    }
                }

                // Header texts are set after the data rows; the order does not matter here,
                // because row 0 is never written by the loop.
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(-(643147530) ^ -643116602);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464339);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(-15295715 ^ -15272515);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(1513663460 ^ 1513676878);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461775831);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(446273902 ^ 446415892);
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(300211582 >> 5 ^ 9390147);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(1889502137 ^ 1889512113);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727838053);
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(-1549443950 ^ -1549454808);
                // Numeric columns get a number mask and a fixed number of decimals, 4 here;
                // columns 11, 12 and 13 follow the same pattern with 0, 6 and 2.
                Column MyCol = resultGrid.Column(10);
                MyCol.Mask = MaskEnum.ccNumberMask;
                MyCol.DecimalLength = 4;
                MyCol.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(-553220053 ^ -553213585);
                Column MyCol1 = resultGrid.Column(11);
                MyCol1.Mask = MaskEnum.ccNumberMask;
                MyCol1.DecimalLength = 0;
                MyCol1.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668903292);
                Column MyCol2 = resultGrid.Column(12);
                MyCol2.Mask = MaskEnum.ccNumberMask;
                MyCol2.DecimalLength = 6;
                MyCol2.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(1513663460 ^ 1513620664);
                Column MyCol3 = resultGrid.Column(13);
                MyCol3.Mask = MaskEnum.ccNumberMask;
                MyCol3.DecimalLength = 2;
                MyCol3.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(-(-1232592190) ^ 1232593000);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(-(224897777) ^ -224901577);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275171737);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(-810081490 ^ -810032804);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(-122797193 ^ -122781431);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(1241922757 ^ 1241953785);
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24593038);
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(1824279551 ^ 1824269549);
                resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(-(-551428635) ^ 551477429);
                resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -178272);

                // 添加行序号
                resultGrid.DisplayRowNumber = true;
                // The confirmation box appears only when ExportToExcel returns true; a false
                // result ends the handler without a message.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19734518), Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218768494), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }
        }
        /// <summary>
        /// Summary export; it follows the same steps as the detail export, with a different form,
        /// field list and column layout, and it shows a message when the login fails.
        /// </summary>
        private void ExportSummaryClick(object sender, EventArgs e)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            var loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // The property read here is decoded from a different expression than the one in the
            // detail handler, and it is compared with 1 in the same way.
            int r1 = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-853083340 ^ -853083870)].Value<int>();
            // 判断是否登录成功
            if (r1 == 1)
            {
                // FormId and FieldKeys are decoded strings; the 19 fields read per record below
                // depend on FieldKeys listing at least that many.
                string FormId = Resources.StringDecoder.Decode(1513663460 ^ 1513689014);
                string FieldKeys = Resources.StringDecoder.Decode(565976776 ^ 566117198);
                // The filter is built from the same parts as the detail filter: company name,
                // start date and end date, each date reduced to its date part and formatted in the
                // current culture.
                string FilterString = Resources.StringDecoder.Decode(-(718374578) ^ -718530204) + SessionState.CompanyName + Resources.StringDecoder.Decode(1740485071 ^ 1740391277) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639051565) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(2131130859 << 2 ^ -65425960);
                string OrderString = Resources.StringDecoder.Decode(1411227564 ^ 1411246366);
                int TopRowCount = 0;
                int Limit = 0;
                int StartRow = 0;
                JObject para = new JObject();
                para.Add(Resources.StringDecoder.Decode(378943817 ^ 378947341), FormId);
                para.Add(Resources.StringDecoder.Decode(672908641 ^ 672906037), FieldKeys);
                para.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259727392), FilterString);
                para.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626363243), OrderString);
                para.Add(Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632111503), TopRowCount);
                para.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025684730), Limit);
                para.Add(Resources.StringDecoder.Decode(-810081490 ^ -810066464), StartRow);
                var save = para.ToString(Formatting.None);
                List<List<object>> orders = client.ExecuteBillQuery(save);

                // As in the detail export, row 0 holds headers, and record i is written to row i +
                // 1.
                resultGrid.Rows = orders.Count + 1;
                // Twenty-one columns are set; the loop writes fields 0 to 18 into columns 1 to 19,
                // and the headers run from column 1 to column 20.
                resultGrid.Cols = 21;
                if (orders.Count > 0)
                {
                    var i = 0;
                    for (i = 0; i <= orders.Count - 1; i++)
                    {
                        var order = orders[i];
                        // Fields 0 and 2 to 16 are cast to string and must be strings or null,
                        // while fields 1, 5, 17 and 18 go through Convert, which accepts null.
                        resultGrid.Cell(i + 1, 1).Text = (string)order[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(order[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)order[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)order[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)order[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(order[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)order[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)order[7];
                        resultGrid.Cell(i + 1, 9).Text = (string)order[8];
                        resultGrid.Cell(i + 1, 10).Text = (string)order[9];
                        resultGrid.Cell(i + 1, 11).Text = (string)order[10];
                        resultGrid.Cell(i + 1, 12).Text = (string)order[11];
                        resultGrid.Cell(i + 1, 13).Text = (string)order[12];
                        resultGrid.Cell(i + 1, 14).Text = (string)order[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)order[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)order[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)order[16];
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(order[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(order[18]);
                    }
                }

                // Header labels come from StringDecoder.Decode, so the visible text is fixed only
                // at run time.
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(-1967494588 ^ -1967463564);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(-908130927 ^ -908104951);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24618252);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(-1770644296 ^ -1770622394);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461875429);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(-15295715 ^ -15322065);
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(-1076029917 ^ -1076004559);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(1314915865 ^ 1314957573);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100595093);
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(1651179206 ^ 1651023518);
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(1889502137 ^ 1889410497);
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24532272);
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(-908130927 ^ -908099625);
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638955867);
                // Column 14 is shown as a whole number; column 18 uses 2 decimals, and columns 19
                // and 20 use 0, all centred.
                Column MyCol = resultGrid.Column(14);
                MyCol.Mask = MaskEnum.ccNumberMask;
                MyCol.DecimalLength = 0;
                MyCol.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93319270);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(539804118 ^ 539808494);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93147836);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(1241922757 ^ 1241799857);
                Column MyCol1 = resultGrid.Column(18);
                MyCol1.Mask = MaskEnum.ccNumberMask;
                MyCol1.DecimalLength = 2;
                MyCol1.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(1824279551 ^ 1824402299);
                Column MyCol2 = resultGrid.Column(19);
                MyCol2.Mask = MaskEnum.ccNumberMask;
                MyCol2.DecimalLength = 0;
                MyCol2.Alignment = AlignmentEnum.ccAlignCenter;
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454472384);
                Column MyCol3 = resultGrid.Column(20);
                MyCol3.Mask = MaskEnum.ccNumberMask;
                MyCol3.DecimalLength = 0;
                MyCol3.Alignment = AlignmentEnum.ccAlignCenter;

                // 添加行序号
                resultGrid.DisplayRowNumber = true;
                // The grid's own row numbering is turned on just before the export, so the export
                // runs with numbered rows.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(1295153676 ^ 1294998164), Resources.StringDecoder.Decode(~-836359424 ^ 836359387), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }
            else
            {
                // This branch runs when the login property is not 1; it shows a warning box, and
                // the grid stays as it was.
                MessageBox.Show(Resources.StringDecoder.Decode(-891464673 ^ -891504519), Resources.StringDecoder.Decode(-1076029917 ^ -1076029945), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Login handler; the dialog reports its result through SessionState and not through a
        /// return value, so the checks below read shared state that the dialog sets.
        /// </summary>
        private void LoginAndLoadClick(object sender, EventArgs e)
        {
            // SortColumn is cleared before the dialog opens, so a sort column left over from an
            // earlier run does not carry into this one.
            SessionState.SortColumn = "";
            // FrmOpenA.Default is a shared instance; ShowDialog blocks until it closes, and it is
            // then hidden rather than disposed so it can be shown again.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            // Refresh repaints the main form after the dialog closes and before the sync blocks
            // the UI thread.
            this.Refresh();
            // The sync runs only when the dialog left a non-empty ClientVersion and did not set
            // IsCanceled; if either check fails, the click does nothing more.
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.IsCanceled)
            {
                // The wait cursor covers the synchronous RunBillSync call, and the default cursor
                // is put back once that call returns.
                this.Cursor = Cursors.WaitCursor;
                BillSyncService sync = new BillSyncService();
                sync.OwnerForm = this;
                // OwnerForm is set before RunBillSync, so the service can use this form while it
                // runs.
                sync.RunBillSync();
                this.Cursor = Cursors.Default;
            }
        }
    }
}
