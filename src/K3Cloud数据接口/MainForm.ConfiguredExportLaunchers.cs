/*
 * Seven button handlers on the main form build two strings in shared SessionState and then open
 * FrmK3Export as a modal dialog. The first five handlers store a decoded constant in
 * SessionState.ReferenceNote. They then open an OLE DB connection whose connection string includes
 * the process's current directory, run a command built around that note, and splice one column of
 * the first row into a text made from a leading value, the export date range, the customer box and
 * the end-code box. The sixth and seventh handlers skip the database and build the text straight
 * from SessionState.CompanyName and the same controls. Every handler also builds a second string
 * from the account, company and middle-database user name and password boxes, stores the two
 * strings in SessionState.PostalCode and SessionState.FilterCondition, and then shows the dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data.OleDb;
using K3Cloud数据接口;
using Resources;
using App.Records;

namespace K3Cloud数据接口
{
	public partial class MainForm : Form
	{


		/// <summary>
		/// Each click overwrites the SessionState values left by an earlier click, so anything that
		/// reads them afterwards sees only the values from the last button pressed.
		/// </summary>
		private void ExportFirstClick(object sender, EventArgs e)
		{
			// ReferenceNote is set first because the command below reads it back from
			// SessionState. It stays changed even if a later database step throws.
			SessionState.ReferenceNote = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718620194);
			string currentDirectory = Directory.GetCurrentDirectory();
			// GetCurrentDirectory returns the working directory of the process, not the
			// executable's folder, so starting the program from another folder changes which data
			// source is opened.
			string connectionString = StringDecoder.Decode(-1014904730 ^ -1014988094) + currentDirectory + StringDecoder.Decode(1295153676 ^ 1295200520);
			// FilterTextBox.Text is appended as typed, with no trimming. An empty box adds
			// nothing.
			string text = StringDecoder.Decode(1164646136 << 4 ^ 1454636600) + FilterTextBox.Text;
			text += StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845250178);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				// If Open throws, the handler ends before PostalCode or FilterCondition is
				// assigned.
				oleDbConnection.Open();
				// The note's exact characters are placed between two decoded pieces to form the
				// command text.
				string cmdText = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120504187) + SessionState.ReferenceNote + StringDecoder.Decode(1251109136 >> 6 ^ 19530704);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// The result of Read is not checked. If the command returns no row, the column
				// read on the next line throws InvalidOperationException. If it returns several
				// rows, only the first is used.
				oleDbDataReader.Read();
				// The indexer returns an object, and concatenation appends its ToString form, so a
				// DBNull value adds an empty string.
				text += oleDbDataReader[StringDecoder.Decode(1269474787 ^ 1269315421)];
				text += StringDecoder.Decode(1050486580 ^ 1050486074);
				object prefix = text;
				// Decoded separators alternate with control values. string.Concat(object[]) calls
				// ToString on each element, so the pickers' DateTime values are written in the
				// current culture's general date-and-time format.
				object[] parts = new object[10]
				{
					prefix,
					StringDecoder.Decode(unchecked(-(-551428635)) ^ 551334097),
					ExportStartDatePicker.Value,
					StringDecoder.Decode(-1529850518 >> 1 ^ -764763549),
					ExportEndDatePicker.Value,
					StringDecoder.Decode(1164646136 << 4 ^ 1454636402),
					CustomerBox.Text,
					StringDecoder.Decode(378943817 ^ 378843257),
					ExportEndCodeBox.Text,
					StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626484937)
				};
				// Because prefix already holds the leading text and the database value, those
				// pieces stay at the front of the rebuilt text.
				text = string.Concat(parts);
				// The reader is closed while the connection is still open. Leaving the using block
				// then disposes the connection.
				oleDbDataReader.Close();
			}
			// filterText does not depend on the lookup. It carries the raw password box text next
			// to the user name.
			string filterText = string.Concat(StringDecoder.Decode(2141654226 << 4 ^ -93282940), AccountFilterBox.Text, StringDecoder.Decode(1241922757 ^ 1241934963), CompanyFilterBox.Text, StringDecoder.Decode(-1549443950 ^ -1549464490), MiddleDbUserNameBox.Text, StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643477209), MiddleDbPasswordBox.Text);
			// Both fields are assigned only after the lookup has succeeded, just before the dialog
			// opens.
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			FrmK3Export exportForm = new FrmK3Export();
			// ShowDialog blocks this handler until the export form closes. Each click creates a
			// new form instance.
			exportForm.ShowDialog();
		}

		/// <summary>
		/// Uses the same sequence as ExportFirstClick. Only the decoded constants differ, including
		/// the note that goes into ReferenceNote and therefore into the command.
		/// </summary>
		private void ExportSecondClick(object sender, EventArgs e)
		{
			SessionState.ReferenceNote = StringDecoder.Decode(unchecked(-(-788213537)) ^ 788223347);
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = StringDecoder.Decode(1251109136 >> 6 ^ 19596032) + currentDirectory + StringDecoder.Decode(1508635977 ^ 1508556365);
			string text = StringDecoder.Decode(-217439239 ^ -217533887) + FilterTextBox.Text;
			text += StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626459023);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string cmdText = StringDecoder.Decode(-1025690180 ^ -1025529896) + SessionState.ReferenceNote + StringDecoder.Decode(-1833269755 ^ -1833251727);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				// As in the first handler, an empty result makes the next column read throw before
				// SessionState is updated.
				oleDbDataReader.Read();
				text += oleDbDataReader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138783288)];
				text += StringDecoder.Decode(-12474357 ^ -12473851);
				object prefix = text;
				object[] parts = new object[10]
				{
					prefix,
					StringDecoder.Decode(~971459849 ^ -971366340),
					ExportStartDatePicker.Value,
					StringDecoder.Decode(1889502137 ^ 1889340271),
					ExportEndDatePicker.Value,
					StringDecoder.Decode(1164412270 ^ 1164253084),
					CustomerBox.Text,
					StringDecoder.Decode(-1401177042 ^ -1401342690),
					ExportEndCodeBox.Text,
					StringDecoder.Decode(751647727 ^ 751806667)
				};
				text = string.Concat(parts);
				oleDbDataReader.Close();
			}
			string filterText = string.Concat(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548850721), AccountFilterBox.Text, StringDecoder.Decode(1269474787 ^ 1269495125), CompanyFilterBox.Text, StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845423106), MiddleDbUserNameBox.Text, StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535344146), MiddleDbPasswordBox.Text);
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			FrmK3Export exportForm = new FrmK3Export();
			exportForm.ShowDialog();
		}

		/// <summary>
		/// A third variant of the lookup-and-launch sequence, differing from the first two only in
		/// its decoded constants.
		/// </summary>
		private void ExportThirdClick(object sender, EventArgs e)
		{
			SessionState.ReferenceNote = StringDecoder.Decode(unchecked(-(247494372)) ^ -247464052);
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = StringDecoder.Decode(1787225619 ^ 1787276471) + currentDirectory + StringDecoder.Decode(-1076029917 ^ -1076077273);
			string text = StringDecoder.Decode(586015962 ^ 586118498) + FilterTextBox.Text;
			text += StringDecoder.Decode(-459297281 ^ -459449955);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string cmdText = StringDecoder.Decode(271989741 << 2 ^ 1088060880) + SessionState.ReferenceNote + StringDecoder.Decode(-1770644296 ^ -1770629428);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				text += oleDbDataReader[StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035261228)];
				text += StringDecoder.Decode(936446317 << 2 ^ -549181510);
				object prefix = text;
				object[] parts = new object[10]
				{
					prefix,
					StringDecoder.Decode(-516919413 ^ -516752063),
					ExportStartDatePicker.Value,
					StringDecoder.Decode(539804118 ^ 539904256),
					ExportEndDatePicker.Value,
					StringDecoder.Decode(1513663460 ^ 1513765142),
					CustomerBox.Text,
					StringDecoder.Decode(1560397665 ^ 1560497745),
					ExportEndCodeBox.Text,
					StringDecoder.Decode(-122797193 ^ -122892205)
				};
				text = string.Concat(parts);
				oleDbDataReader.Close();
			}
			string filterText = string.Concat(StringDecoder.Decode(1513663460 ^ 1513683776), AccountFilterBox.Text, StringDecoder.Decode(1740485071 ^ 1740497273), CompanyFilterBox.Text, StringDecoder.Decode(308656770 ^ 308668998), MiddleDbUserNameBox.Text, StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548850775), MiddleDbPasswordBox.Text);
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			FrmK3Export exportForm = new FrmK3Export();
			exportForm.ShowDialog();
		}

		/// <summary>
		/// This variant starts the text from SessionState.CompanyName instead of FilterTextBox, so
		/// it relies on a value assigned to CompanyName before the click.
		/// </summary>
		private void ExportFourthClick(object sender, EventArgs e)
		{
			SessionState.ReferenceNote = StringDecoder.Decode(-217439239 ^ -217401801);
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = StringDecoder.Decode(936446317 << 2 ^ -549097712) + currentDirectory + StringDecoder.Decode(378943817 ^ 379023949);
			string text = StringDecoder.Decode(1411227564 ^ 1411345196) + SessionState.CompanyName;
			// CompanyName is inserted a second time, so it appears on both sides of a decoded
			// separator. A null CompanyName adds nothing in either place.
			text = string.Concat(text, StringDecoder.Decode(1787225619 ^ 1787040495), SessionState.CompanyName);
			text += StringDecoder.Decode(565976776 ^ 566160350);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string cmdText = StringDecoder.Decode(936446317 << 2 ^ -549013552) + SessionState.ReferenceNote + StringDecoder.Decode(-122797193 ^ -122812157);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				text += oleDbDataReader[StringDecoder.Decode(565976776 ^ 566135926)];
				text += StringDecoder.Decode(425400566 ^ 425401080);
				object prefix = text;
				object[] parts = new object[10]
				{
					prefix,
					StringDecoder.Decode(-1461891257 ^ -1461723763),
					ExportStartDatePicker.Value,
					StringDecoder.Decode(1506986634 ^ 1506820700),
					ExportEndDatePicker.Value,
					StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007113668),
					CustomerBox.Text,
					StringDecoder.Decode(1560397665 ^ 1560497745),
					ExportEndCodeBox.Text,
					StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734296120)
				};
				text = string.Concat(parts);
				oleDbDataReader.Close();
			}
			string filterText = string.Concat(StringDecoder.Decode(-1375058067 ^ -1375070263), AccountFilterBox.Text, StringDecoder.Decode(-1461891257 ^ -1461903375), CompanyFilterBox.Text, StringDecoder.Decode(586015962 ^ 586003486), MiddleDbUserNameBox.Text, StringDecoder.Decode(586015962 ^ 586003464), MiddleDbPasswordBox.Text);
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			FrmK3Export exportForm = new FrmK3Export();
			exportForm.ShowDialog();
		}

		/// <summary>
		/// A fifth variant that again starts the text from FilterTextBox, like the first three.
		/// </summary>
		private void ExportFifthClick(object sender, EventArgs e)
		{
			SessionState.ReferenceNote = StringDecoder.Decode(1411227564 ^ 1411345044);
			string currentDirectory = Directory.GetCurrentDirectory();
			string connectionString = StringDecoder.Decode(unchecked(-(247494372)) ^ -247544904) + currentDirectory + StringDecoder.Decode(-810081490 ^ -810129366);
			string text = StringDecoder.Decode(564799343 ^ 564704983) + FilterTextBox.Text;
			text += StringDecoder.Decode(-1549443950 ^ -1549293120);
			using (OleDbConnection oleDbConnection = new OleDbConnection(connectionString))
			{
				oleDbConnection.Open();
				string cmdText = StringDecoder.Decode(760075001 >> 2 ^ 189916890) + SessionState.ReferenceNote + StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591889937);
				OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oleDbConnection);
				OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
				oleDbDataReader.Read();
				text += oleDbDataReader[StringDecoder.Decode(990159936 >> 6 ^ 15630383)];
				text += StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767940);
				object prefix = text;
				object[] parts = new object[10]
				{
					prefix,
					StringDecoder.Decode(1740485071 ^ 1740579589),
					ExportStartDatePicker.Value,
					StringDecoder.Decode(425400566 ^ 425300000),
					ExportEndDatePicker.Value,
					StringDecoder.Decode(1411227564 ^ 1411321182),
					CustomerBox.Text,
					StringDecoder.Decode(-9192908 >> 6 ^ -47144),
					ExportEndCodeBox.Text,
					StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474918461)
				};
				text = string.Concat(parts);
				oleDbDataReader.Close();
			}
			string filterText = string.Concat(StringDecoder.Decode(1340944928 ^ 1340957316), AccountFilterBox.Text, StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007031176), CompanyFilterBox.Text, StringDecoder.Decode(1251109136 >> 6 ^ 19536224), MiddleDbUserNameBox.Text, StringDecoder.Decode(1164412270 ^ 1164432828), MiddleDbPasswordBox.Text);
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			FrmK3Export exportForm = new FrmK3Export();
			exportForm.ShowDialog();
		}

		/// <summary>
		/// No connection is opened here. The text is built in a single Concat, so the working
		/// directory and data source play no part.
		/// </summary>
		private void ExportSixthClick(object sender, EventArgs e)
		{
			string filterText = string.Concat(StringDecoder.Decode(-549623992 << 4 ^ -204069852), AccountFilterBox.Text, StringDecoder.Decode(1340944928 ^ 1340957334), CompanyFilterBox.Text, StringDecoder.Decode(564799343 ^ 564819883), MiddleDbUserNameBox.Text, StringDecoder.Decode(-9192908 >> 6 ^ -156102), MiddleDbPasswordBox.Text);
			// The date pickers are read through Text, so the dates appear as the pickers display
			// them instead of through DateTime.ToString.
			string text = string.Concat(StringDecoder.Decode(1314915865 ^ 1315094717), SessionState.CompanyName, StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591799573), ExportStartDatePicker.Text, StringDecoder.Decode(565976776 ^ 566138398), ExportEndDatePicker.Text, StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136504577), CustomerBox.Text, StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138785210), ExportEndCodeBox.Text, StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639106423));
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			FrmK3Export exportForm = new FrmK3Export();
			exportForm.ShowDialog();
		}

		/// <summary>
		/// Same shape as ExportSixthClick, except the dates come from the pickers' Value.
		/// </summary>
		private void ExportSeventhClick(object sender, EventArgs e)
		{
			string filterText = string.Concat(StringDecoder.Decode(245029868 ^ 245009224), AccountFilterBox.Text, StringDecoder.Decode(-1076029917 ^ -1076017515), CompanyFilterBox.Text, StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136605659), MiddleDbUserNameBox.Text, StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259717800), MiddleDbPasswordBox.Text);
			// Value contributes a full DateTime, so its time part is included in the current
			// culture's format, whereas the sixth handler writes only the displayed text.
			string text = string.Concat(StringDecoder.Decode(~-836359424 ^ 836424659), SessionState.CompanyName, StringDecoder.Decode(2141654226 << 4 ^ -93074844), ExportStartDatePicker.Value, StringDecoder.Decode(-1770644296 ^ -1770735280), ExportEndDatePicker.Value, StringDecoder.Decode(1411227564 ^ 1411288198), CustomerBox.Text, StringDecoder.Decode(-758617702 ^ -758456150), ExportEndCodeBox.Text, StringDecoder.Decode(-74199989 ^ -74391767));
			SessionState.PostalCode = text;
			SessionState.FilterCondition = filterText;
			// As in every handler, both SessionState strings are replaced before ShowDialog.
			FrmK3Export exportForm = new FrmK3Export();
			exportForm.ShowDialog();
		}
	}
}
