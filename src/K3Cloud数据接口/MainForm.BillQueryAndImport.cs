/*
 * Two WinForms event handlers for the main form. The first logs in to the K3Cloud Web API with the
 * credentials held in SessionState. It then runs one bill query, filtered by company and the
 * picker date range, writes the rows into resultGrid with header labels and numeric column
 * formats, and exports the grid to Excel. The second shows a modal open dialog, which leaves its
 * choices in SessionState. It then hands control to a BillImporter that holds a reference back to
 * this form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using App.Records;
using BillImport;
using FlexCell;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		private void QueryAndExport5(object e, EventArgs o)
		{
			// One client instance carries the login session. ExecuteBillQuery below must use this
			// same object after ValidateLogin succeeds.
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerUrl);
			string text = k3CloudApiClient.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			// The login reply is JSON. If the text cannot be parsed, JObject.Parse throws and
			// nothing below runs.
			JObject jObject = JObject.Parse(text);
			// The query, grid fill and export happen only when this result field equals 1. Any
			// other value makes the handler return silently, with no message and the grid left as
			// it was.
			if (Extensions.Value<int>(jObject[Resources.StringDecoder.Decode(1508635977 ^ 1508636511)]) == 1)
			{
				string formId = Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36412232);
				string fieldKeys = Resources.StringDecoder.Decode(-1223389719 ^ -1223235271);
				string filterPart1 = Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149442407);
				string companyId = SessionState.CompanyId;
				string filterPart2 = Resources.StringDecoder.Decode(1557292096 ^ 1557367724);
				// ToShortDateString formats with the current culture. The dates are spliced into
				// the filter text exactly as the user's regional settings print them.
				string startDate = StartDatePicker.Value.Date.ToShortDateString();
				string filterPart3 = Resources.StringDecoder.Decode(1411227564 ^ 1411149730);
				string endDate = EndDatePicker.Value.Date.ToShortDateString();
				string filterPart4 = Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005627412);
				// The filter is built by plain concatenation in a fixed order: fragment, company
				// id, fragment, start date, fragment, end date, fragment. Reordering these pieces
				// changes the meaning of the filter.
				string filterString = filterPart1 + companyId + filterPart2 + startDate + filterPart3 + endDate + filterPart4;
				string orderString = Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764912633);
				// All three paging values are sent as 0. This is passed straight through to the
				// server in the query object below.
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				JObject query = new JObject();
				query.Add(Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591015204), new JValue(formId));
				query.Add(Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922515734), new JValue(fieldKeys));
				query.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259727392), new JValue(filterString));
				query.Add(Resources.StringDecoder.Decode(1879443545 ^ 1879471839), new JValue(orderString));
				query.Add(Resources.StringDecoder.Decode(1740485071 ^ 1740492655), new JValue(topRowCount));
				query.Add(Resources.StringDecoder.Decode(1164412270 ^ 1164442580), new JValue(startRow));
				query.Add(Resources.StringDecoder.Decode(1612404971 ^ 1612391973), new JValue(limit));
				// The query object is serialised compactly and passed as the single string
				// argument of ExecuteBillQuery.
				string data = query.ToString(Formatting.None, new JsonConverter[0]);
				// Each inner list is one result row. Its items are read by position below, so
				// their order must match the field order requested in fieldKeys.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(data);
				// Row 0 is kept for headers, so the grid needs one more row than there are
				// results. For example, 5 results give Rows = 6, with data in rows 1 to 5.
				resultGrid.Rows = list.Count + 1;
				// Data and header cells use columns 1 to 27, so 28 columns covers index 0 plus
				// those 27.
				resultGrid.Cols = 28;
				if (list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						// Row i goes to grid row i + 1, and item k goes to column k + 1.
						List<object> list2 = list[i];
						// A direct (string) cast throws InvalidCastException if the item is any
						// other non-null type. Items read with Convert.ToString or ToString are
						// less strict, though ToString throws on a null item.
						resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
						FlexCell.Cell dateCell = resultGrid.Cell(i + 1, 2);
						// Convert.ToDateTime on a null item yields DateTime.MinValue instead of
						// throwing. Only the date part is shown.
						DateTime dateTime = Convert.ToDateTime(list2[1]);
						dateCell.Text = dateTime.ToShortDateString();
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
						resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(i + 1, 17).Text = (string)list2[16];
						resultGrid.Cell(i + 1, 18).Text = (string)list2[17];
						resultGrid.Cell(i + 1, 19).Text = (string)list2[18];
						resultGrid.Cell(i + 1, 20).Text = (string)list2[19];
						resultGrid.Cell(i + 1, 21).Text = (string)list2[20];
						resultGrid.Cell(i + 1, 22).Text = (string)list2[21];
						resultGrid.Cell(i + 1, 23).Text = (string)list2[22];
						resultGrid.Cell(i + 1, 24).Text = (string)list2[23];
						resultGrid.Cell(i + 1, 25).Text = (string)list2[24];
						resultGrid.Cell(i + 1, 26).Text = Convert.ToString(list2[25]);
						resultGrid.Cell(i + 1, 27).Text = Convert.ToString(list2[26]);
					}
				}
				// Headers are written after the data. They also run when the result list is empty,
				// leaving a header-only grid.
				resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(-1025690180 ^ -1025721554);
				resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(1050486580 ^ 1050495404);
				resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461902873);
				resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -147382);
				resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(-1482642865 ^ -1482659821);
				resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218724216);
				// Each numeric column gets the same mask and alignment values and differs only in
				// DecimalLength. Here column 6 shows 6 decimals.
				FlexCell.Column column2 = resultGrid.Column(6);
				column2.Mask = (MaskEnum)6;
				column2.DecimalLength = 6;
				column2.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19539724);
				resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(539804118 ^ 539814110);
				resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(425400566 ^ 425424416);
				resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(1604961519 ^ 1604954709);
				// Column 10 is set to 2 decimals.
				FlexCell.Column column3 = resultGrid.Column(10);
				column3.Mask = (MaskEnum)6;
				column3.DecimalLength = 2;
				column3.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(751647727 ^ 751637163);
				// Column 11 is set to 0 decimals.
				FlexCell.Column column4 = resultGrid.Column(11);
				column4.Mask = (MaskEnum)6;
				column4.DecimalLength = 0;
				column4.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(564799343 ^ 564824149);
				// Column 12 is set to 6 decimals.
				FlexCell.Column column5 = resultGrid.Column(12);
				column5.Mask = (MaskEnum)6;
				column5.DecimalLength = 6;
				column5.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224855469);
				// Column 13 is set to 2 decimals.
				FlexCell.Column column6 = resultGrid.Column(13);
				column6.Mask = (MaskEnum)6;
				column6.DecimalLength = 2;
				column6.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247483318);
				resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(1740485071 ^ 1740496681);
				resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(1824279551 ^ 1824269581);
				resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(~-2086189176 ^ 2086179079);
				resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(-958320926 ^ -958317094);
				resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591019418);
				resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24618268);
				resultGrid.Cell(0, 21).Text = Resources.StringDecoder.Decode(~-2086189176 ^ 2086173189);
				resultGrid.Cell(0, 22).Text = Resources.StringDecoder.Decode(629784192 >> 5 ^ 19697546);
				// Column 22 is set to 0 decimals.
				FlexCell.Column column7 = resultGrid.Column(22);
				column7.Mask = (MaskEnum)6;
				column7.DecimalLength = 0;
				column7.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 23).Text = Resources.StringDecoder.Decode(-958320926 ^ -958367778);
				resultGrid.Cell(0, 24).Text = Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734196750);
				resultGrid.Cell(0, 25).Text = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487434250);
				resultGrid.Cell(0, 26).Text = Resources.StringDecoder.Decode(-976626665 ^ -976661153);
				// Column 26 is set to 4 decimals.
				FlexCell.Column column8 = resultGrid.Column(26);
				column8.Mask = (MaskEnum)6;
				column8.DecimalLength = 4;
				column8.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 27).Text = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487484958);
				// Column 27 is set to 0 decimals.
				FlexCell.Column column9 = resultGrid.Column(27);
				column9.Mask = (MaskEnum)6;
				column9.DecimalLength = 0;
				column9.Alignment = (AlignmentEnum)14;
				// Row numbering is switched on before export, so it is in effect when
				// ExportToExcel runs.
				resultGrid.DisplayRowNumber = true;
				// The notice is shown only when ExportToExcel returns true. Otherwise the handler
				// ends with no message.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224852211), Resources.StringDecoder.Decode(2141654226 << 4 ^ -93270780), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void OpenAndImportBills(object e, EventArgs o)
		{
			// The pending path is cleared before the dialog opens, so a value from an earlier run
			// cannot carry into this import.
			SessionState.PendingFilePath = "";
			// ShowDialog blocks until the shared dialog instance closes. The dialog reports its
			// result only through SessionState fields, which are checked below.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			// Repainting here clears the area the dialog covered before the possibly long import
			// begins.
			base.Refresh();
			// The import runs only when a data source name was set and the cancel flag is false.
			// Either condition alone stops it.
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.ImportCancelled)
			{
				base.Cursor = Cursors.WaitCursor;
				BillImporter importer = new BillImporter();
				// The importer is given this form before RunBillImport is called, so the import
				// can reach back to the form while it runs.
				importer.MainForm = this;
				importer.RunBillImport();
				// The cursor is restored only when RunBillImport returns normally.
				base.Cursor = Cursors.Default;
			}
		}
	}
}
