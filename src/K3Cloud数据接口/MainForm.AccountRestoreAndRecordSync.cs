/*
 * Holds MainForm's handlers for two Excel exports, three imports and a Backspace reset, all driven
 * by fields of SessionState. Each export logs into the K3 Cloud web API with the session
 * credentials and continues only if an integer in the login response equals 1. It then builds a
 * compact JSON query, runs ExecuteBillQuery, writes the rows into resultGrid beneath a header row,
 * sets number masks on chosen columns and exports the grid. Each import clears PendingFilePath,
 * shows the shared FrmOpenA dialog modally, and runs one sync object only if a data source name
 * was chosen and the dialog was not cancelled.
 */
namespace K3Cloud数据接口
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using App.Records;
    using DataSync3;
    using FlexCell;
    using K3CloudSync;
    using Kingdee.BOS.WebApi.Client;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json.Serialization;

    public partial class MainForm : Form
    {
        /// <summary>
        /// Exports bills limited to the company and to the dates between StartDatePicker and
        /// EndDatePicker into a 25-column sheet. If the login check fails, the method returns with
        /// no message and leaves resultGrid untouched.
        /// </summary>
        private void ExportDatedBills(object sender, EventArgs e)
        {
            // A new client is created on every click, so no login session carries over between
            // exports.
            K3CloudApiClient client1 = new K3CloudApiClient(SessionState.ServerUrl);
            string value = client1.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            // The login reply is JSON text, and the integer under the decoded key decides
            // everything below: only a value of 1 lets the query run.
            int num = JObject.Parse(value)[Resources.StringDecoder.Decode(586015962 ^ 586016460)].Value<int>();
            if (num == 1)
            {
                string value2 = Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735767408);
                string value3 = Resources.StringDecoder.Decode(-12474357 ^ -12335401);
                // The filter text splices the company id and both dates between fixed fragments.
                // ToShortDateString follows the current culture, so the date text sent to the
                // server depends on the machine's regional settings. Only the date part of each
                // picker is used.
                string value4 = Resources.StringDecoder.Decode(-516919413 ^ -516809197) + SessionState.CompanyId + Resources.StringDecoder.Decode(1604961519 ^ 1605098699) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(420268606 << 5 ^ 563656654) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845425842);
                string value6 = Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144101895);
                // These three zeros go into the JSON as numbers, not strings, alongside the four
                // string values.
                int num2 = 0;
                int num3 = 0;
                int num4 = 0;
                JObject jObject = new JObject();
                jObject.Add(Resources.StringDecoder.Decode(1557292096 ^ 1557273092), value2);
                jObject.Add(Resources.StringDecoder.Decode(446273902 ^ 446293818), value3);
                jObject.Add(Resources.StringDecoder.Decode(672908641 ^ 672905995), value4);
                jObject.Add(Resources.StringDecoder.Decode(936446317 << 2 ^ -549168334), value6);
                jObject.Add(Resources.StringDecoder.Decode(-758617702 ^ -758638790), num2);
                jObject.Add(Resources.StringDecoder.Decode(245029868 ^ 245015894), num3);
                jObject.Add(Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551443669), num4);
                // Formatting.None serialises the object as a single line with no indentation
                // before it is passed to the query call.
                string parametersJson = jObject.ToString(Formatting.None);
                // Each inner list is one result row, and its elements are read by position below,
                // so the loop depends on the field order fixed in the query text.
                List<List<object>> list = client1.ExecuteBillQuery(parametersJson);
                // Row 0 holds the headers, so the grid needs one more row than the result has. For
                // example, 3 result rows give Rows = 4, with data in rows 1 to 3. Data fills
                // columns 1 to 25, and Cols = 26 also counts column 0.
                resultGrid.Rows = list.Count + 1;
                resultGrid.Cols = 26;
                // With no rows, the grid keeps only its header row, but headers, masks and the
                // export still run.
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        List<object> list2 = list[i];
                        // Elements read with a (string) cast must already be strings or null; any
                        // other type throws InvalidCastException. Convert.ToString turns null into
                        // an empty string.
                        resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
                        // Convert.ToDateTime parses string values with the current culture and
                        // turns null into DateTime.MinValue before the date is shortened.
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)list2[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)list2[7];
                        resultGrid.Cell(i + 1, 9).Text = (string)list2[8];
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(list2[9]);
                        resultGrid.Cell(i + 1, 11).Text = Convert.ToString(list2[10]);
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list2[11]);
                        resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list2[12]);
                        // Column 14 stays blank, so from column 15 on, the grid column is the
                        // element index plus two. For example, list2[13] lands in column 15 and
                        // list2[23] in column 25.
                        resultGrid.Cell(i + 1, 14).Text = "";
                        resultGrid.Cell(i + 1, 15).Text = Convert.ToString(list2[13]);
                        resultGrid.Cell(i + 1, 16).Text = Convert.ToString(list2[14]);
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(list2[15]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list2[16]);
                        resultGrid.Cell(i + 1, 19).Text = (string)list2[17];
                        resultGrid.Cell(i + 1, 20).Text = (string)list2[18];
                        // Unlike Convert.ToString, calling ToString on a null element throws
                        // NullReferenceException.
                        resultGrid.Cell(i + 1, 21).Text = list2[19].ToString();
                        resultGrid.Cell(i + 1, 22).Text = Convert.ToString(list2[20]);
                        resultGrid.Cell(i + 1, 23).Text = (string)list2[21];
                        resultGrid.Cell(i + 1, 24).Text = Convert.ToString(list2[22]);
                        resultGrid.Cell(i + 1, 25).Text = Convert.ToString(list2[23]);
                    }
                }
                // Headers are written after the data rows. Only row 0 receives header text, and
                // each header is decoded at run time.
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(564799343 ^ 564833887);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218740434);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(1879443545 ^ 1879467769);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100545967);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(760075001 >> 2 ^ 190053762);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(1506986634 ^ 1506952108);
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(-1578886959 ^ -1578871941);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623791186);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24582700);
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397380);
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591034992);
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(1824279551 ^ 1824269609);
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591031858);
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952951779);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100545543);
                // The number mask with four decimals and right alignment applies to every cell of
                // column 15, so it takes effect on text already written.
                Column column = resultGrid.Column(15);
                column.Mask = MaskEnum.Number;
                column.DecimalLength = 4;
                column.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(751647727 ^ 751670485);
                // Column 16 shows six decimals, column 17 none and column 18 two, each
                // right-aligned.
                Column column2 = resultGrid.Column(16);
                column2.Mask = MaskEnum.Number;
                column2.DecimalLength = 6;
                column2.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(-891464673 ^ -891454117);
                Column column3 = resultGrid.Column(17);
                column3.Mask = MaskEnum.Number;
                column3.DecimalLength = 0;
                column3.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93298052);
                Column column4 = resultGrid.Column(18);
                column4.Mask = MaskEnum.Number;
                column4.DecimalLength = 2;
                column4.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551432483);
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668916232);
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(586015962 ^ 585997986);
                resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149406243);
                // Columns 22 and 25 show whole numbers, and column 24 shows four decimals.
                Column column5 = resultGrid.Column(22);
                column5.Mask = MaskEnum.Number;
                column5.DecimalLength = 0;
                column5.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(-122797193 ^ -122802807);
                resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(1164412270 ^ 1164381222);
                Column column6 = resultGrid.Column(24);
                column6.Mask = MaskEnum.Number;
                column6.DecimalLength = 4;
                column6.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 25).Text = Resources.StringDecoder.Decode(1456900792 ^ 1456904696);
                Column column7 = resultGrid.Column(25);
                column7.Mask = MaskEnum.Number;
                column7.DecimalLength = 0;
                column7.Alignment = AlignmentEnum.RightCenter;
                // Row numbers are shown in column 0, which is why no data is written there.
                resultGrid.DisplayRowNumber = true;
                // The message box appears only when the export reports true. A false return
                // produces no message at all.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(-(-1035356050) ^ 1035408784), Resources.StringDecoder.Decode(-678514653 - -1189823497 ^ 511308808), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Imports through ErpSyncJob after the user picks a source in FrmOpenA.
        /// </summary>
        private void ImportFirstSource(object sender, EventArgs e)
        {
            // PendingFilePath is cleared before the dialog opens, so a path left over from an
            // earlier import cannot be reused by this run.
            SessionState.PendingFilePath = "";
            // ShowDialog blocks until the shared default dialog closes. Hiding it afterwards and
            // refreshing this form repaint the main window before the synchronous job starts.
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            base.Refresh();
            // The dialog is expected to set DataSourceName and IsCancelled. The job runs only when
            // a name is present and the dialog was not cancelled.
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.IsCancelled)
            {
                Cursor = Cursors.WaitCursor;
                // HostForm must be set before RunSync, which runs on the UI thread. The default
                // cursor is restored only after RunSync returns normally.
                ErpSyncJob syncJob = new ErpSyncJob();
                syncJob.HostForm = this;
                syncJob.RunSync();
                Cursor = Cursors.Default;
            }
        }

        private void OnPlaceholderClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Exports the company's bill list with no date filter into a 20-column sheet. The login
        /// check, query building and grid layout follow the same steps as ExportDatedBills.
        /// </summary>
        private void ExportBillList(object sender, EventArgs e)
        {
            K3CloudApiClient client1 = new K3CloudApiClient(SessionState.ServerUrl);
            string value = client1.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
            int num = JObject.Parse(value)[Resources.StringDecoder.Decode(1651179206 ^ 1651178704)].Value<int>();
            if (num == 1)
            {
                string value2 = Resources.StringDecoder.Decode(-810081490 ^ -810063532);
                string value3 = Resources.StringDecoder.Decode(-1136617759 ^ -1136466141);
                // Only the company id is spliced into the filter. Unlike the dated export, the
                // picker values play no part.
                string value4 = Resources.StringDecoder.Decode(1506986634 ^ 1506851184) + SessionState.CompanyId + Resources.StringDecoder.Decode(-1076029917 ^ -1076011945);
                string value5 = Resources.StringDecoder.Decode(1508635977 ^ 1508636887);
                int num2 = 0;
                int num3 = 0;
                int num4 = 0;
                JObject jObject = new JObject();
                jObject.Add(Resources.StringDecoder.Decode(463176879 ^ 463207147), value2);
                jObject.Add(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833256), value3);
                jObject.Add(Resources.StringDecoder.Decode(1456900792 ^ 1456927954), value4);
                jObject.Add(Resources.StringDecoder.Decode(-936252426 ^ -936274576), value5);
                jObject.Add(Resources.StringDecoder.Decode(~971459849 ^ -971453354), num2);
                jObject.Add(Resources.StringDecoder.Decode(463176879 ^ 463206933), num3);
                jObject.Add(Resources.StringDecoder.Decode(-1014904730 ^ -1014909272), num4);
                string parametersJson = jObject.ToString(Formatting.None);
                List<List<object>> list = client1.ExecuteBillQuery(parametersJson);
                // One header row plus one row per result. Cols = 21 covers column 0 and data
                // columns 1 to 20.
                resultGrid.Rows = list.Count + 1;
                resultGrid.Cols = 21;
                if (list.Count > 0)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        List<object> list2 = list[i];
                        // Here the grid column is always the element index plus one, with no blank
                        // column. For example, list2[19] goes to column 20.
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(list2[0]);
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToString(list2[1]);
                        resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(list2[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(list2[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list2[8]);
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(list2[9]);
                        resultGrid.Cell(i + 1, 11).Text = Convert.ToString(list2[10]);
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list2[11]);
                        resultGrid.Cell(i + 1, 13).Text = (string)list2[12];
                        resultGrid.Cell(i + 1, 14).Text = Convert.ToString(list2[13]);
                        resultGrid.Cell(i + 1, 15).Text = Convert.ToString(list2[14]);
                        // Columns 16 and 17 are converted to dates with the current culture, and
                        // null becomes DateTime.MinValue.
                        resultGrid.Cell(i + 1, 16).Text = Convert.ToDateTime(list2[15]).ToShortDateString();
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToDateTime(list2[16]).ToShortDateString();
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list2[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list2[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list2[19]);
                    }
                }
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007025708);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(1897733698 << 4 ^ 298950918);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(-1384095688 ^ -1384090872);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734186030);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(-1967494588 ^ -1967490732);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(672908641 ^ 672890975);
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(~-1307809919 ^ 1307827508);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33212169);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222189344);
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(-845747266 ^ -845762864);
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718687246);
                // Columns 11, 12, 13, 19 and 20 all get a number mask with no decimals and right
                // alignment.
                Column column = resultGrid.Column(11);
                column.Mask = MaskEnum.Number;
                column.DecimalLength = 0;
                column.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(1612404971 ^ 1612401159);
                Column column2 = resultGrid.Column(12);
                column2.Mask = MaskEnum.Number;
                column2.DecimalLength = 0;
                column2.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(629784192 >> 5 ^ 19662990);
                Column column3 = resultGrid.Column(13);
                column3.Mask = MaskEnum.Number;
                column3.DecimalLength = 0;
                column3.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(-1025690180 ^ -1025675210);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222770624);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551446461);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65428962);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(1456900792 ^ 1456904576);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(271989741 << 2 ^ 1087941130);
                Column column4 = resultGrid.Column(19);
                column4.Mask = MaskEnum.Number;
                column4.DecimalLength = 0;
                column4.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(-1804364295 ^ -1804349387);
                Column column5 = resultGrid.Column(20);
                column5.Mask = MaskEnum.Number;
                column5.DecimalLength = 0;
                column5.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                // As in the dated export, success is reported only when the export returns true.
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(-570659787 ^ -570606025), Resources.StringDecoder.Decode(760075001 >> 2 ^ 190018714), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Same dialog-then-sync sequence as ImportFirstSource, but the work is done by
        /// RecordSync.SyncRecords, which receives this form through MainWindow first.
        /// </summary>
        private void ImportSecondSource(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            base.Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.IsCancelled)
            {
                Cursor = Cursors.WaitCursor;
                RecordSync recordSync = new RecordSync();
                recordSync.MainWindow = this;
                recordSync.SyncRecords();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Same sequence again, using K3CloudSync12.SyncWorker, whose OwnerForm is set before
        /// SyncRecords runs on the UI thread.
        /// </summary>
        private void ImportThirdSource(object sender, EventArgs e)
        {
            SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            base.Refresh();
            if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.IsCancelled)
            {
                Cursor = Cursors.WaitCursor;
                K3CloudSync12.SyncWorker syncWorker = new K3CloudSync12.SyncWorker();
                syncWorker.OwnerForm = this;
                syncWorker.SyncRecords();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Pressing Backspace marks indices 0 to 100 of ActivatedLetters as true and sets a decoded
        /// status text. Any other key does nothing here.
        /// </summary>
        private void HandleBackspaceKeyPress(object sender, KeyPressEventArgs e)
        {
            // e.Handled is not set, so the Backspace still reaches the control after this reset.
            if (e.KeyChar == '\b')
            {
                // The loop writes 101 entries, so ActivatedLetters needs at least 101 elements, or
                // this throws IndexOutOfRangeException.
                for (int i = 0; i < 101; i++)
                {
                    SessionState.ActivatedLetters[i] = true;
                }
                StatusLabel.Text = Resources.StringDecoder.Decode(-908130927 ^ -908144419);
            }
        }
    }
}
