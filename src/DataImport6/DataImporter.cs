/*
 * Checks a source database over OLE DB for three required columns, then reads its rows and, for
 * each row whose lookup returns zero, saves a group record through ErpGateway.SaveGroupRecord.
 * Progress, log lines and errors are reported on the owning form. Import opens one connection for
 * the column check and stops with a message box if any required column is absent; otherwise it
 * opens a second connection for the row loop. Both connections use the connection string in
 * SessionState.ServerVersion, and the check query is built in SessionState.BuildNumber, so that
 * shared field is overwritten on each run. ParentForm must be set before Import is called.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Microsoft.VisualBasic;

namespace DataImport6
{
	internal sealed class DataImporter
	{
		/// <summary>
		/// Holds the row count of the latest query: after the check pass it is the size of the
		/// check result, and during the import it is the count taken before streaming, which also
		/// sets the progress bar's Maximum.
		/// </summary>
		public int RowCount;
		public MainForm ParentForm;

		/// <summary>
		/// Runs on the calling UI thread; Application.DoEvents inside the row loop lets the form
		/// process messages while rows are handled.
		/// </summary>
		public void Import()
		{
			DateTime e = default(DateTime);
			double o = 0.0;
			bool flag = false;
			// Records which required columns were found; only entries 0 to 2 are ever set or
			// checked, so the other entries have no effect.
			bool[] array = new bool[25];
			// Start time used for the elapsed-time status text after each row and once more at the
			// end.
			e = DateAndTime.Now;
			ParentForm.Lb.Visible = true;
			ParentForm.Lb.Text = Resources.StringDecoder.Decode(~-836359424 ^ 836359379);
			ParentForm.Txterr.Text = Resources.StringDecoder.Decode(unchecked(-1014904730 ^ -1014896508));
			ParentForm.Txterr.Text = ParentForm.Txterr.Text + Resources.StringDecoder.Decode(unchecked(-1025690180 ^ -1025690140));
			ParentForm.Txterr.Refresh();
			ParentForm.txtlog.Text = Resources.StringDecoder.Decode(unchecked(-1644715538 ^ -1644723956));
			ParentForm.txtlog.Text = ParentForm.txtlog.Text + Resources.StringDecoder.Decode(unchecked(-1384095688 ^ -1384095648));
			ParentForm.txtlog.Refresh();
			ParentForm.Lb.Refresh();
			ParentForm.Refresh();
			// Starts true and is cleared by any missing required column; a false value ends Import
			// before any row is processed.
			flag = true;
			OleDbConnection oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				// The check query text is built in the shared SessionState.BuildNumber, with
				// SessionState.ClientVersion placed in its middle.
				SessionState.BuildNumber = Resources.StringDecoder.Decode(unchecked(-1223389719 ^ -1223392379));
				SessionState.BuildNumber = SessionState.BuildNumber + Resources.StringDecoder.Decode(446273902 ^ 446273514) + SessionState.ClientVersion + Resources.StringDecoder.Decode(unchecked(-1482642865 ^ -1482644263));
				OleDbCommand oleDbCommand = new OleDbCommand(SessionState.BuildNumber, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(oleDbDataReader);
				RowCount = dataTable.Rows.Count;
				int num = 0;
				// Column names are compared with ordinal, case-sensitive equality, so a name that
				// differs only in case does not count as present; null names are skipped.
				while (num <= dataTable.Columns.Count - 1)
				{
					string columnName = dataTable.Columns[num].ColumnName;
					if (columnName != null)
					{
						if (columnName == Resources.StringDecoder.Decode(1456900792 ^ 1456908874))
						{
							array[0] = true;
						}
						else if (columnName == Resources.StringDecoder.Decode(1513663460 ^ 1513655012))
						{
							array[1] = true;
						}
						else if (columnName == Resources.StringDecoder.Decode(-140707255 ^ -140715175))
						{
							array[2] = true;
						}
					}
					num++;
				}
				num = 0;
				// Each missing column appends its own message to Txterr, so one pass reports every
				// missing column instead of stopping at the first.
				while (num <= array.Length - 1)
				{
					if (!array[num])
					{
						switch (num)
						{
						case 0:
							ParentForm.Txterr.Text += Resources.StringDecoder.Decode(1050486580 ^ 1050478120);
							flag = false;
							break;
						case 1:
							ParentForm.Txterr.Text += Resources.StringDecoder.Decode(-516919413 ^ -516927807);
							flag = false;
							break;
						case 2:
							ParentForm.Txterr.Text += Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695253434);
							flag = false;
							break;
						}
					}
					num++;
				}
				dataTable.Dispose();
				oleDbDataReader.Close();
			}
			finally
			{
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
			// On a failed check a message box is shown, the tab at index 2 is selected and the
			// status label is cleared.
			if (!flag)
			{
				MessageBox.Show(Resources.StringDecoder.Decode(unchecked(-553220053 ^ -553220319)), Resources.StringDecoder.Decode(936446317 << 2 ^ -549182064));
				ParentForm.MainTabControl.SelectedIndex = 2;
				ParentForm.Lb.Text = "";
				ParentForm.Lb.Refresh();
				ParentForm.Refresh();
				return;
			}
			// A new connection is opened because the first one was disposed in the finally block
			// above.
			oleDbConnection = new OleDbConnection(SessionState.ServerVersion);
			try
			{
				oleDbConnection.Open();
				string text = Resources.StringDecoder.Decode(unchecked(-140707255 ^ -140706953)) + SessionState.ClientVersion + Resources.StringDecoder.Decode(1604961519 ^ 1604961675);
				text += Resources.StringDecoder.Decode(unchecked(-891464673 ^ -891456071));
				text += Resources.StringDecoder.Decode(unchecked(-459297281 ^ -459305939));
				OleDbCommand oleDbCommand2 = new OleDbCommand(text, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand2.ExecuteReader();
				DataTable dataTable = new DataTable();
				dataTable.Load(oleDbDataReader);
				// Rows are counted by loading the whole result into a table that is discarded at
				// once; the same command then runs again to stream the rows, so the query executes
				// twice.
				RowCount = dataTable.Rows.Count;
				dataTable.Dispose();
				oleDbDataReader = oleDbCommand2.ExecuteReader();
				// With zero rows the progress bar stays hidden and its Maximum is left unchanged;
				// the loop below then reads nothing unless rows appeared between the two
				// executions.
				if (RowCount > 0)
				{
					ParentForm.ProgressIndicator.Maximum = RowCount;
					ParentForm.ProgressIndicator.Visible = true;
					ParentForm.Lb.Visible = true;
				}
				SessionState.IsDirty = false;
				// One-based row counter, shown as the current position and used as the progress
				// value. It stays within Maximum only while the second execution returns no more
				// rows than were counted.
				int num2 = 1;
				while (oleDbDataReader.Read())
				{
					Application.DoEvents();
					TextBox lb = ParentForm.Lb;
					string[] array2 = new string[5];
					array2[0] = Resources.StringDecoder.Decode(unchecked(-1223389719 ^ -1223390123));
					array2[1] = Convert.ToString(num2);
					array2[2] = Resources.StringDecoder.Decode(539804118 ^ 539803664);
					array2[3] = Convert.ToString(RowCount);
					array2[4] = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100555621);
					lb.Text = string.Concat(array2);
					ParentForm.Lb.Refresh();
					ParentForm.ProgressIndicator.Value = num2;
					ParentForm.ProgressIndicator.Refresh();
					TextBox txtlog = ParentForm.txtlog;
					string[] array3 = new string[7];
					array3[0] = ParentForm.txtlog.Text;
					array3[1] = Convert.ToString(DateAndTime.Now);
					array3[2] = Resources.StringDecoder.Decode(1241922757 ^ 1241922843);
					array3[3] = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035363986)]);
					array3[4] = Resources.StringDecoder.Decode(1508635977 ^ 1508636921);
					array3[5] = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845403094)]);
					array3[6] = Resources.StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428117);
					txtlog.Text = string.Concat(array3);
					ParentForm.Txterr.Refresh();
					// Two values from the current row are each passed to
					// ErpGateway.QueryFirstIntValue. A record is saved only when the second lookup
					// returns 0, and the first lookup's result is passed as its first argument.
					int limit = ErpGateway.QueryFirstIntValue(Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922506160)]));
					int num3 = ErpGateway.QueryFirstIntValue(Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1321775076 ^ 1321766628)]));
					if (num3 == 0)
					{
						string text2 = ErpGateway.SaveGroupRecord(limit, Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-549623992 << 4 ^ -204057216)]), Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695253456)]));
						// An empty string from SaveGroupRecord counts as failure: the message goes
						// to Txterr, the caret moves to the end so the newest line is visible, and
						// tab 2 is shown. Any other return value is logged to txtlog and tab 1 is
						// shown.
						if (text2 == "")
						{
							TextBox txterr = ParentForm.Txterr;
							txterr.Text = txterr.Text + Resources.StringDecoder.Decode(unchecked(-958320926 ^ -958323966)) + Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(1277692173 << 3 ^ 1631611240)]) + Resources.StringDecoder.Decode(unchecked(-1410744610 ^ -735728021 ^ 2144088393));
							ParentForm.Txterr.Focus();
							ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
							ParentForm.Txterr.ScrollToCaret();
							ParentForm.MainTabControl.SelectedIndex = 2;
						}
						else
						{
							TextBox txtlog2 = ParentForm.txtlog;
							string[] array4 = new string[6];
							array4[0] = txtlog2.Text;
							array4[1] = Resources.StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626392035);
							array4[2] = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(unchecked(-936252426 ^ -936260874))]);
							array4[3] = Resources.StringDecoder.Decode(1787225619 ^ 1787227043);
							array4[4] = Convert.ToString(oleDbDataReader[Resources.StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275190391)]);
							array4[5] = Resources.StringDecoder.Decode(1651179206 ^ 1651170526);
							txtlog2.Text = string.Concat(array4);
							ParentForm.txtlog.Focus();
							ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
							ParentForm.txtlog.ScrollToCaret();
							ParentForm.MainTabControl.SelectedIndex = 1;
						}
					}
					// Elapsed time since the start is taken with DateDiff and divided by 60 before
					// formatting, so the status label updates after every row, whether or not a
					// record was saved.
					o = (double)DateAndTime.DateDiff(Resources.StringDecoder.Decode(unchecked(-1549443950 ^ -1549446496)), e, DateAndTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
					ParentForm.StatusLabel.Text = Resources.StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100553861) + Strings.Format(o / 60.0, Resources.StringDecoder.Decode(unchecked(-1223389719 ^ -1223392341))) + Resources.StringDecoder.Decode(308656770 ^ 308655320);
					ParentForm.Refresh();
					num2++;
				}
				// After the last row the progress bar is hidden and the status text gets one final
				// elapsed-time value.
				ParentForm.ProgressIndicator.Visible = false;
				o = (double)DateAndTime.DateDiff(Resources.StringDecoder.Decode(unchecked(-810081490 ^ -810078948)), e, DateAndTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				ParentForm.StatusLabel.Text = Resources.StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695263992) + Strings.Format(o / 60.0, Resources.StringDecoder.Decode(unchecked(-12474357 ^ -12474807))) + Resources.StringDecoder.Decode(unchecked(-845747266 ^ -845748764));
				ParentForm.Lb.Text = Resources.StringDecoder.Decode(586015962 ^ 586018542);
				oleDbDataReader.Close();
			}
			finally
			{
				if (oleDbConnection != null)
				{
					((IDisposable)oleDbConnection).Dispose();
				}
			}
		}
	}
}
