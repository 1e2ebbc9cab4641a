/*
 * Logs in to the K3Cloud Web API with a passport file read from the application folder, runs one
 * bill query and exports the rows to Excel through the result grid. The query is a JSON object
 * assembled from fixed strings returned by StringDecoder.urBtFrITOD, plus optional code and name
 * conditions taken from two text boxes. The returned rows fill grid rows 1 onward and the header
 * captions fill row 0. Several columns are then given numeric formatting before the export. The
 * client and the query are rebuilt on every call, and a failed login ends the handler with no
 * message.
 */
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;

namespace K3Cloud数据接口
{
    public partial class MainForm : Form
    {
        private void ExportPassportBills(object e, EventArgs o)
        {
            // A new client is created on each click, so no login session carries over from an
            // earlier export.
            K3CloudApiClient _K3CloudApiClient = new K3CloudApiClient(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144158599));
            // The relative name is appended straight onto BaseDirectory with no separator of its
            // own. File.ReadAllBytes throws if the file is missing, and nothing here catches that
            // exception.
            string strPath = AppDomain.CurrentDomain.BaseDirectory + StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247539082);
            byte[] bytes = File.ReadAllBytes(strPath);
            // The file's raw bytes go to the server as a Base64 string. The reply is JSON text
            // that is parsed on the next line.
            string str = _K3CloudApiClient.LoginBySimplePassport(Convert.ToBase64String(bytes), 2052);
            JObject jObject = JObject.Parse(str);
            var boolResult = jObject[StringDecoder.urBtFrITOD(446273902 ^ 446220820)].Value<bool>();
            // Everything below runs only when the login reply's flag is true.
            if (boolResult)
            {
                string strLineNo = StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845405328);
                string strObjId = StringDecoder.urBtFrITOD(672908641 ^ 672805149);
                string strFilter = StringDecoder.urBtFrITOD(1411227564 ^ 1411129686);
                
