/*
 * Imports rows from an OLE DB source into ERP documents through K3CloudApiClient, and reports
 * progress and errors on the shared MainForm. RunDataSync first checks that a source query returns
 * each of the sixteen mapped columns. When SessionState.IsApproved is set, it then runs four
 * lookup passes where any false result from ErpGateway.TryLoadBill2 counts as a failure. Only if
 * those stages pass does it read the import list and call SaveBill once per row; SaveBill builds
 * one document from the matching detail rows, then saves, submits and audits it. SQL fragments and
 * message texts come from StringDecoder.Decode, and failures are appended to Txterr and TxtAbort.
 */
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace K3CloudDataSync
{
	/// <summary>
	/// Holds no state of its own besides the form reference; all settings are read from
	/// SessionState, IntSettings2 and StringSettings at the moment they are needed.
	/// </summary>
	internal sealed class DataSyncTask
	{
		/// <summary>
		/// Must be assigned before RunDataSync or SaveBill is called, since both write to its
		/// controls from their first steps and would throw a NullReferenceException on null.
		/// </summary>
		public MainForm mainForm;

		/// <summary>
		/// Works in three stages that must pass in order: the column check, the optional lookup
		/// passes and the import loop. Any failure in an earlier stage shows a message and ends the
		/// method before the import starts.
		/// </summary>
		public void RunDataSync()
		{
			int processed = 0;
			int total = 0;
			double elapsedSeconds = 0.0;
			DateTime startTime = default(DateTime);
			bool allPassed;
			// One flag per index from the column map. Only slots 0 to 15 are set by the first
			// switch or reported by the second, so the remaining slots stay false without any
			// effect.
			bool[] columnFound = new bool[26];
			startTime = DateAndTime.Now;
			// When both conditions hold, the run stops after a warning box and nothing else on the
			// form changes.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[70])
			{
				MessageBox.Show(StringDecoder.Decode(0), StringDecoder.Decode(36), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			else
			{
				mainForm.Lb.Visible = true;
				mainForm.Lb.Text = StringDecoder.Decode(44);
				// The same two decoded texts are appended to both the error box and the log box,
				// so each run starts with a matching header in both.
				mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35080);
				mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(88);
				mainForm.Txterr.Refresh();
				mainForm.txtlog.Text = mainForm.txtlog.Text + StringDecoder.Decode(35080);
				mainForm.txtlog.Text = mainForm.txtlog.Text + StringDecoder.Decode(88);
				mainForm.txtlog.Refresh();
				allPassed = true;
				mainForm.Lb.Refresh();
				mainForm.Refresh();
				// SessionState.ServerVersion serves as the OLE DB connection string; the
				// try/finally disposes the connection even if the query throws.
				OleDbConnection oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
				try
				{
					oleDbConnection.Open();
					string commandText = StringDecoder.Decode(3692);
					// SessionState.ClientVersion is spliced as raw text between two decoded
					// fragments; the later queries in this method are built the same way.
					commandText = commandText + StringDecoder.Decode(3716) + SessionState.ClientVersion + StringDecoder.Decode(3734);
					OleDbCommand oleDbCommand = new OleDbCommand(commandText, oleDbConnection);
					OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
					DataTable dataTable = new DataTable();
					// All rows are loaded, but only the column names and the row count are used;
					// total is overwritten again before the import loop.
					dataTable.Load(oleDbDataReader);
					total = dataTable.Rows.Count;
					int columnIndex = 0;
					while (columnIndex <= dataTable.Columns.Count - 1)
					{
						string columnName = dataTable.Columns[columnIndex].ColumnName;
						if (columnName != null)
						{
							// The map is stored in a shared static and built only on first use, so
							// later runs reuse the same sixteen name-to-index entries.
							if (ColumnMap.RequiredColumns == null)
							{
								ColumnMap.RequiredColumns = new Dictionary<string, int>(16)
								{
									{
										StringDecoder.Decode(28312),
										0
									},
									{
										StringDecoder.Decode(28320),
										1
									},
									{
										StringDecoder.Decode(19370),
										2
									},
									{
										StringDecoder.Decode(28328),
										3
									},
									{
										StringDecoder.Decode(10504),
										4
									},
									{
										StringDecoder.Decode(28346),
										5
									},
									{
										StringDecoder.Decode(35098),
										6
									},
									{
										StringDecoder.Decode(4920),
										7
									},
									{
										StringDecoder.Decode(28414),
										8
									},
									{
										StringDecoder.Decode(35110),
										9
									},
									{
										StringDecoder.Decode(35120),
										10
									},
									{
										StringDecoder.Decode(35132),
										11
									},
									{
										StringDecoder.Decode(28434),
										12
									},
									{
										StringDecoder.Decode(35144),
										13
									},
									{
										StringDecoder.Decode(35160),
										14
									},
									{
										StringDecoder.Decode(4928),
										15
									}
								};
							}
							// Column names absent from the map are ignored, and a duplicate name
							// just sets the same flag again. The dictionary uses the default
							// case-sensitive comparer, so a name differing only in case counts as
							// missing.
							if (ColumnMap.RequiredColumns.TryGetValue(columnName, out var value))
							{
								switch (value)
								{
								case 0:
									columnFound[0] = true;
									break;
								case 1:
									columnFound[1] = true;
									break;
								case 2:
									columnFound[2] = true;
									break;
								case 3:
									columnFound[3] = true;
									break;
								case 4:
									columnFound[4] = true;
									break;
								case 5:
									columnFound[5] = true;
									break;
								case 6:
									columnFound[6] = true;
									break;
								case 7:
									columnFound[7] = true;
									break;
								case 8:
									columnFound[8] = true;
									break;
								case 9:
									columnFound[9] = true;
									break;
								case 10:
									columnFound[10] = true;
									break;
								case 11:
									columnFound[11] = true;
									break;
								case 12:
									columnFound[12] = true;
									break;
								case 13:
									columnFound[13] = true;
									break;
								case 14:
									columnFound[14] = true;
									break;
								case 15:
									columnFound[15] = true;
									break;
								}
							}
						}
						columnIndex++;
					}
					int checkIndex = 0;
					// The check does not stop at the first gap; each missing column appends its
					// own message. For example, if indices 2 and 9 are absent, two lines are added
					// and allPassed ends false.
					while (checkIndex <= columnFound.Length - 1)
					{
						if (!columnFound[checkIndex])
						{
							switch (checkIndex)
							{
							case 0:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(28446);
								allPassed = false;
								break;
							case 1:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(28486);
								allPassed = false;
								break;
							case 2:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(19394);
								allPassed = false;
								break;
							case 3:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(28526);
								allPassed = false;
								break;
							case 4:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(10644);
								allPassed = false;
								break;
							case 5:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(28608);
								allPassed = false;
								break;
							case 6:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35172);
								allPassed = false;
								break;
							case 7:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(5464);
								allPassed = false;
								break;
							case 8:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(28900);
								allPassed = false;
								break;
							case 9:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35216);
								allPassed = false;
								break;
							case 10:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35258);
								allPassed = false;
								break;
							case 11:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35302);
								allPassed = false;
								break;
							case 12:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(28984);
								allPassed = false;
								break;
							case 13:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35346);
								allPassed = false;
								break;
							case 14:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(35394);
								allPassed = false;
								break;
							case 15:
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(5504);
								allPassed = false;
								break;
							}
						}
						checkIndex++;
					}
					dataTable.Dispose();
					oleDbDataReader.Close();
				}
				finally
				{
					((IDisposable)oleDbConnection)?.Dispose();
				}
				// On any missing column the user is sent to the error tab, and the method ends
				// without running any further query.
				if (!allPassed)
				{
					Interaction.MsgBox(StringDecoder.Decode(3850), MsgBoxStyle.OkOnly, StringDecoder.Decode(36));
					mainForm.Lb.Text = "";
					mainForm.Lb.Refresh();
					mainForm.MainTabControl.SelectedIndex = 2;
					mainForm.Refresh();
				}
				else
				{
					// When IsApproved is false, the four lookup passes are skipped and control
					// goes straight to the import.
					if (SessionState.IsApproved)
					{
						// Reset so the lookup passes are judged on their own, apart from the
						// column check.
						allPassed = true;
						oleDbConnection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
						try
						{
							oleDbConnection.Open();
							string commandText2 = StringDecoder.Decode(35438);
							commandText2 = commandText2 + StringDecoder.Decode(3932) + SessionState.ClientVersion + StringDecoder.Decode(35496);
							OleDbCommand oleDbCommand = new OleDbCommand(commandText2, oleDbConnection);
							OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
							mainForm.Lb.Text = StringDecoder.Decode(32856);
							mainForm.Lb.Refresh();
							// A miss does not break the loop, so every failing row in this pass is
							// listed before the decision at the end.
							while (oleDbDataReader.Read())
							{
								// Pumps pending window messages between rows so the form keeps
								// repainting during a long pass.
								Application.DoEvents();
								bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(19552), Convert.ToString(oleDbDataReader[StringDecoder.Decode(19370)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]), IntSettings2.MaxRetryCount);
								if (!found)
								{
									mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(3552) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(19370)]) + StringDecoder.Decode(32874);
									mainForm.Txterr.Refresh();
									mainForm.MainTabControl.SelectedIndex = 2;
									mainForm.Txterr.Focus();
									mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
									mainForm.Txterr.ScrollToCaret();
									allPassed = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							// The reader is closed before the same command is re-executed with new
							// text, since a command cannot run again while its previous reader is
							// still open.
							commandText2 = StringDecoder.Decode(35562);
							commandText2 = commandText2 + StringDecoder.Decode(3932) + SessionState.ClientVersion + StringDecoder.Decode(35618);
							oleDbCommand.CommandText = commandText2;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							mainForm.Lb.Text = StringDecoder.Decode(6006);
							mainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// Same pattern as the first pass, but keyed on a different column,
								// with a constant 1 as the last argument.
								bool found2 = ErpGateway.TryLoadBill2(StringDecoder.Decode(6022), Convert.ToString(oleDbDataReader[StringDecoder.Decode(28414)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]), 1);
								if (!found2)
								{
									mainForm.Txterr.Text = mainForm.Txterr.Text + Convert.ToString(oleDbDataReader[StringDecoder.Decode(28414)]) + StringDecoder.Decode(29432);
									mainForm.Txterr.Refresh();
									mainForm.MainTabControl.SelectedIndex = 2;
									mainForm.Txterr.Focus();
									mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
									mainForm.Txterr.ScrollToCaret();
									allPassed = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							commandText2 = StringDecoder.Decode(35660);
							commandText2 = commandText2 + StringDecoder.Decode(3932) + SessionState.ClientVersion + StringDecoder.Decode(35718);
							oleDbCommand.CommandText = commandText2;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							mainForm.Lb.Text = StringDecoder.Decode(35764);
							mainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// Third pass; it passes IntSettings2.TimeoutSeconds as the last
								// argument.
								bool found3 = ErpGateway.TryLoadBill2(StringDecoder.Decode(35784), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35132)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]), IntSettings2.TimeoutSeconds);
								if (!found3)
								{
									mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(3552) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(35132)]) + StringDecoder.Decode(35814);
									mainForm.Txterr.Refresh();
									mainForm.MainTabControl.SelectedIndex = 2;
									mainForm.Txterr.Focus();
									mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
									mainForm.Txterr.ScrollToCaret();
									allPassed = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							mainForm.Refresh();
							commandText2 = StringDecoder.Decode(35866);
							commandText2 = commandText2 + StringDecoder.Decode(3932) + SessionState.ClientVersion + StringDecoder.Decode(35924);
							oleDbCommand.CommandText = commandText2;
							oleDbDataReader = oleDbCommand.ExecuteReader();
							mainForm.Lb.Text = StringDecoder.Decode(29862);
							mainForm.Lb.Refresh();
							while (oleDbDataReader.Read())
							{
								Application.DoEvents();
								// Fourth pass; it uses the same decoded type text and column as
								// the per-entry call inside SaveBill.
								bool found4 = ErpGateway.TryLoadBill2(StringDecoder.Decode(5664), Convert.ToString(oleDbDataReader[StringDecoder.Decode(10504)]), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]), IntSettings2.PollIntervalMs);
								if (!found4)
								{
									mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(3552) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(10504)]) + StringDecoder.Decode(29878);
									mainForm.Txterr.Refresh();
									mainForm.MainTabControl.SelectedIndex = 2;
									mainForm.Txterr.Focus();
									mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
									mainForm.Txterr.ScrollToCaret();
									allPassed = false;
									Application.DoEvents();
								}
							}
							oleDbDataReader.Close();
							// A miss in any of the four passes stops the run here. Because the
							// return is inside the try, the finally block still disposes the
							// connection.
							if (!allPassed)
							{
								mainForm.Lb.Text = "";
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(4048);
								mainForm.Txterr.Refresh();
								Interaction.MsgBox(StringDecoder.Decode(4094), MsgBoxStyle.OkOnly, StringDecoder.Decode(36));
								mainForm.Txterr.Refresh();
								mainForm.MainTabControl.SelectedIndex = 2;
								mainForm.Txterr.Focus();
								mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
								mainForm.Txterr.ScrollToCaret();
								return;
							}
							oleDbCommand.Dispose();
						}
						finally
						{
							((IDisposable)oleDbConnection)?.Dispose();
						}
					}
					// The abort box is reset to a fixed text at the start of the import, and
					// SaveBill then appends each rejected source number to it.
					mainForm.TxtAbort.Text = StringDecoder.Decode(29028);
					mainForm.MainTabControl.SelectedIndex = 1;
					oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
					try
					{
						oleDbConnection.Open();
						// The import query is assembled from five decoded fragments, with
						// ClientVersion spliced in after the first one.
						string cmdText = StringDecoder.Decode(35964) + SessionState.ClientVersion + StringDecoder.Decode(5614);
						cmdText += StringDecoder.Decode(30034);
						cmdText += StringDecoder.Decode(30074);
						cmdText += StringDecoder.Decode(36052);
						OleDbCommand oleDbCommand2 = new OleDbCommand(cmdText, oleDbConnection);
						OleDbDataReader oleDbDataReader2 = oleDbCommand2.ExecuteReader();
						DataTable dataTable2 = new DataTable();
						dataTable2.Load(oleDbDataReader2);
						// The rows are counted by loading them into a table first, so the progress
						// bar can be sized before any row is processed.
						total = dataTable2.Rows.Count;
						dataTable2.Dispose();
						// The command is executed a second time because DataTable.Load has already
						// consumed the first reader.
						oleDbDataReader2 = oleDbCommand2.ExecuteReader();
						// With zero rows the bar stays hidden and the loop below never runs, so
						// only the elapsed time and final label are updated.
						if (total > 0)
						{
							mainForm.ProgressIndicator.Maximum = total;
							mainForm.ProgressIndicator.Visible = true;
							mainForm.Lb.Visible = true;
						}
						while (oleDbDataReader2.Read())
						{
							Application.DoEvents();
							// The label shows the row being worked on, one ahead of processed. For
							// example, with total 5 on the third row it shows 3 and 5, while the
							// bar value is set to 2.
							mainForm.Lb.Text = StringDecoder.Decode(444) + Convert.ToString(processed + 1) + StringDecoder.Decode(30180) + Convert.ToString(total) + StringDecoder.Decode(30198);
							mainForm.Lb.Refresh();
							mainForm.ProgressIndicator.Value = processed;
							mainForm.ProgressIndicator.Refresh();
							// The four arguments map to SaveBill's billType, billNo, sourceNo and
							// orgNo in that order. A false result is reported, but the loop goes
							// on to the next row.
							if (!SaveBill(Convert.ToString(oleDbDataReader2[StringDecoder.Decode(35120)]), Convert.ToString(oleDbDataReader2[StringDecoder.Decode(28312)]), Convert.ToString(oleDbDataReader2[StringDecoder.Decode(28320)]), Convert.ToString(oleDbDataReader2[StringDecoder.Decode(28414)])))
							{
								// Pumps window messages in the same way as Application.DoEvents
								// before the error text is updated.
								new WindowsFormsApplicationBase().DoEvents();
								// The error line quotes the same column that was passed as
								// sourceNo, so it matches the entry SaveBill adds to the abort
								// box.
								mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(3552) + Convert.ToString(oleDbDataReader2[StringDecoder.Decode(28320)]) + StringDecoder.Decode(36094);
								mainForm.Txterr.Refresh();
								mainForm.Txterr.Focus();
								mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
								mainForm.Txterr.ScrollToCaret();
							}
							// The difference is taken from the run's start time and divided by
							// 60.0 before formatting; a value of 150 becomes 2.5.
							elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(3634), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
							mainForm.StatusLabel.Text = StringDecoder.Decode(3640) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.Decode(3650)) + StringDecoder.Decode(3674);
							mainForm.Refresh();
							// Incremented after the save, so the bar value on the next row equals
							// the number of rows already handled.
							processed++;
						}
						mainForm.ProgressIndicator.Visible = false;
						oleDbDataReader2.Close();
					}
					finally
					{
						((IDisposable)oleDbConnection)?.Dispose();
					}
					// Recomputed after the loop so the status line is current even when there were
					// no rows.
					elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(3634), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
					mainForm.StatusLabel.Text = StringDecoder.Decode(3640) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.Decode(3650)) + StringDecoder.Decode(3674);
					mainForm.Lb.Text = StringDecoder.Decode(36134);
					mainForm.Lb.Refresh();
					mainForm.MainTabControl.SelectedIndex = 1;
				}
			}
		}

		/// <summary>
		/// Builds one ERP document from every detail row that matches billType and sourceNo, then
		/// saves, submits and audits it. Returns true only when all three report success. It
		/// returns false when the login fails or the save, submit or audit is rejected.
		/// </summary>
		private bool SaveBill(string billType, string billNo, string sourceNo, string orgNo)
		{
			TextBox txtlog = mainForm.txtlog;
			// Each call opens with a timestamped log line naming the source number, before any
			// database or API work begins.
			txtlog.Text = txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(6576) + sourceNo + StringDecoder.Decode(526);
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				// billType and sourceNo pass through EscapeSql before being spliced in, so the
				// detail query selects only rows for this one document.
				string commandText = StringDecoder.Decode(36152) + SessionState.ClientVersion + StringDecoder.Decode(36190) + EscapeSql(billType) + StringDecoder.Decode(30296) + EscapeSql(sourceNo) + StringDecoder.Decode(36230);
				OleDbCommand oleDbCommand = new OleDbCommand(commandText, oleDbConnection);
				// The reader is opened before login. If login fails, the method returns without
				// reading it, and the finally block disposes the connection.
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
				string loginText = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				// The login response is parsed as JSON, and only an integer value of 1 in the
				// decoded field lets the method go on; any other value returns false at the end
				// with nothing sent.
				int loginResult = JObject.Parse(loginText)[StringDecoder.Decode(534)].Value<int>();
				if (loginResult == 1)
				{
					// The same form id is used for the Save, Submit and Audit calls below.
					string formId = StringDecoder.Decode(36262);
					JArray fieldList = new JArray();
					JArray optionList = new JArray();
					JObject optionItem = new JObject
					{
						{
							StringDecoder.Decode(592),
							StringDecoder.Decode(30386)
						}
					};
					optionList.Add(optionItem);
					// These nine values fill the fixed request settings in the order they are
					// added to the request object below; two of them are empty strings.
					string setting1 = StringDecoder.Decode(610);
					string setting2 = "";
					string setting3 = StringDecoder.Decode(622);
					string setting4 = StringDecoder.Decode(610);
					string setting5 = StringDecoder.Decode(610);
					string setting6 = StringDecoder.Decode(610);
					string setting7 = StringDecoder.Decode(610);
					string setting8 = "";
					string setting9 = "";
					JObject request = new JObject
					{
						{
							StringDecoder.Decode(636),
							fieldList
						},
						{
							StringDecoder.Decode(672),
							optionList
						},
						{
							StringDecoder.Decode(708),
							setting1
						},
						{
							StringDecoder.Decode(738),
							setting2
						},
						{
							StringDecoder.Decode(764),
							setting3
						},
						{
							StringDecoder.Decode(810),
							setting4
						},
						{
							StringDecoder.Decode(846),
							setting5
						},
						{
							StringDecoder.Decode(874),
							setting6
						},
						{
							StringDecoder.Decode(902),
							setting7
						},
						{
							StringDecoder.Decode(940),
							setting8
						},
						{
							StringDecoder.Decode(974),
							setting9
						}
					};
					JObject model = new JObject();
					int billId = 0;
					// An id of 0 is sent in the model.
					model.Add(StringDecoder.Decode(2836), billId);
					// The source number is written into the model only when SessionState.Priority
					// is 0.
					if (SessionState.Priority == 0)
					{
						model.Add(StringDecoder.Decode(30508), sourceNo);
					}
					string number = billNo;
					model.Add(StringDecoder.Decode(36296), number);
					JObject billTypeObject = new JObject();
					string fieldValue = billType;
					billTypeObject.Add(StringDecoder.Decode(1036), fieldValue);
					model.Add(StringDecoder.Decode(36332), billTypeObject);
					JArray entries = new JArray();
					// Counts detail rows so that header fields are taken from the first row only;
					// header columns on later rows are ignored.
					short rowIndex = 0;
					while (oleDbDataReader.Read())
					{
						rowIndex++;
						JObject entry = new JObject();
						// Header properties are added with JObject.Add, which throws if a name is
						// already present. A prefixed column below whose remaining name repeats a
						// key set here makes the save fail with an exception.
						if (rowIndex == 1)
						{
							JObject headObject1 = new JObject();
							fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(28434)]);
							headObject1.Add(StringDecoder.Decode(1036), fieldValue);
							model.Add(StringDecoder.Decode(30652), headObject1);
							model.Add(StringDecoder.Decode(36370), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35160)]));
							model.Add(StringDecoder.Decode(30678), Convert.ToString(oleDbDataReader[StringDecoder.Decode(28328)]));
							fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(35132)]);
							JObject headObject2 = new JObject();
							headObject2.Add(StringDecoder.Decode(1036), fieldValue);
							model.Add(StringDecoder.Decode(36398), headObject2);
							JObject orgObject = new JObject();
							// The org id is looked up once for orgNo, and the same value is
							// written under two separate model keys.
							int orgId = ErpGateway.QueryFirstInt(orgNo);
							orgObject.Add(StringDecoder.Decode(6884), orgId);
							model.Add(StringDecoder.Decode(6930), orgObject);
							model.Add(StringDecoder.Decode(6902), orgObject);
							fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(35110)]);
							JObject headObject3 = new JObject();
							headObject3.Add(StringDecoder.Decode(1142), fieldValue);
							model.Add(StringDecoder.Decode(36438), headObject3);
							model.Add(StringDecoder.Decode(36466), StringDecoder.Decode(36486));
							// SessionState.FilterExpression is passed to
							// ErpGateway.FindBillNumber, and its result fills one header object.
							fieldValue = ErpGateway.FindBillNumber(SessionState.FilterExpression);
							JObject headObject4 = new JObject();
							headObject4.Add(StringDecoder.Decode(1036), fieldValue);
							model.Add(StringDecoder.Decode(12382), headObject4);
							JObject headObject5 = new JObject();
							headObject5.Add(StringDecoder.Decode(36492), StringDecoder.Decode(36526));
							model.Add(StringDecoder.Decode(36492), headObject5);
							// A rate of 1.0 is always written.
							double rate = 1.0;
							model.Add(StringDecoder.Decode(36550), rate);
							model.Add(StringDecoder.Decode(36580), true);
							// Columns whose first two characters match one decoded prefix are
							// copied as plain strings under the rest of their name; a second
							// prefix wraps the value in an object. Every column name must have at
							// least two characters, or Substring throws.
							for (int i = 0; i < oleDbDataReader.FieldCount; i++)
							{
								fieldValue = oleDbDataReader.GetName(i);
								if (fieldValue.Substring(0, 2) == StringDecoder.Decode(30810))
								{
									model.Add(fieldValue.Substring(2, fieldValue.Length - 2), Convert.ToString(oleDbDataReader[fieldValue]));
								}
								if (fieldValue.Substring(0, 2) == StringDecoder.Decode(30818))
								{
									JObject extraObject = new JObject();
									string extraKey = StringDecoder.Decode(1036);
									string extraValue = Convert.ToString(oleDbDataReader[fieldValue]);
									extraObject[extraKey] = extraValue;
									model.Add(fieldValue.Substring(2, fieldValue.Length - 2), extraObject);
								}
							}
						}
						// Each detail row becomes one entry. Convert.ToInt16 throws if the
						// sequence column holds a value outside the short range or one that cannot
						// be converted.
						entry.Add(StringDecoder.Decode(30826), Convert.ToInt16(oleDbDataReader[StringDecoder.Decode(4928)]));
						JObject entryObject1 = new JObject();
						// Three entry fields are filled from the same source column, each wrapped
						// in its own object under the same decoded key.
						fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]);
						entryObject1.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(36620), entryObject1);
						JObject entryObject2 = new JObject();
						fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]);
						entryObject2.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(36652), entryObject2);
						JObject entryObject3 = new JObject();
						fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(35120)]);
						entryObject3.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(36682), entryObject3);
						fieldValue = Convert.ToString(oleDbDataReader[StringDecoder.Decode(10504)]);
						JObject entryObject4 = new JObject();
						entryObject4.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(30838), entryObject4);
						// The bool it returns is discarded here, so a miss does not stop the entry
						// from being added.
						ErpGateway.TryLoadBill2(StringDecoder.Decode(5664), Convert.ToString(oleDbDataReader[StringDecoder.Decode(10504)]), billType, IntSettings2.PollIntervalMs);
						// These fields come from StringSettings, so every entry of every document
						// gets the same values.
						fieldValue = StringSettings.ChannelName;
						JObject entryObject5 = new JObject();
						entryObject5.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(30864), entryObject5);
						fieldValue = StringSettings.ChannelName;
						JObject entryObject6 = new JObject();
						entryObject6.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(36712), entryObject6);
						fieldValue = StringSettings.EndpointUrl;
						JObject entryObject7 = new JObject();
						entryObject7.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(11804), entryObject7);
						fieldValue = StringSettings.SchemaName;
						JObject entryObject8 = new JObject();
						entryObject8.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(36740), entryObject8);
						entry.Add(StringDecoder.Decode(36766), Convert.ToString(oleDbDataReader[StringDecoder.Decode(35098)]));
						double quantity = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(28346)]);
						double amount = Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(35144)]);
						// The same source column is written under two entry keys, and quantity is
						// likewise written twice.
						entry.Add(StringDecoder.Decode(36794), Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(36820)]));
						entry.Add(StringDecoder.Decode(36832), Convert.ToDouble(oleDbDataReader[StringDecoder.Decode(36820)]));
						entry.Add(StringDecoder.Decode(36864), quantity);
						entry.Add(StringDecoder.Decode(36894), quantity);
						entry.Add(StringDecoder.Decode(36912), amount);
						fieldValue = StringSettings.RegionCode;
						JObject entryObject9 = new JObject();
						entryObject9.Add(StringDecoder.Decode(1036), fieldValue);
						entry.Add(StringDecoder.Decode(36938), entryObject9);
						string note = Convert.ToString(oleDbDataReader[StringDecoder.Decode(4920)]);
						entry.Add(StringDecoder.Decode(36972), note);
						entry.Add(StringDecoder.Decode(13308), StringDecoder.Decode(622));
						// Same prefix rule as for the header, but applied to every row and added
						// to the entry instead of the model.
						for (int i = 0; i < oleDbDataReader.FieldCount; i++)
						{
							string name = oleDbDataReader.GetName(i);
							if (name.Substring(0, 2) == StringDecoder.Decode(31994))
							{
								entry.Add(name.Substring(2, name.Length - 2), Convert.ToString(oleDbDataReader[name]));
							}
							if (name.Substring(0, 2) == StringDecoder.Decode(32002))
							{
								JObject extraObject = new JObject();
								string extraKey = StringDecoder.Decode(1036);
								string extraValue = Convert.ToString(oleDbDataReader[name]);
								extraObject[extraKey] = extraValue;
								entry.Add(name.Substring(2, name.Length - 2), extraObject);
							}
						}
						entries.Add(entry);
					}
					// When the detail query returns no rows, the model has no header fields and an
					// empty entry list, and it is still sent to Save.
					model.Add(StringDecoder.Decode(1942), entries);
					request.Add(StringDecoder.Decode(1960), model);
					string data = request.ToString(Formatting.None);
					// The textual replacement runs on the serialized JSON string, so it affects
					// keys and values alike.
					data = data.Replace(StringDecoder.Decode(32010), StringDecoder.Decode(32048));
					string saveText = k3CloudApiClient.Save(formId, data);
					JObject saveResult = JObject.Parse(saveText);
					// On success, the id and the first returned number are used. Submit runs
					// before Audit because a document must be submitted before it can be audited.
					// If either of them is rejected, the source number goes to the abort list and
					// false is returned.
					if (saveResult[StringDecoder.Decode(2030)][StringDecoder.Decode(2046)][StringDecoder.Decode(2078)].Value<bool>())
					{
						// The id and number read here are used only for the log line and the
						// Submit and Audit payloads.
						int savedId = Convert.ToInt32(saveResult[StringDecoder.Decode(2030)][StringDecoder.Decode(602)].Value<int>());
						JArray successList = JArray.Parse(saveResult[StringDecoder.Decode(2030)][StringDecoder.Decode(8124)].ToString());
						// Only the first element of the success list is read; an empty list would
						// throw here.
						string savedNumber = successList[0][StringDecoder.Decode(30508)].ToString();
						// Because the two calls are joined with ||, Audit is called only when
						// Submit succeeds. The number is inserted between two decoded fragments to
						// form each call's payload.
						if (!JObject.Parse(k3CloudApiClient.Submit(formId, StringDecoder.Decode(2116) + savedNumber + StringDecoder.Decode(2178)))[StringDecoder.Decode(2030)][StringDecoder.Decode(2046)][StringDecoder.Decode(2078)].Value<bool>()
							|| !JObject.Parse(k3CloudApiClient.Audit(formId, StringDecoder.Decode(2116) + savedNumber + StringDecoder.Decode(2330)))[StringDecoder.Decode(2030)][StringDecoder.Decode(2046)][StringDecoder.Decode(2078)].Value<bool>())
						{
							mainForm.TxtAbort.Text = mainForm.TxtAbort.Text + sourceNo + StringDecoder.Decode(526);
							mainForm.MainTabControl.SelectedIndex = 2;
							return false;
						}
						TextBox logBox = mainForm.txtlog;
						// Successful documents are logged with both their id and their number.
						logBox.Text = logBox.Text + StringDecoder.Decode(2846) + savedId + StringDecoder.Decode(2864) + savedNumber + StringDecoder.Decode(526);
						// When IsPosted is set, the log box is scrolled to its end and its tab is
						// shown after each saved document.
						if (SessionState.IsPosted)
						{
							mainForm.txtlog.Focus();
							mainForm.txtlog.Select(mainForm.txtlog.TextLength, 0);
							mainForm.txtlog.ScrollToCaret();
							mainForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
					TextBox txtAbort = mainForm.TxtAbort;
					txtAbort.Text = txtAbort.Text + sourceNo + StringDecoder.Decode(526);
					// Only the first error entry is read and shown; an empty error list would
					// throw here instead of returning false.
					JArray errorList = JArray.Parse(saveResult[StringDecoder.Decode(2030)][StringDecoder.Decode(2046)][StringDecoder.Decode(2564)].ToString());
					string message = errorList[0][StringDecoder.Decode(2580)].ToString();
					mainForm.Txterr.Text = mainForm.Txterr.Text + StringDecoder.Decode(8400) + message + StringDecoder.Decode(526);
					mainForm.Txterr.Focus();
					mainForm.Txterr.Select(mainForm.Txterr.TextLength, 0);
					mainForm.Txterr.ScrollToCaret();
					mainForm.MainTabControl.SelectedIndex = 2;
					return false;
				}
				// Reached only when the login check fails.
				return false;
			}
			finally
			{
				((IDisposable)oleDbConnection)?.Dispose();
			}
		}

		/// <summary>
		/// Doubles each single quote so the value stays inside a quoted SQL literal. For example,
		/// A'B becomes A''B. A null input returns null, which concatenation then treats as an empty
		/// string.
		/// </summary>
		private static string EscapeSql(string value)
		{
			return value?.Replace("'", "''");
		}
	}
}
