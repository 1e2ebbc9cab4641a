using System;
using System.Windows.Forms;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        private void ExportBillsBasic(object e, EventArgs o)
        {
            var apiClient = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
            var loginResult = apiClient.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(922480922 - -296287536 ^ 1218767964)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(760075001 >> 2 ^ 189992684);
                string text = Resources.StringDecoder.Decode(-1375058067 ^ -1375204457);
                string filterString = Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695132568) + (App.Records.SessionState.CompanyId ?? "").Replace("'", "''") + Resources.StringDecoder.Decode(1264330365 ^ 1264437649) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-958320926 ^ -958341396) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259724290);
                string orderString = Resources.StringDecoder.Decode(1787225619 ^ 1787203745);
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject obj = new JObject
                {
                    [Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788222309)] = formId,
                    [Resources.StringDecoder.Decode(1740485071 ^ 1740492699)] = text,
                    [Resources.StringDecoder.Decode(936446317 << 2 ^ -549168162)] = filterString,
                    [Resources.StringDecoder.Decode(-12474357 ^ -12462451)] = orderString,
                    [Resources.StringDecoder.Decode(-570659787 ^ -570682731)] = topRowCount,
                    [Resources.StringDecoder.Decode(-1375058067 ^ -1375061545)] = startRow,
                    [Resources.StringDecoder.Decode(1269474787 ^ 1269488429)] = limit
                };
                string para = obj.ToString(Formatting.None);
                var result = apiClient.ExecuteBillQuery(para);
                resultGrid.Rows = result.Count + 1;
                resultGrid.Cols = 25;
                if (result.Count > 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        var list = result[i];
                        resultGrid.Cell(i + 1, 1).Text = Convert.ToString(list[0]);
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)list[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)list[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list[5]);
                        resultGrid.Cell(i + 1, 7).Text = Convert.ToString(list[6]);
                        resultGrid.Cell(i + 1, 8).Text = Convert.ToString(list[7]);
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list[8]);
                        resultGrid.Cell(i + 1, 10).Text = Convert.ToString(list[9]);
                        resultGrid.Cell(i + 1, 11).Text = Convert.ToString(list[10]);
                        resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list[11]);
                        resultGrid.Cell(i + 1, 13).Text = "";
                        resultGrid.Cell(i + 1, 14).Text = (string)list[13];
                        resultGrid.Cell(i + 1, 15).Text = (string)list[14];
                        resultGrid.Cell(i + 1, 16).Text = (string)list[15];
                        resultGrid.Cell(i + 1, 17).Text = Convert.ToString(list[16]);
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list[18]);
                        resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list[19]);
                        resultGrid.Cell(i + 1, 21).Text = Convert.ToString(list[20]);
                        resultGrid.Cell(i + 1, 23).Text = Convert.ToString(list[21]);
                        resultGrid.Cell(i + 1, 24).Text = Convert.ToString(list[22]);
                    }
                }
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(-976626665 ^ -976637167);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138892818);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(936446317 << 2 ^ -549172460);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(~-1508531829 ^ 1508520156);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(1604961519 ^ 1604954719);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(1740485071 ^ 1740478663);
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(1508635977 ^ 1508613107);
                Column column7 = resultGrid.Column(7);
                column7.Mask = MaskEnum.Numeric;
                column7.DecimalLength = 6;
                column7.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(672908641 ^ 672902051);
                Column column8 = resultGrid.Column(8);
                column8.Mask = MaskEnum.Numeric;
                column8.DecimalLength = 6;
                column8.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(1506986634 ^ 1506976838);
                Column column9 = resultGrid.Column(9);
                column9.Mask = MaskEnum.Numeric;
                column9.DecimalLength = 2;
                column9.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718399592);
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461902951);
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631614270);
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(-122797193 ^ -122802799);
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -155622);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735739498);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(~1518635174 ^ -1518640031);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(1787225619 ^ 1787201773);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(1651179206 ^ 1651160428);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668919636);
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(-810081490 ^ -810067608);
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461897921);
                resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(-982309192 ^ -982295492);
                resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883805721);
                resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149429223);
                Column column10 = resultGrid.Column(24);
                column10.Mask = MaskEnum.Numeric;
                column10.DecimalLength = 0;
                column10.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(564799343 ^ 564884845), Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149433475), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void OpenSettingsAndSync(object e, EventArgs o)
        {
            App.Records.SessionState.PendingFilePath = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            this.Refresh();
            if (!string.IsNullOrEmpty(App.Records.SessionState.DataSourceName) && !App.Records.SessionState.IsCancelled)
            {
                this.Cursor = Cursors.WaitCursor;
                ImportTool.BillImporter importer = new ImportTool.BillImporter();
                importer.HostForm = this;
                importer.RunImport();
                this.Cursor = Cursors.Default;
            }
        }

        private void ExportBillsDetailed(object e, EventArgs o)
        {
            var apiClient = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
            var loginResult = apiClient.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
            int resultType = JObject.Parse(loginResult)[Resources.StringDecoder.Decode(~-1508531829 ^ 1508531298)].Value<int>();
            if (resultType == 1)
            {
                string formId = Resources.StringDecoder.Decode(1264330365 ^ 1264407703);
                string text = Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695149492);
                string filterString = Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953081691) + (App.Records.SessionState.CompanyId ?? "").Replace("'", "''") + Resources.StringDecoder.Decode(-217439239 ^ -217329317) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005654638) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-1644715538 ^ -1644696678);
                string orderString = Resources.StringDecoder.Decode(1604961519 ^ 1604956765);
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject obj = new JObject
                {
                    [Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668915206)] = formId,
                    [Resources.StringDecoder.Decode(751647727 ^ 751650235)] = text,
                    [Resources.StringDecoder.Decode(-891464673 ^ -891475339)] = filterString,
                    [Resources.StringDecoder.Decode(-1223389719 ^ -1223363729)] = orderString,
                    [Resources.StringDecoder.Decode(446273902 ^ 446293966)] = topRowCount,
                    [Resources.StringDecoder.Decode(1456900792 ^ 1456927746)] = startRow,
                    [Resources.StringDecoder.Decode(586015962 ^ 585996820)] = limit
                };
                string para = obj.ToString(Formatting.None);
                var result = apiClient.ExecuteBillQuery(para);
                resultGrid.Rows = result.Count + 1;
                resultGrid.Cols = 26;
                if (result.Count > 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        var list = result[i];
                        resultGrid.Cell(i + 1, 1).Text = (string)list[0];
                        resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list[1]).ToShortDateString();
                        resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                        resultGrid.Cell(i + 1, 4).Text = (string)list[3];
                        resultGrid.Cell(i + 1, 5).Text = (string)list[4];
                        resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list[5]);
                        resultGrid.Cell(i + 1, 7).Text = (string)list[6];
                        resultGrid.Cell(i + 1, 8).Text = (string)list[7];
                        resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list[8]);
                        resultGrid.Cell(i + 1, 10).Text = list[9].ToString();
                        resultGrid.Cell(i + 1, 11).Text = list[10].ToString();
                        resultGrid.Cell(i + 1, 12).Text = list[11].ToString();
                        resultGrid.Cell(i + 1, 13).Text = (string)list[12];
                        resultGrid.Cell(i + 1, 14).Text = (string)list[13];
                        resultGrid.Cell(i + 1, 15).Text = list[14].ToString();
                        resultGrid.Cell(i + 1, 16).Text = (string)list[15];
                        resultGrid.Cell(i + 1, 17).Text = (string)list[16];
                        resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list[17]);
                        resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list[22]);
                        resultGrid.Cell(i + 1, 20).Text = (string)list[18];
                        resultGrid.Cell(i + 1, 21).Text = (string)list[19];
                        resultGrid.Cell(i + 1, 22).Text = Convert.ToString(list[20]);
                        resultGrid.Cell(i + 1, 23).Text = Convert.ToString(list[21]);
                        resultGrid.Cell(i + 1, 24).Text = Convert.ToString(list[23]);
                    }
                }
                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(-217439239 ^ -217363335);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(539804118 ^ 539799374);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(539804118 ^ 539799414);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(1557292096 ^ 1557293794);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222220322);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(-570659787 ^ -570637561);
                Column column6 = resultGrid.Column(6);
                column6.Mask = MaskEnum.Numeric;
                column6.DecimalLength = 6;
                column6.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(-1375058067 ^ -1375065659);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623814644);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(245029868 ^ 245019990);
                Column column9 = resultGrid.Column(9);
                column9.Mask = MaskEnum.Numeric;
                column9.DecimalLength = 2;
                column9.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(-1025690180 ^ -1025696520);
                Column column10 = resultGrid.Column(10);
                column10.Mask = MaskEnum.Numeric;
                column10.DecimalLength = 0;
                column10.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(-140707255 ^ -140749453);
                Column column11 = resultGrid.Column(11);
                column11.Mask = MaskEnum.Numeric;
                column11.DecimalLength = 6;
                column11.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632131699);
                Column column12 = resultGrid.Column(12);
                column12.Mask = MaskEnum.Numeric;
                column12.DecimalLength = 2;
                column12.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(-758617702 ^ -758642868);
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845407742);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(446273902 ^ 446298000);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264320093);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224850833);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(1050486580 ^ 1050500428);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(1264330365 ^ 1264344313);
                Column column19 = resultGrid.Column(19);
                column19.Mask = MaskEnum.Numeric;
                column19.DecimalLength = 0;
                column19.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(751647727 ^ 751592123);
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144108455);
                resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(-976626665 ^ -976699635);
                resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100586485);
                Column column23 = resultGrid.Column(23);
                column23.Mask = MaskEnum.Numeric;
                column23.DecimalLength = 4;
                column23.Alignment = AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(1557292096 ^ 1557296896);
                Column column24 = resultGrid.Column(24);
                column24.Mask = MaskEnum.Numeric;
                column24.DecimalLength = 0;
                column24.Alignment = AlignmentEnum.RightCenter;
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    MessageBox.Show(Resources.StringDecoder.Decode(1456900792 ^ 1456789526), Resources.StringDecoder.Decode(-1770644296 ^ -1770644324), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            else
            {
                MessageBox.Show(Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623862426), Resources.StringDecoder.Decode(751647727 ^ 751647691), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
    }
}
