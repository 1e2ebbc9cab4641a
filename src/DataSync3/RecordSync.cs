/*
 * Reads rows from an OLE DB source and saves each one through the K3Cloud Web API client, then
 * submits and audits it, showing progress and results on the main form. SyncRecords runs the query
 * twice: once to count the rows for the progress bar and once to walk them. For each row it logs
 * in, builds a JSON save payload from the row's fields and reads the success flag from each reply.
 * Successes are appended to the log box and failures to the error box. The instance's MainWindow
 * field must be set before the method runs.
 */
using System;
using Kingdee.BOS.WebApi.Client;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using App.Records;
using Resources;
using K3Cloud数据接口;

namespace DataSync3
{
	/// <summary>
	/// Holds the target form and the row count of the most recent run; SyncRecords uses both.
	/// </summary>
	internal sealed class RecordSync
	{
		public void SyncRecords()
		{
			// Stops before touching the UI or the database when the shared row count exceeds 10
			// and flag 97 is not set; 10 rows pass, 11 do not.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[97])
			{
				MessageBox.Show(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222171774), StringDecoder.Decode(-1461891257 ^ -1461891229), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			this.MainWindow.Lb.Visible = true;
			this.MainWindow.Lb.Text = StringDecoder.Decode(1824279551 ^ 1824279507);
			this.MainWindow.Txterr.Text = StringDecoder.Decode(1879443545 ^ 1879441945);
			this.MainWindow.Txterr.Text += StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548838621);
			this.MainWindow.Txterr.Refresh();
			this.MainWindow.txtlog.Text = StringDecoder.Decode(-1401177042 ^ -1401178514);
			this.MainWindow.txtlog.Text += StringDecoder.Decode(-1136617759 ^ -1136617799);
			this.MainWindow.txtlog.Refresh();
			this.MainWindow.Lb.Refresh();
			this.MainWindow.Refresh();
			// The connection string comes from SessionState.ServerVersion, and the using block
			// disposes the connection on every exit.
			using (OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion))
			{
				oleDbConnection.Open();
				// The SQL text is built by concatenation, with SessionState.ClientVersion placed
				// between the fixed fragments.
				string query = StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623808450);
				query += SessionState.ClientVersion;
				query += StringDecoder.Decode(~-2086189176 ^ 2086189331);
				query += StringDecoder.Decode(-1944616155 ^ -1944614539);
				query += StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695262900);
				OleDbCommand oleDbCommand = new OleDbCommand(query, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				// Loading into a DataTable consumes this reader only to count rows. The command is
				// then executed again so the loop has a fresh reader starting at the first row.
				dataTable.Load(oleDbDataReader);
				this.RowCount = dataTable.Rows.Count;
				dataTable.Dispose();
				oleDbDataReader = oleDbCommand.ExecuteReader();
				// The progress bar is sized only when rows exist. With 3 rows the maximum is 3,
				// and Value goes 1, 2, 3 as num advances.
				if (this.RowCount > 0)
				{
					this.MainWindow.ProgressIndicator.Maximum = this.RowCount;
					this.MainWindow.ProgressIndicator.Visible = true;
					this.MainWindow.Lb.Visible = true;
				}
				SessionState.IsDirty = false;
				// num is the 1-based position of the current row and drives both the label and the
				// progress value.
				int num = 1;
				while (oleDbDataReader.Read())
				{
					this.MainWindow.Lb.Text = StringDecoder.Decode(551428635 ^ 551429031) + Convert.ToString(num) + StringDecoder.Decode(1513663460 ^ 1513663010) + Convert.ToString(this.RowCount) + StringDecoder.Decode(672908641 ^ 672908473);
					this.MainWindow.Lb.Refresh();
					this.MainWindow.ProgressIndicator.Value = num;
					this.MainWindow.ProgressIndicator.Refresh();
					TextBox logBox = this.MainWindow.txtlog;
					string[] array = new string[5];
					array[0] = this.MainWindow.txtlog.Text;
					array[1] = Convert.ToString(DateTime.Now);
					array[2] = StringDecoder.Decode(-140707255 ^ -140706921);
					array[3] = Convert.ToString(oleDbDataReader[StringDecoder.Decode(551428635 ^ 551430285)]);
					array[4] = StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227111);
					logBox.Text = string.Concat(array);
					// A new client is created and a login is attempted for every row. A row whose
					// login result is not 1 gets only its log line and no save.
					K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
					string str = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
					int num2 = JObject.Parse(str)[StringDecoder.Decode(-1482642865 ^ -1482643367)].Value<int>();
					if (num2 == 1)
					{
						string formId = StringDecoder.Decode(1604961519 ^ 1604963953);
						JArray jarray = new JArray();
						JArray jarray2 = new JArray();
						JObject jobject = new JObject();
						jobject.Add(StringDecoder.Decode((760075001 >> 2) ^ 190019310), StringDecoder.Decode((1057489755 + 204641045) ^ 1262130218));
						jarray2.Add(jobject);
						string value = StringDecoder.Decode((1251109136 >> 6) ^ 19549126);
						string value2 = "";
						string value3 = StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845411496);
						string value4 = StringDecoder.Decode(751647727 ^ 751647117);
						string value5 = StringDecoder.Decode(unchecked(1877634282 + 681587196) ^ -1735746428);
						string value6 = StringDecoder.Decode(1922514242 ^ 1922514720);
						string value7 = StringDecoder.Decode(-1375058067 ^ -1375058673);
						string value8 = "";
						string value9 = "";
						JObject jobject2 = new JObject();
						jobject2.Add(StringDecoder.Decode(1506986634 ^ 1506986230), jarray);
						jobject2.Add(StringDecoder.Decode(unchecked(1877634282 + 681587196) ^ -1735746490), jarray2);
						jobject2.Add(StringDecoder.Decode(-1535323844 ^ -1535323144), value);
						jobject2.Add(StringDecoder.Decode(-1549443950 ^ -1549443472), value2);
						jobject2.Add(StringDecoder.Decode(1883824131 ^ 1883824895), value3);
						jobject2.Add(StringDecoder.Decode(-1535323844 ^ -1535323626), value4);
						jobject2.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695261070), value5);
						jobject2.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080863), value6);
						jobject2.Add(StringDecoder.Decode(1314915865 ^ 1314915743), value7);
						jobject2.Add(StringDecoder.Decode(437428798 ^ 437428626), value8);
						jobject2.Add(StringDecoder.Decode(1269474787 ^ 1269474861), value9);
						JObject jobject3 = new JObject();
						jobject3.Add(StringDecoder.Decode((2131130859 << 2) ^ -65409666), 0);
						// value is reused for several fields in turn. Here the row field has a
						// fixed substring removed before it is stored.
						value = Convert.ToString(oleDbDataReader[StringDecoder.Decode((-140405765 - 410958854) ^ -551363309)]).Replace(StringDecoder.Decode(1050486580 ^ 1050488282), "");
						jobject3.Add(StringDecoder.Decode(-140707255 ^ -140706235), value);
						value = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1787225619 ^ 1787227269)]);
						jobject3.Add(StringDecoder.Decode(-1804364295 ^ -1804361971), value);
						JObject jobject4 = new JObject();
						value = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-553220053 ^ -553221337)]);
						jobject4.Add(StringDecoder.Decode(1295153676 ^ 1295154688), value);
						jobject3.Add(StringDecoder.Decode(-1401177042 ^ -1401178310), jobject4);
						jobject2.Add(StringDecoder.Decode(565976776 ^ 565975392), jobject3);
						// The payload is serialized without indentation, and one text replacement
						// is then applied to the whole JSON string before it is saved.
						string jsonData = jobject2.ToString(Formatting.None, new JsonConverter[0]);
						jsonData = jsonData.Replace(StringDecoder.Decode(-1461891257 ^ -1461892879), StringDecoder.Decode((1251109136 >> 6) ^ 19549808));
						string text = k3CloudApiClient.Save(formId, jsonData);
						JObject jobject5 = JObject.Parse(text);
						// The success flag is read through the same three-level path from the
						// save, submit and audit replies.
						bool flag2 = jobject5[StringDecoder.Decode(1340944928 ^ 1340945870)][StringDecoder.Decode(586015962 ^ 586015524)][StringDecoder.Decode(463176879 ^ 463178929)].Value<bool>();
						if (flag2)
						{
							string value10 = jobject5[StringDecoder.Decode(-1384095688 ^ -1384093738)][StringDecoder.Decode(-1014904730 ^ -1014904260)].Value<string>();
							// value11 from the save reply is the key passed to both submit and
							// audit. value10 is kept only for the success log line.
							string value11 = jobject5[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264228039)][StringDecoder.Decode(~1518635174 ^ -1518633107)].Value<string>();
							// Submit and audit both reuse the number returned by the save. Audit is
							// sent only after an accepted submit; a rejected submit or audit is
							// reported below like a rejected save, from its own reply.
							jobject5 = JObject.Parse(k3CloudApiClient.Submit(formId, StringDecoder.Decode(1035356050 ^ 1035358166) + value11 + StringDecoder.Decode(1232592190 ^ 1232590268)));
							if (jobject5[StringDecoder.Decode(1340944928 ^ 1340945870)][StringDecoder.Decode(586015962 ^ 586015524)][StringDecoder.Decode(463176879 ^ 463178929)].Value<bool>())
							{
								jobject5 = JObject.Parse(k3CloudApiClient.Audit(formId, StringDecoder.Decode((-2039083828 + 1938528375) ^ -100553465) + value11 + StringDecoder.Decode(672908641 ^ 672910459)));
							}
							// jobject5 now holds the submit reply if the submit was rejected, and
							// otherwise the audit reply. The flag therefore reflects the last step
							// that ran.
							flag2 = jobject5[StringDecoder.Decode(1340944928 ^ 1340945870)][StringDecoder.Decode(586015962 ^ 586015524)][StringDecoder.Decode(463176879 ^ 463178929)].Value<bool>();
							if (flag2)
							{
								this.MainWindow.txtlog.Text = this.MainWindow.txtlog.Text + StringDecoder.Decode((399096865 - 990121865) ^ -591026298) + value10 + StringDecoder.Decode((-9192908 >> 6) ^ -145960) + value11 + StringDecoder.Decode((760075001 >> 2) ^ 190019248);
								// The log is scrolled to its end and tab 1 is shown only when
								// SessionState.IsPosted is set.
								if (SessionState.IsPosted)
								{
									this.MainWindow.txtlog.Focus();
									this.MainWindow.txtlog.Select(this.MainWindow.txtlog.TextLength, 0);
									this.MainWindow.txtlog.ScrollToCaret();
									this.MainWindow.MainTabControl.SelectedIndex = 1;
								}
							}
						}
						// This branch runs for a rejected save, submit or audit, and reads the
						// error list from whichever reply jobject5 holds.
						if (!flag2)
						{
							JArray jarray3 = JArray.Parse(jobject5[StringDecoder.Decode((-27575765 - 8800791) ^ -36374534)][StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548838267)][StringDecoder.Decode(-976626665 ^ -976628205)].ToString());
							// Only the first entry of the error array is reported.
							string value12 = jarray3[0][StringDecoder.Decode(~-2086189176 ^ 2086187619)].ToString();
							this.MainWindow.Txterr.Text = this.MainWindow.Txterr.Text + StringDecoder.Decode(-1804364295 ^ -1804361761) + value12 + StringDecoder.Decode((-666112423 + 1298223318) ^ 632110369);
							// Failures switch to tab 2 and scroll the error box to its newest
							// text.
							this.MainWindow.MainTabControl.SelectedIndex = 2;
							this.MainWindow.Txterr.Focus();
							this.MainWindow.Txterr.Select(this.MainWindow.Txterr.TextLength, 0);
							this.MainWindow.Txterr.ScrollToCaret();
						}
					}
					// Repaints the form on each row because the loop runs on the UI thread without
					// yielding.
					this.MainWindow.Refresh();
					num++;
				}
				// After the last row the progress bar is hidden and the label is set to its final
				// text. The second reader is then closed.
				this.MainWindow.ProgressIndicator.Visible = false;
				this.MainWindow.Lb.Text = StringDecoder.Decode(~-1508531829 ^ 1508529216);
				oleDbDataReader.Close();
			}
		}

		/// <summary>
		/// Must be assigned by the caller; SyncRecords reads it from its first UI update onward.
		/// </summary>
		public MainForm MainWindow;

		/// <summary>
		/// Overwritten with the query's row count on each run.
		/// </summary>
		public int RowCount;
	}
}
