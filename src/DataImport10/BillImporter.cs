/*
 * Pushes rows from an OLE DB source to a server through K3CloudApiClient, reporting progress and
 * errors in a WinForms window. RunImport first checks the source query's columns against a fixed
 * set of required names. When SessionState.IsApproved is set, it then runs seven validation
 * queries and checks their rows one by one through ErpGateway; any failure stops the run before
 * upload. It then streams the upload query and calls UploadBill once per row. UploadBill reads
 * that row's detail lines, logs in, builds one JSON bill, saves it, and then submits and audits
 * it. All connection text, SQL pieces, JSON keys and messages come from
 * Resources.StringDecoder.Decode, and SessionState.ClientVersion is spliced into every query.
 */
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace DataImport10
{
	/// <summary>
	/// Holds no per-run state of its own besides Window; the column map is static and shared. Every
	/// step writes to Window's controls, so Window must be assigned before RunImport is called.
	/// </summary>
	internal sealed class BillImporter
	{
		/// <summary>
		/// Maps each required column name to a slot in RunImport's columnFound array. Nineteen
		/// names map to slots 0 to 20, with 10 and 18 unused. The map is built on the first run and
		/// then reused by every instance. It uses the dictionary's default comparer, so column
		/// names match ordinally and case-sensitively.
		/// </summary>
		private static Dictionary<string, int> columnFlags;

		/// <summary>
		/// Form that receives all progress, log and error output; both methods read and write its
		/// controls directly and never check it for null.
		/// </summary>
		public K3Cloud数据接口.MainForm Window;

		/// <summary>
		/// Runs the import in three gated stages on the calling thread: a column probe, an optional
		/// validation pass, and the upload loop. Each stage writes its failures to Txterr and
		/// returns early, so a later stage runs only when the earlier ones passed.
		/// Application.DoEvents inside the loops keeps the window painting while the database and
		/// server calls block the thread. Exceptions from queries, conversions or JSON parsing are
		/// not caught and leave the method.
		/// </summary>
		public void RunImport()
		{
			// Counts rows handed to UploadBill, successful or not; it drives both the progress bar
			// value and the position text.
			int uploaded = 0;
			int total = 0;
			double seconds = 0.0;
			System.DateTime now = default(System.DateTime);
			// One flag per possible column slot. Only slots named in columnFlags can become true,
			// yet the check loop later walks all 35.
			bool[] columnFound = new bool[35];

			// Guard: more than 10 rows in SessionState.RowCount without ValidFlags[81] set ends
			// the run with a warning box before anything else happens. Example: RowCount 11 with
			// the flag false stops here; RowCount 10 continues whatever the flag is.
			if (App.Records.SessionState.RowCount > 10 && !App.Records.SessionState.ValidFlags[81])
			{
				MessageBox.Show(Resources.StringDecoder.Decode(1787225619 ^ 1787225619), Resources.StringDecoder.Decode(1164412270 ^ 1164412234), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			// Start time for the elapsed figure shown at the end. It is taken before any query, so
			// that figure includes the column probe and the validation checks.
			now = System.DateTime.Now;
			Window.Lb.Visible = true;
			// Both text boxes are cleared so the log and error text shown belong only to this run.
			Window.txtlog.Text = "";
			Window.Txterr.Text = "";
			Window.Lb.Text = Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24628104);
			Window.Txterr.Text += Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764633573);
			Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929629);
			Window.Txterr.Refresh();
			Window.txtlog.Text += Resources.StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218468580);
			Window.txtlog.Text += Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591876157);
			Window.txtlog.Refresh();
			bool passed = true;

			// Repaints now, because the following database work blocks the message loop until it
			// finishes.
			Window.Lb.Refresh();
			Window.Refresh();

			// ServerVersion is passed as the OLE DB connection string here, for the later
			// connections, and in UploadBill.
			using (OleDbConnection connection = new OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion)))
			{
				connection.Open();

				// The probe query is assembled from a head, a middle piece, ClientVersion and a
				// tail. Only its column set is used below; its rows are only counted.
				string sql = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65410624);
				string sqlHead = sql;

				sql = sqlHead + Resources.StringDecoder.Decode(1411227564 ^ 1411223848) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-217439239 ^ -217436817);

				OleDbCommand command = new OleDbCommand(System.Convert.ToString(sql), connection);
				OleDbDataReader reader = command.ExecuteReader();
				DataTable table = new DataTable();
				table.Load(reader);

				// This count is overwritten before the upload loop uses total, so it does not
				// affect the progress display.
				total = table.Rows.Count;

				// One-time build of the shared map; later runs find it non-null and skip straight
				// to the lookup.
				if (columnFlags == null)
				{
					var map = new Dictionary<string, int>(19);
					map.Add(Resources.StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397428), 0);
					map.Add(Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155984), 1);
					map.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651175524), 2);
					map.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535372448), 3);
					map.Add(Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718350724), 4);
					map.Add(Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895300214), 5);
					map.Add(Resources.StringDecoder.Decode(420268606 << 5 ^ 563703496), 6);
					map.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247488424), 7);
					map.Add(Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155978), 8);
					map.Add(Resources.StringDecoder.Decode(-9192908 >> 6 ^ -171566), 9);
					map.Add(Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247559292), 11);
					map.Add(Resources.StringDecoder.Decode(-1076029917 ^ -1076034277), 12);
					map.Add(Resources.StringDecoder.Decode(1824279551 ^ 1824269569), 13);
					map.Add(Resources.StringDecoder.Decode(751647727 ^ 751588507), 14);
					map.Add(Resources.StringDecoder.Decode(1651179206 ^ 1651222438), 15);
					map.Add(Resources.StringDecoder.Decode(-12474357 ^ -12521149), 16);
					map.Add(Resources.StringDecoder.Decode(1340944928 ^ 1340955954), 17);
					map.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025655564), 19);
					map.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535327620), 20);
					columnFlags = map;
				}

				// Marks the slot of each result column whose name is in the map. Unknown columns
				// are ignored, and a repeated name just sets the same slot again.
				for (int i = 0; i <= table.Columns.Count - 1; i++)
				{
					int flagIndex;

					if (columnFlags.TryGetValue(table.Columns[i].ColumnName, out flagIndex))
					{
						columnFound[flagIndex] = true;
					}
				}

				// Every unmarked slot that has a case appends its own message and clears passed,
				// so all missing columns are reported together rather than stopping at the first.
				// Slots 10, 18 and 21 to 34 have no case and never fail. Example: if only the
				// column mapped to slot 3 is absent, one message is added and passed becomes
				// false.
				for (int i = 0; i <= columnFound.Length - 1; i++)
				{
					if (!columnFound[i])
					{
						switch (i)
						{
							case 0:
								Window.Txterr.Text += Resources.StringDecoder.Decode(751647727 ^ 751654129);
								passed = false;
								break;
							case 1:
								Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788217959);
								passed = false;
								break;
							case 2:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-570659787 ^ -570662269);
								passed = false;
								break;
							case 3:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-1461891257 ^ -1461875307);
								passed = false;
								break;
							case 4:
								Window.Txterr.Text += Resources.StringDecoder.Decode(~1518635174 ^ -1518614631);
								passed = false;
								break;
							case 5:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-758617702 ^ -758642956);
								passed = false;
								break;
							case 6:
								Window.Txterr.Text += Resources.StringDecoder.Decode(1879443545 ^ 1879450061);
								passed = false;
								break;
							case 7:
								Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551422059);
								passed = false;
								break;
							case 8:
								Window.Txterr.Text += Resources.StringDecoder.Decode(586015962 ^ 585992986);
								passed = false;
								break;
							case 9:
								Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551393507);
								passed = false;
								break;
							case 11:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-1066751833 ^ -1066685941);
								passed = false;
								break;
							case 12:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-1967494588 ^ -1967489252);
								passed = false;
								break;
							case 13:
								Window.Txterr.Text += Resources.StringDecoder.Decode(~-1307809919 ^ 1307830426);
								passed = false;
								break;
							case 14:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-976626665 ^ -976702565);
								passed = false;
								break;
							case 15:
								Window.Txterr.Text += Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144160091);
								passed = false;
								break;
							case 16:
								Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-(247494372)) ^ -247541622);
								passed = false;
								break;
							case 17:
								Window.Txterr.Text += Resources.StringDecoder.Decode(1264330365 ^ 1264342853);
								passed = false;
								break;
							case 19:
								Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-(-222785620)) ^ 222820934);
								passed = false;
								break;
							case 20:
								Window.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149428519);
								passed = false;
								break;
						}
					}
				}

				table.Dispose();
				reader.Close();
			}

			// A missing column aborts before any validation or upload: a message box is shown,
			// Lb's text is cleared, and tab index 2 is selected.
			if (!passed)
			{
				Microsoft.VisualBasic.Interaction.MsgBox(Resources.StringDecoder.Decode(1050486580 ^ 1050486846), Microsoft.VisualBasic.MsgBoxStyle.OkOnly, Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952929569));

				Window.Lb.Text = "";
				Window.Lb.Refresh();
				Window.MainTabControl.SelectedIndex = 2;
				Window.Refresh();
				return;
			}
			else
			{
				// Reset so the validation pass starts from success; any single failure below flips
				// it.
				passed = true;

				Window.TxtAbort.Text = Resources.StringDecoder.Decode(-810081490 ^ -810069430);
				Window.MainTabControl.SelectedIndex = 1;

				// The validation pass runs only when IsApproved is set; otherwise the flow goes
				// straight to the upload stage.
				if (App.Records.SessionState.IsApproved)
				{
					// 数据检查

					using (OleDbConnection connection2 = new OleDbConnection(System.Convert.ToString(App.Records.SessionState.ServerVersion)))
					{
						// All seven checks share this connection and one command. Each reader is
						// closed before CommandText is replaced, because an OleDbCommand cannot
						// execute again while its reader is still open.
						connection2.Open();

						string sql = Resources.StringDecoder.Decode(2141654226 << 4 ^ -93029986);
						string sqlHead = sql;

						sql = sqlHead + Resources.StringDecoder.Decode(-845747266 ^ -845749022) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511310684);
						OleDbCommand command2 = new OleDbCommand(System.Convert.ToString(sql), connection2);
						OleDbDataReader reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(1295153676 ^ 1295124570);
						Window.Lb.Refresh();

						// Each row is checked with TryLoadBill2, using a decoded kind, two of the
						// row's columns and BatchSize as the last argument. A false result marks
						// the run failed, but the loop carries on, so every bad row of this query
						// gets reported.
						while (reader2.Read())
						{
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1164412270 ^ 1164413688), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456169)]), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120551511)]), App.IntSettings.IntSettings2.BatchSize))
							{
								// The failure line joins a decoded prefix, another column of the
								// same row and a decoded suffix.
								Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(1557292096 ^ 1557293472) + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548835879)]) + Resources.StringDecoder.Decode(-1014904730 ^ -1014908416);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								// Moving the caret to the end before ScrollToCaret keeps the
								// newest error line in view.
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();
						// Second check: the same pattern with its own query and 1 as the last
						// argument to TryLoadBill2.
						sqlHead = Resources.StringDecoder.Decode(-845747266 ^ -845696568);

						sql = sqlHead + Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474755653) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-1076029917 ^ -1075981603);
						command2.CommandText = System.Convert.ToString(sql);
						reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(unchecked(-(643147530)) ^ -643129894);
						Window.Lb.Refresh();

						while (reader2.Read())
						{
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1164412270 ^ 1164391988), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952913753)]), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(~1518635174 ^ -1518719471)]), 1))
							{
								Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(-15295715 ^ -15296771) + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1076029917 ^ -1075981185)]) + Resources.StringDecoder.Decode(1456900792 ^ 1456885752);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();
						// Third check, again with 1 as the last argument.
						sqlHead = Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591325074);
						sql = sqlHead + Resources.StringDecoder.Decode(-1833269755 ^ -1833268903) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-(224897777)) ^ -224600003);
						command2.CommandText = System.Convert.ToString(sql);
						reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(1879443545 ^ 1879227705);
						Window.Lb.Refresh();

						while (reader2.Read())
						{
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(1164412270 ^ 1164128282), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643409759)]), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535276940)]), 1))
							{
								Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(~1518635174 ^ -1518634311) + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-845747266 ^ -845696278)]) + Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035137540);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();
						// Fourth check, with 1 as the last argument; its failure line starts with
						// the row value itself rather than a decoded prefix.
						sqlHead = Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718330974);

						sql = sqlHead + Resources.StringDecoder.Decode(~-2086189176 ^ 2086188843) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-891464673 ^ -891429059);
						command2.CommandText = System.Convert.ToString(sql);
						reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(-599119846 ^ -148132951 ^ 727815365);
						Window.Lb.Refresh();

						while (reader2.Read())
						{
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(-810081490 ^ -810077016), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487488420)]), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(~-836359424 ^ 836275639)]), 1))
							{
								Window.Txterr.Text = Window.Txterr.Text + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24618326)]) + Resources.StringDecoder.Decode(-982309192 ^ -982297536);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();
						// Fifth check, passing TimeoutSeconds as the last argument.
						sqlHead = Resources.StringDecoder.Decode(-553220053 ^ -553501215);

						sql = sqlHead + Resources.StringDecoder.Decode(~-836359424 ^ 836361123) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591078318);
						command2.CommandText = System.Convert.ToString(sql);
						reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(-1482642865 ^ -1482630255);
						Window.Lb.Refresh();

						while (reader2.Read())
						{
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(378943817 ^ 378974849), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(1604961519 ^ 1604889499)]), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(990159936 >> 6 ^ 15551449)]), App.IntSettings.IntSettings2.TimeoutSeconds))
							{
								Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(-1644715538 ^ -1644712946) + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1461891257 ^ -1461968845)]) + Resources.StringDecoder.Decode(~-1307809919 ^ 1307764870);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();
						// Sixth check differs from the others: it looks a value up with
						// QueryFirstValue and treats an empty result as the failure, instead of
						// testing a boolean return.
						sqlHead = Resources.StringDecoder.Decode(~-1508531829 ^ 1508829296);
						sql = sqlHead + Resources.StringDecoder.Decode(1897733698 << 4 ^ 298969980) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-1223389719 ^ -1223295859);
						command2.CommandText = System.Convert.ToString(sql);
						reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(-1482642865 ^ -1482564669);
						Window.Lb.Refresh();

						while (reader2.Read())
						{
							Application.DoEvents();

							string msg = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1384095688 ^ -1384040104)]), Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120561793), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144160253)]));

							// Only the exact empty string counts as a failure; any non-empty
							// result passes unchecked.
							if (msg == "")
							{
								Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-(718374578)) ^ -718375762) + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93219776)]) + Resources.StringDecoder.Decode(990159936 >> 6 ^ 15557433);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();

						Window.Refresh();

						// Seventh check, passing PollIntervalMs as the last argument.
						sqlHead = Resources.StringDecoder.Decode(1824279551 ^ 1824330061);
						sql = sqlHead + Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883828063) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(565976776 ^ 566006428);
						command2.CommandText = System.Convert.ToString(sql);
						reader2 = command2.ExecuteReader();
						Window.Lb.Text = Resources.StringDecoder.Decode(2131130859 << 2 ^ -65432822);
						Window.Lb.Refresh();

						while (reader2.Read())
						{
							Application.DoEvents();

							if (!K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535326436), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(-140707255 ^ -140717247)]), System.Convert.ToString(reader2[Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591071792)]), App.IntSettings.IntSettings2.PollIntervalMs))
							{
								Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(-516919413 ^ -516922773) + System.Convert.ToString(reader2[Resources.StringDecoder.Decode(~-1186437358 ^ 1186443749)]) + Resources.StringDecoder.Decode(751647727 ^ 751652697);
								Window.Txterr.Refresh();
								Window.MainTabControl.SelectedIndex = 2;
								Window.Txterr.Focus();
								Window.Txterr.Select(Window.Txterr.TextLength, 0);
								Window.Txterr.ScrollToCaret();
								passed = false;
							}
						}

						reader2.Close();

						// Failures are gathered across all seven checks before this single stop,
						// so the user sees every bad row at once. Returning here leaves the using
						// block, which closes connection2, and nothing is uploaded.
						if (!passed)
						{
							Window.Lb.Text = "";
							Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591027384);
							Window.Txterr.Refresh();
							MessageBox.Show(Resources.StringDecoder.Decode(1879443545 ^ 1879443367), Resources.StringDecoder.Decode(1295153676 ^ 1295153704));
							Window.MainTabControl.SelectedIndex = 2;
							return;
						}

						command2.Dispose();
					}
				}

				// 开始上传
				Window.TxtAbort.Text = Resources.StringDecoder.Decode(1889502137 ^ 1889508117);
				// Upload stage, reached when validation passed or was skipped.
				Window.MainTabControl.SelectedIndex = 1;

				using (OleDbConnection connection3 = new OleDbConnection(App.Records.SessionState.ServerVersion))
				{
					connection3.Open();

					// The upload query is built by chaining fragments around ClientVersion. sql
					// and sqlHead alternate as the accumulating string, so the finished text ends
					// up in sqlHead.
					string sqlHead = Resources.StringDecoder.Decode(~971459849 ^ -971242294);
					string sql = sqlHead + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764919973);
					sqlHead = sql + Resources.StringDecoder.Decode(1340944928 ^ 1340950386);
					sql = sqlHead + Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259725072);
					sqlHead = sql + Resources.StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511223948);
					OleDbCommand command = new OleDbCommand(sqlHead, connection3);
					OleDbDataReader reader = command.ExecuteReader();
					DataTable table = new DataTable();
					// Load reads every row only to count them. The command is then executed again
					// below to stream the same rows.
					table.Load(reader);

					total = table.Rows.Count;
					table.Dispose();

					reader = command.ExecuteReader();

					// With no rows, the progress bar stays hidden and the loop below does not run,
					// so the run goes straight to the finish text.
					if (total > 0)
					{
						Window.ProgressIndicator.Maximum = total;
						Window.ProgressIndicator.Visible = true;
						Window.Lb.Visible = true;
					}

					while (reader.Read())
					{
						Application.DoEvents();

						// Shows a 1-based position: with total 3, the rows read 1, 2 and 3. The
						// bar Value set next is taken before the increment, so it shows finished
						// rows: 0, 1, 2.
						Window.Lb.Text = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606883) + System.Convert.ToString(uploaded + 1) + Resources.StringDecoder.Decode(245029868 ^ 245018120) + System.Convert.ToString(total) + Resources.StringDecoder.Decode(1314915865 ^ 1314943983);

						Window.Lb.Refresh();

						Window.ProgressIndicator.Value = uploaded;
						Window.ProgressIndicator.Refresh();

						// A new WindowsFormsApplicationBase is created for every row only to call
						// its DoEvents, pumping messages once more before the blocking upload.
						Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase windowsFormsApplicationBase = new Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase();
						windowsFormsApplicationBase.DoEvents();

						// Five columns of the current row are passed in order as V_DoIDB, V_TABLE,
						// V_I1, V_Data and V_Note.
						if (!UploadBill(System.Convert.ToString(reader[Resources.StringDecoder.Decode(990159936 >> 6 ^ 15551449)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(2141654226 << 4 ^ -93281352)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(2131130859 << 2 ^ -65435380)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33197309)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(300211582 >> 5 ^ 9390101)])))
						{
							// A failed row is reported but does not stop the loop. uploaded still
							// increases, so it counts attempts, not successes.
							Window.Txterr.Text = unchecked(Window.Txterr.Text + Resources.StringDecoder.Decode(1604961519 ^ 1604962575) + System.Convert.ToString(reader[Resources.StringDecoder.Decode(-2039083828 + 1938528375 ^ -100545565)]) + Resources.StringDecoder.Decode(-(-1232592190) ^ 1232300964));
							Window.Txterr.Refresh();
							Window.Txterr.Focus();
							Window.Txterr.Select(Window.Txterr.TextLength, 0);
							Window.Txterr.ScrollToCaret();
							Window.MainTabControl.SelectedIndex = 2;
						}

						Window.Refresh();
						uploaded++;
					}

					Window.ProgressIndicator.Visible = false;
					reader.Close();
				}

				// 完成
				seconds = Microsoft.VisualBasic.DateAndTime.DateDiff(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259706952), now, System.DateTime.Now, Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);

				// seconds holds the DateDiff result between the start time and now, with the
				// interval set by a decoded argument. It is divided by 60 and formatted with a
				// decoded pattern; for example, 150 becomes 2.5 before formatting.
				Window.StatusLabel.Text = Resources.StringDecoder.Decode(-1944616155 ^ -1944613603) + Microsoft.VisualBasic.Strings.Format(seconds / 60.0, Resources.StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883827777)) + Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718684340);
				Window.Lb.Text = Resources.StringDecoder.Decode(-1967494588 ^ -1967462558);
				Window.Lb.Refresh();
			}
		}

		/// <summary>
		/// Builds and sends one bill for a single upload row and reports whether the server
		/// accepted it. It reads the row's detail lines and logs in afresh. It fills the header
		/// from the first detail line and adds one entry per line, then calls Save. On success it
		/// submits and audits by the returned bill number. It returns false silently when login
		/// fails, and with a Txterr line when Save fails.
		/// </summary>
		private bool UploadBill(string V_DoIDB, string V_TABLE, string V_I1, string V_Data, string V_Note)
		{
			// The start line is logged before any work, so a row that later throws still shows in
			// the log as begun.
			Window.txtlog.Text += System.Convert.ToString(System.DateTime.Now) + Resources.StringDecoder.Decode(~-836359424 ^ 836357455) + V_I1 + Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005641838);

			using (OleDbConnection connection = new OleDbConnection(App.Records.SessionState.ServerVersion))
			{
				connection.Open();

				// The detail query embeds ClientVersion, V_TABLE, V_DoIDB, V_I1 and V_Data between
				// decoded fragments; its rows become the bill's entries.
				string dsql = Resources.StringDecoder.Decode(565976776 ^ 566006768) + App.Records.SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262362800) + V_TABLE + Resources.StringDecoder.Decode(-1066751833 ^ -1066525113) + V_DoIDB + Resources.StringDecoder.Decode(-1967494588 ^ -1967514596) + V_I1 + Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474832911) + V_Data + Resources.StringDecoder.Decode(936446317 << 2 ^ -549108860);

				OleDbCommand command = new OleDbCommand(dsql, connection);
				// The reader is opened before login. On any early return it is released when the
				// using block disposes the connection.
				OleDbDataReader reader = command.ExecuteReader();

				// Each bill gets a new client and a fresh login, using ServerAddress,
				// DatabaseAlias, TemplateName, LanguageCode and DefaultPort from SessionState.
				var apiclient = new K3CloudApiClient(App.Records.SessionState.ServerAddress);
				string loginresult = apiclient.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);

				// The login reply is parsed as JSON and one integer field is read. Only 1
				// continues; any other value returns false with no message of its own, leaving the
				// caller's line as the only report.
				int loginresultType = JObject.Parse(loginresult)[Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005641846)].Value<int>();

				if (loginresultType == 1)
				{
					// The same form id is used for Save, Submit and Audit.
					var formID = Resources.StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2006981056);
					var list = new JArray();
					var other = new JArray();
					// other carries a single fixed object, while list stays an empty array.
					var other0 = new JObject();
					unchecked
					{
						other0.Add(Resources.StringDecoder.Decode(-1743631504 + -263379106 ^ -2007011170), Resources.StringDecoder.Decode(-(-788213537) ^ 788224403));
					}
					other.Add(other0);

					var Number = Resources.StringDecoder.Decode(-15295715 ^ -15296129);
					// Id, exchageTable and SrcBillNo are sent as empty strings.
					var Id = "";
					var BizType = Resources.StringDecoder.Decode(-1384095688 ^ -1384095146);
					var ValueLocalCurrID = Resources.StringDecoder.Decode(1050486580 ^ 1050486102);
					var SubBizType = Resources.StringDecoder.Decode(1411227564 ^ 1411227086);
					var Note = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554975);
					var PayUnitType = Resources.StringDecoder.Decode(-516919413 ^ -516919831);
					var exchageTable = "";
					var SrcBillNo = "";

					// Outer request object. model, which holds the bill itself, is added to it
					// last, after all detail rows have been read.
					var modelJsonObj = new JObject();

					modelJsonObj.Add(Resources.StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895272610), list);
					modelJsonObj.Add(Resources.StringDecoder.Decode(751647727 ^ 751647055), other);
					modelJsonObj.Add(Resources.StringDecoder.Decode(-1401177042 ^ -1401176342), Number);
					modelJsonObj.Add(Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626390799), Id);
					modelJsonObj.Add(Resources.StringDecoder.Decode(1264330365 ^ 1264329857), BizType);
					modelJsonObj.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025689962), ValueLocalCurrID);
					modelJsonObj.Add(Resources.StringDecoder.Decode(-15295715 ^ -15296429), SubBizType);
					modelJsonObj.Add(Resources.StringDecoder.Decode(unchecked(-(-788213537)) ^ 788212811), Note);
					modelJsonObj.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15470871), PayUnitType);
					modelJsonObj.Add(Resources.StringDecoder.Decode(1251109136 >> 6 ^ 19548680), exchageTable);
					modelJsonObj.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259706300), SrcBillNo);

					var model = new JObject();
					int eleIndex = 0;

					model.Add(Resources.StringDecoder.Decode(2141654226 << 4 ^ -93272524), eleIndex);

					// V_I1 goes into the bill only when Priority is 0; any other value leaves that
					// field out.
					if (App.Records.SessionState.Priority == 0)
					{
						model.Add(Resources.StringDecoder.Decode(2131130859 << 2 ^ -65433472), V_I1);
					}

					var FBILLNO = V_TABLE;

					model.Add(Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695274462), FBILLNO);

					// FID wraps V_DoIDB and is reused under several keys. Json.NET clones a token
					// that already has a parent when it is added again, so each later key gets its
					// own copy, and a change to FID after adding reaches only the first one.
					var FID = new JObject();
					var objectNumber = V_DoIDB;

					FID.Add(Resources.StringDecoder.Decode(-1967494588 ^ -1967493560), objectNumber);
					model.Add(Resources.StringDecoder.Decode(1508635977 ^ 1508550683), FID);

					// FPURUNITID wraps V_Data and is placed under four different keys of model,
					// two here and two from the first detail row.
					var FPURUNITID = new JObject();
					objectNumber = V_Data;

					FPURUNITID.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833270775), objectNumber);
					model.Add(Resources.StringDecoder.Decode(1560397665 ^ 1560391775), FPURUNITID);
					
					model.Add(Resources.StringDecoder.Decode(-810081490 ^ -810135540), FPURUNITID);

					JArray PAYABLEENTRY = new JArray();
					// orderRow numbers detail rows from 1. Header fields come from row 1 only,
					// while every row adds an entry. With no detail rows, the entry array is empty
					// and none of the row-based header fields are set.
					int orderRow = 0;

					while (reader.Read())
					{
						orderRow++;
						JObject rowItem = new JObject();

						if (orderRow == 1)
						{
							JObject ele = new JObject();
							objectNumber = V_DoIDB;

							ele.Add(Resources.StringDecoder.Decode(245029868 ^ 245030880), objectNumber);
							model.Add(Resources.StringDecoder.Decode(437428798 ^ 437496558), ele);
							JObject ele2 = new JObject();
							objectNumber = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1264330365 ^ 1264339311)]);

							ele2.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833270775), objectNumber);
							model.Add(Resources.StringDecoder.Decode(~1518635174 ^ -1518665499), ele2);

							// The first row's value selects one of two fixed decoded values for
							// the same key.
							if (objectNumber == Resources.StringDecoder.Decode(300211582 >> 5 ^ 9146859))
							{
								model.Add(Resources.StringDecoder.Decode(245029868 ^ 244977906), Resources.StringDecoder.Decode(-853083340 ^ -853119682));
							}
							else
							{
								model.Add(Resources.StringDecoder.Decode(751647727 ^ 751694065), Resources.StringDecoder.Decode(-1833269755 ^ -1833029347));
							}

							JObject ele3 = new JObject();

							objectNumber = System.Convert.ToString(reader[Resources.StringDecoder.Decode(437428798 ^ 437505354)]);

							ele3.Add(Resources.StringDecoder.Decode(1560397665 ^ 1560396653), objectNumber);
							model.Add(Resources.StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474828323), ele3);

							// Looked up once per bill through QueryFirstValue, using a column of
							// the first row and V_DoIDB; the result is sent as is, even when
							// empty.
							objectNumber = K3Cloud.Integration.ErpGateway.QueryFirstValue(System.Convert.ToString(reader[Resources.StringDecoder.Decode(751647727 ^ 751592079)]), Resources.StringDecoder.Decode(-1401177042 ^ -1401238096), V_DoIDB);

							JObject ele31 = new JObject();

							ele31.Add(Resources.StringDecoder.Decode(437428798 ^ 437429810), objectNumber);
							model.Add(Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631911748), ele31);

							JObject ele4 = new JObject();
							// QueryFirstInt is given V_Note, and its integer result fills an
							// object placed under two keys.
							int xnumber = K3Cloud.Integration.ErpGateway.QueryFirstInt(V_Note);

							ele4.Add(Resources.StringDecoder.Decode(-217439239 ^ -217433827), xnumber);
							model.Add(Resources.StringDecoder.Decode(-891464673 ^ -891466007), ele4);
							model.Add(Resources.StringDecoder.Decode(271989741 << 2 ^ 1087960230), ele4);
							model.Add(Resources.StringDecoder.Decode(565976776 ^ 566051660), FPURUNITID);
							model.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845476176), FPURUNITID);
							model.Add(Resources.StringDecoder.Decode(539804118 ^ 539862906), false);

							objectNumber = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-553220053 ^ -553195901)]);

							model.Add(Resources.StringDecoder.Decode(990159936 >> 6 ^ 15492423), objectNumber);

							JObject ele5 = new JObject();

							objectNumber = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-15295715 ^ -15312575)]);

							JObject ele6 = new JObject();
							ele6.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1384094668), objectNumber);
							ele5.Add(Resources.StringDecoder.Decode(425400566 ^ 425430764), ele6);
							ele5.Add(Resources.StringDecoder.Decode(~-1307809919 ^ 1307774836), true);

							objectNumber = System.Convert.ToString(reader[Resources.StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548914641)]);

							JObject ele7 = new JObject();

							ele7.Add(Resources.StringDecoder.Decode(-908130927 ^ -908131939), objectNumber);
							ele5.Add(Resources.StringDecoder.Decode(1314915865 ^ 1315221849), ele7);

							JObject ele8 = new JObject();

							ele8.Add(Resources.StringDecoder.Decode(951930285 ^ 951960353), Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591907531));
							ele5.Add(Resources.StringDecoder.Decode(-459297281 ^ -459332749), ele8);

							double cost = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035397280)]);

							ele5.Add(Resources.StringDecoder.Decode(-982309192 ^ -982275970), (double)cost);
							ele5.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845103524), false);
							model.Add(Resources.StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535613264), ele5);

							// Copies extra header fields by column-name prefix. Names starting
							// with one prefix go in as plain strings, and names with the other
							// prefix as an object wrapping the value, each keyed by the name minus
							// its first two characters. For example, column "ppName" with prefix
							// "pp" becomes key "Name". Every column name needs at least two
							// characters or Substring throws, and a stripped name that matches a
							// key already in model makes JObject.Add throw.
							for (int xx = 0; xx < reader.FieldCount; xx++)
							{
								string x = reader.GetName(xx);

								if (x.Substring(0, 2) == Resources.StringDecoder.Decode(245029868 ^ 245015478))
								{
									model.Add(x.Substring(2, x.Length - 2), System.Convert.ToString(reader[x]));
								}

								if (x.Substring(0, 2) == Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413028))
								{
									var el = new JObject();
									el[Resources.StringDecoder.Decode(425400566 ^ 425401594)] = System.Convert.ToString(reader[x]);
									model.Add(x.Substring(2, x.Length - 2), el);
								}
							}
						}

						// Everything from here on runs for every detail row and builds that row's
						// entry.
						var facno = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1557292096 ^ 1557269330)]);

						if (facno == Resources.StringDecoder.Decode(1513663460 ^ 1513888996))
						{
							rowItem.Add(Resources.StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259682482), "");
						}
						else
						{
							unchecked
							{
								rowItem.Add(Resources.StringDecoder.Decode(-(-1232592190) ^ 1232565242), Resources.StringDecoder.Decode(-(-1035356050) ^ 1035412800));
							}
						}

						// The material number is a fixed decoded value, the same on every entry.
						var FPURMATERIALID_FNumber = Resources.StringDecoder.Decode(-9192908 >> 6 ^ -195116);
						rowItem.Add(Resources.StringDecoder.Decode(-1644715538 ^ -1644746982), FPURMATERIALID_FNumber);

						var F30 = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1824279551 ^ 1824285431)]);
						var FUnitID = new JObject();
						objectNumber = F30;

						FUnitID.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833270775), objectNumber);
						rowItem.Add(Resources.StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734191466), FUnitID);

						bool FIsFee = K3Cloud.Integration.ErpGateway.TryLoadBill2(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845406438), System.Convert.ToString(reader[Resources.StringDecoder.Decode(-217439239 ^ -217445647)]), System.Convert.ToString(reader[Resources.StringDecoder.Decode(672908641 ^ 672832553)]), App.IntSettings.IntSettings2.PollIntervalMs);
						// F30 is reused as a scratch holder: after the unit column it takes
						// ProfileName, then EndpointUrl, then RegionCode from
						// ApiModel.StringSettings.
						F30 = ApiModel.StringSettings.ProfileName;

						JObject FExchangeTypeID = new JObject();

						FExchangeTypeID.Add(Resources.StringDecoder.Decode(-1549443950 ^ -1549444962), F30);
						rowItem.Add(Resources.StringDecoder.Decode(565976776 ^ 565995096), FExchangeTypeID);
						rowItem.Add(Resources.StringDecoder.Decode(-1644715538 ^ -1645013412), FExchangeTypeID);
						rowItem.Add(Resources.StringDecoder.Decode(1560397665 ^ 1560365065), FExchangeTypeID);

						// Both rates are read per row with the same null and format limits as the
						// first row's numeric column. The exchange rate is written under two keys
						// and again in the cost sub-entry.
						double FExchangeRate = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1787225619 ^ 1787201705)]);
						double FLocalCurrFCY = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638959211)]);

						rowItem.Add(Resources.StringDecoder.Decode(378943817 ^ 378946027), (double)FExchangeRate);
						rowItem.Add(Resources.StringDecoder.Decode(-976626665 ^ -976676935), (double)FExchangeRate);
						rowItem.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845482680), (double)FLocalCurrFCY);

						F30 = ApiModel.StringSettings.EndpointUrl;

						JObject FCurrencyID = new JObject();

						FCurrencyID.Add(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204050292), F30);
						rowItem.Add(Resources.StringDecoder.Decode(1269474787 ^ 1269562243), FCurrencyID);

						// The price is divided by one plus a percentage from another column: 113
						// with 13 gives 113 / 1.13 = 100. A percentage of -100 makes the divisor
						// 0, and double division then yields infinity or NaN instead of throwing.
						double FPrice = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(-549623992 << 4 ^ -204022854)]) / (1 + (System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1264330365 ^ 1264324409)]) / 100));

						rowItem.Add(Resources.StringDecoder.Decode(1321775076 ^ 1321785162), (double)FPrice);

						double FAmountFor = System.Convert.ToDouble(reader[Resources.StringDecoder.Decode(1879443545 ^ 1879484259)]);

						rowItem.Add(Resources.StringDecoder.Decode(-1384095688 ^ -1384076010), (double)FAmountFor);

						// An amount of exactly 0 picks the first decoded value; any other amount
						// picks the second.
						if (FAmountFor == 0)
						{
							rowItem.Add(Resources.StringDecoder.Decode(-140707255 ^ -140663643), Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591766675));
						}
						else
						{
							rowItem.Add(Resources.StringDecoder.Decode(-15295715 ^ -15219215), Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631911864));
						}

						// Convert.ToInt16 needs a value within the range of a short; larger values
						// throw OverflowException.
						short FISPRICEEXCLUDETAX = System.Convert.ToInt16(reader[Resources.StringDecoder.Decode(-459297281 ^ -459307845)]);

						rowItem.Add(Resources.StringDecoder.Decode(446273902 ^ 446256180), FISPRICEEXCLUDETAX);

						var FRECEIVEADDRESS = System.Convert.ToString(reader[Resources.StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138820114)]);

						rowItem.Add(Resources.StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668863860), FRECEIVEADDRESS);
						rowItem.Add(Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764912551), FID);
						rowItem.Add(Resources.StringDecoder.Decode(-122797193 ^ -123013975), FID);
						rowItem.Add(Resources.StringDecoder.Decode(1506986634 ^ 1507229046), FID);
						rowItem.Add(Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845413302), Resources.StringDecoder.Decode(565976776 ^ 565969378));
						rowItem.Add(Resources.StringDecoder.Decode(-1025690180 ^ -1025684432), FID);
						rowItem.Add(Resources.StringDecoder.Decode(-1833269755 ^ -1833258899), Resources.StringDecoder.Decode(1241922757 ^ 1241918899));

						var FNOTE = System.Convert.ToString(reader[Resources.StringDecoder.Decode(1557292096 ^ 1557297016)]);

						rowItem.Add(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204020500), FNOTE);
						rowItem.Add(Resources.StringDecoder.Decode(751647727 ^ 751578517), (double)FLocalCurrFCY);

						F30 = ApiModel.StringSettings.RegionCode;
						JObject FUNITID = new JObject();

						FUNITID.Add(Resources.StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632109859), F30);
						rowItem.Add(Resources.StringDecoder.Decode(1050486580 ^ 1050537126), FUNITID);
						rowItem.Add(Resources.StringDecoder.Decode(-74199989 ^ -73960365), Resources.StringDecoder.Decode(1612404971 ^ 1612409843));
						rowItem.Add(Resources.StringDecoder.Decode(1269474787 ^ 1269702097), false);

						// Each entry carries a one-item sub-array holding the bill number and the
						// exchange rate.
						JArray FCostOutEntry = new JArray();
						JObject FCostOutEntryItem = new JObject();

						FCostOutEntryItem.Add(Resources.StringDecoder.Decode(-810081490 ^ -810312852), FBILLNO);
						FCostOutEntryItem.Add(Resources.StringDecoder.Decode(1787225619 ^ 1787292793), (double)FExchangeRate);
						FCostOutEntry.Add(FCostOutEntryItem);
						rowItem.Add(Resources.StringDecoder.Decode(629784192 >> 5 ^ 19461548), FCostOutEntry);

						// The same prefix rule as the header, applied to every row's entry, with
						// the same two-character and duplicate-key limits.
						for (int xx = 0; xx < reader.FieldCount; xx++)
						{
							var x = reader.GetName(xx);

							if (x.Substring(0, 2) == Resources.StringDecoder.Decode(-1384095688 ^ -1384112958))
							{
								rowItem.Add(x.Substring(2, x.Length - 2), System.Convert.ToString(reader[x]));
							}
							if (x.Substring(0, 2) == Resources.StringDecoder.Decode(2131130859 << 2 ^ -65430866))
							{
								var el = new JObject();
								var digit = Resources.StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120608019);
								var number = System.Convert.ToString(reader[x]);

								el[digit] = number;
								rowItem.Add(x.Substring(2, x.Length - 2), el);
							}
						}

						PAYABLEENTRY.Add(rowItem);
					}

					// Entries go into model only after all rows are read, and model goes into the
					// request last.
					model.Add(Resources.StringDecoder.Decode(-549623992 << 4 ^ -204288774), PAYABLEENTRY);
					modelJsonObj.Add(Resources.StringDecoder.Decode(-74199989 ^ -74200093), model);

					// Serialized without indentation; one decoded substring is then replaced
					// across the whole text before sending.
					String obj = ((JToken)modelJsonObj).ToString(Formatting.None);

					obj = obj.Replace(Resources.StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718712804), Resources.StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591015512));

					var saveresult = apiclient.Save(formID, obj);
					var saveresulttmp = JObject.Parse(saveresult);
					// Success is read from a three-level path in the Save reply. If an outer level
					// is missing, indexing the null result throws.
					var IsSucceedn = saveresulttmp[Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005643150)][Resources.StringDecoder.Decode(308656770 ^ 308657532)][Resources.StringDecoder.Decode(-845747266 ^ -845749344)].Value<bool>();

					if (IsSucceedn)
					{
						var nSuccessCount = saveresulttmp[Resources.StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591877003)][Resources.StringDecoder.Decode(-1025690180 ^ -1025689626)].Value<int>();
						// The bill number comes from the first successful entity, so an empty list
						// there makes the [0] index throw.
						var SuccessEntitysobj = JArray.Parse(saveresulttmp[Resources.StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144081755)][Resources.StringDecoder.Decode(-1967494588 ^ -1967491592)].ToString());
						var billno = SuccessEntitysobj[0][Resources.StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638954511)].ToString();
						// Submit and Audit both receive the saved bill number wrapped in decoded
						// text. Their replies are not read; the method returns true once Save
						// succeeds.
						var nsubmitresult = apiclient.Submit(formID, Resources.StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487479578) + billno + Resources.StringDecoder.Decode(951930285 ^ 951928111));
						nsubmitresult = apiclient.Audit(formID, Resources.StringDecoder.Decode(-1461891257 ^ -1461893373) + billno + Resources.StringDecoder.Decode(565976776 ^ 565974994));
						Window.txtlog.Text = Window.txtlog.Text + Resources.StringDecoder.Decode(1164646136 << 4 ^ 1454466206) + nSuccessCount + Resources.StringDecoder.Decode(-1576200930 >> 6 ^ -24625308) + billno + Resources.StringDecoder.Decode(1506986634 ^ 1506986116);

						// With IsPosted set, the log is scrolled to its end and tab index 1 is
						// selected after each success.
						if (App.Records.SessionState.IsPosted)
						{
							Window.txtlog.Focus();
							Window.txtlog.Select(Window.txtlog.TextLength, 0);
							Window.txtlog.ScrollToCaret();
							Window.MainTabControl.SelectedIndex = 1;
						}

						return true;
					}

					// On a failed save, V_I1 is appended to TxtAbort and the first error message
					// from the reply to Txterr. An empty error list makes the [0] index throw.
					Window.TxtAbort.Text += V_I1 + Resources.StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005641838);

					var arrValues = JArray.Parse(saveresulttmp[Resources.StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623806738)][Resources.StringDecoder.Decode(1456900792 ^ 1456901446)][Resources.StringDecoder.Decode(437428798 ^ 437430330)].ToString());
					var errMsg = arrValues[0][Resources.StringDecoder.Decode(1651179206 ^ 1651176658)].ToString();

					Window.Txterr.Text = Window.Txterr.Text + Resources.StringDecoder.Decode(-1529850518 >> 1 ^ -764933531) + errMsg + Resources.StringDecoder.Decode(378943817 ^ 378944327);
					Window.MainTabControl.SelectedIndex = 2;
					return false;
				}
				else
				{
					// Login did not return 1; nothing is written here, and the caller reports the
					// row.
					return false;
				}
			}
		}
	}
}