                // Each condition is appended only when its box has text, so both, either or
                // neither can apply. Single quotes are doubled so the text stays inside its quoted
                // literal: O'Neil becomes O''Neil.
                if (FilterCodeBox.Text != "")
                {
                    strFilter = strFilter + StringDecoder.urBtFrITOD(-1644715538 ^ -1644800028) + this.FilterCodeBox.Text.Replace("'", "''") + StringDecoder.urBtFrITOD(-1549443950 ^ -1549461786);
                }
                if (FilterNameBox.Text != "")
                {
                    strFilter = strFilter + StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718303390) + this.FilterNameBox.Text.Replace("'", "''") + StringDecoder.urBtFrITOD(936446317 << 2 ^ -549163072);
                }
               
                string strFieldNames = StringDecoder.urBtFrITOD(-1482642865 ^ -1482597375);
                // The row count, start row and limit are all sent as 0.
                int nTopRowCount = 0;
                int nStartRow = 0;
                int nLimit = 0;
                // The property names also come from StringDecoder.urBtFrITOD. JObject.Add throws
                // if two of them are equal.
                JObject j = new JObject();
                j.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15276711), strLineNo);
                j.Add(StringDecoder.urBtFrITOD(-845747266 ^ -845769238), strObjId);
                j.Add(StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36401538), strFilter);
                j.Add(StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149405217), strFieldNames);
                j.Add(StringDecoder.urBtFrITOD(-1578886959 ^ -1578867087), nTopRowCount);
                j.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122798643), nStartRow);
                j.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15494239), nLimit);
                // The query is serialised as compact single-line JSON.
                string strParam = j.ToString(Formatting.None);
                List<List<object>> data = _K3CloudApiClient.ExecuteBillQuery(strParam);
                // Row 0 is kept for headers, so 20 result rows give 21 grid rows. Data fills
                // columns 1–14, with list index k going to column k+1.
                this.resultGrid.Rows = data.Count + 1;
                this.resultGrid.Cols = 15;
                for (int i = 0; i < data.Count; i++)
                {
                    List<object> list = data[i];
                    // A (string) cast throws InvalidCastException for any non-string value, while
                    // Convert.ToString turns null into an empty string. list[10].ToString() needs
                    // a non-null value, and every row needs at least 14 items.
                    this.resultGrid.Cell(i + 1, 1).Text = (string)list[0];
                    this.resultGrid.Cell(i + 1, 2).Text = (string)list[1];
                    this.resultGrid.Cell(i + 1, 3).Text = (string)list[2];
                    this.resultGrid.Cell(i + 1, 4).Text = (string)list[3];
                    this.resultGrid.Cell(i + 1, 5).Text = Convert.ToString(list[4]);
                    this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list[5]);
                    this.resultGrid.Cell(i + 1, 7).Text = Convert.ToString(list[6]);
                    this.resultGrid.Cell(i + 1, 8).Text = Convert.ToString(list[7]);
                    this.resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list[8]);
                    this.resultGrid.Cell(i + 1, 10).Text = (string)list[9];
                    this.resultGrid.Cell(i + 1, 11).Text = list[10].ToString();
                    this.resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list[11]);
                    this.resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list[12]);
                    this.resultGrid.Cell(i + 1, 14).Text = Convert.ToString(list[13]);
                }
                // Headers are written after the data, but each cell is independent, so this order
                // does not matter.
                this.resultGrid.Cell(0, 1).Text = StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232588694);
                this.resultGrid.Cell(0, 2).Text = StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548834867);
                this.resultGrid.Cell(0, 3).Text = StringDecoder.urBtFrITOD(-1549443950 ^ -1549447594);
                this.resultGrid.Cell(0, 4).Text = StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668926614);
                this.resultGrid.Cell(0, 5).Text = StringDecoder.urBtFrITOD(-217439239 ^ -217435875);
                // Columns 5 to 8 get the same numeric mask, six decimal places and right-bottom
                // alignment.
                Column column = this.resultGrid.Column(5);
                column.Mask = MaskEnum.Numeric;
                column.DecimalLength = 6;
                column.Alignment = AlignmentEnum.RightBottom;
                this.resultGrid.Cell(0, 6).Text = StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454472556);
                Column column2 = this.resultGrid.Column(6);
                column2.Mask = MaskEnum.Numeric;
                column2.DecimalLength = 6;
                column2.Alignment = AlignmentEnum.RightBottom;
                this.resultGrid.Cell(0, 7).Text = StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551369471);
                Column column3 = this.resultGrid.Column(7);
                column3.Mask = MaskEnum.Numeric;
                column3.DecimalLength = 6;
                column3.Alignment = AlignmentEnum.RightBottom;
                this.resultGrid.Cell(0, 8).Text = StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65407826);
                Column column4 = this.resultGrid.Column(8);
                column4.Mask = MaskEnum.Numeric;
                column4.DecimalLength = 6;
                column4.Alignment = AlignmentEnum.RightBottom;
                this.resultGrid.Cell(0, 9).Text = StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087962286);
                this.resultGrid.Cell(0, 10).Text = StringDecoder.urBtFrITOD(-459297281 ^ -459292965);
                this.resultGrid.Cell(0, 11).Text = StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695265232);
                this.resultGrid.Cell(0, 12).Text = StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275194967);
                this.resultGrid.Cell(0, 13).Text = StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298972952);
                this.resultGrid.Cell(0, 14).Text = StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551369547);
                // Column 14 is also numeric but shows zero decimal places.
                Column column5 = this.resultGrid.Column(14);
                column5.Mask = MaskEnum.Numeric;
                column5.DecimalLength = 0;
                column5.Alignment = AlignmentEnum.RightBottom;
                // Turning on row numbers fills column 0, which the loop above leaves empty.
                this.resultGrid.DisplayRowNumber = true;
                // A message box appears only when ExportToExcel returns true. A false result ends
                // the handler silently.
                bool boolResult2 = this.resultGrid.ExportToExcel("", true, false);
                if (boolResult2)
                {
                    MessageBox.Show(StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734092668), StringDecoder.urBtFrITOD(-459297281 ^ -459297317), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
    }
}
