/*
 * Pushes rows from a local OLE DB source into a cloud ERP through K3CloudApiClient, one bill at a
 * time, and reports progress on a WinForms form. RunSynchronization first checks that the source
 * query returns all 29 expected columns. When SessionState.IsApproved is set, it then runs a
 * series of lookup checks and stops if any of them fails. Only after that does it loop over the
 * header rows and call SaveBill for each one, which reads the bill's detail rows, builds a JSON
 * request, and saves, submits and audits it. FindBillIdentity, FindBillIdentityForEntry and the
 * three QuerySourceQty methods hand their results to SaveBill through SessionState and two private
 * fields, so each must run just before the values it sets are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DataSyncBridge
{
	/// <summary>
	/// Keeps no connection or client between calls: every method opens its own OLE DB connection or
	/// API client and logs in again. The only state carried from one method to another is in
	/// SessionState and the two source fields below.
	/// </summary>
	internal sealed class CloudSyncWorker
	{
		/// <summary>
		/// Form whose controls every method writes to: Lb, Txterr, txtlog, TxtAbort,
		/// MainTabControl, ProgressIndicator and StatusLabel. It must be set before
		/// RunSynchronization is called.
		/// </summary>
		public K3Cloud数据接口.MainForm OwnerForm;

		/// <summary>
		/// Bill number of the single row found by FindBillIdentity or FindBillIdentityForEntry, or
		/// empty when that lookup found zero or several rows. SaveBill reads it right after calling
		/// one of them.
		/// </summary>
		private string sourceBillNo;

		/// <summary>
		/// Entry sequence of that same single row, or 0 when the last lookup found no single match.
		/// </summary>
		private long sourceEntrySeq;

		/// <summary>
		/// Runs one full pass in three stages, each of which can end it early: a column check on
		/// the source query, the optional lookup checks, and the save loop. Within a stage, errors
		/// pile up in Txterr so the user sees every problem at once rather than only the first.
		/// </summary>
		public void RunSynchronization()
		{
			// Stops before any work when more than 10 rows are counted and entry 3 of
			// SessionState.ValidFlags is false. With RowCount 10 the pass goes ahead whatever the
			// flag; with 11 it needs the flag to be set.
			if (SessionState.RowCount > 10 && !SessionState.ValidFlags[3])
			{
				MessageBox.Show(Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836359423), Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149433475), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			// Start time for the elapsed figure written to StatusLabel at the end of the pass.
			DateTime startTime = DateTime.Now;
			OwnerForm.Lb.Visible = true;
			OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307809874);
			// Both logs are emptied and then given header text, so each run starts from fresh
			// boxes rather than adding to the previous run's output.
			OwnerForm.Txterr.Text = "";
			OwnerForm.txtlog.Text = "";
			OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518704973);
			OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643456595);
			// The work below runs on the UI thread, so Refresh is called to paint the new text at
			// once instead of after the method returns.
			OwnerForm.Txterr.Refresh();
			OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164350596);
			OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506986706);
			OwnerForm.txtlog.Refresh();
			// Cleared by any missing column in the first stage; it is set back to true before the
			// lookup stage.
			bool isValid = true;
			OwnerForm.Lb.Refresh();
			OwnerForm.Refresh();
			// SessionState.ServerVersion serves as the OLE DB connection string here and for every
			// other connection this class opens.
			using (OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
			{
				conn.Open();
				string sql = Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643456103);
				// The source query is built by placing SessionState.ClientVersion between fixed
				// pieces of text. The same pattern is used by every other query in this class.
				sql = sql + Resources.StringDecoder.urBtFrITOD(564799343 ^ 564799979) + SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454465302);
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				// A CommandTimeout of 0 lets the query run with no time limit.
				cmd.CommandTimeout = 0;
				OleDbDataReader rd = cmd.ExecuteReader();
				DataTable dt = new DataTable();
				// Only the column set of the result matters in this stage, and loading it into a
				// DataTable exposes the names through dt.Columns.
				dt.Load(rd);
				// Column names the source query must return, 29 in all. Each index lines up with
				// the message at the same index in missingMessages, so the two arrays must always
				// be edited together.
				string[] requiredColumns = new string[]
				{
					Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19669868),
					Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12466517),
					Resources.StringDecoder.urBtFrITOD(564799343 ^ 564817093),
					Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643506263),
					Resources.StringDecoder.urBtFrITOD(672908641 ^ 672918633),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718399500),
					Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269435097),
					Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454489820),
					Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314929487),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487488444),
					Resources.StringDecoder.urBtFrITOD(unchecked(-666112423 - -1298223318) ^ 632115665),
					Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262155968),
					Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612411311),
					Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727838053),
					Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889505409),
					Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764918713),
					Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307816206),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883806331),
					Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140738355),
					Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375016865),
					Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833199623),
					Resources.StringDecoder.urBtFrITOD(446273902 ^ 446248518),
					Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553245843),
					Resources.StringDecoder.urBtFrITOD(586015962 ^ 585976774),
					Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74210471),
					Resources.StringDecoder.urBtFrITOD(1508635977 ^ 1508587499),
					Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456866288),
					Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307794128),
					Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971454288)
				};
				// Error text shown for each missing column, matched to requiredColumns by index.
				string[] missingMessages = new string[]
				{
					Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853109718),
					Resources.StringDecoder.urBtFrITOD(586015962 ^ 585993116),
					Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549461680),
					Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553235719),
					Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264236733),
					Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551372747),
					Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264359061),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(1591876197)) ^ -1591913231),
					Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65414462),
					Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971455878),
					Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982296996),
					Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643464605),
					Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186443933),
					Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853112056),
					Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -140368),
					Resources.StringDecoder.urBtFrITOD(463176879 ^ 463205399),
					Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548845177),
					Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459287963),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035352148),
					Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298931424),
					Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516850301),
					Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727790373),
					Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804386651),
					Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149388493),
					Resources.StringDecoder.urBtFrITOD(463176879 ^ 463205783),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883775963),
					Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262099554),
					Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883776007),
					Resources.StringDecoder.urBtFrITOD(751647727 ^ 751649921)
				};
				// found[i] becomes true when requiredColumns[i] appears among the result columns;
				// all entries start false.
				bool[] found = new bool[requiredColumns.Length];
				for (int i = 0; i < dt.Columns.Count; i++)
				{
					// Array.IndexOf compares with exact, case-sensitive string equality, so a
					// column that differs only in case counts as missing. A result column not in
					// the list returns -1 and is ignored.
					int index = Array.IndexOf(requiredColumns, dt.Columns[i].ColumnName);
					if (index >= 0)
					{
						found[index] = true;
					}
				}
				// Every missing column adds its own message. For example, if only
				// requiredColumns[4] is absent, found[4] stays false and missingMessages[4] is the
				// only text appended.
				for (int i = 0; i < found.Length; i++)
				{
					if (!found[i])
					{
						OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + missingMessages[i];
						isValid = false;
					}
				}
				dt.Dispose();
				rd.Close();
			}
			// A failed column check shows a message box, clears the status label and switches to
			// tab 2, where Txterr lists the missing columns. Nothing is saved.
			if (!isValid)
			{
				Interaction.MsgBox(Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548836239), MsgBoxStyle.OkOnly, Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262130772));
				OwnerForm.Lb.Text = "";
				OwnerForm.Lb.Refresh();
				OwnerForm.MainTabControl.SelectedIndex = 2;
				OwnerForm.Refresh();
				return;
			}
			// isValid is reused for the lookup checks, and any of them can set it false.
			isValid = true;
			// The lookup checks run only when SessionState.IsApproved is set; otherwise the pass
			// goes straight on to the save loop.
			if (SessionState.IsApproved)
			{
				using (OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
				{
					conn.Open();
					// One command is reused for every check. Each reader is closed before
					// OpenCheckReader runs the next text, because an OleDbCommand cannot execute
					// again while its reader is still open.
					OleDbCommand cmd = conn.CreateCommand();
					// Each check queries one set of rows to verify and shows its own status text
					// in Lb while they are read.
					OleDbDataReader rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549111936), Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853085080), Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944647673), Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298935416));
					while (rd.Read())
					{
						// DoEvents lets the form handle input and painting between rows of a long
						// check.
						Application.DoEvents();
						// Each row's two columns and a numeric argument go to
						// ErpGateway.TryLoadBill2. A false result reports the row and fails the
						// stage, but the loop keeps going so every bad row is listed.
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459284065), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307825108)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895250328)]), IntSettings2.MaxRetryCount))
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264229577) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(446273902 ^ 446288580)]) + Resources.StringDecoder.urBtFrITOD(149741408 ^ 149708554));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944678069), Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604963251), Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695245886), Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804381995));
					while (rd.Read())
					{
						Application.DoEvents();
						// Same pattern against another row set, with the literal 1 as the last
						// argument instead of a setting.
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384066206), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1269474787 ^ 1269458879)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668904200)]), 1))
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(565976776 ^ 565973800) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570642839)]) + Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454484160));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535345966), Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764926487), Resources.StringDecoder.urBtFrITOD(564799343 ^ 564833357), Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241918387));
					while (rd.Read())
					{
						Application.DoEvents();
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437433784), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626367251)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895250328)]), 1))
						{
							// In this check the error line starts with the row's own column value
							// rather than a fixed prefix.
							AppendError(Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264254935)]) + Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014908258));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298907274), Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487479810), Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401246006), Resources.StringDecoder.urBtFrITOD(672908641 ^ 672904383));
					while (rd.Read())
					{
						Application.DoEvents();
						// This check and the next pass IntSettings2.TimeoutSeconds as the last
						// argument.
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506951490), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321844248)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845368704)]), IntSettings2.TimeoutSeconds))
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740487727) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223320555)]) + Resources.StringDecoder.urBtFrITOD(149741408 ^ 149802098));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454406854), Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74202345), Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787187781), Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908102577));
					while (rd.Read())
					{
						Application.DoEvents();
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321739308), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9406967)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553245843)]), IntSettings2.TimeoutSeconds))
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549181356) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15322111)]) + Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100593209));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(308656770 ^ 308614820), Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401179278), Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149404613), Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15491355));
					while (rd.Read())
					{
						Application.DoEvents();
						// This check and the next use ErpGateway.QueryFirstValue instead. An empty
						// string counts as not found and is reported; any other value passes.
						string value = ErpGateway.QueryFirstValue(Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735724970)]), Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740489299), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770604546)]));
						if (value == "")
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(-(-1035356050) ^ 1035356786) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631594200)]) + Resources.StringDecoder.urBtFrITOD(-(224897777) ^ -224909655));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1088027700), Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891462845), Resources.StringDecoder.urBtFrITOD(unchecked(-(1136617759)) ^ -1136647663), Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883788571));
					while (rd.Read())
					{
						Application.DoEvents();
						string value = ErpGateway.QueryFirstValue(Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295176996)]), Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65449338), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516897587)]));
						if (value == "")
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93273920) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241945069)]) + Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958293034));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787185937), Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727813359), Resources.StringDecoder.urBtFrITOD(-140707255 ^ -140734885), Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804366383));
					while (rd.Read())
					{
						Application.DoEvents();
						// Same TryLoadBill2 pattern, with IntSettings2.aurp2kQuyg as the last
						// argument.
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695267576), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411228410)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612444589)]), IntSettings2.aurp2kQuyg))
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36373004) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217440593)]) + Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971461958));
							isValid = false;
						}
					}
					rd.Close();
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643480375), Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967495912), Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638954329), Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74204947));
					while (rd.Read())
					{
						Application.DoEvents();
						if (!ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971463466), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487471190)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643479885)]), IntSettings2.PollIntervalMs))
						{
							AppendError(Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976629257) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895283670)]) + Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553190243));
							isValid = false;
						}
					}
					rd.Close();
					// The final check reads a kind column on each row and sends the row to one of
					// three lookups. A row whose kind matches none of the three is skipped without
					// any error.
					rd = OpenCheckReader(cmd, Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734132388), Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401179278), Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222818468), Resources.StringDecoder.urBtFrITOD(539804118 ^ 539771086));
					while (rd.Read())
					{
						string kind = rd[Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314946143)].ToString();
						if (kind == Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149386923))
						{
							// For the first kind, TryLoadInventory must return true; on failure
							// the message quotes two of the row's columns.
							bool loaded = ErpGateway.TryLoadInventory(rd[Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120624999)].ToString(), Convert.ToInt64(rd[Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668916422)]), rd[Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557286216)].ToString());
							if (!loaded)
							{
								AppendError(Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087935948) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548857597)]) + Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149400975) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247467112)]) + Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217406769));
								isValid = false;
							}
						}
						else if (kind == Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223321115))
						{
							// For the second kind, FindBillIdentityForEntry must find exactly one
							// matching row. Besides returning that result, it overwrites
							// SessionState.StartTicks, SessionState.EndTicks and the two source
							// fields.
							bool MakeAFile = FindBillIdentityForEntry(rd[Resources.StringDecoder.urBtFrITOD(245029868 ^ 245014932)].ToString(), Convert.ToInt64(rd[Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15277671)]), rd[Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375048091)].ToString());
							if (!MakeAFile)
							{
								AppendError(Resources.StringDecoder.urBtFrITOD(149741408 ^ 149726488) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833239427)]) + Resources.StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087925916) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144102961)]) + Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513630418));
								isValid = false;
							}
						}
						else if (kind == Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482654151))
						{
							// For the third kind, FindBillIdentity performs the same one-row
							// lookup against its own form.
							bool MakeAFile = FindBillIdentity(rd[Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -150384)].ToString(), Convert.ToInt64(rd[Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518662179)]), rd[Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259715966)].ToString());
							if (!MakeAFile)
							{
								AppendError(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958311270) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695275192)]) + Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626357445) + Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604959851)]) + Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936285504));
								isValid = false;
							}
						}
					}
					rd.Close();
					// Any failed lookup ends the pass here: a closing line goes into Txterr, a
					// message box is shown, and the user is left on tab 2. No bill is saved.
					if (!isValid)
					{
						OwnerForm.Lb.Text = "";
						OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(~971459849 ^ -971457242);
						OwnerForm.Txterr.Refresh();
						Interaction.MsgBox(Resources.StringDecoder.urBtFrITOD(unchecked(-140405765 - 410958854) ^ -551364597), MsgBoxStyle.OkOnly, Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454469028));
						OwnerForm.MainTabControl.SelectedIndex = 2;
						return;
					}
					cmd.Dispose();
				}
			}
			// Reached when the column check passed and the lookups either passed or were skipped.
			// TxtAbort is reset to its header text, because SaveBill appends each rejected bill
			// number to it.
			OwnerForm.TxtAbort.Text = Resources.StringDecoder.urBtFrITOD(149741408 ^ 149728772);
			OwnerForm.MainTabControl.SelectedIndex = 1;
			double cdd;
			// This connection carries the header query whose rows drive the save loop; SaveBill
			// opens a separate connection for the detail rows.
			using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
			{
				conn.Open();
				// The header query is assembled from four pieces, with SessionState.ClientVersion
				// inside the first.
				string sqlr = Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883894821) + SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204054162);
				sqlr += Resources.StringDecoder.urBtFrITOD(437428798 ^ 437442412);
				sqlr += Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891477659);
				sqlr += Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461853551);
				OleDbCommand cmdr = new OleDbCommand(sqlr, conn);
				OleDbDataReader rdr = cmdr.ExecuteReader();
				DataTable dt = new DataTable();
				// The query runs twice. This first run loads every row only so they can be counted
				// for the progress bar.
				dt.Load(rdr);
				int InCnt = dt.Rows.Count;
				dt.Dispose();
				// The second ExecuteReader starts the rows over for the loop. The count from the
				// first run only matches if the rows are the same both times.
				rdr = cmdr.ExecuteReader();
				// With zero rows the progress bar is neither resized nor shown, and the loop below
				// does nothing.
				if (InCnt > 0)
				{
					OwnerForm.ProgressIndicator.Maximum = InCnt;
					OwnerForm.ProgressIndicator.Visible = true;
					OwnerForm.Lb.Visible = true;
				}
				// SessionState.IsDirty is cleared before saving begins.
				SessionState.IsDirty = false;
				// Jmp is the 1-based row counter shown in the label and used as the progress
				// value. For example, the third of 8 rows sets Value to 3 against a Maximum of 8.
				int Jmp = 1;
				while (rdr.Read())
				{
					OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604961619) + Convert.ToString(Jmp) + Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734190328) + Convert.ToString(InCnt) + Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461896527);
					OwnerForm.Lb.Refresh();
					OwnerForm.ProgressIndicator.Value = Jmp;
					OwnerForm.ProgressIndicator.Refresh();
					// SaveBill receives five header columns in parameter order: baseNumber,
					// sourceId, billNo, orgNumber and staffKey.
					if (!SaveBill(Convert.ToString(rdr[Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454490822)]), Convert.ToString(rdr[Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086196975)]), Convert.ToString(rdr[Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204072416)]), Convert.ToString(rdr[Resources.StringDecoder.urBtFrITOD(-(1591876197) ^ -1591890383)]), Convert.ToString(rdr[Resources.StringDecoder.urBtFrITOD(-(-1883824131) ^ 1883803389)])))
					{
						// A false result adds one line to Txterr naming the row, and the loop
						// moves on to the next header row. Bills saved earlier in the loop stay
						// saved.
						Application.DoEvents();
						TextBox txterr = OwnerForm.Txterr;
						txterr.Text = txterr.Text + Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066752697) + Convert.ToString(rdr[Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461902873)]) + Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668860614);
						OwnerForm.Txterr.Refresh();
					}
					OwnerForm.Refresh();
					Jmp++;
				}
				// DateDiff measures from startTime to now in the unit named by its first argument;
				// the result is divided by 60 before formatting.
				cdd = DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638928145), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
				OwnerForm.StatusLabel.Text = Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908129367) + Strings.Format(cdd / 60.0, Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461894907)) + Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204047654);
				OwnerForm.ProgressIndicator.Visible = false;
				OwnerForm.Lb.Text = Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651149026);
				rdr.Close();
			}
			// The elapsed figure is computed and written again after the connection is disposed,
			// so the final status includes that time as well.
			cdd = DateAndTime.DateDiff(Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770646902), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
			OwnerForm.StatusLabel.Text = Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275196255) + Strings.Format(cdd / 60.0, Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787226193)) + Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734205254);
			OwnerForm.Lb.Refresh();
		}

		/// <summary>
		/// Sets the shared command's text to head, middle, SessionState.ClientVersion and tail
		/// joined in that order, executes it, and shows the status text in Lb. The status appears
		/// only after ExecuteReader returns. The caller owns the returned reader and must close it
		/// before calling again with the same command.
		/// </summary>
		private OleDbDataReader OpenCheckReader(OleDbCommand cmd, string head, string middle, string tail, string status)
		{
			cmd.CommandText = head + middle + SessionState.ClientVersion + tail;
			OleDbDataReader rd = cmd.ExecuteReader();
			OwnerForm.Lb.Text = status;
			OwnerForm.Lb.Refresh();
			return rd;
		}

		/// <summary>
		/// Appends text to Txterr, switches to tab 2, focuses the box, moves the caret to the end
		/// and scrolls to it so the newest error is visible. DoEvents lets that repaint happen
		/// before the next row is checked.
		/// </summary>
		private void AppendError(string text)
		{
			TextBox txterr = OwnerForm.Txterr;
			txterr.Text = txterr.Text + text;
			OwnerForm.Txterr.Refresh();
			OwnerForm.MainTabControl.SelectedIndex = 2;
			OwnerForm.Txterr.Focus();
			OwnerForm.Txterr.Select(OwnerForm.Txterr.TextLength, 0);
			OwnerForm.Txterr.ScrollToCaret();
			Application.DoEvents();
		}

		/// <summary>
		/// Saves one bill and returns true only when Save, Submit and Audit all report success. It
		/// reads the bill's detail rows and builds one model whose header fields come from the
		/// first row and whose entries come from every row. Any failure after login appends billNo
		/// to TxtAbort and the first error message to Txterr. A failed login returns false with no
		/// message at all.
		/// </summary>
		private bool SaveBill(string baseNumber, string sourceId, string billNo, string orgNumber, string staffKey)
		{
			TextBox tb = OwnerForm.txtlog;
			// Each attempt is logged with the current time and the bill number before anything can
			// fail.
			tb.Text = tb.Text + Convert.ToString(DateTime.Now) + Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643459003) + billNo + Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895272656);
			using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
			{
				conn.Open();
				string sql = Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375052117);
				sql = sql + Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217433561) + SessionState.ClientVersion + Resources.StringDecoder.urBtFrITOD(751647727 ^ 751641119);
				// The detail query is narrowed to this bill by sourceId, baseNumber, billNo and
				// orgNumber, which are joined into the SQL text exactly as given.
				sql = sql + Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879481647) + sourceId + Resources.StringDecoder.urBtFrITOD(378943817 ^ 379006437) + baseNumber + Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770624288) + billNo + Resources.StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454495970) + orgNumber + Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727828935);
				sql += Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727799787);
				OleDbCommand cmd = new OleDbCommand(sql, conn);
				OleDbDataReader rd = cmd.ExecuteReader();
				// A new client logs in for every bill. ValidateLogin returns JSON whose result
				// code must be exactly 1; any other code ends this bill with false.
				K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
				string strUserLogin = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
				int LoginCode = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(strUserLogin)[Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375058565)]);
				if (LoginCode != 1)
				{
					return false;
				}
				string formId = Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833200947);
				// updateFields stays empty while returnFields holds one object; both go into the
				// request as arrays.
				JArray updateFields = new JArray();
				JArray returnFields = new JArray();
				JObject returnField = new JObject();
				returnField.Add(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321774516), Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553189735));
				returnFields.Add(returnField);
				JObject request = new JObject();
				request.Add(Resources.StringDecoder.urBtFrITOD(564799343 ^ 564798739), updateFields);
				request.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33194239), returnFields);
				request.Add(Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050486256), Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734202238));
				request.Add(Resources.StringDecoder.urBtFrITOD(unchecked(780298172 - -225344164) ^ 1005641858), "");
				request.Add(Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770643900), Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643147112));
				request.Add(Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727810201), Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516919831));
				request.Add(Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982309386), Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474759035));
				request.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958321272), Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321774470));
				request.Add(Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626390635), Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612405385));
				request.Add(Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976625733), "");
				request.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735746264), "");
				// model is the bill object. It starts with a numeric 0 entry, gets fixed header
				// fields here, fields from the first row inside the loop, and the entries array
				// last.
				JObject model = new JObject();
				model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487478858), 0);
				// The bill number is sent only when SessionState.Priority is 0; any other value
				// leaves that key out of the model.
				if (SessionState.Priority == 0)
				{
					model.Add(Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549456450), billNo);
				}
				model.Add(Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764912213), sourceId);
				model.Add(Resources.StringDecoder.urBtFrITOD(425400566 ^ 425331756), Resources.StringDecoder.urBtFrITOD(565976776 ^ 565981802));
				model.Add(Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570591015), Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086180053));
				// baseRef is reused later under one entry key on every row.
				JObject baseRef = new JObject();
				baseRef.Add(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384094668), baseNumber);
				model.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631600260), baseRef);
				model.Add(Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718620184), Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120606577));
				// The same orgRef object is added under four keys. Json.NET copies a token that
				// already has a parent when it is added again, so each key gets an equal but
				// separate object.
				JObject orgRef = new JObject();
				orgRef.Add(Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643457543), orgNumber);
				model.Add(Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651239888), orgRef);
				model.Add(Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086251847), orgRef);
				model.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553152597), orgRef);
				model.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1374989785), orgRef);
				model.Add(Resources.StringDecoder.urBtFrITOD(1411227564 ^ 1411205978), Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643140524));
				JObject financeEntity = new JObject();
				JArray entries = new JArray();
				// rowNumber makes the fields taken from row data go into the model only once, on
				// row 1. With no detail rows the model has none of those fields and an empty
				// entries array.
				int rowNumber = 0;
				while (rd.Read())
				{
					rowNumber++;
					JObject entry = new JObject();
					if (rowNumber == 1)
					{
						// firstRef and sharedRef hold the same column value; sharedRef is placed
						// under two model keys and two financeEntity keys.
						JObject firstRef = new JObject();
						firstRef.Add(Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758616682), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551455069)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(936446317 << 2 ^ -549147976), firstRef);
						JObject sharedRef = new JObject();
						sharedRef.Add(Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513664488), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551455069)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895243156), sharedRef);
						model.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879473979), Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668923756));
						model.Add(Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -149138), sharedRef);
						JObject thirdRef = new JObject();
						thirdRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-222785620)) ^ 222786648), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232581164)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15274847), thirdRef);
						model.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553237707), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551477429)]));
						JObject fourthRef = new JObject();
						fourthRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487482706), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050425032)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(446273902 ^ 446204942), fourthRef);
						JObject fifthRef = new JObject();
						fifthRef.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401178078), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014913322)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298947524), fifthRef);
						JObject sixthRef = new JObject();
						sixthRef.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275197803), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375016847)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025756424), sixthRef);
						JObject seventhRef = new JObject();
						seventhRef.Add(Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787224607), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788234249)]));
						model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035374020), seventhRef);
						JObject staffRef = new JObject();
						// The staff reference is an integer looked up from staffKey through
						// ErpGateway.QueryFirstInt, not a column of the row.
						staffRef.Add(Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936251118), ErpGateway.QueryFirstInt(staffKey));
						model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883831029), staffRef);
						model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259704168), staffRef);
						JObject eighthRef = new JObject();
						eighthRef.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958321938), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853132952)]));
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518617167), sharedRef);
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563630776), sharedRef);
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307774564), eighthRef);
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557328554), true);
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(-1482642865 ^ -1482571839), Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511305050));
						JObject billRef = new JObject();
						// This reference is filled from ErpGateway.FindBillNumber(baseNumber)
						// rather than from the row.
						billRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(922480922 - -296287536) ^ 1218767430), ErpGateway.FindBillNumber(baseNumber));
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944630897), billRef);
						JObject ninthRef = new JObject();
						ninthRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100556465), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222220512)]));
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-788213537)) ^ 788260327), ninthRef);
						JObject fixedRef = new JObject();
						fixedRef.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1057489755 - -204641045) ^ 1262098684), Resources.StringDecoder.urBtFrITOD(-810081490 ^ -810046080));
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19580712), fixedRef);
						double headRate = Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758593880)]);
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275163553), headRate);
						financeEntity.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247521770), true);
						// financeEntity is added to the model once it is complete on row 1.
						model.Add(Resources.StringDecoder.urBtFrITOD(586015962 ^ 585953642), financeEntity);
						// Extra header fields come from column names. A name starting with the
						// first two-letter prefix adds the rest of the name as a plain string key;
						// a name starting with the second prefix adds the rest as a key holding an
						// object with one value. Every column name must be at least two characters
						// long, or Substring throws.
						for (int i = 0; i < rd.FieldCount; i++)
						{
							string fieldName = rd.GetName(i);
							if (fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223363149))
							{
								// JObject.Add throws when the key already exists, so a stripped
								// name must not repeat a key added earlier.
								model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(rd[fieldName]));
							}
							if (fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952956263))
							{
								JObject fieldRef = new JObject();
								fieldRef[Resources.StringDecoder.urBtFrITOD(-982309192 ^ -982310220)] = Convert.ToString(rd[fieldName]);
								model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
							}
						}
					}
					// Every detail row, including row 1, becomes one entry object.
					entry.Add(Resources.StringDecoder.urBtFrITOD(420268606 << 5 ^ 563724596), Resources.StringDecoder.urBtFrITOD(437428798 ^ 437414146));
					JObject materialRef = new JObject();
					materialRef.Add(Resources.StringDecoder.urBtFrITOD(463176879 ^ 463175843), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264324469)]));
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734191466), materialRef);
					// The return value is discarded, so a false result does not stop this entry
					// from being built.
					ErpGateway.TryLoadBill2(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222168158), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549437542)]), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651135872)]), IntSettings2.PollIntervalMs);
					// channelRef and endpointRef come from StringSettings and are the same for
					// every entry; channelRef is placed under three keys.
					JObject channelRef = new JObject();
					channelRef.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401178078), StringSettings.ChannelName);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695275600), channelRef);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -204018612), channelRef);
					JObject endpointRef = new JObject();
					endpointRef.Add(Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164411234), StringSettings.EndpointUrl);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33176349), endpointRef);
					// quantity is written under eight keys and baseQuantity under five, so both
					// columns feed several fields at once.
					double quantity = Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259731664)]);
					double baseQuantity = Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487512086)]);
					entry.Add(Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241983245), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511238602), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19618906), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508591726), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623794984), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232521990), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066762923), quantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456970976), quantity);
					JObject unitRef = new JObject();
					unitRef.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518636203), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241907603)]));
					entry.Add(Resources.StringDecoder.urBtFrITOD(539804118 ^ 539801822), unitRef);
					JObject fixedEntryRef = new JObject();
					fixedEntryRef.Add(Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144081081), Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264234007));
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1375058067 ^ -1375040531), fixedEntryRef);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967469162), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758613342)]));
					// Net price is the row's price divided by one plus the tax percent over 100.
					// For example, 113 with a tax of 13 gives 113 / 1.13 = 100.
					double netPrice = Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(-(224897777) ^ -224855499)]) / (1.0 + Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(51857068 - 526615493 ^ -474747997)]) / 100.0);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014910776), netPrice);
					// A net price of exactly 0 adds a flag set to true; any other value adds a
					// flag set to false.
					if (netPrice == 0.0)
					{
						entry.Add(Resources.StringDecoder.urBtFrITOD(1264330365 ^ 1264380729), true);
					}
					else
					{
						entry.Add(Resources.StringDecoder.urBtFrITOD(-1025690180 ^ -1025640200), false);
					}
					// This value and its companion column are sent only when the value is not
					// empty. Convert.ToString of DBNull returns an empty string, so a null column
					// also leaves them out.
					string optionalValue = Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(245029868 ^ 245019934)]);
					if (optionalValue != "")
					{
						entry.Add(Resources.StringDecoder.urBtFrITOD(245029868 ^ 245015358), optionalValue);
						entry.Add(Resources.StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631596678), Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967504588)]));
					}
					// A second optional value is wrapped in a reference object and is likewise
					// skipped when empty.
					optionalValue = Convert.ToString(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149409393)]);
					if (optionalValue != "")
					{
						JObject optionalRef = new JObject();
						optionalRef.Add(Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65412192), optionalValue);
						entry.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889532637), optionalRef);
					}
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833201537), baseQuantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(951930285 ^ 951943515), baseQuantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33181519), baseQuantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740416855), channelRef);
					entry.Add(Resources.StringDecoder.urBtFrITOD(~-1186437358 ^ 1186369113), baseQuantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2039083828 + 1938528375) ^ -100617335), baseQuantity);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668860068), false);
					entry.Add(Resources.StringDecoder.urBtFrITOD(1295153676 ^ 1295169196), Resources.StringDecoder.urBtFrITOD(1612404971 ^ 1612400577));
					entry.Add(Resources.StringDecoder.urBtFrITOD(1824279551 ^ 1824294535), baseRef);
					double price = Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(-1967494588 ^ -1967471234)]);
					entry.Add(Resources.StringDecoder.urBtFrITOD(751647727 ^ 751695553), price);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1461891257 ^ -1461954489), price);
					// Convert.ToInt16 rounds a fractional tax to the nearest whole number, with
					// halves going to even. So 13.5 becomes 14 and 12.5 becomes 12, and the entry
					// gets the rounded percent.
					short taxPercent = Convert.ToInt16(rd[Resources.StringDecoder.urBtFrITOD(unchecked(51857068 - 526615493) ^ -474747997)]);
					entry.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308639704), taxPercent);
					// Weight is a column value with tax removed using the rounded percent, and
					// Tolerance is Weight times another column. For example, 226 with a tax of 13
					// gives 200, and 200 times 3 gives 600. Both are stored in SessionState and
					// overwritten on every row.
					SessionState.Weight = Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976653523)]) / (1.0 + Convert.ToInt16(rd[Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626384041)]) / 100.0);
					SessionState.Tolerance = SessionState.Weight * Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19539742)]);
					entry.Add(Resources.StringDecoder.urBtFrITOD(446273902 ^ 446256354), SessionState.Weight);
					entry.Add(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804434715), SessionState.Tolerance);
					entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36411566), Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050422936)]));
					entry.Add(Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740421123), Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551456115)]));
					entry.Add(Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638992687), Convert.ToDouble(rd[Resources.StringDecoder.urBtFrITOD(1241922757 ^ 1241944985)]));
					// The source kind picks which lookup runs for this row. A kind matching none
					// of the three adds no source link.
					string sourceKind = rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487491356)].ToString();
					if (sourceKind == Resources.StringDecoder.urBtFrITOD(1506986634 ^ 1506966662))
					{
						// The return value is discarded. The link fields below are added only if
						// SessionState.StartTicks is non-zero after the call.
						ErpGateway.TryLoadInventory(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-1386725872 + -1758807913) ^ 1149406431)].ToString(), Convert.ToInt64(rd[Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066741213)]), rd[Resources.StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15481753)].ToString());
						if (SessionState.StartTicks != 0L)
						{
							// For this kind, the first two link fields take a row column and
							// SessionState.EndTicks, whereas the other branches use sourceBillNo
							// and sourceEntrySeq.
							entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247505080), rd[Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24621524)].ToString());
							entry.Add(Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050538332), SessionState.EndTicks);
							entry.Add(Resources.StringDecoder.urBtFrITOD(1604961519 ^ 1604899759), Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895245010));
							entry.Add(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456971224), rd[Resources.StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727841227)].ToString());
							entry.Add(Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076100773), Convert.ToInt32(rd[Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259728626)]));
							// links holds a single object carrying the two source ids,
							// SessionState.TaxRate and baseQuantity.
							JArray links = new JArray();
							JObject link = new JObject();
							// Sets SessionState.TaxRate from the source line identified by
							// StartTicks and EndTicks, or to 0 when there is not exactly one
							// match. The link built next reads it.
							QuerySourceQtyForInventory(SessionState.StartTicks, SessionState.EndTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459359627), Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086252471));
							link.Add(Resources.StringDecoder.urBtFrITOD(~-1307809919 ^ 1307742088), Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853129940));
							link.Add(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557363828), SessionState.StartTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758550026), SessionState.EndTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456968228), SessionState.TaxRate);
							link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1883824131)) ^ 1883896033), baseQuantity);
							links.Add(link);
							entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922442336), links);
						}
					}
					else if (sourceKind == Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508592248))
					{
						// On a single match, FindBillIdentityForEntry fills StartTicks, EndTicks,
						// sourceBillNo and sourceEntrySeq; otherwise it zeroes them, so a miss
						// skips the link block. A failed login leaves the values from the previous
						// row in place.
						FindBillIdentityForEntry(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-35452886 - -1769654514) ^ 1734191972)].ToString(), Convert.ToInt64(rd[Resources.StringDecoder.urBtFrITOD(~-836359424 ^ 836349563)]), rd[Resources.StringDecoder.urBtFrITOD(-1014904730 ^ -1014898322)].ToString());
						if (SessionState.StartTicks != 0L)
						{
							entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735767886), sourceBillNo);
							entry.Add(Resources.StringDecoder.urBtFrITOD(1740485071 ^ 1740466087), sourceEntrySeq);
							entry.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958383710), Resources.StringDecoder.urBtFrITOD(1314915865 ^ 1314984469));
							entry.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217369447), rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-551428635)) ^ 551442531)].ToString());
							entry.Add(Resources.StringDecoder.urBtFrITOD(-1384095688 ^ -1384024256), Convert.ToInt32(rd[Resources.StringDecoder.urBtFrITOD(unchecked(-(-1232592190)) ^ 1232578490)]));
							JArray links = new JArray();
							JObject link = new JObject();
							// Runs just before the link is built, so the TaxRate placed in it
							// belongs to this row's source line.
							QuerySourceQtyForEntry(SessionState.StartTicks, SessionState.EndTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-877505358 - 1572050924) ^ 1845472076), Resources.StringDecoder.urBtFrITOD(-1223389719 ^ -1223322463));
							link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591086738), Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518703061));
							link.Add(Resources.StringDecoder.urBtFrITOD(-570659787 ^ -570592255), SessionState.StartTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222235154), SessionState.EndTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(308656770 ^ 308584990), SessionState.TaxRate);
							link.Add(Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958384640), baseQuantity);
							links.Add(link);
							entry.Add(Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833197785), links);
						}
					}
					else if (sourceKind == Resources.StringDecoder.urBtFrITOD(245029868 ^ 244977562))
					{
						// Same steps as the branch above, using FindBillIdentity and
						// QuerySourceQtyForBill.
						FindBillIdentity(rd[Resources.StringDecoder.urBtFrITOD(-936252426 ^ -936275570)].ToString(), Convert.ToInt64(rd[Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895295066)]), rd[Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120612887)].ToString());
						if (SessionState.StartTicks != 0L)
						{
							entry.Add(Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217385555), sourceBillNo);
							entry.Add(Resources.StringDecoder.urBtFrITOD(437428798 ^ 437417046), sourceEntrySeq);
							entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(718374578)) ^ -718311922), Resources.StringDecoder.urBtFrITOD(-1833269755 ^ -1833282957));
							entry.Add(Resources.StringDecoder.urBtFrITOD(564799343 ^ 564867087), rd[Resources.StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144103117)].ToString());
							entry.Add(Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456971200), Convert.ToInt32(rd[Resources.StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93276252)]));
							JArray links = new JArray();
							JObject link = new JObject();
							QuerySourceQtyForBill(SessionState.StartTicks, SessionState.EndTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(463176879 ^ 463115045), Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879511491));
							link.Add(Resources.StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895204136), Resources.StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298909152));
							link.Add(Resources.StringDecoder.urBtFrITOD(unchecked(1877634282 - -681587196) ^ -1735686446), SessionState.StartTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(-845747266 ^ -845679662), SessionState.EndTicks);
							link.Add(Resources.StringDecoder.urBtFrITOD(-74199989 ^ -74263337), SessionState.TaxRate);
							link.Add(Resources.StringDecoder.urBtFrITOD(-758617702 ^ -758550152), baseQuantity);
							links.Add(link);
							entry.Add(Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120535101), links);
						}
					}
					// Extra entry fields follow the same two-prefix rule as the header fields,
					// applied to every row.
					for (int i = 0; i < rd.FieldCount; i++)
					{
						string fieldName = rd.GetName(i);
						if (fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(unchecked(-27575765 + -8800791) ^ -36401938))
						{
							entry.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(rd[fieldName]));
						}
						if (fieldName.Substring(0, 2) == Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513674470))
						{
							JObject fieldRef = new JObject();
							fieldRef[Resources.StringDecoder.urBtFrITOD(437428798 ^ 437429810)] = Convert.ToString(rd[fieldName]);
							entry.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
						}
					}
					entries.Add(entry);
				}
				// entries is added to the model, and the model to the request, only after every
				// row has been read.
				model.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535260456), entries);
				request.Add(Resources.StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222172630), model);
				string json = request.ToString(Formatting.None);
				// One fixed substring in the serialized JSON is replaced with another before
				// sending, which affects every key and value that contains it.
				json = json.Replace(Resources.StringDecoder.urBtFrITOD(1321775076 ^ 1321784046), Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275166807));
				// Save takes the form id and the JSON text and returns a JSON result; a nested
				// success flag in that result decides the next step.
				string saveResult = client.Save(formId, json);
				JObject result = JObject.Parse(saveResult);
				bool isSuccess = Extensions.Value<bool>((IEnumerable<JToken>)result[Resources.StringDecoder.urBtFrITOD(47627905 + -1307333367 ^ -1259705244)][Resources.StringDecoder.urBtFrITOD(-2039083828 + 1938528375 ^ -100556099)][Resources.StringDecoder.urBtFrITOD(378943817 ^ 378941783)]);
				if (isSuccess)
				{
					// On success, the new id and the number of the first saved entity are read
					// from the result. That number, wrapped in fixed text, becomes the argument
					// for Submit and Audit.
					int savedId = Extensions.Value<int>((IEnumerable<JToken>)result[Resources.StringDecoder.urBtFrITOD(-2039083828 + 1938528375 ^ -100556115)][Resources.StringDecoder.urBtFrITOD(-(1591876197) ^ -1591875647)]);
					JArray savedEntities = JArray.Parse(result[Resources.StringDecoder.urBtFrITOD(463176879 ^ 463176513)][Resources.StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1638932127)].ToString());
					string savedNumber = savedEntities[0][Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401173246)].ToString();
					result = JObject.Parse(client.Submit(formId, Resources.StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264228717) + savedNumber + Resources.StringDecoder.urBtFrITOD(437428798 ^ 437430972)));
					// Audit runs only after Submit succeeds. If Submit fails, result still holds
					// the Submit response, so the next check also fails and that response's errors
					// are reported.
					if (Extensions.Value<bool>((IEnumerable<JToken>)result[Resources.StringDecoder.urBtFrITOD(47627905 + -1307333367 ^ -1259705244)][Resources.StringDecoder.urBtFrITOD(-2039083828 + 1938528375 ^ -100556099)][Resources.StringDecoder.urBtFrITOD(378943817 ^ 378941783)]))
					{
						result = JObject.Parse(client.Audit(formId, Resources.StringDecoder.urBtFrITOD(unchecked(2006814897 - -619221261) ^ -1668929030) + savedNumber + Resources.StringDecoder.urBtFrITOD(-(718374578) ^ -718379374)));
					}
					// When Submit succeeded, this reads the Audit result. Only a successful Audit
					// logs the id and number and returns true.
					if (Extensions.Value<bool>((IEnumerable<JToken>)result[Resources.StringDecoder.urBtFrITOD(47627905 + -1307333367 ^ -1259705244)][Resources.StringDecoder.urBtFrITOD(-2039083828 + 1938528375 ^ -100556099)][Resources.StringDecoder.urBtFrITOD(378943817 ^ 378941783)]))
					{
						TextBox txtlog = OwnerForm.txtlog;
						txtlog.Text = txtlog.Text + Resources.StringDecoder.urBtFrITOD(-958320926 ^ -958323204) + savedId + Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120604207) + savedNumber + Resources.StringDecoder.urBtFrITOD(1164412270 ^ 1164412768);
						// With SessionState.IsPosted set, the log is scrolled to the end and tab 1
						// is shown after each saved bill.
						if (SessionState.IsPosted)
						{
							OwnerForm.txtlog.Focus();
							OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);
							OwnerForm.txtlog.ScrollToCaret();
							OwnerForm.MainTabControl.SelectedIndex = 1;
						}
						return true;
					}
				}
				// Reached when Save, Submit or Audit reports failure; result then holds that
				// failed response.
				TextBox txtAbort = OwnerForm.TxtAbort;
				txtAbort.Text = txtAbort.Text + billNo + Resources.StringDecoder.urBtFrITOD(unchecked(-(-1035356050)) ^ 1035355548);
				// Only the first error's message is shown; any further errors in the array are
				// ignored.
				JArray errors = JArray.Parse(result[Resources.StringDecoder.urBtFrITOD(-459297281 ^ -459298287)][Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891464735)][Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804361731)].ToString());
				string errorMessage = errors[0][Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -146180)].ToString();
				OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + Resources.StringDecoder.urBtFrITOD(51857068 - 526615493 ^ -474750409) + errorMessage + Resources.StringDecoder.urBtFrITOD(922480922 - -296287536 ^ 1218767940);
				OwnerForm.MainTabControl.SelectedIndex = 2;
				return false;
			}
		}

		/// <summary>
		/// Looks up one source line in the cloud by keyValue, lineId and matchValue through
		/// ExecuteBillQuery. Exactly one result row puts its first four columns into
		/// SessionState.StartTicks, SessionState.EndTicks, sourceBillNo and sourceEntrySeq and
		/// returns true. Zero or several rows reset all four to 0 or empty and return false. A
		/// failed login returns false without touching them, so they keep what the previous call
		/// left.
		/// </summary>
		public bool FindBillIdentity(string keyValue, long lineId, string matchValue)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string strUserLogin = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int LoginCode = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(strUserLogin)[Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19681250)]);
			if (LoginCode != 1)
			{
				return false;
			}
			string formId = Resources.StringDecoder.urBtFrITOD(unchecked(-(1487481694)) ^ -1487535916);
			string fieldKeys = Resources.StringDecoder.urBtFrITOD(-516919413 ^ -516852341);
			// The filter joins the three arguments into fixed text, with lineId written in its
			// default number format.
			string filter = Resources.StringDecoder.urBtFrITOD(-12474357 ^ -12462631) + keyValue + Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511281718) + lineId + Resources.StringDecoder.urBtFrITOD(672908641 ^ 672849667) + matchValue + Resources.StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718623820);
			JObject objFormBody = new JObject();
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(550157192 - 516962601) ^ 33225755), formId);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -151364), fieldKeys);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511281734), filter);
			// The query body carries the literal FID and three zero settings alongside the form
			// id, field list and filter.
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-122797193 ^ -122798607), "FID");
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623833180), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19673934), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889533303), 0);
			string stExecuteBillQuery = objFormBody.ToString(Formatting.None);
			List<List<object>> LstObjQuery = client.ExecuteBillQuery(stExecuteBillQuery);
			int CntObjQuery = LstObjQuery.Count;
			// Two or more rows are treated the same as none.
			if (CntObjQuery == 1)
			{
				List<object> colx = LstObjQuery[0];
				// The field list must return at least four columns, or indexing colx throws.
				SessionState.StartTicks = Convert.ToInt64(colx[0]);
				SessionState.EndTicks = Convert.ToInt64(colx[1]);
				sourceBillNo = Convert.ToString(colx[2]);
				sourceEntrySeq = Convert.ToInt64(colx[3]);
				return true;
			}
			SessionState.StartTicks = 0L;
			SessionState.EndTicks = 0L;
			sourceBillNo = "";
			sourceEntrySeq = 0L;
			return false;
		}

		/// <summary>
		/// Same lookup as FindBillIdentity, but against another form with its own field list and
		/// filter text. Results go to the same four places under the same one-row rule, so
		/// whichever of the two methods ran last decides what SaveBill reads.
		/// </summary>
		public bool FindBillIdentityForEntry(string keyValue, long lineId, string matchValue)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string strUserLogin = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int LoginCode = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(strUserLogin)[Resources.StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643457053)]);
			if (LoginCode != 1)
			{
				return false;
			}
			string formId = Resources.StringDecoder.urBtFrITOD(unchecked(-(643147530)) ^ -643085062);
			string fieldKeys = Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65471226);
			string filter = Resources.StringDecoder.urBtFrITOD(1340944928 ^ 1340952562) + keyValue + Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944676295) + lineId + Resources.StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -207734) + matchValue + Resources.StringDecoder.urBtFrITOD(-853083340 ^ -853024362);
			JObject objFormBody = new JObject();
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24622576), formId);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-553220053 ^ -553191809), fieldKeys);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1557292096 ^ 1557273130), filter);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(247494372)) ^ -247466086), "FID");
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1879443545 ^ 1879471865), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-976626665 ^ -976641363), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1651179206 ^ 1651146760), 0);
			string stExecuteBillQuery = objFormBody.ToString(Formatting.None);
			List<List<object>> LstObjQuery = client.ExecuteBillQuery(stExecuteBillQuery);
			int CntObjQuery = LstObjQuery.Count;
			if (CntObjQuery == 1)
			{
				List<object> colx = LstObjQuery[0];
				SessionState.StartTicks = Convert.ToInt64(colx[0]);
				SessionState.EndTicks = Convert.ToInt64(colx[1]);
				sourceBillNo = Convert.ToString(colx[2]);
				sourceEntrySeq = Convert.ToInt64(colx[3]);
				return true;
			}
			SessionState.StartTicks = 0L;
			SessionState.EndTicks = 0L;
			sourceBillNo = "";
			sourceEntrySeq = 0L;
			return false;
		}

		/// <summary>
		/// Sets SessionState.TaxRate from column 0 of the single row matching billId and entryId,
		/// or to 0.0 when there are none or several. A failed login returns early and leaves
		/// TaxRate unchanged. SaveBill passes SessionState.StartTicks and EndTicks as the two ids
		/// and reads TaxRate straight afterwards.
		/// </summary>
		private void QuerySourceQtyForInventory(long billId, long entryId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string strUserLogin = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int LoginCode = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(strUserLogin)[Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549443452)]);
			if (LoginCode != 1)
			{
				return;
			}
			string formId = Resources.StringDecoder.urBtFrITOD(unchecked(1642778868 - -1699258887) ^ -952908553);
			string fieldKeys = Resources.StringDecoder.urBtFrITOD(-891464673 ^ -891531443);
			// The two ids are appended to fixed filter text, with nothing following entryId.
			string filter = Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066781349) + billId + Resources.StringDecoder.urBtFrITOD(1787225619 ^ 1787176799) + entryId;
			JObject objFormBody = new JObject();
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770626308), formId);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1889502137 ^ 1889533421), fieldKeys);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-(-1922514242)) ^ 1922515752), filter);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(~-2086189176 ^ 2086192881), "FID");
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1401177042 ^ -1401175410), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(47627905 + -1307333367) ^ -1259727568), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1513663460 ^ 1513674026), 0);
			string stExecuteBillQuery = objFormBody.ToString(Formatting.None);
			List<List<object>> LstObjQuery = client.ExecuteBillQuery(stExecuteBillQuery);
			int CntObjQuery = LstObjQuery.Count;
			if (CntObjQuery == 1)
			{
				List<object> colx = LstObjQuery[0];
				SessionState.TaxRate = Convert.ToDouble(colx[0]);
			}
			else
			{
				SessionState.TaxRate = 0.0;
			}
		}

		/// <summary>
		/// Same as QuerySourceQtyForInventory, but queried against another form with its own filter
		/// text.
		/// </summary>
		private void QuerySourceQtyForEntry(long billId, long entryId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string strUserLogin = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int LoginCode = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(strUserLogin)[Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908130425)]);
			if (LoginCode != 1)
			{
				return;
			}
			string formId = Resources.StringDecoder.urBtFrITOD(-217439239 ^ -217368587);
			string fieldKeys = Resources.StringDecoder.urBtFrITOD(unchecked(-(1535323844)) ^ -1535260094);
			string filter = Resources.StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764889271) + billId + Resources.StringDecoder.urBtFrITOD(-1549443950 ^ -1549514914) + entryId;
			JObject objFormBody = new JObject();
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-15295715 ^ -15276711), formId);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076008841), fieldKeys);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1770644296 ^ -1770626350), filter);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(1437600474 ^ -1894121271 ^ -626363243), "FID");
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(629256133 + -1749863140) ^ -1120626111), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(245029868 ^ 245015894), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1804364295 ^ -1804342473), 0);
			string stExecuteBillQuery = objFormBody.ToString(Formatting.None);
			List<List<object>> LstObjQuery = client.ExecuteBillQuery(stExecuteBillQuery);
			int CntObjQuery = LstObjQuery.Count;
			if (CntObjQuery == 1)
			{
				List<object> colx = LstObjQuery[0];
				SessionState.TaxRate = Convert.ToDouble(colx[0]);
			}
			else
			{
				SessionState.TaxRate = 0.0;
			}
		}

		/// <summary>
		/// Same one-row rule again, used for the third source kind; TaxRate falls back to 0.0 when
		/// there is not exactly one match.
		/// </summary>
		private void QuerySourceQtyForBill(long billId, long entryId)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
			string strUserLogin = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
			int LoginCode = Extensions.Value<int>((IEnumerable<JToken>)JObject.Parse(strUserLogin)[Resources.StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275199345)]);
			if (LoginCode != 1)
			{
				return;
			}
			string formId = Resources.StringDecoder.urBtFrITOD(1050486580 ^ 1050538818);
			string fieldKeys = Resources.StringDecoder.urBtFrITOD(1456900792 ^ 1456969392);
			string filter = Resources.StringDecoder.urBtFrITOD(unchecked(-678514653 - -1189823497) ^ 511273424) + billId + Resources.StringDecoder.urBtFrITOD(-549623992 << 4 ^ -203987654) + entryId;
			JObject objFormBody = new JObject();
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(~-1508531829 ^ 1508515888), formId);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(~1518635174 ^ -1518663411), fieldKeys);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1066751833 ^ -1066740019), filter);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(-2094072618 - 505633302) ^ 1695276102), "FID");
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(unchecked(399096865 + -990121865) ^ -591015368), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(-1076029917 ^ -1076008807), 0);
			objFormBody.Add(Resources.StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65431198), 0);
			string stExecuteBillQuery = objFormBody.ToString(Formatting.None);
			List<List<object>> LstObjQuery = client.ExecuteBillQuery(stExecuteBillQuery);
			int CntObjQuery = LstObjQuery.Count;
			if (CntObjQuery == 1)
			{
				List<object> colx = LstObjQuery[0];
				SessionState.TaxRate = Convert.ToDouble(colx[0]);
			}
			else
			{
				SessionState.TaxRate = 0.0;
			}
		}
	}
}
