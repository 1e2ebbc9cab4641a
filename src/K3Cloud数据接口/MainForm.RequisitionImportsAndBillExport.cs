/*
 * Loads bill rows from a K3 Cloud Web API server into the FlexCell grid resultGrid and exports
 * them to Excel, or opens the FrmOpenA dialog and starts one of three sync workers. The two export
 * handlers follow the same path. Each logs in with the credentials held in SessionState, builds a
 * JSON query object from decoded keys and runs ExecuteBillQuery. It then writes one grid row per
 * result under a header row, formats the numeric columns and calls ExportToExcel. Both export
 * handlers share resultGrid, so each run resizes it and overwrites what the previous run left. The
 * sync handlers clear SessionState.PendingFilePath, show FrmOpenA, then read
 * SessionState.DataSourceName and IsBusy to decide whether to run.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using App.Records;
using Resources;
using FlexCell;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Exports rows filtered only by SessionState.CompanyId, which sits between two decoded
        /// fragments. Unlike OnExportFilteredClick, it takes nothing from the date pickers or the
        /// bill-number box.
        /// </summary>
        private void OnExportDataClick(object sender, EventArgs e)
        {
            // A new client is made on every click. ValidateLogin is called on the same instance
            // that later runs ExecuteBillQuery.
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // The login response is parsed as JSON and one field is read as an int. Only the value
            // 1 lets the export go ahead; any other value ends the handler with no message.
            var jResult = JObject.Parse(loginResult);
            if (jResult[StringDecoder.Decode(1787225619 ^ 1787225093)].Value<int>() == 1)
            {
                string formID = StringDecoder.Decode(~-1307809919 ^ 1307695972);
                string jpath =
                    StringDecoder.Decode(-758617702 ^ -758502742);
                // CompanyId is concatenated into the filter text as it stands, between the two
                // decoded pieces.
                string filterString =
                    StringDecoder.Decode(-1076029917 ^ -1075882781) +
                    SessionState.CompanyId +
                    StringDecoder.Decode(-599119846 ^ -148132951 ^ 727806293);
                string orderString = StringDecoder.Decode(-1529850518 >> 1 ^ -764912633);
                // top, startRow and limit are all sent as zero.
                int top = 0;
                int startRow = 0;
                int limit = 0;
                // The query object gets seven properties under decoded names and is serialized
                // without indentation, so strJosn is a single-line JSON string.
                JObject jo = new JObject();
                jo.Add(StringDecoder.Decode(2131130859 << 2 ^ -65431064), formID);
                jo.Add(StringDecoder.Decode(1340944928 ^ 1340951668), jpath);
                jo.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511281734), filterString);
                jo.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734193050), orderString);
                jo.Add(StringDecoder.Decode(-1804364295 ^ -1804342439), top);
                jo.Add(StringDecoder.Decode(936446317 << 2 ^ -549168370), startRow);
                jo.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138888776), limit);
                string strJosn = jo.ToString(Newtonsoft.Json.Formatting.None);
                // Each inner list is one result row, with items in the order the decoded field
                // list sets. The loop reads indexes 0 through 20, so a row with fewer than 21
                // items makes the indexer throw ArgumentOutOfRangeException.
                List<List<object>> results = client.ExecuteBillQuery(strJosn);
                // Row 0 holds the headers, so the grid needs one row more than the result count.
                // For example, 5 results give Rows = 6, with data in rows 1 to 5. Cols is 22, so
                // columns 1 through 21 exist and column 0 is never written.
                resultGrid.Rows = results.Count + 1;
                resultGrid.Cols = 22;
                // With zero results the loop is skipped, but the headers, formats and export still
                // run, giving a sheet with headers only.
                if (results.Count > 0)
                {
                    for (int i = 0; i < results.Count; i++)
                    {
                        List<object> row = results[i];
                        // Result item k goes to grid column k + 1. Convert.ToString turns a null
                        // item into an empty string. The direct (string) casts on items 2, 3, 4
                        // and 9 need the item to be a string or null and throw
                        // InvalidCastException for any other type.
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(row[0]);
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToString(row[1]);
                        resultGrid.Cell(i + 1, 3).Text = (string)row[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)row[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)row[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(row[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(row[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(row[8]);
                        resultGrid.Cell(i + 1, 10).Text = (string)row[9];
                        resultGrid.Cell(i + 1, 11).Text = Convert.ToString(row[10]);
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(row[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(row[12]);
                        resultGrid.Cell(i + 1, 14).Text = Convert.ToString(row[13]);
                        resultGrid.Cell(i + 1, 15).Text = Convert.ToString(row[14]);
                        resultGrid.Cell(i + 1, 16).Text = Convert.ToString(row[15]);
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(row[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(row[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(row[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(row[19]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(row[20]);
                    }
                }

                //列名
                resultGrid.Cell(0, 1).Text = StringDecoder.Decode(1513663460 ^ 1513810154);
                resultGrid.Cell(0, 2).Text = StringDecoder.Decode(-122797193 ^ -122802729);
                resultGrid.Cell(0, 3).Text = StringDecoder.Decode(-982309192 ^ -982315088);
                resultGrid.Cell(0, 4).Text = StringDecoder.Decode(~1518635174 ^ -1518650125);
                resultGrid.Cell(0, 5).Text = StringDecoder.Decode(-1833269755 ^ -1833384393);
                resultGrid.Cell(0, 6).Text = StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845295470);
                resultGrid.Cell(0, 7).Text = StringDecoder.Decode(-936252426 ^ -936137152);

                // A Numeric mask with DecimalLength sets how many decimals a column shows. Columns
                // 7, 11, 12, 14, 15, 16 and 21 use 0, column 9 uses 6 and column 13 uses 4, and
                // all of them are right-aligned.
                resultGrid.Column(7).Mask = MaskEnum.Numeric; resultGrid.Column(7).DecimalLength = 0; resultGrid.Column(7).Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 8).Text = StringDecoder.Decode(-1401177042 ^ -1401291664);

                resultGrid.Cell(0, 9).Text = StringDecoder.Decode(-891464673 ^ -891349903);
                resultGrid.Column(9).Mask = MaskEnum.Numeric; resultGrid.Column(9).DecimalLength = 6; resultGrid.Column(9).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = StringDecoder.Decode(-1482642865 ^ -1482647783);
                resultGrid.Cell(0, 11).Text = StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734198264);

                resultGrid.Column(11).Mask = MaskEnum.Numeric;
                resultGrid.Column(11).DecimalLength = 0;
                resultGrid.Column(11).Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 12).Text = StringDecoder.Decode(-810081490 ^ -810077758);
                resultGrid.Column(12).Mask = MaskEnum.Numeric;
                resultGrid.Column(12).DecimalLength = 0;
                resultGrid.Column(12).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = StringDecoder.Decode(1164646136 << 4 ^ 1454583802);
                resultGrid.Column(13).Mask = MaskEnum.Numeric;
                resultGrid.Column(13).DecimalLength = 4;
                resultGrid.Column(13).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = StringDecoder.Decode(~-836359424 ^ 836473973);

                resultGrid.Column(14).Mask = MaskEnum.Numeric;
                resultGrid.Column(14).DecimalLength = 0;
                resultGrid.Column(14).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 15).Text = StringDecoder.Decode(-758617702 ^ -758503160);
                resultGrid.Column(15).Mask = MaskEnum.Numeric;
                resultGrid.Column(15).DecimalLength = 0;
                resultGrid.Column(15).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 16).Text = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138770456);
                resultGrid.Column(16).Mask = MaskEnum.Numeric;
                resultGrid.Column(16).DecimalLength = 0;
                resultGrid.Column(16).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 17).Text = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551382325);
                resultGrid.Cell(0, 18).Text = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551446353);
                resultGrid.Cell(0, 19).Text = StringDecoder.Decode(-459297281 ^ -459412139);
                resultGrid.Cell(0, 20).Text = StringDecoder.Decode(-549623992 << 4 ^ -204066322);
                resultGrid.Cell(0, 21).Text = StringDecoder.Decode(1295153676 ^ 1295149388);
                resultGrid.Column(21).Mask = MaskEnum.Numeric;
                resultGrid.Column(21).DecimalLength = 0;
                resultGrid.Column(21).Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                // The message box shows only when ExportToExcel returns true. A false return ends
                // the handler silently.
                if (resultGrid.ExportToExcel("", true, false) == true)
                {
                    MessageBox.Show(StringDecoder.Decode(-1066751833 ^ -1066665307), StringDecoder.Decode(-976626665 ^ -976626637), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Same login, query and export sequence as OnExportDataClick, but the filter also takes a
        /// date range and, when filled in, the bill-number box. The columns are read and formatted
        /// differently.
        /// </summary>
        private void OnExportFilteredClick(object sender, EventArgs e)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
            var loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            var jResult = JObject.Parse(loginResult);
            // Same login check as the unfiltered export: any value other than 1 skips the query
            // and the export.
            if (jResult[StringDecoder.Decode(-1578886959 ^ -1578886457)].Value<int>() == 1)
            {
                string formID = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952908553);
                string jpath =
                    StringDecoder.Decode(2131130859 << 2 ^ -65297814);
                // Each picker value is cut to its Date part and formatted with ToShortDateString.
                // That follows the current culture's short date pattern, so the date text placed
                // in the filter depends on the machine's regional settings.
                string filterString =
                    StringDecoder.Decode(unchecked(1822474088 ^ 219201099 ^ 1639055541)) +
                    SessionState.CompanyId +
                    StringDecoder.Decode(1604961519 ^ 1605078189) +
                    StartDatePicker.Value.Date.ToShortDateString() +
                    StringDecoder.Decode(-1967494588 ^ -1967625302) +
                    EndDatePicker.Value.Date.ToShortDateString() +
                    StringDecoder.Decode(1508635977 ^ 1508622141);
                // An empty box adds no clause, so every bill in the date range is returned.
                // Otherwise each single quote in the typed text is doubled before it goes between
                // the two decoded fragments. For example, AB'12 becomes AB''12, so the quote does
                // not end the quoted literal early.
                if (FilterBillNoBox.Text != "")
                {
                    filterString = filterString + StringDecoder.Decode(-1461891257 ^ -1461760695) + FilterBillNoBox.Text.Replace("'", "''") + StringDecoder.Decode(1560397665 ^ 1560382741);
                }

                string orderString = StringDecoder.Decode(1508635977 ^ 1508606971);
                int top = 0;
                int startRow = 0;
                int limit = 0;

                JObject jo = new JObject();
                // Same seven properties as the unfiltered export; the date and bill-number
                // conditions travel inside filterString.
                jo.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734192984), formID);
                jo.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668915222), jpath);
                jo.Add(StringDecoder.Decode(1340944928 ^ 1340951626), filterString);
                jo.Add(StringDecoder.Decode(1557292096 ^ 1557273286), orderString);
                jo.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591015368), top);
                jo.Add(StringDecoder.Decode(-758617702 ^ -758638816), startRow);
                jo.Add(StringDecoder.Decode(-553220053 ^ -553191707), limit);
                string strJosn = jo.ToString(Newtonsoft.Json.Formatting.None);

                List<List<object>> results = client.ExecuteBillQuery(strJosn);
                // Sizing works as in the unfiltered export: one header row plus one row per
                // result, and columns 1 to 21 for data.
                resultGrid.Rows = results.Count + 1;
                resultGrid.Cols = 22;
                if (results.Count > 0)
                {
                    for (int i = 0; i < results.Count; i++)
                    {
                        List<object> row = results[i];
                        // Items 1 and 13 go through Convert.ToDateTime and are shown as short
                        // dates. A null item becomes DateTime.MinValue, and a string that does not
                        // parse throws FormatException. Items 0, 2, 3, 4, 6, 15, 16, 18, 19 and 20
                        // use direct (string) casts, so each must be a string or null.
                        resultGrid.Cell(i + 1, 1).Text = (string)row[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)row[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)row[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)row[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)row[6];
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(row[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(row[8]);
                        // Convert.ToString gives an empty string when the field is null, where
                        // calling .ToString() on the value would throw NullReferenceException.
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(row[9]);
                        resultGrid.Cell(i + 1, 11).Text = Convert.ToString(row[10]);
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(row[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(row[12]);
                        resultGrid.Cell(i + 1, 14).Text = Convert.ToDateTime(row[13]).ToShortDateString();
                        resultGrid.Cell(i + 1, 15).Text = Convert.ToString(row[14]);
                        resultGrid.Cell(i + 1, 16).Text = (string)row[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)row[16];
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(row[17]);
                        resultGrid.Cell(i + 1, 19).Text = (string)row[18];
                        resultGrid.Cell(i + 1, 20).Text = (string)row[19];
                        resultGrid.Cell(i + 1, 21).Text = (string)row[20];
                    }
                }


                //列名
                resultGrid.Cell(0, 1).Text = StringDecoder.Decode(unchecked(-(643147530)) ^ -643081642);
                resultGrid.Cell(0, 2).Text = StringDecoder.Decode(-976626665 ^ -976637297);
                resultGrid.Cell(0, 3).Text = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551439547);
                resultGrid.Cell(0, 4).Text = StringDecoder.Decode(unchecked(-(718374578)) ^ -718350766);
                resultGrid.Cell(0, 5).Text = StringDecoder.Decode(-1482642865 ^ -1482685081);
                resultGrid.Cell(0, 6).Text = StringDecoder.Decode(760075001 >> 2 ^ 190005012);
                resultGrid.Cell(0, 7).Text = StringDecoder.Decode(760075001 >> 2 ^ 190035682);
                resultGrid.Cell(0, 8).Text = StringDecoder.Decode(-853083340 ^ -853126138);
                // In this export, columns 8 and 12 show 6 decimals, 11 and 21 show 4, 13 shows 2
                // and 10 shows none. The date columns 2 and 14 keep the text written in the loop.
                resultGrid.Column(8).Mask = MaskEnum.Numeric; resultGrid.Column(8).DecimalLength = 6; resultGrid.Column(8).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 9).Text = StringDecoder.Decode(565976776 ^ 565983168);
                resultGrid.Cell(0, 10).Text = StringDecoder.Decode(437428798 ^ 437422970);
                resultGrid.Column(10).Mask = MaskEnum.Numeric;
                resultGrid.Column(10).DecimalLength = 0;
                resultGrid.Column(10).Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 11).Text = StringDecoder.Decode(-553220053 ^ -553195887);
                resultGrid.Column(11).Mask = MaskEnum.Numeric;
                resultGrid.Column(11).DecimalLength = 4;
                resultGrid.Column(11).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = StringDecoder.Decode(-1482642865 ^ -1482685067);
                resultGrid.Column(12).Mask = MaskEnum.Numeric;
                resultGrid.Column(12).DecimalLength = 6;
                resultGrid.Column(12).Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275155003);
                resultGrid.Column(13).Mask = MaskEnum.Numeric;
                resultGrid.Column(13).DecimalLength = 2;
                resultGrid.Column(13).Alignment = AlignmentEnum.RightCenter;

                resultGrid.Cell(0, 14).Text = StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668865242);

                resultGrid.Cell(0, 15).Text = StringDecoder.Decode(unchecked(1822474088 ^ 219201099 ^ 1638928923));
                resultGrid.Cell(0, 16).Text = StringDecoder.Decode(~1518635174 ^ -1518659161);
                resultGrid.Cell(0, 17).Text = StringDecoder.Decode(unchecked(1437600474 ^ -1894121271 ^ -626364309));
                resultGrid.Cell(0, 18).Text = StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406243);
                resultGrid.Cell(0, 19).Text = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551439625);
                resultGrid.Cell(0, 20).Text = StringDecoder.Decode(unchecked(1264330365 ^ 1264379103));
                resultGrid.Cell(0, 21).Text = StringDecoder.Decode(unchecked(-553220053 ^ -553254557));
                resultGrid.Column(21).Mask = MaskEnum.Numeric;
                resultGrid.Column(21).DecimalLength = 4;
                resultGrid.Column(21).Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                // As in the unfiltered export, the confirmation appears only on a true return from
                // ExportToExcel.
                if (resultGrid.ExportToExcel("", true, false) == true)
                {
                    MessageBox.Show(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474890079), StringDecoder.Decode(unchecked(-1932141800 ^ -1443146268 ^ 623808216)), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }

            }
        }

        /// <summary>
        /// Runs the K3CloudDataSync3.DataSyncTask worker after the FrmOpenA dialog closes, if a
        /// data source name is set and no other work is marked busy.
        /// </summary>
        private void OnRunDataSyncClick(object e, EventArgs o)
        {
            // PendingFilePath is emptied before the dialog opens, so any path left from an earlier
            // run is gone while FrmOpenA is shown.
            SessionState.PendingFilePath = "";
            // FrmOpenA.Default is one shared instance. ShowDialog blocks until it closes, and
            // Visible is then set to false. Refresh repaints the main form before the worker
            // starts.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // The sync starts only when DataSourceName is non-empty after the dialog and IsBusy is
            // false. Otherwise the handler ends with no message.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsBusy == false)
            {
                // The wait cursor is set before the worker is created and reset after RunSync
                // returns. ownerForm gives the worker a reference to this form.
                Cursor = Cursors.WaitCursor; K3CloudDataSync3.DataSyncTask @as = new K3CloudDataSync3.DataSyncTask();
                @as.ownerForm = this;
                @as.RunSync();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same flow as OnRunDataSyncClick, but it runs K3CloudSync10.DataSyncForm, which gets this
        /// form through its MainForm property.
        /// </summary>
        private void OnRunPartSyncClick(object e, EventArgs o)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // The same two SessionState checks gate this worker: a non-empty DataSourceName and
            // IsBusy false.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsBusy == false)
            {
                Cursor = Cursors.WaitCursor; K3CloudSync10.DataSyncForm @as = new K3CloudSync10.DataSyncForm();
                @as.MainForm = this;
                @as.RunSync();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same flow again, this time with K3CloudSync3.BillSyncWorker, which gets this form
        /// through ParentForm.
        /// </summary>
        private void OnRunBillSyncClick(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            // Nothing runs when the dialog leaves DataSourceName empty or when IsBusy is true.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && SessionState.IsBusy == false)
            {
                Cursor = Cursors.WaitCursor; K3CloudSync3.BillSyncWorker @as = new K3CloudSync3.BillSyncWorker();
                @as.ParentForm = this;
                @as.RunSync();
                Cursor = Cursors.Default;
            }
        }
    }
}
