/*
 * Runs two sync jobs and a report export from the main form. Each sync handler shows the shared
 * FrmOpenA dialog and goes on only if SessionState then holds a non-empty ClientVersion and
 * IsCancelled is false. It then runs its job with this form as ParentForm, under a wait cursor.
 * The export handler logs in to the K3Cloud Web API with the SessionState connection fields. It
 * sends a JSON bill query filtered by company name and the date range from the two pickers, copies
 * the rows into resultGrid, sets headers and numeric formats, and exports the grid to Excel.
 */
using App.Records;
using DataSync2;
using Resources;
using K3CloudSync2;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace K3Cloud数据接口
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// Clears SessionState.SortColumn, asks for session settings through the modal FrmOpenA dialog,
    /// then runs a BillSyncJob on this thread.
    /// </summary>
    private void OnFirstSyncClick(object e, EventArgs o)
    {
      SessionState.SortColumn = "";
      FrmOpenA.Default.ShowDialog();
      // FrmOpenA.Default is one shared instance used by both sync handlers, so it is hidden again
      // after each use.
      FrmOpenA.Default.Visible = false;
      // Repaints the form after the dialog closes, before the job starts and the handler keeps the
      // thread busy.
      this.Refresh();
      // An empty ClientVersion or a cancelled dialog ends the click without running anything and
      // without changing the cursor.
      if (string.IsNullOrEmpty(SessionState.ClientVersion) || SessionState.IsCancelled)
        return;
      this.Cursor = Cursors.WaitCursor;
      new BillSyncJob()
      {
        ParentForm = this
      }.RunSync();
      this.Cursor = Cursors.Default;
    }

    /// <summary>
    /// Runs the same sequence as OnFirstSyncClick, but with a SyncWorker job in place of
    /// BillSyncJob.
    /// </summary>
    private void OnSecondSyncClick(object e, EventArgs o)
    {
      SessionState.SortColumn = "";
      FrmOpenA.Default.ShowDialog();
      FrmOpenA.Default.Visible = false;
      this.Refresh();
      if (string.IsNullOrEmpty(SessionState.ClientVersion) || SessionState.IsCancelled)
        return;
      this.Cursor = Cursors.WaitCursor;
      new SyncWorker()
      {
        ParentForm = this
      }.RunSync();
      this.Cursor = Cursors.Default;
    }

    private void OnBlankClick(object e, EventArgs o)
    {
    }

    /// <summary>
    /// Runs one bill query for the selected company and date range, fills resultGrid and exports
    /// it. A failed login or a failed export ends the handler without any message.
    /// </summary>
    private void OnExportClick3(object e, EventArgs o)
    {
      K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
      // Parses the ValidateLogin response as JSON and reads one field as an int. Any value other
      // than 1 returns silently, so no query is sent.
      if (JObject.Parse(k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort))[StringDecoder.Decode(-1967494588 ^ -1967495086)].Value<int>() != 1)
        return;
      string str2 = StringDecoder.Decode(1050486580 ^ 1050432166);
      string str3 = StringDecoder.Decode(1251109136 >> 6 ^ 19637538);
      // The filter text joins fixed fragments with the company name and both picker dates.
      // ToShortDateString formats the dates in the current culture, so the text depends on the
      // machine's regional settings.
      string str4 = StringDecoder.Decode(1824279551 ^ 1824367679) + SessionState.CompanyName + StringDecoder.Decode(-936252426 ^ -936377318) + StartDatePicker.Value.Date.ToShortDateString() + StringDecoder.Decode(1560397665 ^ 1560295279) + EndDatePicker.Value.Date.ToShortDateString() + StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952944497);
      string str5 = StringDecoder.Decode(-1375058067 ^ -1375063585);
      // The query parameter has seven keys: four string values and three numeric values all set to
      // 0. It is serialized compactly with Formatting.None for ExecuteBillQuery.
      JObject jobject = new JObject();
      jobject.Add(StringDecoder.Decode(629784192 >> 5 ^ 19674032), str2);
      jobject.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833256), str3);
      jobject.Add(StringDecoder.Decode(446273902 ^ 446293764), str4);
      jobject.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100541499), str5);
      jobject.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005624512), 0);
      jobject.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922515960), 0);
      jobject.Add(StringDecoder.Decode(1604961519 ^ 1604958753), 0);
      string parameterData = jobject.ToString(Formatting.None);
      // Each inner list is one result row, and its values are read by position.
      List<List<object>> dynamicObjectDataEx = k3CloudApiClient.ExecuteBillQuery(parameterData);
      // One extra row holds the headers in row 0, so 5 result rows give Rows = 6, with data in
      // rows 1 to 5. Cols = 30 covers columns 0 to 29.
      this.resultGrid.Rows = dynamicObjectDataEx.Count + 1;
      this.resultGrid.Cols = 30;
      if (dynamicObjectDataEx.Count > 0)
      {
        // Row values 0 to 13 go to columns 1 to 14. Values 15 to 20 go to columns 16 to 21, and
        // values 21 to 27 go to columns 23 to 29. Value 14 is never read, and columns 15 and 22
        // keep no data.
        for (int index1 = 0; index1 < dynamicObjectDataEx.Count; ++index1)
        {
          List<object> objectList = dynamicObjectDataEx[index1];
          // A direct (string) cast throws InvalidCastException if the value is not a string.
          // Convert.ToString turns null into an empty string, and the ToString calls at columns 10
          // to 13 throw on null.
          this.resultGrid.Cell(index1 + 1, 1).Text = (string) objectList[0];
          // Convert.ToDateTime turns a null value into DateTime.MinValue, and a string it cannot
          // parse throws FormatException.
          this.resultGrid.Cell(index1 + 1, 2).Text = Convert.ToDateTime(objectList[1]).ToShortDateString();
          this.resultGrid.Cell(index1 + 1, 3).Text = (string) objectList[2];
          this.resultGrid.Cell(index1 + 1, 4).Text = (string) objectList[3];
          this.resultGrid.Cell(index1 + 1, 5).Text = (string) objectList[4];
          this.resultGrid.Cell(index1 + 1, 6).Text = Convert.ToString(objectList[5]);
          this.resultGrid.Cell(index1 + 1, 7).Text = (string) objectList[6];
          this.resultGrid.Cell(index1 + 1, 8).Text = (string) objectList[7];
          this.resultGrid.Cell(index1 + 1, 9).Text = (string) objectList[8];
          this.resultGrid.Cell(index1 + 1, 10).Text = objectList[9].ToString();
          this.resultGrid.Cell(index1 + 1, 11).Text = objectList[10].ToString();
          this.resultGrid.Cell(index1 + 1, 12).Text = objectList[11].ToString();
          this.resultGrid.Cell(index1 + 1, 13).Text = objectList[12].ToString();
          this.resultGrid.Cell(index1 + 1, 14).Text = (string) objectList[13];
          this.resultGrid.Cell(index1 + 1, 16).Text = (string) objectList[15];
          this.resultGrid.Cell(index1 + 1, 17).Text = (string) objectList[16];
          this.resultGrid.Cell(index1 + 1, 18).Text = (string) objectList[17];
          this.resultGrid.Cell(index1 + 1, 19).Text = (string) objectList[18];
          this.resultGrid.Cell(index1 + 1, 20).Text = (string) objectList[19];
          this.resultGrid.Cell(index1 + 1, 21).Text = (string) objectList[20];
          this.resultGrid.Cell(index1 + 1, 23).Text = (string) objectList[21];
          this.resultGrid.Cell(index1 + 1, 24).Text = (string) objectList[22];
          this.resultGrid.Cell(index1 + 1, 25).Text = (string) objectList[23];
          this.resultGrid.Cell(index1 + 1, 26).Text = Convert.ToString(objectList[24]);
          this.resultGrid.Cell(index1 + 1, 27).Text = (string) objectList[25];
          this.resultGrid.Cell(index1 + 1, 28).Text = (string) objectList[26];
          this.resultGrid.Cell(index1 + 1, 29).Text = Convert.ToString(objectList[27]);
        }
      }
      // Headers are written after the data; columns 15 and 22 get headers even though they hold no
      // values.
      this.resultGrid.Cell(0, 1).Text = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535276940);
      this.resultGrid.Cell(0, 2).Text = StringDecoder.Decode(1787225619 ^ 1787201675);
      this.resultGrid.Cell(0, 3).Text = StringDecoder.Decode(-1833269755 ^ -1833244507);
      this.resultGrid.Cell(0, 4).Text = StringDecoder.Decode(1411227564 ^ 1411223822);
      this.resultGrid.Cell(0, 5).Text = StringDecoder.Decode(1264330365 ^ 1264378913);
      this.resultGrid.Cell(0, 6).Text = StringDecoder.Decode(1889502137 ^ 1889479819);
      // Numeric masks set decimals per column: 6 for columns 6 and 12, 2 for columns 10 and 13, 4
      // for column 26, and 0 for columns 11 and 29. All of these are right-aligned.
      FlexCell.Column column1 = this.resultGrid.Column(6);
      column1.Mask = FlexCell.MaskEnum.Numeric;
      column1.DecimalLength = 6;
      column1.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      this.resultGrid.Cell(0, 7).Text = StringDecoder.Decode(-982309192 ^ -982300656);
      this.resultGrid.Cell(0, 8).Text = StringDecoder.Decode(1277692173 << 3 ^ 1631609184);
      this.resultGrid.Cell(0, 9).Text = StringDecoder.Decode(425400566 ^ 425424416);
      this.resultGrid.Cell(0, 10).Text = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727837961);
      FlexCell.Column column2 = this.resultGrid.Column(10);
      column2.Mask = FlexCell.MaskEnum.Numeric;
      column2.DecimalLength = 2;
      column2.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      this.resultGrid.Cell(0, 11).Text = StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623814584);
      FlexCell.Column column3 = this.resultGrid.Column(11);
      column3.Mask = FlexCell.MaskEnum.Numeric;
      column3.DecimalLength = 0;
      column3.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      this.resultGrid.Cell(0, 12).Text = StringDecoder.Decode(629784192 >> 5 ^ 19718862);
      FlexCell.Column column4 = this.resultGrid.Column(12);
      column4.Mask = FlexCell.MaskEnum.Numeric;
      column4.DecimalLength = 6;
      column4.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      this.resultGrid.Cell(0, 13).Text = StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735773766);
      FlexCell.Column column5 = this.resultGrid.Column(13);
      column5.Mask = FlexCell.MaskEnum.Numeric;
      column5.DecimalLength = 2;
      column5.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      this.resultGrid.Cell(0, 14).Text = StringDecoder.Decode(425400566 ^ 425403808);
      this.resultGrid.Cell(0, 15).Text = StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138892912);
      this.resultGrid.Cell(0, 16).Text = StringDecoder.Decode(1612404971 ^ 1612396057);
      this.resultGrid.Cell(0, 17).Text = StringDecoder.Decode(1269474787 ^ 1269468307);
      this.resultGrid.Cell(0, 18).Text = StringDecoder.Decode(-1014904730 ^ -1014899874);
      this.resultGrid.Cell(0, 19).Text = StringDecoder.Decode(~-1508531829 ^ 1508520074);
      this.resultGrid.Cell(0, 20).Text = StringDecoder.Decode(~-2086189176 ^ 2086196935);
      this.resultGrid.Cell(0, 21).Text = StringDecoder.Decode(1411227564 ^ 1411245524);
      this.resultGrid.Cell(0, 22).Text = StringDecoder.Decode(~-836359424 ^ 836349563);
      this.resultGrid.Cell(0, 23).Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035411118);
      this.resultGrid.Cell(0, 24).Text = StringDecoder.Decode(1557292096 ^ 1557269330);
      this.resultGrid.Cell(0, 25).Text = StringDecoder.Decode(-908130927 ^ -908174139);
      this.resultGrid.Cell(0, 26).Text = StringDecoder.Decode(-1014904730 ^ -1014939346);
      FlexCell.Column column6 = this.resultGrid.Column(26);
      column6.Mask = FlexCell.MaskEnum.Numeric;
      column6.DecimalLength = 4;
      column6.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      this.resultGrid.Cell(0, 27).Text = StringDecoder.Decode(-936252426 ^ -936275536);
      this.resultGrid.Cell(0, 28).Text = StringDecoder.Decode(1508635977 ^ 1508551721);
      this.resultGrid.Cell(0, 29).Text = StringDecoder.Decode(1251109136 >> 6 ^ 19552996);
      FlexCell.Column column7 = this.resultGrid.Column(29);
      column7.Mask = FlexCell.MaskEnum.Numeric;
      column7.DecimalLength = 0;
      column7.Alignment = FlexCell.AlignmentEnum.GeneralRight;
      // Row numbers are switched on before export, and the grid keeps them afterwards.
      this.resultGrid.DisplayRowNumber = true;
      // The confirmation box appears only when ExportToExcel returns true.
      if (!this.resultGrid.ExportToExcel("", true, false))
        return;
      MessageBox.Show(StringDecoder.Decode(1879443545 ^ 1879530075), StringDecoder.Decode(629784192 >> 5 ^ 19680720), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }
  }
}
