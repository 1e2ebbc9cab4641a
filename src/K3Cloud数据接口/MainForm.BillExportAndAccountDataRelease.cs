/*
 * Two handlers log in to the K3 Cloud web API with the session settings. Each runs a bill query
 * for the company and the date range picked on the form, fills resultGrid with the returned
 * records and column headers, and exports the grid to Excel. Two other handlers show the FrmOpenA
 * dialog. If SessionState then holds a client version and q90wCABAPF is false, they run an import
 * job, DataImporter or BillSyncJob, that gets this form as its owner. All four read connection and
 * company values from the shared SessionState and use this form's grid and cursor.
 */
using App.Records;
using ErpDataSync;
using FlexCell;
using K3CloudDataImport2;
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
		/// Handler for the primary bill export. It makes a new API client on each click and
		/// validates the login. Only on a result of 1 does it build the query, fill resultGrid and
		/// export; any other result ends the method with no message.
		/// </summary>
		private void ExportBillsPrimaryClick(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			// ValidateLogin returns JSON text. It is parsed here and one field is read as an int,
			// which decides whether the export goes ahead.
			string content = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			JObject jObject = JObject.Parse(content);
			int num = jObject[Resources.StringDecoder.urBtFrITOD(437428798 ^ 437428264)].Value<int>();
			if (num == 1)
			{
				// The query parameters are the decoded strings text, text2 and text4, plus the
				// filter text3. text3 places the session company name and the two picker dates
				// between fixed decoded pieces.
				string text = Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740616595);
				string text2 = Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563830794);
				// The dates come from ToShortDateString, so their format follows the current
				// thread culture. The filter text therefore changes with the machine's regional
				// settings.
				string text3 = string.Concat(new string[]
				{
					Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186306427),
					SessionState.CompanyName,
					Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632081805),
					StartDatePicker.Value.Date.ToShortDateString(),
					Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482597823),
					EndDatePicker.Value.Date.ToShortDateString(),
					Resources.StringDecoder.urBtFrITOD(437428798 ^ 437446730)
				});
				string text4 = Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74204423);
				// These three integers go into the query object as 0 each and are not changed
				// before serialization.
				int num2 = 0;
				int count = 0;
				int limit = 0;
				// Seven properties are added in this order. The object is then serialized without
				// indentation into the single string that ExecuteBillQuery receives.
				JObject jObject2 = new JObject();
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516943409), text);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718713022), text2);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(446273902 ^ 446293764), text3);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(149741408 ^ 149725670), text4);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952955813), num2);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804342461), count);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922515852), limit);
				string data = jObject2.ToString(Formatting.None);
				// Each inner list is one returned record, indexed by position, and the grid code
				// below depends on that field order.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(data);
				// One extra row is reserved because row 0 holds the headers; for example, 3
				// records give 4 grid rows, with the records in rows 1 to 3. Cols is set to 25,
				// while the loop writes columns 1 to 24.
				resultGrid.Rows = list.Count + 1;
				resultGrid.Cols = 25;
				if (list.Count > 0)
				{
					// Grid column c takes element c-1 of the record. A direct (string) cast throws
					// if the element is a non-null value of another type, while Convert.ToString
					// turns null into an empty string. ToString() throws on null, and
					// Convert.ToDateTime on element 1 throws if the value cannot be read as a
					// date.
					for (int i = 0; i < list.Count; i++)
					{
						List<object> list2 = list[i];
						resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
						resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
						resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
						resultGrid.Cell(i + 1, 7).Text = (string)list2[6];
						resultGrid.Cell(i + 1, 8).Text = (string)list2[7];
						resultGrid.Cell(i + 1, 9).Text = (string)list2[8];
						resultGrid.Cell(i + 1, 10).Text = list2[9].ToString();
						resultGrid.Cell(i + 1, 11).Text = list2[10].ToString();
						resultGrid.Cell(i + 1, 12).Text = list2[11].ToString();
						resultGrid.Cell(i + 1, 13).Text = list2[12].ToString();
						resultGrid.Cell(i + 1, 14).Text = (string)list2[13];
						// Column 15 gets an empty string, and element 14 of the record is not
						// read.
						resultGrid.Cell(i + 1, 15).Text = "";
						resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(i + 1, 17).Text = (string)list2[16];
						resultGrid.Cell(i + 1, 18).Text = (string)list2[17];
						resultGrid.Cell(i + 1, 19).Text = (string)list2[18];
						resultGrid.Cell(i + 1, 20).Text = (string)list2[19];
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(list2[20]);
						resultGrid.Cell(i + 1, 22).Text = (string)list2[21];
						resultGrid.Cell(i + 1, 23).Text = (string)list2[22];
						resultGrid.Cell(i + 1, 24).Text = (string)list2[23];
					}
				}
				// Headers are written after the data rows, into row 0, which the data loop never
				// touches.
				resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259689700);
				resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087930668);
				resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050495380);
				resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735731892);
				resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454484956);
				resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548811703);
				// Numeric columns get a LongReal mask with a fixed number of decimals and right
				// alignment. Columns 6 and 12 get 6 decimals, columns 10 and 13 get 2, and column
				// 11 gets 0.
				Column column = resultGrid.Column(6);
				column.Mask = MaskEnum.LongReal;
				column.DecimalLength = 6;
				column.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65435364);
				resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889512113);
				resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314941135);
				resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668919548);
				Column column2 = resultGrid.Column(10);
				column2.Mask = MaskEnum.LongReal;
				column2.DecimalLength = 2;
				column2.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535313800);
				Column column3 = resultGrid.Column(11);
				column3.Mask = MaskEnum.LongReal;
				column3.DecimalLength = 0;
				column3.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551388977);
				Column column4 = resultGrid.Column(12);
				column4.Mask = MaskEnum.LongReal;
				column4.DecimalLength = 6;
				column4.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218724118);
				Column column5 = resultGrid.Column(13);
				column5.Mask = MaskEnum.LongReal;
				column5.DecimalLength = 2;
				column5.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758623028);
				resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456923742);
				resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516947591);
				resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718693274);
				resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15466921);
				resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36397334);
				resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506937080);
				resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086173193);
				resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643155996);
				resultGrid.Cell(0, 23).Text = Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144129559);
				resultGrid.Cell(0, 24).Text = Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631633696);
				// Row numbers are turned on just before the export.
				resultGrid.DisplayRowNumber = true;
				// The confirmation box appears only when ExportToExcel returns true; a false
				// result shows nothing.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264304939), Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734201656), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Handler for the primary sync. It clears SessionState.SortColumn, shows the FrmOpenA
		/// dialog modally, then hides it and repaints this form before any import work starts.
		/// </summary>
		private void RunPrimarySyncClick(object e, EventArgs o)
		{
			SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			// The import runs only if the dialog left a non-empty ClientVersion in SessionState
			// and q90wCABAPF is false; otherwise the click does nothing more.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
			{
				// The wait cursor covers the import call and is set back to the default only after
				// RunImport returns.
				Cursor = Cursors.WaitCursor;
				DataImporter dataImporter = new DataImporter();
				// OwnerForm is set before RunImport so the importer already has this form when it
				// starts.
				dataImporter.OwnerForm = this;
				dataImporter.RunImport();
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Secondary bill export. It follows the same login check, query building and export flow
		/// as the primary one, but uses its own decoded parameter strings, 23 grid columns and a
		/// record layout of 22 written columns.
		/// </summary>
		private void ExportBillsSecondaryClick(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string content = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			JObject jObject = JObject.Parse(content);
			int num = jObject[Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604962041)].Value<int>();
			if (num == 1)
			{
				string text = Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076062665);
				string text2 = Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623682696);
				// As in the primary export, the filter joins fixed decoded pieces with the company
				// name and the two culture-formatted picker dates.
				string text3 = string.Concat(new string[]
				{
					Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9251085),
					SessionState.CompanyName,
					Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824373085),
					StartDatePicker.Value.Date.ToShortDateString(),
					Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076042195),
					EndDatePicker.Value.Date.ToShortDateString(),
					Resources.StringDecoder.urBtFrITOD(565976776 ^ 565990588)
				});
				string text4 = Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788224403);
				int num2 = 0;
				int count = 0;
				int limit = 0;
				JObject jObject2 = new JObject();
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140737523), text);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908100667), text2);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247466122), text3);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740492617), text4);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076008829), num2);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604958805), count);
				jObject2.Add(Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623833138), limit);
				string data = jObject2.ToString(Formatting.None);
				// The number of records returned here sets the grid size on the next line.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(data);
				// Row 0 again holds the headers, so N records need N+1 rows. Cols is 23, and
				// columns 1 to 22 are written.
				resultGrid.Rows = list.Count + 1;
				resultGrid.Cols = 23;
				if (list.Count > 0)
				{
					// Column c again maps to element c-1. Most cells use Convert.ToString, which
					// gives an empty string for null. Columns 3 to 5, 10, 14, 15 and 16 use a
					// direct cast, and the value for column 2 must parse as a date.
					for (int i = 0; i < list.Count; i++)
					{
						List<object> list2 = list[i];
						resultGrid.Cell(i + 1, 1).Text = Convert.ToString(list2[0]);
						resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
						resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
						resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
						resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
						resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
						resultGrid.Cell(i + 1, 7).Text = Convert.ToString(list2[6]);
						resultGrid.Cell(i + 1, 8).Text = Convert.ToString(list2[7]);
						resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list2[8]);
						resultGrid.Cell(i + 1, 10).Text = (string)list2[9];
						resultGrid.Cell(i + 1, 11).Text = Convert.ToString(list2[10]);
						resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list2[11]);
						// Column 13 is left empty, and element 12 is not read.
						resultGrid.Cell(i + 1, 13).Text = "";
						resultGrid.Cell(i + 1, 14).Text = (string)list2[13];
						resultGrid.Cell(i + 1, 15).Text = (string)list2[14];
						resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(i + 1, 17).Text = Convert.ToString(list2[16]);
						resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list2[17]);
						resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list2[18]);
						resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list2[19]);
						resultGrid.Cell(i + 1, 21).Text = Convert.ToString(list2[20]);
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(list2[21]);
					}
				}
				resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508600611);
				resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908104951);
				resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971449258);
				resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140733215);
				resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120630191);
				resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461885361);
				resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922520056);
				// Decimal settings in this layout are 6 for columns 7, 8 and 21, 2 for column 9,
				// and 0 for columns 19 and 22. All of these except column 21 are also
				// right-aligned.
				Column column2 = resultGrid.Column(7);
				column2.Mask = MaskEnum.LongReal;
				column2.DecimalLength = 6;
				column2.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551372489);
				Column column3 = resultGrid.Column(8);
				column3.Mask = MaskEnum.LongReal;
				column3.DecimalLength = 6;
				column3.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247470128);
				Column column4 = resultGrid.Column(9);
				column4.Mask = MaskEnum.LongReal;
				column4.DecimalLength = 2;
				column4.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138892896);
				resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264367651);
				resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33210121);
				resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735725056);
				resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -155622);
				resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563703472);
				resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461887873);
				resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967520582);
				resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(437428798 ^ 437290388);
				resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218890224);
				Column column5 = resultGrid.Column(19);
				column5.Mask = MaskEnum.LongReal;
				column5.DecimalLength = 0;
				column5.Alignment = AlignmentEnum.RightCenter;
				resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-381761763 - -242876505) ^ -138893212);
				resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411192548);
				Column column6 = resultGrid.Column(21);
				column6.Mask = MaskEnum.LongReal;
				column6.DecimalLength = 6;
				resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314919769);
				Column column7 = resultGrid.Column(22);
				column7.Mask = MaskEnum.LongReal;
				column7.DecimalLength = 0;
				column7.Alignment = AlignmentEnum.RightCenter;
				resultGrid.DisplayRowNumber = true;
				// As in the primary export, the message shows only when ExportToExcel returns
				// true.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824332285), Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557292132), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Secondary sync. It uses the same dialog, repaint and check on ClientVersion and
		/// q90wCABAPF as the primary sync, but runs a BillSyncJob, whose MainForm is set to this
		/// form before RunImport.
		/// </summary>
		private void RunSecondarySyncClick(object e, EventArgs o)
		{
			SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			Refresh();
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
			{
				Cursor = Cursors.WaitCursor;
				BillSyncJob billSyncJob = new BillSyncJob();
				billSyncJob.MainForm = this;
				billSyncJob.RunImport();
				Cursor = Cursors.Default;
			}
		}
	}
}
