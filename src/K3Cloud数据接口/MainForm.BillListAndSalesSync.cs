/*
 * Event handlers on the main form either pull bill rows from a K3Cloud server and export them to
 * Excel, or ask for a data source and hand off to a sync or import worker. Both export handlers
 * follow one path: build a client from the session's server URL, log in with the session
 * credentials, and continue only on status 1. They then send a JSON query filtered by company and
 * the form's date range, copy the result rows into resultGrid, set header titles and numeric
 * column formats, and export the grid. The three import handlers differ only in the worker they
 * start. Data moves between the form, the open dialog and the workers through
 * App.Records.SessionState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Exports one bill list for the dates chosen on the form; if the login status is anything
		/// but 1, it returns without a query or any message.
		/// </summary>
		private void ExportBillListByDate(object sender, EventArgs e)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
			string loginResult = k3CloudApiClient.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
			// The login response is parsed as JSON and one integer field is read from it; only the
			// value 1 lets the query run.
			int loginStatus = Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-12474357 ^ -12473827)].Value<int>();
			if (loginStatus == 1)
			{
				string formId = Resources.StringDecoder.Decode(437428798 ^ 437494582);
				string fieldKeys = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487615542);
				// The filter joins literal fragments with the session company id and the two
				// picker dates; .Date drops the time of day, and ToShortDateString formats the
				// date by the current culture, so the filter text depends on the machine's
				// regional settings.
				string filterString = Resources.StringDecoder.Decode(-381761763 - -242876505 ^ -138752466) + App.Records.SessionState.CompanyId + Resources.StringDecoder.Decode(-976626665 ^ -976735237) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623869682) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(1879443545 ^ 1879458349);
				string orderString = Resources.StringDecoder.Decode(1560397665 ^ 1560392147);
				// All three paging values are sent as 0, unchanged, in the query below.
				int topRowCount = 0;
				int startRow = 0;
				int limit = 0;
				// Each key is paired with the matching variable above; Formatting.None serialises
				// the object as a single-line JSON string for ExecuteBillQuery.
				string queryJson = new Newtonsoft.Json.Linq.JObject
				{
					{
						Resources.StringDecoder.Decode(~971459849 ^ -971453262),
						formId
					},
					{
						Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262151716),
						fieldKeys
					},
					{
						Resources.StringDecoder.Decode(2141654226 << 4 ^ -93277366),
						filterString
					},
					{
						Resources.StringDecoder.Decode(1269474787 ^ 1269488485),
						orderString
					},
					{
						Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695276128),
						topRowCount
					},
					{
						Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695276154),
						startRow
					},
					{
						Resources.StringDecoder.Decode(1508635977 ^ 1508608903),
						limit
					}
				}.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);
				List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(queryJson);
				// Row 0 holds the headers, so the grid gets one more row than the result, e.g. 25
				// result rows give 26 grid rows with data in rows 1 to 25; an empty result leaves
				// only the header row.
				this.resultGrid.Rows = rows.Count + 1;
				// Data is written to columns 1 to 19, so 20 columns are needed; column 0 is never
				// written here.
				this.resultGrid.Cols = 20;
				if (rows.Count >= 1)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						// Each result row is a positional list: row[k] goes into grid column k+1,
						// so the field order in fieldKeys must match this mapping.
						List<object> row = rows[i];
						this.resultGrid.Cell(i + 1, 1).Text = Convert.ToString(row[0]);
						// row[1] must convert to a DateTime, and it is shown as a short date in
						// the current culture.
						this.resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
						// Direct string casts need the value to be a string or null, while
						// Convert.ToString also accepts numbers and null.
						this.resultGrid.Cell(i + 1, 3).Text = (string)row[2];
						this.resultGrid.Cell(i + 1, 4).Text = (string)row[3];
						this.resultGrid.Cell(i + 1, 5).Text = (string)row[4];
						this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
						this.resultGrid.Cell(i + 1, 7).Text = Convert.ToString(row[6]);
						this.resultGrid.Cell(i + 1, 8).Text = Convert.ToString(row[7]);
						this.resultGrid.Cell(i + 1, 9).Text = Convert.ToString(row[8]);
						// ToString() is called on the value itself, so row[9] and row[10] must not
						// be null.
						this.resultGrid.Cell(i + 1, 10).Text = row[9].ToString();
						this.resultGrid.Cell(i + 1, 11).Text = row[10].ToString();
						this.resultGrid.Cell(i + 1, 12).Text = Convert.ToString(row[11]);
						this.resultGrid.Cell(i + 1, 13).Text = Convert.ToString(row[12]);
						this.resultGrid.Cell(i + 1, 14).Text = (string)row[13];
						this.resultGrid.Cell(i + 1, 15).Text = (string)row[14];
						this.resultGrid.Cell(i + 1, 16).Text = (string)row[15];
						this.resultGrid.Cell(i + 1, 17).Text = Convert.ToString(row[16]);
						this.resultGrid.Cell(i + 1, 18).Text = Convert.ToString(row[17]);
						this.resultGrid.Cell(i + 1, 19).Text = Convert.ToString(row[18]);
					}
				}
				// Header titles go into row 0 after the data loop; the row and column counts set
				// above must already cover column 19.
				this.resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(1264330365 ^ 1264339323);
				this.resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(308656770 ^ 308663322);
				this.resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(-516919413 ^ -516947669);
				this.resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(1164412270 ^ 1164438470);
				this.resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(~971459849 ^ -971449274);
				this.resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(~1518635174 ^ -1518641583);
				this.resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(1050486580 ^ 1050421040);
				// Columns 7 and 8 are shown as numbers with six decimals, column 9 with two, and
				// column 19 with none, all right-aligned.
				FlexCell.Column column7 = this.resultGrid.Column(7);
				column7.Mask = FlexCell.MaskEnum.Numeric;
				column7.DecimalLength = 6;
				column7.Alignment = FlexCell.AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149409381);
				FlexCell.Column column8 = this.resultGrid.Column(8);
				column8.Mask = FlexCell.MaskEnum.Numeric;
				column8.DecimalLength = 6;
				column8.Alignment = FlexCell.AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(672908641 ^ 672902061);
				FlexCell.Column column9 = this.resultGrid.Column(9);
				column9.Mask = FlexCell.MaskEnum.Numeric;
				column9.DecimalLength = 2;
				column9.Alignment = FlexCell.AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(-976626665 ^ -976637247);
				this.resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(951930285 ^ 951919475);
				this.resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(1560397665 ^ 1560410679);
				this.resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(308656770 ^ 308663396);
				this.resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(-958320926 ^ -958316528);
				this.resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(446273902 ^ 446279710);
				this.resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(1314915865 ^ 1314919713);
				this.resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(-958320926 ^ -958316516);
				this.resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(446273902 ^ 446297724);
				this.resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(-1967494588 ^ -1967490812);
				FlexCell.Column column19 = this.resultGrid.Column(19);
				column19.Mask = FlexCell.MaskEnum.Numeric;
				column19.DecimalLength = 0;
				column19.Alignment = FlexCell.AlignmentEnum.RightCenter;
				// The row-number display is switched on just before the export, after the grid is
				// filled.
				this.resultGrid.DisplayRowNumber = true;
				// The confirmation appears only when ExportToExcel returns true; a false result
				// gives no message.
				bool exported = this.resultGrid.ExportToExcel(string.Empty, true, false);
				if (exported)
				{
					MessageBox.Show(Resources.StringDecoder.Decode(~-1186437358 ^ 1186384623), Resources.StringDecoder.Decode(-9192908 >> 6 ^ -143668), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Lets the user pick a data source and then runs the DataSyncWorker against this form.
		/// </summary>
		private void ImportFirstBatch(object sender, EventArgs e)
		{
			// PendingFilePath is cleared before the dialog opens, so any value in it afterwards
			// was set during this dialog session.
			App.Records.SessionState.PendingFilePath = string.Empty;
			// ShowDialog blocks until the shared FrmOpenA instance closes; it is then hidden so
			// the same Default instance can be shown again on the next click.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			// Repaints the main form after the dialog closes and before the synchronous work
			// begins.
			base.Refresh();
			// Import goes ahead only when the dialog left a non-empty data source name and did not
			// set the cancel flag.
			bool canImport = !string.IsNullOrEmpty(App.Records.SessionState.DataSourceName) && !App.Records.SessionState.Cancelled;
			if (canImport)
			{
				// The wait cursor covers the synchronous RunSync call and is reset when it
				// returns.
				base.Cursor = Cursors.WaitCursor;
				DataSyncWorker worker = new DataSyncWorker();
				// The worker receives this form before RunSync is called.
				worker.HostForm = this;
				worker.RunSync();
				base.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Same flow as ImportFirstBatch, but it runs the DataSyncWorker from K3CloudSync9, which
		/// gets the form through ownerForm.
		/// </summary>
		private void ImportSecondBatch(object sender, EventArgs e)
		{
			App.Records.SessionState.PendingFilePath = string.Empty;
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			base.Refresh();
			bool canImport = !string.IsNullOrEmpty(App.Records.SessionState.DataSourceName) && !App.Records.SessionState.Cancelled;
			if (canImport)
			{
				base.Cursor = Cursors.WaitCursor;
				K3CloudSync9.DataSyncWorker worker = new K3CloudSync9.DataSyncWorker();
				worker.ownerForm = this;
				worker.RunSync();
				base.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Exports a second bill list with the same login, filter and export steps as
		/// ExportBillListByDate, but it sends a different form id and field list and fills 20 data
		/// columns.
		/// </summary>
		private void ExportBillDetailList(object sender, EventArgs e)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(App.Records.SessionState.ServerUrl);
			string loginResult = k3CloudApiClient.ValidateLogin(App.Records.SessionState.AccountId, App.Records.SessionState.UserName, App.Records.SessionState.Password, App.Records.SessionState.LanguageId);
			// As in the first export, any status other than 1 ends the method silently.
			int loginStatus = Newtonsoft.Json.Linq.JObject.Parse(loginResult)[Resources.StringDecoder.Decode(-1014904730 ^ -1014904208)].Value<int>();
			if (loginStatus == 1)
			{
				string formId = Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224769411);
				string fieldKeys = Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643591577);
				// The filter uses the same layout of company id and culture-formatted start and
				// end dates, with its own literal fragments.
				string filterString = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007150392) + App.Records.SessionState.CompanyId + Resources.StringDecoder.Decode(245029868 ^ 245049678) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275071849) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548853489);
				string orderString = Resources.StringDecoder.Decode(-810081490 ^ -810068580);
				int topRowCount = 0;
				int startRow = 0;
				// The three paging values are again sent as 0.
				int limit = 0;
				string queryJson = new Newtonsoft.Json.Linq.JObject
				{
					{
						Resources.StringDecoder.Decode(-908130927 ^ -908100651),
						formId
					},
					{
						Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734192968),
						fieldKeys
					},
					{
						Resources.StringDecoder.Decode(936446317 << 2 ^ -549168162),
						filterString
					},
					{
						Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259727604),
						orderString
					},
					{
						Resources.StringDecoder.Decode(-140707255 ^ -140737303),
						topRowCount
					},
					{
						Resources.StringDecoder.Decode(1513663460 ^ 1513674078),
						startRow
					},
					{
						Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487492500),
						limit
					}
				}.ToString(Newtonsoft.Json.Formatting.None, new Newtonsoft.Json.JsonConverter[0]);
				List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(queryJson);
				this.resultGrid.Rows = rows.Count + 1;
				// 21 columns leave room for data in columns 1 to 20.
				this.resultGrid.Cols = 21;
				bool hasRows = rows.Count >= 1;
				if (hasRows)
				{
					for (int i = 0; i < rows.Count; i++)
					{
						List<object> row = rows[i];
						// Unlike the first export, row[0] is cast directly, so it must be a string
						// or null.
						this.resultGrid.Cell(i + 1, 1).Text = (string)row[0];
						this.resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(row[1]).ToShortDateString();
						this.resultGrid.Cell(i + 1, 3).Text = (string)row[2];
						this.resultGrid.Cell(i + 1, 4).Text = (string)row[3];
						this.resultGrid.Cell(i + 1, 5).Text = (string)row[4];
						this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(row[5]);
						this.resultGrid.Cell(i + 1, 7).Text = (string)row[6];
						this.resultGrid.Cell(i + 1, 8).Text = (string)row[7];
						this.resultGrid.Cell(i + 1, 9).Text = Convert.ToString(row[8]);
						// row[9] and row[10] must be non-null because ToString() is called on them
						// directly.
						this.resultGrid.Cell(i + 1, 10).Text = row[9].ToString();
						this.resultGrid.Cell(i + 1, 11).Text = row[10].ToString();
						this.resultGrid.Cell(i + 1, 12).Text = (string)row[11];
						this.resultGrid.Cell(i + 1, 13).Text = Convert.ToString(row[12]);
						this.resultGrid.Cell(i + 1, 14).Text = (string)row[13];
						this.resultGrid.Cell(i + 1, 15).Text = (string)row[14];
						this.resultGrid.Cell(i + 1, 16).Text = (string)row[15];
						this.resultGrid.Cell(i + 1, 17).Text = (string)row[16];
						this.resultGrid.Cell(i + 1, 18).Text = (string)row[17];
						// Columns 19 and 20 use Convert.ToString, so numeric values are turned
						// into text here and then formatted by the column masks set below.
						this.resultGrid.Cell(i + 1, 19).Text = Convert.ToString(row[18]);
						this.resultGrid.Cell(i + 1, 20).Text = Convert.ToString(row[19]);
					}
				}
				this.resultGrid.Cell(0, 1).Text = Resources.StringDecoder.Decode(-217439239 ^ -217363335);
				this.resultGrid.Cell(0, 2).Text = Resources.StringDecoder.Decode(~971459849 ^ -971449234);
				this.resultGrid.Cell(0, 3).Text = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007032722);
				this.resultGrid.Cell(0, 4).Text = Resources.StringDecoder.Decode(-459297281 ^ -459300003);
				this.resultGrid.Cell(0, 5).Text = Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454484956);
				this.resultGrid.Cell(0, 6).Text = Resources.StringDecoder.Decode(1740485071 ^ 1740447485);
				this.resultGrid.Cell(0, 7).Text = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65435388);
				this.resultGrid.Cell(0, 8).Text = Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487422506);
				this.resultGrid.Cell(0, 9).Text = Resources.StringDecoder.Decode(437428798 ^ 437517150);
				this.resultGrid.Cell(0, 10).Text = Resources.StringDecoder.Decode(1787225619 ^ 1787263083);
				this.resultGrid.Cell(0, 11).Text = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65288804);
				this.resultGrid.Cell(0, 12).Text = Resources.StringDecoder.Decode(1314915865 ^ 1315018889);
				this.resultGrid.Cell(0, 13).Text = Resources.StringDecoder.Decode(1295153676 ^ 1295217568);
				// Column 13 shows two decimals, and columns 19 and 20 show none; all are
				// right-aligned numeric columns.
				FlexCell.Column column13 = this.resultGrid.Column(13);
				column13.Mask = FlexCell.MaskEnum.Numeric;
				column13.DecimalLength = 2;
				column13.Alignment = FlexCell.AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 14).Text = Resources.StringDecoder.Decode(629784192 >> 5 ^ 19685068);
				this.resultGrid.Cell(0, 15).Text = Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511285970);
				this.resultGrid.Cell(0, 16).Text = Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718709244);
				this.resultGrid.Cell(0, 17).Text = Resources.StringDecoder.Decode(-1461891257 ^ -1461897983);
				this.resultGrid.Cell(0, 18).Text = Resources.StringDecoder.Decode(672908641 ^ 672907033);
				this.resultGrid.Cell(0, 19).Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100432001);
				FlexCell.Column column19 = this.resultGrid.Column(19);
				column19.Mask = FlexCell.MaskEnum.Numeric;
				column19.DecimalLength = 0;
				column19.Alignment = FlexCell.AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 20).Text = Resources.StringDecoder.Decode(300211582 >> 5 ^ 9385387);
				FlexCell.Column column20 = this.resultGrid.Column(20);
				column20.Mask = FlexCell.MaskEnum.Numeric;
				column20.DecimalLength = 0;
				column20.Alignment = FlexCell.AlignmentEnum.RightCenter;
				this.resultGrid.DisplayRowNumber = true;
				// As in the first export, success is reported only when ExportToExcel returns
				// true.
				bool exported = this.resultGrid.ExportToExcel(string.Empty, true, false);
				if (exported)
				{
					MessageBox.Show(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474881877), Resources.StringDecoder.Decode(-15295715 ^ -15295687), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Same dialog and checks as the other import handlers, but it runs
		/// K3CloudDataSync4.DataImporter, which gets the form through mainForm and starts with
		/// RunImport.
		/// </summary>
		private void ImportThirdBatch(object sender, EventArgs e)
		{
			App.Records.SessionState.PendingFilePath = string.Empty;
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			base.Refresh();
			bool canImport = !string.IsNullOrEmpty(App.Records.SessionState.DataSourceName) && !App.Records.SessionState.Cancelled;
			if (canImport)
			{
				base.Cursor = Cursors.WaitCursor;
				K3CloudDataSync4.DataImporter importer = new K3CloudDataSync4.DataImporter();
				importer.mainForm = this;
				importer.RunImport();
				base.Cursor = Cursors.Default;
			}
		}
	}
}
