namespace K3Cloud数据接口
{
    using App.DataSync;
    using App.Records;
    using FlexCell;
    using Kingdee.BOS.WebApi.Client;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class MainForm : System.Windows.Forms.Form
    {
        private void QueryButton_Click(object e, System.EventArgs o)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string loginResponse = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int loginResult = JObject.Parse(loginResponse)[Resources.StringDecoder.urBtFrITOD(672908641 ^ 672909175)].Value<int>();
            if (loginResult == 1)
            {
                string value = Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223305141);
                string value2 = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456650202);
                string text = Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695130454) + SessionState.CompanyName + Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269520193) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764814661) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149418707);
                if (FilterCodeBox.Text != "")
                {
                    text = text + Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548706989) + FilterCodeBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93288620);
                }

                if (FilterNameBox.Text != "")
                {
                    text = text + Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100424951) + FilterNameBox.Text.Replace("'", "''") + Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758635538);
                }

                string value3 = Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241926263);
                int topRowCount = 0;
                int startRow = 0;
                int limit = 0;
                JObject jObject = new JObject();
                jObject.Add(Resources.StringDecoder.urBtFrITOD(539804118 ^ 539803538), new JValue(value));
                jObject.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508515872), new JValue(value2));
                jObject.Add(Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506981088), new JValue(text));
                jObject.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535332422), new JValue(value3));
                jObject.Add(Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164442574), new JValue(topRowCount));
                jObject.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222194888), new JValue(startRow));
                jObject.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437443824), new JValue(limit));
                string text2 = jObject.ToString(Newtonsoft.Json.Formatting.None);
                List<List<object>> list = client.ExecuteBillQuery(text2);
                resultGrid.Rows = list.Count + 1;
                resultGrid.Cols = 32;
                if (list.Count > 0)
                {
                    for (int rowIndex = 0; rowIndex < list.Count; rowIndex++)
                    {
                        List<object> row = list[rowIndex];
                        resultGrid.Cell(rowIndex + 1, 1).Text = (string)row[0];
                        resultGrid.Cell(rowIndex + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
                        resultGrid.Cell(rowIndex + 1, 3).Text = (string)row[2];
                        resultGrid.Cell(rowIndex + 1, 4).Text = (string)row[3];
                        resultGrid.Cell(rowIndex + 1, 5).Text = (string)row[4];
                        resultGrid.Cell(rowIndex + 1, 6).Text = Convert.ToString(row[5]);
                        resultGrid.Cell(rowIndex + 1, 7).Text = (string)row[6];
                        resultGrid.Cell(rowIndex + 1, 8).Text = (string)row[7];
                        resultGrid.Cell(rowIndex + 1, 9).Text = (string)row[8];
                        resultGrid.Cell(rowIndex + 1, 10).Text = row[9].ToString();
                        resultGrid.Cell(rowIndex + 1, 11).Text = row[10].ToString();
                        resultGrid.Cell(rowIndex + 1, 12).Text = row[11].ToString();
                        resultGrid.Cell(rowIndex + 1, 13).Text = row[12].ToString();
                        resultGrid.Cell(rowIndex + 1, 14).Text = (string)row[13];
                        resultGrid.Cell(rowIndex + 1, 15).Text = "";
                        resultGrid.Cell(rowIndex + 1, 16).Text = (string)row[15];
                        resultGrid.Cell(rowIndex + 1, 17).Text = (string)row[16];
                        resultGrid.Cell(rowIndex + 1, 18).Text = (string)row[17];
                        resultGrid.Cell(rowIndex + 1, 19).Text = (string)row[18];
                        resultGrid.Cell(rowIndex + 1, 20).Text = (string)row[19];
                        resultGrid.Cell(rowIndex + 1, 21).Text = (string)row[20];
                        resultGrid.Cell(rowIndex + 1, 22).Text = (string)row[21];
                        resultGrid.Cell(rowIndex + 1, 23).Text = row[22].ToString();
                        resultGrid.Cell(rowIndex + 1, 24).Text = (string)row[23];
                        resultGrid.Cell(rowIndex + 1, 25).Text = Convert.ToString(row[24]);
                        resultGrid.Cell(rowIndex + 1, 26).Text = Convert.ToString(row[25]);
                        resultGrid.Cell(rowIndex + 1, 27).Text = Convert.ToString(row[26]);
                        resultGrid.Cell(rowIndex + 1, 28).Text = Convert.ToString(row[27]);
                        resultGrid.Cell(rowIndex + 1, 29).Text = Convert.ToString(row[28]);
                        resultGrid.Cell(rowIndex + 1, 30).Text = Convert.ToString(row[29]);
                        resultGrid.Cell(rowIndex + 1, 31).Text = Convert.ToString(row[30]);
                    }
                }

                resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718308370);
                resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401171274);
                resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222199006);
                resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241937775);
                resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307793954);
                resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321730262);
                FlexCell.Column column = resultGrid.Column(6);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 6;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014913322);
                resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643446531);
                resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314941135);
                resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735724964);
                column = resultGrid.Column(10);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 2;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853093776);
                column = resultGrid.Column(11);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 0;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222814062);
                column = resultGrid.Column(12);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 6;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549156120);
                column = resultGrid.Column(13);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 2;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066756623);
                resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518659137);
                resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631594138);
                resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217445751);
                resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384090880);
                resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548860539);
                resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1075988161);
                resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(308656770 ^ 308614570);
                resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513646446);
                resultGrid.Cell(0, 23).Text = Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631594362);
                resultGrid.Cell(0, 24).Text = Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591040966);
                resultGrid.Cell(0, 25).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788244073);
                column = resultGrid.Column(25);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 6;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 26).Text = Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623791186);
                resultGrid.Cell(0, 27).Text = Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164416558);
                column = resultGrid.Column(27);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 0;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 28).Text = Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668903176);
                column = resultGrid.Column(28);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 6;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 29).Text = Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810145150);
                column = resultGrid.Column(29);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 2;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 30).Text = Resources.StringDecoder.urBtFrITOD(378943817 ^ 378967585);
                column = resultGrid.Column(30);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 2;
                column.Alignment = FlexCell.AlignmentEnum.RightCenter;
                resultGrid.Cell(0, 31).Text = Resources.StringDecoder.urBtFrITOD(586015962 ^ 585984782);
                column = resultGrid.Column(31);
                column.Mask = FlexCell.MaskEnum.Numeric;
                column.DecimalLength = 6;
                resultGrid.DisplayRowNumber = true;
                if (resultGrid.ExportToExcel("", true, false))
                {
                    System.Windows.Forms.MessageBox.Show(Resources.StringDecoder.urBtFrITOD(-(-1232592190) ^ 1232506684), Resources.StringDecoder.urBtFrITOD(-(-1922514242) ^ 1922514278), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        private void OpenButton_Click(object e, System.EventArgs o)
        {
            SessionState.SortColumn = "";
            FrmOpenA.Default.ShowDialog();
            FrmOpenA.Default.Visible = false;
            Refresh();
            if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
            {
                base.Cursor = Cursors.WaitCursor;
                App.DataSync.DataSyncWorker dataSyncWorker = new App.DataSync.DataSyncWorker();
                dataSyncWorker.Form = this;
                dataSyncWorker.RunDataSync();
                base.Cursor = Cursors.Default;
            }
        }
    }
}
