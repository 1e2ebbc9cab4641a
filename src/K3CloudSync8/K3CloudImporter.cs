/*
 * Copies rows from an OLE DB data source into K3 Cloud through its WebApi client, in three passes
 * that share the connection string, data source name and credentials held in SessionState. The
 * first pass checks that the query result has two required columns. The second pass asks
 * ErpGateway about each row's first-column value and stops if any row is flagged. The third pass
 * logs in per row, builds a JSON save request, then submits and audits each saved bill. Progress,
 * log and error text go straight into OwnerForm's controls, so RunImport needs OwnerForm set and
 * runs on the UI thread.
 */
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace K3CloudSync8
{
	internal sealed class K3CloudImporter
	{
		/// <summary>
		/// Holds the first pass's row count, then is overwritten by the third pass's count, which
		/// becomes the progress bar maximum.
		/// </summary>
		public int RowCount;

		public MainForm OwnerForm;

		public void RunImport()
		{
			// Whether the import may go on. It is set true after the controls are reset, and
			// cleared by any missing column or any row flagged in the second pass.
			bool flag = false;
			// One entry per required column. The column scan sets only entries 0 and 1, so the
			// switch below can report only those two; the other entries match no case.
			bool[] array = new bool[25];
			OwnerForm.Lb.Visible = true;
			OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(44);
			// Both text boxes are replaced, not appended to, with the same two-part header before
			// any pass runs.
			OwnerForm.Txterr.Text = StringDecoder.urBtFrITOD(8748);
			OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(88);
			OwnerForm.Txterr.Refresh();
			OwnerForm.txtlog.Text = StringDecoder.urBtFrITOD(8748);
			OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + StringDecoder.urBtFrITOD(88);
			OwnerForm.txtlog.Refresh();
			flag = true;
			OwnerForm.Lb.Refresh();
			OwnerForm.Refresh();
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ConnectionString);
			try
			{
				oleDbConnection.Open();
				// The query text is kept in SessionState.BuildNumber, with the data source name
				// placed between two fixed pieces.
				SessionState.BuildNumber = StringDecoder.urBtFrITOD(3692);
				SessionState.BuildNumber = SessionState.BuildNumber + StringDecoder.urBtFrITOD(3716) + SessionState.DataSourceName + StringDecoder.urBtFrITOD(3734);
				OleDbCommand oleDbCommand = new OleDbCommand(SessionState.BuildNumber, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				// Only the column names of the loaded table are inspected; its rows matter only
				// for RowCount.
				dataTable.Load(oleDbDataReader);
				RowCount = dataTable.Rows.Count;
				for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
				{
					string columnName = dataTable.Columns[i].ColumnName;
					// C# string equality here is ordinal and case sensitive, so a column that
					// differs only in case is not matched.
					if (columnName == StringDecoder.urBtFrITOD(8760))
					{
						array[0] = true;
					}
					else if (columnName == StringDecoder.urBtFrITOD(8772))
					{
						array[1] = true;
					}
				}
				// For example, if only the first column is present, the array starts [true, false,
				// …]. Case 1 then appends its message and clears flag.
				for (int j = 0; j <= array.Length - 1; j++)
				{
					if (array[j])
					{
						continue;
					}
					switch (j)
					{
					case 0:
						OwnerForm.Txterr.Text += StringDecoder.urBtFrITOD(8784);
						flag = false;
						break;
					case 1:
						OwnerForm.Txterr.Text += StringDecoder.urBtFrITOD(8828);
						flag = false;
						break;
					}
				}
				dataTable.Dispose();
				oleDbDataReader.Close();
			}
			finally
			{
				oleDbConnection?.Dispose();
			}
			// On a missing column, a message box is shown, the form switches to the tab at index 2
			// and the method returns before anything is sent to K3 Cloud.
			if (!flag)
			{
				MessageBox.Show(StringDecoder.urBtFrITOD(3850), StringDecoder.urBtFrITOD(36));
				OwnerForm.MainTabControl.SelectedIndex = 2;
				OwnerForm.Lb.Text = "";
				OwnerForm.Lb.Refresh();
				OwnerForm.Refresh();
				return;
			}
			flag = true;
			OleDbConnection oleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ConnectionString));
			try
			{
				oleDbConnection2.Open();
				string text = StringDecoder.urBtFrITOD(8872);
				text = text + StringDecoder.urBtFrITOD(3932) + SessionState.DataSourceName + StringDecoder.urBtFrITOD(8904);
				OleDbCommand oleDbCommand2 = new OleDbCommand(text, oleDbConnection2);
				OleDbDataReader oleDbDataReader2 = oleDbCommand2.ExecuteReader();
				// The loop never breaks early, so every flagged row is listed before the method
				// stops.
				while (oleDbDataReader2.Read())
				{
					// DoEvents lets the form repaint and take input between the per-row remote
					// checks.
					Application.DoEvents();
					// A true result for the row's first-column value is recorded as an error and
					// blocks the whole import.
					if (ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(8946), Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(8760)]), SessionState.CompanyId, IntSettings2.TimeoutSeconds))
					{
						OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(3552) + Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(8760)]) + StringDecoder.urBtFrITOD(8976);
						OwnerForm.Txterr.Refresh();
						OwnerForm.MainTabControl.SelectedIndex = 2;
						OwnerForm.Txterr.Focus();
						// Moving the caret to the end and scrolling keeps the newest error line in
						// view.
						OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
						OwnerForm.Txterr.ScrollToCaret();
						flag = false;
						Application.DoEvents();
					}
				}
				oleDbDataReader2.Close();
				// If any row was flagged, the method returns here. The finally block still
				// disposes the connection.
				if (!flag)
				{
					OwnerForm.Lb.Text = "";
					OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(4048);
					OwnerForm.Txterr.Refresh();
					MessageBox.Show(StringDecoder.urBtFrITOD(4094), StringDecoder.urBtFrITOD(36));
					OwnerForm.MainTabControl.SelectedIndex = 2;
					return;
				}
				oleDbCommand2.Dispose();
			}
			finally
			{
				oleDbConnection2?.Dispose();
			}
			oleDbConnection2 = new OleDbConnection(SessionState.ConnectionString);
			try
			{
				oleDbConnection2.Open();
				// The third pass opens a fresh connection and builds its query from fixed pieces
				// around the data source name.
				string text = StringDecoder.urBtFrITOD(318) + SessionState.DataSourceName + StringDecoder.urBtFrITOD(356);
				text += StringDecoder.urBtFrITOD(9008);
				text += StringDecoder.urBtFrITOD(9048);
				OleDbCommand oleDbCommand3 = new OleDbCommand(text, oleDbConnection2);
				OleDbDataReader oleDbDataReader3 = oleDbCommand3.ExecuteReader();
				DataTable dataTable2 = new DataTable();
				// The table is loaded only to count rows. The command is then run a second time
				// for a reader that streams them, so the count and the streamed rows come from
				// separate executions.
				dataTable2.Load(oleDbDataReader3);
				RowCount = dataTable2.Rows.Count;
				dataTable2.Dispose();
				oleDbDataReader3 = oleDbCommand3.ExecuteReader();
				// The progress bar is set up only when rows exist. Its Value then runs from 1 up
				// to RowCount.
				if (RowCount > 0)
				{
					OwnerForm.ProgressIndicator.Maximum = RowCount;
					OwnerForm.ProgressIndicator.Visible = true;
					OwnerForm.Lb.Visible = true;
				}
				SessionState.IsBusy = false;
				int num = 1;
				while (oleDbDataReader3.Read())
				{
					OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(444) + Convert.ToString(num) + StringDecoder.urBtFrITOD(454) + Convert.ToString(RowCount) + StringDecoder.urBtFrITOD(472);
					OwnerForm.Lb.Refresh();
					OwnerForm.ProgressIndicator.Value = num;
					OwnerForm.ProgressIndicator.Refresh();
					OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.urBtFrITOD(478) + Convert.ToString(oleDbDataReader3[StringDecoder.urBtFrITOD(8772)]) + StringDecoder.urBtFrITOD(526);
					OwnerForm.Txterr.Refresh();
					// A new client is created and logs in for every row. The row is sent only when
					// the login result equals 1. Otherwise it is skipped with an error line, and
					// the counter still advances.
					K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerUrl);
					string text3 = k3CloudApiClient.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
					// The login response is parsed as JSON and one field is read as an int.
					int num2 = JObject.Parse(text3)[StringDecoder.urBtFrITOD(534)].Value<int>();
					if (num2 == 1)
					{
						string nurlf = StringDecoder.urBtFrITOD(8946);
						// args stays an empty array, and jArray carries a single fixed object;
						// both go into the request below.
						JArray args = new JArray();
						JArray jArray = new JArray();
						jArray.Add(new JObject
						{
							[StringDecoder.urBtFrITOD(592)] = StringDecoder.urBtFrITOD(602)
						});
						string text4 = StringDecoder.urBtFrITOD(610);
						string text5 = "";
						string text6 = StringDecoder.urBtFrITOD(622);
						string text7 = StringDecoder.urBtFrITOD(610);
						string text8 = StringDecoder.urBtFrITOD(610);
						string text9 = StringDecoder.urBtFrITOD(610);
						string text10 = StringDecoder.urBtFrITOD(610);
						string text11 = "";
						string text12 = "";
						// The key set to 0 here is the same key later read from the first entry of
						// the save result to get the new bill's id. The row's two columns, the
						// current time in a fixed format and FilterExpression (twice, nested) fill
						// the other fields.
						JObject model = new JObject
						{
							[StringDecoder.urBtFrITOD(9086)] = 0,
							[StringDecoder.urBtFrITOD(1054)] = new JObject
							{
								[StringDecoder.urBtFrITOD(1036)] = SessionState.FilterExpression
							},
							[StringDecoder.urBtFrITOD(1082)] = new JObject
							{
								[StringDecoder.urBtFrITOD(1036)] = SessionState.FilterExpression
							},
							[StringDecoder.urBtFrITOD(1036)] = Convert.ToString(oleDbDataReader3[StringDecoder.urBtFrITOD(8760)]),
							[StringDecoder.urBtFrITOD(1142)] = Convert.ToString(oleDbDataReader3[StringDecoder.urBtFrITOD(8772)]),
							[StringDecoder.urBtFrITOD(9104)] = DateTime.Now.ToString(StringDecoder.urBtFrITOD(9130)),
							[StringDecoder.urBtFrITOD(9154)] = StringDecoder.urBtFrITOD(7784),
							[StringDecoder.urBtFrITOD(9198)] = new JObject
							{
								[StringDecoder.urBtFrITOD(1036)] = StringDecoder.urBtFrITOD(9178)
							},
							[StringDecoder.urBtFrITOD(9228)] = StringDecoder.urBtFrITOD(622)
						};
						JObject args2 = new JObject
						{
							[StringDecoder.urBtFrITOD(636)] = args,
							[StringDecoder.urBtFrITOD(672)] = jArray,
							[StringDecoder.urBtFrITOD(708)] = text4,
							[StringDecoder.urBtFrITOD(738)] = text5,
							[StringDecoder.urBtFrITOD(764)] = text6,
							[StringDecoder.urBtFrITOD(810)] = text7,
							[StringDecoder.urBtFrITOD(846)] = text8,
							[StringDecoder.urBtFrITOD(874)] = text9,
							[StringDecoder.urBtFrITOD(902)] = text10,
							[StringDecoder.urBtFrITOD(940)] = text11,
							[StringDecoder.urBtFrITOD(974)] = text12,
							[StringDecoder.urBtFrITOD(1192)] = model
						};
						// The request is serialized compactly, then one fixed substring is
						// replaced across the whole JSON text, row values included, before Save.
						string text13 = args2.ToString(Formatting.None);
						text13 = text13.Replace(StringDecoder.urBtFrITOD(1974), StringDecoder.urBtFrITOD(2004));
						string text14 = k3CloudApiClient.Save(nurlf, text13);
						JObject jObject = JObject.Parse(text14);
						// The success flag is read from a nested path. Exceptions from parsing or
						// indexing are not caught in this method, so they end the loop, and only
						// the finally block runs.
						bool flag2 = jObject[StringDecoder.urBtFrITOD(2030)][StringDecoder.urBtFrITOD(2046)][StringDecoder.urBtFrITOD(2078)].Value<bool>();
						if (flag2)
						{
							// Takes the id from the first entry of the save result. Submit must
							// come before Audit because both use this id. Audit runs only after a
							// successful submit, and a failure of either is reported.
							string text15 = JArray.Parse(jObject[StringDecoder.urBtFrITOD(2030)][StringDecoder.urBtFrITOD(8124)].ToString())[0][StringDecoder.urBtFrITOD(9086)].ToString();
							JObject jObject2 = JObject.Parse(k3CloudApiClient.Submit(nurlf, StringDecoder.urBtFrITOD(2116) + text15 + StringDecoder.urBtFrITOD(2178)));
							if (jObject2[StringDecoder.urBtFrITOD(2030)][StringDecoder.urBtFrITOD(2046)][StringDecoder.urBtFrITOD(2078)].Value<bool>())
							{
								jObject2 = JObject.Parse(k3CloudApiClient.Audit(nurlf, StringDecoder.urBtFrITOD(2116) + text15 + StringDecoder.urBtFrITOD(2330)));
							}
							// jObject2 holds the Audit result if Submit succeeded and the Submit
							// result otherwise, so the error reported comes from whichever step
							// failed.
							if (jObject2[StringDecoder.urBtFrITOD(2030)][StringDecoder.urBtFrITOD(2046)][StringDecoder.urBtFrITOD(2078)].Value<bool>())
							{
								OwnerForm.MainTabControl.SelectedIndex = 1;
							}
							else
							{
								// Only the message of the first entry in the errors array is
								// appended.
								OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(2598) + JArray.Parse(jObject2[StringDecoder.urBtFrITOD(2030)][StringDecoder.urBtFrITOD(2046)][StringDecoder.urBtFrITOD(2564)].ToString())[0][StringDecoder.urBtFrITOD(2580)].ToString() + StringDecoder.urBtFrITOD(526);
								OwnerForm.MainTabControl.SelectedIndex = 2;
							}
						}
						else
						{
							OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(2598) + JArray.Parse(jObject[StringDecoder.urBtFrITOD(2030)][StringDecoder.urBtFrITOD(2046)][StringDecoder.urBtFrITOD(2564)].ToString())[0][StringDecoder.urBtFrITOD(2580)].ToString() + StringDecoder.urBtFrITOD(526);
							OwnerForm.MainTabControl.SelectedIndex = 2;
						}
					}
					else
					{
						// When login fails, the raw login response text is appended as the error.
						OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + StringDecoder.urBtFrITOD(2598) + text3 + StringDecoder.urBtFrITOD(526);
						OwnerForm.MainTabControl.SelectedIndex = 2;
					}
					OwnerForm.Refresh();
					// The counter advances for every row, whatever its outcome, so the label and
					// progress value track rows read, not rows imported.
					num++;
				}
				// After the last row the progress bar is hidden and the label gets its closing
				// text.
				OwnerForm.ProgressIndicator.Visible = false;
				OwnerForm.Lb.Text = StringDecoder.urBtFrITOD(2612);
				oleDbDataReader3.Close();
			}
			finally
			{
				oleDbConnection2?.Dispose();
			}
		}
	}
}
