/*
 * Event handlers on the main form that export, query and import records. The two export handlers
 * put a table name into the shared SessionState. They read one field from the first row of that
 * table over OleDb, then merge it with the filter, date, customer and code inputs into an export
 * text and a condition text. Both texts go back into SessionState before FrmK3Export opens
 * modally. The query handler logs in to the K3Cloud Web API, runs a bill query, fills resultGrid
 * and exports it to Excel. The open handler shows a file-selection form and, unless it was
 * cancelled, runs a record import with this form attached.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data.OleDb;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using App.Records;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{
		/// <summary>
		/// Twenty header ids, one per data column: entry i labels grid column i + 1, the same
		/// column that receives field i of each query row.
		/// </summary>
		private static readonly int[] GridHeaderIds =
		{
			1822474088 ^ 219201099 ^ 1638982995,
			1889502137 ^ 1889485183,
			unchecked(-(-1035356050)) ^ 1035379694,
			-1076029917 ^ -1075973461,
			unchecked(-(224897777)) ^ -224874085,
			-1833269755 ^ -1833278811,
			-1014904730 ^ -1014944566,
			149741408 ^ 149699544,
			-553220053 ^ -553227025,
			1277692173 << 3 ^ 1631607632,
			unchecked(780298172 - -225344164) ^ 1005586096,
			1506986634 ^ 1506946666,
			1508635977 ^ 1508577701,
			-1076029917 ^ -1075973413,
			-15295715 ^ -15303147,
			-908130927 ^ -908074875,
			unchecked(51857068 - 526615493) ^ -474798137,
			unchecked(-2094072618 - 505633302) ^ 1695244410,
			unchecked(-(-1232592190)) ^ 1232549906,
			-12474357 ^ -12469477
		};

		/// <summary>
		/// Maps an integer id to its text through StringDecoder.Decode; every SQL fragment, JSON
		/// key, connection-string part and message in this file comes through here.
		/// </summary>
		private static string Literal(int id)
		{
			return global::Resources.StringDecoder.Decode(id);
		}

		/// <summary>
		/// FrmK3Export takes no arguments, so ExportDataText and ExportConditionText must both be
		/// in SessionState before ShowDialog runs.
		/// </summary>
		void OnExportOneClick(object sender, EventArgs e)
		{
			// Set first because the SQL built below concatenates it.
			SessionState.TargetTableName = Literal(425400566 ^ 425439872);
			string currentDirectory = Directory.GetCurrentDirectory();
			// The connection string embeds the process's current working directory, so the
			// database is found relative to where the program was started.
			string connectionString = Literal(-15295715 ^ -15216199) + currentDirectory + Literal(-2018711621 ^ -145001115 ^ 1895225818);
			string exportData = Literal(1897733698 << 4 ^ 299070872) + FilterTextBox.Text + Literal(990159936 >> 6 ^ 15217905);
			using (OleDbConnection connection = new OleDbConnection(connectionString))
			{
				connection.Open();
				string sql = Literal(unchecked(-1386725872 + -1758807913) ^ 1149265091) + SessionState.TargetTableName + Literal(-983556502 ^ -1990073587 ^ 1275180819);
				OleDbCommand command = new OleDbCommand(sql, connection);
				// Only the first row is read; its single field is appended to the export text.
				OleDbDataReader reader = command.ExecuteReader();
				reader.Read();
				exportData = string.Concat(exportData, reader[Literal(unchecked(922480922 - -296287536) ^ 1218870516)], Literal(1612404971 ^ 1612405477));
				// The date picker values are DateTime objects, so string.Concat formats them with
				// the current culture's full date-and-time format.
				exportData = string.Concat(
					exportData,
					Literal(-1578886959 ^ -1578726885),
					ExportStartDatePicker.Value,
					Literal(unchecked(550157192 - 516962601) ^ 33032841),
					ExportEndDatePicker.Value,
					Literal(1314915865 ^ 1315083499),
					CustomerBox.Text,
					Literal(-459297281 ^ -459463473),
					ExportEndCodeBox.Text,
					Literal(-459297281 ^ -459456805));
				reader.Close();
			}
			// The condition text carries the account, company and middle-database user name and
			// password, separated by literal fragments.
			string condition = string.Concat(
				Literal(unchecked(1057489755 - -204641045) ^ 1262143188),
				AccountFilterBox.Text,
				Literal(~-1307809919 ^ 1307822280),
				CompanyFilterBox.Text,
				Literal(539804118 ^ 539791634),
				MiddleDbUserNameBox.Text,
				Literal(unchecked(550157192 - 516962601) ^ 33215117),
				MiddleDbPasswordBox.Text);
			SessionState.ExportDataText = exportData;
			SessionState.ExportConditionText = condition;
			FrmK3Export frm = new FrmK3Export();
			// ShowDialog blocks here until the export form closes.
			frm.ShowDialog();
		}

		/// <summary>
		/// Same sequence as the first export, using a different table name and fragment ids.
		/// </summary>
		void OnExportTwoClick(object sender, EventArgs e)
		{
			SessionState.TargetTableName = Literal(unchecked(629256133 + -1749863140) ^ -1120640329);
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = Literal(unchecked(-(-1922514242)) ^ 1922463718) + currentDirectory + Literal(1164646136 << 4 ^ 1454384260);
			string exportData = Literal(420268606 << 5 ^ 563861112) + FilterTextBox.Text + Literal(1560397665 ^ 1560490755);
			using (OleDbConnection connection = new OleDbConnection(connectionString))
			{
				connection.Open();
				string sql = Literal(-599119846 ^ -148132951 ^ 727912919) + SessionState.TargetTableName + Literal(-891464673 ^ -891478421);
				OleDbCommand command = new OleDbCommand(sql, connection);
				OleDbDataReader reader = command.ExecuteReader();
				reader.Read();
				exportData = string.Concat(exportData, reader[Literal(2141654226 << 4 ^ -93167714)], Literal(1269474787 ^ 1269475309));
				exportData = string.Concat(
					exportData,
					Literal(unchecked(-(-1035356050)) ^ 1035261272),
					ExportStartDatePicker.Value,
					Literal(-74199989 ^ -74365795),
					ExportEndDatePicker.Value,
					Literal(1164646136 << 4 ^ 1454636402),
					CustomerBox.Text,
					Literal(unchecked(780298172 - -225344164) ^ 1005742928),
					ExportEndCodeBox.Text,
					Literal(2141654226 << 4 ^ -93168124));
				reader.Close();
			}
			string condition = string.Concat(
				Literal(unchecked(-(718374578)) ^ -718394902),
				AccountFilterBox.Text,
				Literal(unchecked(-(247494372)) ^ -247473750),
				CompanyFilterBox.Text,
				Literal(unchecked(550157192 - 516962601) ^ 33215131),
				MiddleDbUserNameBox.Text,
				Literal(437428798 ^ 437449452),
				MiddleDbPasswordBox.Text);
			SessionState.ExportDataText = exportData;
			SessionState.ExportConditionText = condition;
			FrmK3Export frm = new FrmK3Export();
			frm.ShowDialog();
		}

		void OnQueryAndFillGridClick(object sender, EventArgs e)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
			string loginResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			// Any result type other than 1 ends the handler silently, with no message shown.
			int resultType = JObject.Parse(loginResult)[Literal(1787225619 ^ 1787225093)].Value<int>();
			if (resultType != 1)
			{
				return;
			}

			string formId = Literal(unchecked(-1386725872 + -1758807913) ^ 1149378549);
			string fieldKeys = Literal(-217439239 ^ -217184889);
			// Dates are formatted with ToShortDateString, so the filter text follows the current
			// culture's short-date format.
			string filter = string.Concat(
				Literal(-1644715538 ^ -1644984040),
				SessionState.CompanyId,
				Literal(-810081490 ^ -810349904),
				StartDatePicker.Value.Date.ToShortDateString(),
				Literal(1612404971 ^ 1612673339),
				EndDatePicker.Value.Date.ToShortDateString(),
				Literal(539804118 ^ 539790242));
			string order = Literal(1889502137 ^ 1889495043);
			// Top count, start row and limit are all passed as zero.
			int topRowCount = 0;
			int startRow = 0;
			int limit = 0;

			JObject query = new JObject();
			query.Add(Literal(446273902 ^ 446293802), formId);
			query.Add(Literal(-983556502 ^ -1990073587 ^ 1275167539), fieldKeys);
			query.Add(Literal(-516919413 ^ -516943391), filter);
			query.Add(Literal(378943817 ^ 378947535), order);
			query.Add(Literal(1560397665 ^ 1560394177), topRowCount);
			query.Add(Literal(-853083340 ^ -853113458), startRow);
			query.Add(Literal(1787225619 ^ 1787205853), limit);
			string json = query.ToString(Formatting.None);

			// Rows come back as lists of values in the order of the field keys.
			List<List<object>> rows = client.ExecuteBillQuery(json);
			// Row 0 holds headers and column 0 holds row numbers, so data lands at rows 1..n and
			// columns 1..20; for example, 5 returned rows give 6 grid rows.
			resultGrid.Rows = rows.Count + 1;
			resultGrid.Cols = 21;
			if (rows.Count > 0)
			{
				for (int i = 0; i < rows.Count; i++)
				{
					List<object> row = rows[i];
					for (int col = 0; col < 20; col++)
					{
						// Field 10 (grid column 11) is shown as a short date; Convert.ToDateTime
						// throws on text that is not a date and gives DateTime.MinValue for null.
						if (col == 10)
						{
							resultGrid.Cell(i + 1, col + 1).Text = Convert.ToDateTime(row[col]).ToShortDateString();
						}
						else
						{
							// Convert.ToString turns a null field into an empty string.
							resultGrid.Cell(i + 1, col + 1).Text = Convert.ToString(row[col]);
						}
					}
				}
			}

			// Headers are written even when the query returns no rows, leaving a grid with just
			// the header row.
			for (int col = 0; col < GridHeaderIds.Length; col++)
			{
				resultGrid.Cell(0, col + 1).Text = Literal(GridHeaderIds[col]);
			}

			// Grid column 6 holds field 5 and shows six decimals; columns 12 to 14 hold fields 11
			// to 13 and show 2, 2 and 0 decimals.
			FlexCell.Column priceColumn = resultGrid.Column(6);
			priceColumn.Mask = FlexCell.MaskEnum.Numeric;
			priceColumn.DecimalLength = 6;
			priceColumn.Alignment = FlexCell.AlignmentEnum.RightCenter;

			FlexCell.Column column12 = resultGrid.Column(12);
			column12.Mask = FlexCell.MaskEnum.Numeric;
			column12.DecimalLength = 2;
			column12.Alignment = FlexCell.AlignmentEnum.RightCenter;

			FlexCell.Column column13 = resultGrid.Column(13);
			column13.Mask = FlexCell.MaskEnum.Numeric;
			column13.DecimalLength = 2;
			column13.Alignment = FlexCell.AlignmentEnum.RightCenter;

			FlexCell.Column column14 = resultGrid.Column(14);
			column14.Mask = FlexCell.MaskEnum.Numeric;
			column14.DecimalLength = 0;
			column14.Alignment = FlexCell.AlignmentEnum.RightCenter;

			resultGrid.DisplayRowNumber = true;
			// The message appears only when ExportToExcel returns true.
			if (resultGrid.ExportToExcel("", true, false))
			{
				MessageBox.Show(Literal(1164646136 << 4 ^ 1454390658), Literal(539804118 ^ 539804146), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}

		void OnOpenAndLoadClick(object sender, EventArgs e)
		{
			// Cleared before the dialog opens, so a path left from an earlier run is not reused.
			SessionState.PendingFilePath = "";
			// FrmOpenA.Default is one shared instance: it is hidden after closing and returns its
			// choice through DataSourceName and ImportCancelled.
			FrmOpenA.Default.ShowDialog();
			FrmOpenA.Default.Visible = false;
			// Repaints the main form before the import starts.
			this.Refresh();
			if (!string.IsNullOrEmpty(SessionState.DataSourceName) && !SessionState.ImportCancelled)
			{
				this.Cursor = Cursors.WaitCursor;
				K3CloudSync7.K3CloudImporter importer = new K3CloudSync7.K3CloudImporter();
				// The form must be assigned before SyncRecords runs.
				importer.Form = this;
				importer.SyncRecords();
				this.Cursor = Cursors.Default;
			}
		}
	}
}
