/*
 * Extends the main form with handlers that share the static SessionState. The export handler
 * validates a login against the server recorded in SessionState and sends one query built from the
 * company name and the two date pickers. It copies the returned records into resultGrid under
 * decoded headers and exports the grid to Excel. The file-open handler shows a modal dialog; when
 * SessionState then holds a client version and q90wCABAPF is false, it runs an OleDbToK3CloudSync
 * pass with this form as host. The two radio handlers each open an OLE DB connection built around
 * the current working directory and, when their radio is checked, run one command and set
 * SessionState.IsApproved to true or false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using Kingdee.BOS.WebApi.Client;
using FlexCell;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using App.Records;
using K3CloudDataSync6;
namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Does nothing unless the validated login reports 1; otherwise a single query fills the
		/// grid and the export follows, so the grid stays populated even when the export returns
		/// false.
		/// </summary>
		private void ExportBills(object e, EventArgs o)
		{
			K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
			string s = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			// Parses the login response as a JSON object and reads one integer field from it; text
			// that is not a JSON object makes JObject.Parse throw.
			int num = JObject.Parse(s)[Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014904208)].Value<int>();
			if (num == 1)
			{
				string text = Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735764152);
				string text2 = Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551517749);
				// Splices the company name and both picker dates between fixed decoded pieces;
				// each date is cut to its day and written with ToShortDateString, so a picker set
				// to 14:30 on some day contributes only that day, in the current culture's short
				// date pattern.
				string value = Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461763935) + SessionState.CompanyName + Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735693244) + StartDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086226041) + EndDatePicker.Value.Date.ToShortDateString() + Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591010068);
				string text3 = Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804344501);
				// These three integers stay 0 and are sent as JSON numbers, not strings, in the
				// last three entries of the request object.
				int num2 = 0;
				int num3 = 0;
				int num4 = 0;
				JObject jObject = new JObject
				{
					{
						Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262151732),
						text
					},
					{
						Resources.StringDecoder.urBtFrITOD(unchecked(-1743631504 + -263379106) ^ -2007036774),
						text2
					},
					{
						Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626363271),
						value
					},
					{
						Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967516478),
						text3
					},
					{
						Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506980906),
						num2
					},
					{
						Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967516418),
						num3
					},
					{
						Resources.StringDecoder.urBtFrITOD(564799343 ^ 564812193),
						num4
					}
				};
				// Formatting.None writes the object as compact single-line JSON, and that text is
				// what ExecuteBillQuery receives.
				string url = jObject.ToString(Formatting.None);
				List<List<object>> list = k3CloudApiClient.ExecuteBillQuery(url);
				// One extra row is reserved because row 0 holds the headers written below: 3
				// returned records give 4 rows, with data in rows 1 to 3. Cols is fixed at 36
				// whatever the record width.
				resultGrid.Rows = list.Count + 1;
				resultGrid.Cols = 36;
				if (list.Count > 0)
				{
					for (int i = 0; i < list.Count; i++)
					{
						List<object> list2 = list[i];
						// Each record needs at least 30 elements because index 29 is read. A
						// (string) cast throws InvalidCastException for a non-string value,
						// Convert.ToString formats numbers, and ToString throws on a null element.
						resultGrid.Cell(i + 1, 1).Text = (string)list2[0];
						Cell cell = resultGrid.Cell(i + 1, 2);
						// Convert.ToDateTime accepts a DateTime or a parsable string; a null
						// element yields DateTime.MinValue instead of an error.
						DateTime dateTime = Convert.ToDateTime(list2[1]);
						cell.Text = dateTime.ToShortDateString();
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
						// Column 15 is cleared, and record element 14 is never read.
						resultGrid.Cell(i + 1, 15).Text = "";
						resultGrid.Cell(i + 1, 16).Text = (string)list2[15];
						resultGrid.Cell(i + 1, 17).Text = (string)list2[16];
						resultGrid.Cell(i + 1, 18).Text = (string)list2[17];
						resultGrid.Cell(i + 1, 19).Text = (string)list2[18];
						resultGrid.Cell(i + 1, 20).Text = (string)list2[19];
						// Column 21 is also cleared. From column 22 on, the column is no longer
						// the record index plus one: column 22 takes element 20, column 25 takes
						// element 24 and skips 23, and column 31 takes element 29, so column 30
						// gets no data.
						resultGrid.Cell(i + 1, 21).Text = "";
						resultGrid.Cell(i + 1, 22).Text = Convert.ToString(list2[20]);
						resultGrid.Cell(i + 1, 23).Text = (string)list2[21];
						resultGrid.Cell(i + 1, 24).Text = (string)list2[22];
						resultGrid.Cell(i + 1, 25).Text = Convert.ToString(list2[24]);
						resultGrid.Cell(i + 1, 26).Text = (string)list2[25];
						resultGrid.Cell(i + 1, 27).Text = (string)list2[26];
						resultGrid.Cell(i + 1, 28).Text = list2[27].ToString();
						resultGrid.Cell(i + 1, 29).Text = Convert.ToString(list2[28]);
						resultGrid.Cell(i + 1, 31).Text = Convert.ToString(list2[29]);
					}
				}
				// Headers go into row 0 after the data loop, so they appear even when the query
				// returns no records.
				resultGrid.Cell(0, 1).Text = Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140756769);
				resultGrid.Cell(0, 2).Text = Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804338335);
				resultGrid.Cell(0, 3).Text = Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222199006);
				resultGrid.Cell(0, 4).Text = Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217421741);
				resultGrid.Cell(0, 5).Text = Resources.StringDecoder.urBtFrITOD(586015962 ^ 585967238);
				resultGrid.Cell(0, 6).Text = Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626350815);
				// The numeric columns share one mask value and one alignment value and differ only
				// in DecimalLength: 6 here and for column 12, 2 for columns 10 and 13, 0 for
				// columns 11, 21 and 31, and 4 for column 28.
				Column column = resultGrid.Column(6);
				column.Mask = (MaskEnum)6;
				column.DecimalLength = 6;
				column.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 7).Text = Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967478740);
				resultGrid.Cell(0, 8).Text = Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836369911);
				resultGrid.Cell(0, 9).Text = Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264254975);
				resultGrid.Cell(0, 10).Text = Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804338365);
				Column column2 = resultGrid.Column(10);
				column2.Mask = (MaskEnum)6;
				column2.DecimalLength = 2;
				column2.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 11).Text = Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474747997);
				Column column3 = resultGrid.Column(11);
				column3.Mask = (MaskEnum)6;
				column3.DecimalLength = 0;
				column3.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 12).Text = Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508596339);
				Column column4 = resultGrid.Column(12);
				column4.Mask = (MaskEnum)6;
				column4.DecimalLength = 6;
				column4.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 13).Text = Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518610427);
				Column column5 = resultGrid.Column(13);
				column5.Mask = (MaskEnum)6;
				column5.DecimalLength = 2;
				column5.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 14).Text = Resources.StringDecoder.urBtFrITOD(551428635 ^ 551427917);
				resultGrid.Cell(0, 15).Text = Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461902943);
				resultGrid.Cell(0, 16).Text = Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9390105);
				resultGrid.Cell(0, 17).Text = Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623814540);
				resultGrid.Cell(0, 18).Text = Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19685068);
				resultGrid.Cell(0, 19).Text = Resources.StringDecoder.urBtFrITOD(1232592190 ^ 1232581568);
				resultGrid.Cell(0, 20).Text = Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482659779);
				resultGrid.Cell(0, 21).Text = Resources.StringDecoder.urBtFrITOD(1922514242 ^ 1922563900);
				Column column6 = resultGrid.Column(21);
				column6.Mask = (MaskEnum)6;
				column6.DecimalLength = 0;
				column6.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 22).Text = Resources.StringDecoder.urBtFrITOD(-718374578 ^ -718350766);
				resultGrid.Cell(0, 23).Text = Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889479825);
				resultGrid.Cell(0, 24).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551414401);
				resultGrid.Cell(0, 25).Text = Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668919636);
				resultGrid.Cell(0, 26).Text = Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651129444);
				resultGrid.Cell(0, 27).Text = Resources.StringDecoder.urBtFrITOD(245029868 ^ 244980034);
				resultGrid.Cell(0, 28).Text = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456866288);
				Column column7 = resultGrid.Column(28);
				column7.Mask = (MaskEnum)6;
				column7.DecimalLength = 4;
				column7.Alignment = (AlignmentEnum)14;
				resultGrid.Cell(0, 29).Text = Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734153126);
				resultGrid.Cell(0, 30).Text = Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122781263);
				resultGrid.Cell(0, 31).Text = Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891467937);
				Column column8 = resultGrid.Column(31);
				column8.Mask = (MaskEnum)6;
				column8.DecimalLength = 0;
				column8.Alignment = (AlignmentEnum)14;
				resultGrid.DisplayRowNumber = true;
				// The confirmation box appears only when ExportToExcel returns true; a false
				// return ends the handler without any message.
				if (resultGrid.ExportToExcel("", true, false))
				{
					MessageBox.Show(Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295198222), Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668931174), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
		}

		private void OpenFileDialog(object e, EventArgs o)
		{
			// SortColumn is reset before the dialog opens, so any value it holds afterwards comes
			// from this dialog session.
			SessionState.SortColumn = "";
			FrmOpenA.Default.ShowDialog();
			// ShowDialog blocks until the dialog closes. The shared Default instance is then
			// hidden and the main form repainted before the possibly long sync starts.
			FrmOpenA.Default.Visible = false;
			Refresh();
			// The sync runs only when the dialog left ClientVersion non-empty and q90wCABAPF
			// false; otherwise the handler ends after the repaint.
			if (!string.IsNullOrEmpty(SessionState.ClientVersion) && !SessionState.q90wCABAPF)
			{
				Cursor = Cursors.WaitCursor;
				OleDbToK3CloudSync oleDbToK3CloudSync = new OleDbToK3CloudSync();
				// The sync gets this form as Host before RunSync, and the wait cursor covers
				// exactly that call.
				oleDbToK3CloudSync.Host = this;
				oleDbToK3CloudSync.RunSync();
				Cursor = Cursors.Default;
			}
		}

		private void ExecuteCreateCommand(object e, EventArgs o)
		{
			string currentDirectory = Directory.GetCurrentDirectory();
			// The connection string embeds the process's current working directory rather than the
			// executable's folder, so the database reached depends on the directory the program is
			// running in at that moment.
			string connectionString = Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375007287) + currentDirectory + Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066671197);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				// The connection is opened even when this option is unchecked. The command runs
				// only for PreImportCheckRadio.
				if (PreImportCheckRadio.Checked)
				{
					string cmdText = Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1088075170);
					OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
					oleDbCommand.ExecuteNonQuery();
					// IsApproved changes only after ExecuteNonQuery returns, so a command that
					// throws leaves the flag as it was.
					SessionState.IsApproved = true;
				}
			}
		}

		private void ExecuteDeleteCommand(object e, EventArgs o)
		{
			string currentDirectory = Directory.GetCurrentDirectory();
			// Built exactly as in the create handler, so it depends on the current working
			// directory in the same way.
			string connectionString = Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516872913) + currentDirectory + Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668846918);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				// Same pattern as the create handler, but the command runs only when NoPreImportCheckRadio
				// is checked.
				if (NoPreImportCheckRadio.Checked)
				{
					string cmdText = Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24482090);
					OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
					oleDbCommand.ExecuteNonQuery();
					// Mirrors the create handler: the flag becomes false only after the command
					// completes.
					SessionState.IsApproved = false;
				}
			}
		}
	}
}
