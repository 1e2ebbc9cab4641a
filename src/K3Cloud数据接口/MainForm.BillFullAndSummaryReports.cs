/*
 * Queries an ERP service for bill data, fills resultGrid and exports it to Excel, launches the
 * import and sync runs, and stores a mode choice in a local OLE DB database. Both export handlers
 * take the same path: log in with K3CloudApiClient, go on only when an integer field of the login
 * response equals 1, send a JSON query built from SessionState.CompanyName and the two date
 * pickers, write each returned row into resultGrid under a header row, format some columns as
 * numbers, then call ExportToExcel. The two load handlers share a modal-dialog-then-run pattern
 * gated on SessionState flags. All handlers share resultGrid and the static SessionState, so one
 * handler's column formatting stays on the grid for the next.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.IO;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using BillImport3;
using BillSync5;
using FlexCell;
using static Resources.StringDecoder;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Builds the 24-column full report; if the login check fails it returns silently with no
		/// message and the grid is left untouched.
		/// </summary>
		private void ExportFullReport(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string text = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			// The login response text is parsed as JSON and one integer field is read from it;
			// only the value 1 lets the query run.
			int num = JObject.Parse(text)[urBtFrITOD(~-1186437358 ^ 1186437883)].Value<int>();
			if (num == 1)
			{
				string text2 = urBtFrITOD(-758617702 ^ -758547118);
				string text3 = urBtFrITOD(-853083340 ^ -853226442);
				// The date range is written with ToShortDateString, so its text follows the
				// current culture's short date pattern, and only the date part of each picker
				// value is used.
				string text4 = urBtFrITOD(-1461891257 ^ -1461760303) + SessionState.CompanyName + urBtFrITOD(unchecked(-(643147530)) ^ -643057894) + this.StartDatePicker.Value.Date.ToShortDateString() + urBtFrITOD(1411227564 ^ 1411149730) + this.EndDatePicker.Value.Date.ToShortDateString() + urBtFrITOD(1261092703 ^ -1175760163 ^ -222189578);
				string text5 = urBtFrITOD(-1770644296 ^ -1770624502);
				// These three integers are sent in the query as zero; nothing in this method
				// changes them.
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				JObject jobject = new JObject();
				jobject.Add(urBtFrITOD(-1458983880 ^ -1983958851 ^ 548856513), text2);
				jobject.Add(urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735728974), text3);
				jobject.Add(urBtFrITOD(149741408 ^ 149725450), text4);
				jobject.Add(urBtFrITOD(1889502137 ^ 1889533247), text5);
				jobject.Add(urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262151888), num2);
				jobject.Add(urBtFrITOD(unchecked(-(224897777)) ^ -224908363), num3);
				jobject.Add(urBtFrITOD(-936252426 ^ -936274632), num4);
				// Formatting.None serialises the query as a single-line JSON string for
				// ExecuteBillQuery.
				string text6 = jobject.ToString(Formatting.None);
				// Each inner list is one result row read by position: element k goes to grid
				// column k+1.
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(text6);
				// One extra row is reserved for the header in row 0, so an empty result still
				// gives a one-row grid that is exported.
				this.resultGrid.Rows = list.Count + 1;
				this.resultGrid.Cols = 25;
				if (list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						List<object> list2 = list[i];
						// A (string) cast throws InvalidCastException when the value is not a
						// string, while a null passes as null; Convert.ToDateTime turns a null
						// into DateTime.MinValue.
						this.resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
						this.resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
						this.resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
						this.resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
						this.resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
						this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
						this.resultGrid.Cell(i + 1, 7).Text = (string)list2[6];
						this.resultGrid.Cell(i + 1, 8).Text = (string)list2[7];
						this.resultGrid.Cell(i + 1, 9).Text = (string)list2[8];
						// ToString() is used for the columns that later get numeric masks; a null
						// value here would throw NullReferenceException.
						this.resultGrid.Cell(i + 1, 10).Text = list2[9].ToString();
						this.resultGrid.Cell(i + 1, 11).Text = list2[10].ToString();
						this.resultGrid.Cell(i + 1, 12).Text = list2[11].ToString();
						this.resultGrid.Cell(i + 1, 13).Text = list2[12].ToString();
						this.resultGrid.Cell(i + 1, 14).Text = (string)list2[13];
						// Column 15 is always written blank, so element 14 of each row is never
						// read.
						this.resultGrid.Cell(i + 1, 15).Text = "";
						this.resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						this.resultGrid.Cell(i + 1, 17).Text = (string)list2[16];
						this.resultGrid.Cell(i + 1, 18).Text = (string)list2[17];
						this.resultGrid.Cell(i + 1, 19).Text = (string)list2[18];
						this.resultGrid.Cell(i + 1, 20).Text = (string)list2[19];
						this.resultGrid.Cell(i + 1, 21).Text = list2[20].ToString();
						this.resultGrid.Cell(i + 1, 22).Text = list2[21].ToString();
						this.resultGrid.Cell(i + 1, 23).Text = list2[22].ToString();
						this.resultGrid.Cell(i + 1, 24).Text = list2[23].ToString();
					}
				}
				// Headers are set after the data; the loop only writes rows from 1 up, so the
				// order does not matter.
				this.resultGrid.Cell(0, 1).Text = urBtFrITOD(unchecked(-(-551428635)) ^ 551455069);
				this.resultGrid.Cell(0, 2).Text = urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632115639);
				this.resultGrid.Cell(0, 3).Text = urBtFrITOD(unchecked(-(1591876197)) ^ -1591899333);
				this.resultGrid.Cell(0, 4).Text = urBtFrITOD(1164412270 ^ 1164431044);
				this.resultGrid.Cell(0, 5).Text = urBtFrITOD(1314915865 ^ 1314964549);
				this.resultGrid.Cell(0, 6).Text = urBtFrITOD(~-2086189176 ^ 2086147909);
				// Column 6 shows numbers right-aligned with six decimals, e.g. 2.5 displays as
				// 2.500000.
				Column column = this.resultGrid.Column(6);
				column.Mask = MaskEnum.Numeric;
				column.DecimalLength = 6;
				column.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 7).Text = urBtFrITOD(-983556502 ^ -1990073587 ^ 1275171799);
				this.resultGrid.Cell(0, 8).Text = urBtFrITOD(-1461891257 ^ -1461885361);
				this.resultGrid.Cell(0, 9).Text = urBtFrITOD(-570659787 ^ -570686749);
				this.resultGrid.Cell(0, 10).Text = urBtFrITOD(-982309192 ^ -982300670);
				// Columns 10 to 13 get numeric masks with 2, 0, 6 and 2 decimals; these masks
				// persist on the grid after this method returns.
				Column column2 = this.resultGrid.Column(10);
				column2.Mask = MaskEnum.Numeric;
				column2.DecimalLength = 2;
				column2.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 11).Text = urBtFrITOD(unchecked(-(-1035356050)) ^ 1035366102);
				Column column3 = this.resultGrid.Column(11);
				column3.Mask = MaskEnum.Numeric;
				column3.DecimalLength = 0;
				column3.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 12).Text = urBtFrITOD(-9192908 >> 6 ^ -171566);
				Column column4 = this.resultGrid.Column(12);
				column4.Mask = MaskEnum.Numeric;
				column4.DecimalLength = 6;
				column4.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 13).Text = urBtFrITOD(-217439239 ^ -217412443);
				Column column5 = this.resultGrid.Column(13);
				column5.Mask = MaskEnum.Numeric;
				column5.DecimalLength = 2;
				column5.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 14).Text = urBtFrITOD(-1770644296 ^ -1770642962);
				this.resultGrid.Cell(0, 15).Text = urBtFrITOD(479456805 ^ -2061691597 ^ -1718708752);
				this.resultGrid.Cell(0, 16).Text = urBtFrITOD(-1578886959 ^ -1578863069);
				this.resultGrid.Cell(0, 17).Text = urBtFrITOD(539804118 ^ 539814054);
				this.resultGrid.Cell(0, 18).Text = urBtFrITOD(420268606 << 5 ^ 563696888);
				this.resultGrid.Cell(0, 19).Text = urBtFrITOD(760075001 >> 2 ^ 189995584);
				this.resultGrid.Cell(0, 20).Text = urBtFrITOD(-140707255 ^ -140738511);
				this.resultGrid.Cell(0, 21).Text = urBtFrITOD(539804118 ^ 539802450);
				this.resultGrid.Cell(0, 22).Text = urBtFrITOD(1787225619 ^ 1787201793);
				this.resultGrid.Cell(0, 23).Text = urBtFrITOD(-15295715 ^ -15312449);
				this.resultGrid.Cell(0, 24).Text = urBtFrITOD(-1804364295 ^ -1804395343);
				// Row numbers are turned on in the grid before export.
				this.resultGrid.DisplayRowNumber = true;
				// The confirmation box only appears when ExportToExcel returns true; a false
				// result shows nothing.
				if (this.resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(urBtFrITOD(-140707255 ^ -140662709), urBtFrITOD(308656770 ^ 308656806), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		/// <summary>
		/// Clears the sort column, waits for the modal FrmOpenA dialog to close, then runs
		/// BillImporter against this form.
		/// </summary>
		private void RunReportLoad(object e, EventArgs o)
		{
			SessionState.SortColumn = "";
			// ShowDialog blocks until the dialog closes, so the checks below see whatever the
			// dialog left in SessionState.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			// Repaints the main form so the area under the closed dialog is redrawn before the
			// import runs.
			base.Refresh();
			// The import runs only when ClientVersion is set and q90wCABAPF is false; otherwise
			// the handler ends after the dialog.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
			{
				// The wait cursor covers the synchronous RunImport call and is reset once it
				// returns.
				this.Cursor = Cursors.WaitCursor;
				new BillImporter
				{
					ParentForm = this
				}.RunImport();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Same sequence as RunReportLoad, except that the work is done by BillSyncService.RunSync
		/// with ownerForm set to this form.
		/// </summary>
		private void RunDetailReportLoad(object e, EventArgs o)
		{
			SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			base.Refresh();
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
			{
				this.Cursor = Cursors.WaitCursor;
				new BillSyncService
				{
					ownerForm = this
				}.RunSync();
				this.Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Runs one of two stored commands against a local database and mirrors the choice in
		/// SessionState.Priority.
		/// </summary>
		private void SaveSelectedMode(object e, EventArgs o)
		{
			string currentDirectory = Directory.GetCurrentDirectory();
			// The connection string includes Directory.GetCurrentDirectory(), so the database is
			// looked up relative to the process working directory, which may differ from the
			// executable's folder.
			string text = urBtFrITOD(1879443545 ^ 1879524093) + currentDirectory + urBtFrITOD(-74199989 ^ -74283185);
			// The using block closes the connection after either command runs, including when it
			// throws.
			using (OleDbConnection oleDbConnection = new OleDbConnection(text))
			{
				oleDbConnection.Open();
				// When DataCenterEnabledRadio is checked, Priority becomes 1; in every other case
				// it becomes 0.
				if (this.DataCenterEnabledRadio.Checked)
				{
					string text2 = urBtFrITOD(-1537909915 ^ -979340434 ^ 1643581897);
					new OleDbCommand(text2, oleDbConnection).ExecuteNonQuery();
					SessionState.Priority = 1;
				}
				else
				{
					string text3 = urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695127790);
					new OleDbCommand(text3, oleDbConnection).ExecuteNonQuery();
					SessionState.Priority = 0;
				}
			}
		}

		/// <summary>
		/// Builds the 20-column summary report with the same login, query and export sequence as
		/// ExportFullReport, but with different query values and column layout.
		/// </summary>
		private void ExportBillSummaryReport(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string text = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int num = JObject.Parse(text)[urBtFrITOD(-1384095688 ^ -1384095186)].Value<int>();
			if (num == 1)
			{
				string text2 = urBtFrITOD(-12474357 ^ -12574213);
				string text3 = urBtFrITOD(-1482642865 ^ -1482518315);
				string text4 = urBtFrITOD(-1967494588 ^ -1967626462) + SessionState.CompanyName + urBtFrITOD(unchecked(-(1535323844)) ^ -1535185456) + this.StartDatePicker.Value.Date.ToShortDateString() + urBtFrITOD(unchecked(-(-551428635)) ^ 551296789) + this.EndDatePicker.Value.Date.ToShortDateString() + urBtFrITOD(-1401177042 ^ -1401162150);
				string text5 = urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120628141);
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				JObject jobject = new JObject();
				jobject.Add(urBtFrITOD(-1833269755 ^ -1833240511), text2);
				jobject.Add(urBtFrITOD(-983556502 ^ -1990073587 ^ 1275167539), text3);
				jobject.Add(urBtFrITOD(-1401177042 ^ -1401175484), text4);
				jobject.Add(urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735729056), text5);
				jobject.Add(urBtFrITOD(446273902 ^ 446293966), num2);
				jobject.Add(urBtFrITOD(1321775076 ^ 1321783646), num3);
				jobject.Add(urBtFrITOD(1508635977 ^ 1508608903), num4);
				string text6 = jobject.ToString(Formatting.None);
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(text6);
				this.resultGrid.Rows = list.Count + 1;
				// 21 columns are set and columns 1 to 20 are filled; column 0 is never written
				// here.
				this.resultGrid.Cols = 21;
				// ExportFullReport leaves numeric masks on columns 10 to 13; they are reset to
				// General because columns 10 and 11 hold dates here and 12 and 13 hold text.
				for (int c = 10; c <= 13; c++)
				{
					this.resultGrid.Column(c).Mask = MaskEnum.General;
				}
				if (list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						List<object> list2 = list[i];
						// Convert.ToString returns an empty string for a null value, so most
						// columns here take nulls without throwing.
						this.resultGrid.Cell(i + 1, 1).Text = Convert.ToString(list2[0]);
						this.resultGrid.Cell(i + 1, 2).Text = Convert.ToDateTime(list2[1]).ToShortDateString();
						this.resultGrid.Cell(i + 1, 3).Text = (string)list2[2];
						this.resultGrid.Cell(i + 1, 4).Text = (string)list2[3];
						this.resultGrid.Cell(i + 1, 5).Text = (string)list2[4];
						this.resultGrid.Cell(i + 1, 6).Text = Convert.ToString(list2[5]);
						this.resultGrid.Cell(i + 1, 7).Text = Convert.ToString(list2[6]);
						this.resultGrid.Cell(i + 1, 8).Text = Convert.ToString(list2[7]);
						this.resultGrid.Cell(i + 1, 9).Text = Convert.ToString(list2[8]);
						// Columns 10 and 11 hold dates; a null value becomes DateTime.MinValue's
						// short date.
						this.resultGrid.Cell(i + 1, 10).Text = Convert.ToDateTime(list2[9]).ToShortDateString();
						this.resultGrid.Cell(i + 1, 11).Text = Convert.ToDateTime(list2[10]).ToShortDateString();
						this.resultGrid.Cell(i + 1, 12).Text = Convert.ToString(list2[11]);
						this.resultGrid.Cell(i + 1, 13).Text = Convert.ToString(list2[12]);
						this.resultGrid.Cell(i + 1, 14).Text = Convert.ToString(list2[13]);
						this.resultGrid.Cell(i + 1, 15).Text = Convert.ToString(list2[14]);
						this.resultGrid.Cell(i + 1, 16).Text = Convert.ToString(list2[15]);
						this.resultGrid.Cell(i + 1, 17).Text = Convert.ToString(list2[16]);
						this.resultGrid.Cell(i + 1, 18).Text = Convert.ToString(list2[17]);
						this.resultGrid.Cell(i + 1, 19).Text = Convert.ToString(list2[18]);
						this.resultGrid.Cell(i + 1, 20).Text = Convert.ToString(list2[19]);
					}
				}
				this.resultGrid.Cell(0, 1).Text = urBtFrITOD(446273902 ^ 446250390);
				this.resultGrid.Cell(0, 2).Text = urBtFrITOD(unchecked(-(1136617759)) ^ -1136592775);
				this.resultGrid.Cell(0, 3).Text = urBtFrITOD(1340944928 ^ 1340955776);
				this.resultGrid.Cell(0, 4).Text = urBtFrITOD(2131130859 << 2 ^ -65435388);
				this.resultGrid.Cell(0, 5).Text = urBtFrITOD(unchecked(550157192 - 516962601) ^ 33079151);
				this.resultGrid.Cell(0, 6).Text = urBtFrITOD(-122797193 ^ -122787201);
				this.resultGrid.Cell(0, 7).Text = urBtFrITOD(-1576200930 >> 6 ^ -24618258);
				// Column 7 shows six decimals, right-aligned.
				Column column = this.resultGrid.Column(7);
				column.Mask = MaskEnum.Numeric;
				column.DecimalLength = 6;
				column.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 8).Text = urBtFrITOD(-1461891257 ^ -1461902959);
				this.resultGrid.Cell(0, 9).Text = urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734168386);
				this.resultGrid.Cell(0, 10).Text = urBtFrITOD(-1644715538 ^ -1644847916);
				this.resultGrid.Cell(0, 11).Text = urBtFrITOD(-1770644296 ^ -1770774030);
				this.resultGrid.Cell(0, 12).Text = urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511305492);
				this.resultGrid.Cell(0, 13).Text = urBtFrITOD(760075001 >> 2 ^ 189995584);
				this.resultGrid.Cell(0, 14).Text = urBtFrITOD(1557292096 ^ 1557296886);
				this.resultGrid.Cell(0, 15).Text = urBtFrITOD(1164646136 << 4 ^ 1454440594);
				this.resultGrid.Cell(0, 16).Text = urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149406433);
				this.resultGrid.Cell(0, 17).Text = urBtFrITOD(-1458983880 ^ -1983958851 ^ 548857597);
				this.resultGrid.Cell(0, 18).Text = urBtFrITOD(-982309192 ^ -982295492);
				// Columns 18 and 20 are whole numbers (0 decimals) and column 19 has six decimals;
				// e.g. 3.14159 in column 18 shows as 3.
				Column column2 = this.resultGrid.Column(18);
				column2.Mask = MaskEnum.Numeric;
				column2.DecimalLength = 0;
				column2.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 19).Text = urBtFrITOD(1164646136 << 4 ^ 1454499528);
				Column column3 = this.resultGrid.Column(19);
				column3.Mask = MaskEnum.Numeric;
				column3.DecimalLength = 6;
				column3.Alignment = AlignmentEnum.RightCenter;
				this.resultGrid.Cell(0, 20).Text = urBtFrITOD(1604961519 ^ 1604966319);
				Column column4 = this.resultGrid.Column(20);
				column4.Mask = MaskEnum.Numeric;
				column4.DecimalLength = 0;
				column4.Alignment = AlignmentEnum.RightCenter;
				// Row numbers are turned on before export, as in the full report.
				this.resultGrid.DisplayRowNumber = true;
				// As in the full report, the message box only shows when ExportToExcel returns
				// true.
				if (this.resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511223342), urBtFrITOD(1295153676 ^ 1295153704), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}
	}
}
