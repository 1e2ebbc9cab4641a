/*
 * Reads bills staged in an OLE DB database and posts each one to a K3 Cloud server through its Web
 * API client, reporting progress and errors on the owning form. RunImport first checks that the
 * staged table has the expected columns. It then optionally checks that the records those rows
 * reference exist in the ERP, and finally calls ImportBill for each row of a bill list. ImportBill
 * builds a JSON request from the bill's staged lines and saves it, then submits and audits the
 * saved bill. For each line it sets direction, then calls QueryLinkSource and one of the two
 * linked-entry queries; these pass results back through instance fields and SessionState, so that
 * call order must be kept.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using App.IntSettings;
using Newtonsoft.Json.Linq;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using App.Records;
using ApiModel;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;

using Newtonsoft.Json;


using Resources;
namespace DataImport7
{
/// <summary>
/// Holds the owning form and the per-line values that ImportBill and QueryLinkSource pass between
/// each other. ParentForm must be assigned before RunImport, since every step writes to its
/// controls.
/// </summary>
sealed class K3CloudImporter
{
public K3Cloud数据接口.MainForm ParentForm;

/// <summary>
/// Built on first use and kept for the process lifetime, since it is static. It maps each decoded
/// column name to the slot number used by the switch in RunImport.
/// </summary>
private static Dictionary<string, int> columnIndexes;

/// <summary>
/// Set by QueryLinkSource from the third column of its single result row, or to an empty string
/// when any other number of rows comes back. ImportBill copies it into the line's link fields.
/// </summary>
private string linkedBillNo;

/// <summary>
/// Set together with linkedBillNo from the fourth column of the same row, or to 0 when no single
/// row matched.
/// </summary>
private long linkedEntryId;

/// <summary>
/// Chosen per line in ImportBill: 1 for a negative quantity, 0 otherwise, and -1 when a marker
/// column matches a fixed value, which overrides the sign. QueryLinkSource reads it to pick the
/// form and filter it queries, and ImportBill reads it again to pick which link fields to write.
/// </summary>
private long direction;
/// <summary>
/// Runs the import in three phases on the UI thread: a column check, an optional lookup check
/// against the ERP, then one ImportBill call per bill. A failure in either of the first two phases
/// stops the run before anything is saved. A failure in the last phase is logged, and the loop
/// moves on to the next bill.
/// </summary>
public void RunImport()
{



// processed counts bills handled so far, including failed ones. total is reused, first for the
// staged row count and then for the bill count.
int processed = 0;
int total = 0;
double elapsed = 0;
DateTime startTime = default(DateTime);
bool ok = false;
// One flag per slot. A flag stays false unless a column name mapped to that slot turns up in the
// staged table.
bool[] columnFound = new bool[26];
// Stops with a warning when SessionState.RowCount is above 10 and flag 61 of
// SessionState.ValidFlags is not set. With 10 rows or fewer, the run goes ahead whatever the flag
// holds.
if (SessionState.RowCount > 10 && !SessionState.ValidFlags[61])
{
System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626390509), StringDecoder.Decode(1560397665 ^ 1560397637), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
return;
}
// Kept so that the elapsed time can be shown in the status label at the end.
startTime = DateAndTime.Now;
ParentForm.Lb.Visible = true;
// Both log boxes are cleared and given their opening lines before any query runs, so output from
// an earlier run does not mix with this one.
ParentForm.txtlog.Text = "";
ParentForm.Txterr.Text = "";
ParentForm.Lb.Text = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364647);
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(751647727 ^ 751431131);
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(586015962 ^ 586015874);
ParentForm.Txterr.Refresh();
ParentForm.txtlog.Text = ParentForm.txtlog.Text + StringDecoder.Decode(1508635977 ^ 1508844413);
ParentForm.txtlog.Text = ParentForm.txtlog.Text + StringDecoder.Decode(1604961519 ^ 1604961463);
ParentForm.txtlog.Refresh();
// ok is cleared by any missing column below, and it decides whether the run goes past the column
// check.
ok = true;
ParentForm.Lb.Refresh();
ParentForm.Refresh();
// SessionState.ServerVersion holds the OLE DB connection string used by every local query in this
// class.
using (OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
{
conn.Open();
// The query text is built from decoded fragments with SessionState.ClientVersion spliced between
// them. Every local query below follows the same pattern.
string sql = StringDecoder.Decode(-1076029917 ^ -1076029361);
sql = sql + StringDecoder.Decode(-1066751833 ^ -1066752477);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(1264330365 ^ 1264330987);
OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), conn);
OleDbDataReader reader = cmd.ExecuteReader();
DataTable table = new DataTable();
// Only the column schema of this result matters. The row count goes into total but is overwritten
// before it is ever shown.
table.Load(reader);
total = table.Rows.Count;

// Each column is looked up by name. Names not in the map are ignored, so extra columns never fail
// the check.
for (int i = 0; i <= (table.Columns.Count - 1); i++)
{
string columnName = table.Columns[i].ColumnName;
if (columnName != null)
{
// The map is filled inside the loop on the first non-null name, and later runs reuse the same
// instance.
if (columnIndexes == null)
{
Dictionary<string, int> map = new Dictionary<string, int>(24);
map.Add(StringDecoder.Decode(-1375058067 ^ -1375065611), 0);
map.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007032722), 1);
map.Add(StringDecoder.Decode(1651179206 ^ 1651175524), 2);
map.Add(StringDecoder.Decode(1557292096 ^ 1557308956), 3);
map.Add(StringDecoder.Decode(-516919413 ^ -516898631), 4);
map.Add(StringDecoder.Decode(-982309192 ^ -982300656), 5);
map.Add(StringDecoder.Decode(-936252426 ^ -936262914), 6);
map.Add(StringDecoder.Decode(~-1508531829 ^ 1508538160), 7);
map.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264254867), 8);
map.Add(StringDecoder.Decode(-1014904730 ^ -1014929572), 9);
map.Add(StringDecoder.Decode(-1482642865 ^ -1482685165), 10);
map.Add(StringDecoder.Decode(-9192908 >> 6 ^ -155586), 11);
map.Add(StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100551045), 12);
map.Add(StringDecoder.Decode(672908641 ^ 672902047), 13);
map.Add(StringDecoder.Decode(425400566 ^ 425359234), 14);
map.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275110407), 15);
map.Add(StringDecoder.Decode(-976626665 ^ -976702569), 16);
map.Add(StringDecoder.Decode(-1076029917 ^ -1076007845), 17);
map.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922516934), 18);
map.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551317855), 19);
map.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224904675), 20);
map.Add(StringDecoder.Decode(1411227564 ^ 1411185846), 21);
map.Add(StringDecoder.Decode(1612404971 ^ 1612435875), 22);
map.Add(StringDecoder.Decode(-1076029917 ^ -1076034205), 23);
columnIndexes = map;
}
int index;
// TryGetValue skips unknown names instead of throwing, so only mapped names mark a slot.
if (columnIndexes.TryGetValue(columnName, out index))
{
// Keep this switch and the one in the reporting loop below in step when adding or moving a column.
switch (index)
{
case 0:
{
columnFound[0] = true;
break;
}
case 1:
{
columnFound[1] = true;
break;
}
case 2:
{
columnFound[2] = true;
break;
}
case 3:
{
columnFound[3] = true;
break;
}
case 4:
{
columnFound[4] = true;
break;
}
case 5:
{
columnFound[5] = true;
break;
}
case 6:
{
columnFound[6] = true;
break;
}
case 7:
{
columnFound[7] = true;
break;
}
case 8:
{
columnFound[8] = true;
break;
}
case 9:
{
columnFound[9] = true;
break;
}
case 10:
{
columnFound[10] = true;
break;
}
case 11:
{
columnFound[11] = true;
break;
}
case 12:
{
columnFound[12] = true;
break;
}
case 13:
{
columnFound[13] = true;
break;
}
case 14:
{
columnFound[14] = true;
break;
}
case 15:
{
columnFound[15] = true;
break;
}
case 16:
{
columnFound[16] = true;
break;
}
case 17:
{
columnFound[17] = true;
break;
}
case 18:
{
columnFound[18] = true;
break;
}
case 19:
{
columnFound[20] = true;
break;
}
case 20:
{
columnFound[21] = true;
break;
}
case 21:
{
columnFound[22] = true;
break;
}
case 22:
{
columnFound[23] = true;
break;
}
case 23:
{
columnFound[24] = true;
break;
}
}
}
}
}
// Every flag still false after the scan appends its own decoded message to the error box and
// clears ok. The loop keeps going, so the user sees every missing column in one pass rather than
// only the first.
for (int i = 0; i <= (columnFound.Length - 1); i++)
{
if (!columnFound[i])
{
switch (i)
{
case 0:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222199140);
ok = false;
break;
}
case 1:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-1576200930 >> 6 ^ -24618222);
ok = false;
break;
}
case 2:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33197289);
ok = false;
break;
}
case 3:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-976626665 ^ -976675131);
ok = false;
break;
}
case 4:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005605536);
ok = false;
break;
}
case 5:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883803501);
ok = false;
break;
}
case 6:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(437428798 ^ 437423018);
ok = false;
break;
}
case 7:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487470894);
ok = false;
break;
}
case 8:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007032562);
ok = false;
break;
}
case 9:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591061904);
ok = false;
break;
}
case 10:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-853083340 ^ -853128610);
ok = false;
break;
}
case 11:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(1277692173 << 3 ^ 1631598676);
ok = false;
break;
}
case 12:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(751647727 ^ 751644343);
ok = false;
break;
}
case 13:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(446273902 ^ 446294410);
ok = false;
break;
}
case 14:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(1340944928 ^ 1340890540);
ok = false;
break;
}
case 15:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(2131130859 << 2 ^ -65487294);
ok = false;
break;
}
case 16:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(-(-222785620)) ^ 222699500);
ok = false;
break;
}
case 17:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623833446);
ok = false;
break;
}
case 18:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-810081490 ^ -810066712);
ok = false;
break;
}
case 20:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895222044);
ok = false;
break;
}
case 21:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-1804364295 ^ -1804344127);
ok = false;
break;
}
case 22:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895231932);
ok = false;
break;
}
case 23:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(1612404971 ^ 1612436217);
ok = false;
break;
}
case 24:
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(-570659787 ^ -570656331);
ok = false;
break;
}
}
}
}
// The table is disposed and the reader closed before the using block closes the connection.
table.Dispose();
reader.Close();
}
// When a column is missing, the run shows a message box, clears the status label, switches to the
// error tab (index 2) and returns without contacting the ERP.
if (!ok)
{
Interaction.MsgBox(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626391783), MsgBoxStyle.OkOnly, StringDecoder.Decode(-516919413 ^ -516919377));
ParentForm.Lb.Text = "";
ParentForm.Lb.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Refresh();
return;
}
ok = true;
// From here the log tab (index 1) is shown. TxtAbort is reset to a decoded line and later collects
// the numbers of bills whose save, submit or audit failed.
ParentForm.TxtAbort.Text = StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218748206);
ParentForm.MainTabControl.SelectedIndex = 1;
// The lookup check runs only when SessionState.IsApproved is set; otherwise the run goes straight
// to importing.
if (SessionState.IsApproved)
{
using (OleDbConnection conn = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
{
conn.Open();
// This is the first of six lookup queries. All six reuse this command by replacing CommandText,
// and each earlier reader is closed before the next ExecuteReader.
string sql = StringDecoder.Decode(308656770 ^ 308598118);
sql = sql + StringDecoder.Decode(751647727 ^ 751645875);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(-1644715538 ^ -1644712290);
OleDbCommand cmd = new OleDbCommand(Convert.ToString(sql), conn);
OleDbDataReader reader = cmd.ExecuteReader();
ParentForm.Lb.Text = StringDecoder.Decode(-74199989 ^ -74203619);
ParentForm.Lb.Refresh();
// Each row calls ErpGateway.TryLoadBill2 with a decoded key and two column values. A false result
// appends the row's identifying value to the error box, scrolls to it and clears ok. The loop
// still continues, so every missing record is listed.
while (reader.Read())
{
// Application.DoEvents keeps the form repainting between rows while the lookups run.
Application.DoEvents();
bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623804778), Convert.ToString(reader[StringDecoder.Decode(-1576200930 >> 6 ^ -24626442)]), Convert.ToString(reader[StringDecoder.Decode(-9192908 >> 6 ^ -220824)]), IntSettings2.BatchSize);
if (!found)
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554589) + Convert.ToString(reader[StringDecoder.Decode(-(247494372) ^ -247494722)]) + StringDecoder.Decode(1314915865 ^ 1314944127);
ParentForm.Txterr.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ok = false;
}
}
reader.Close();
// Same pattern as the first lookup, with its own decoded key and a fixed last argument of 1
// instead of IntSettings2.BatchSize.
sql = StringDecoder.Decode(1506986634 ^ 1507048086);
sql = sql + StringDecoder.Decode(-1770644296 ^ -1770646556);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626340115);
cmd.CommandText = Convert.ToString(sql);
reader = cmd.ExecuteReader();
ParentForm.Lb.Text = StringDecoder.Decode(~-2086189176 ^ 2086174043);
ParentForm.Lb.Refresh();
while (reader.Read())
{
Application.DoEvents();
bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005605178), Convert.ToString(reader[StringDecoder.Decode(308656770 ^ 308639966)]), Convert.ToString(reader[StringDecoder.Decode(1740485071 ^ 1740430927)]), 1);
if (!found)
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(539804118 ^ 539806774) + Convert.ToString(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727794159)]) + StringDecoder.Decode(420268606 << 5 ^ 563708544);
ParentForm.Txterr.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ok = false;
}
}
reader.Close();
// The third lookup also passes 1 as the last argument. Its error line carries the row value
// without a leading decoded prefix.
sql = StringDecoder.Decode(-1529850518 >> 1 ^ -764847379);
sql = sql + StringDecoder.Decode(1050486580 ^ 1050486888);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(539804118 ^ 539800344);
cmd.CommandText = Convert.ToString(sql);
reader = cmd.ExecuteReader();
ParentForm.Lb.Text = StringDecoder.Decode(936446317 << 2 ^ -549178686);
ParentForm.Lb.Refresh();
while (reader.Read())
{
Application.DoEvents();
bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-976626665 ^ -976630895), Convert.ToString(reader[StringDecoder.Decode(1508635977 ^ 1508613047)]), Convert.ToString(reader[StringDecoder.Decode(-1967494588 ^ -1967454780)]), 1);
if (!found)
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632115665)]) + StringDecoder.Decode(-1549443950 ^ -1549455766);
ParentForm.Txterr.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ok = false;
}
}
reader.Close();
// The fourth lookup passes IntSettings2.TimeoutSeconds as the last argument.
sql = StringDecoder.Decode(564799343 ^ 564877311);
sql = sql + StringDecoder.Decode(-1833269755 ^ -1833268903);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(1822474088 ^ 219201099 ^ 1639018985);
cmd.CommandText = Convert.ToString(sql);
reader = cmd.ExecuteReader();
ParentForm.Lb.Text = StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36404790);
ParentForm.Lb.Refresh();
while (reader.Read())
{
Application.DoEvents();
bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-27575765 + -8800791 ^ -36406308), Convert.ToString(reader[StringDecoder.Decode(-(643147530) ^ -643090558)]), Convert.ToString(reader[StringDecoder.Decode(1612404971 ^ 1612330859)]), IntSettings2.TimeoutSeconds);
if (!found)
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734204668) + Convert.ToString(reader[StringDecoder.Decode(1651179206 ^ 1651216818)]) + StringDecoder.Decode(300211582 >> 5 ^ 9328147);
ParentForm.Txterr.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ok = false;
}
}
reader.Close();
// The fifth lookup uses ErpGateway.QueryFirstValue instead of TryLoadBill2, and an empty string
// result counts as not found.
sql = StringDecoder.Decode(-74199989 ^ -74269337);
sql = sql + StringDecoder.Decode(1604961519 ^ 1604963251);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(-810081490 ^ -810134966);
cmd.CommandText = Convert.ToString(sql);
reader = cmd.ExecuteReader();
ParentForm.Lb.Text = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035417118);
ParentForm.Lb.Refresh();
while (reader.Read())
{
Application.DoEvents();
string value = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(1241922757 ^ 1241998757)]), StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895228224), Convert.ToString(reader[StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120564383)]));
if (value == "")
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(1277692173 << 3 ^ 1631602056) + Convert.ToString(reader[StringDecoder.Decode(990159936 >> 6 ^ 15551473)]) + StringDecoder.Decode(1651179206 ^ 1651216238);
ParentForm.Txterr.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ok = false;
}
}
reader.Close();
ParentForm.Refresh();
// The sixth lookup passes IntSettings2.PollIntervalMs as the last argument.
sql = StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535270682);
sql = sql + StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120605251);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(463176879 ^ 463204565);
cmd.CommandText = Convert.ToString(sql);
reader = cmd.ExecuteReader();
ParentForm.Lb.Text = StringDecoder.Decode(-891464673 ^ -891477831);
ParentForm.Lb.Refresh();
while (reader.Read())
{
Application.DoEvents();
bool found = ErpGateway.TryLoadBill2(StringDecoder.Decode(564799343 ^ 564801871), Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982315088)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138827530)]), IntSettings2.PollIntervalMs);
if (!found)
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(1241922757 ^ 1241919781) + Convert.ToString(reader[StringDecoder.Decode(~-1186437358 ^ 1186443749)]) + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591013842);
ParentForm.Txterr.Refresh();
ParentForm.MainTabControl.SelectedIndex = 2;
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ok = false;
}
}
reader.Close();
// Once all six lookups have run, any failure ends the run with a message box and the error tab
// selected. This way no bill is imported while a referenced record is missing.
if (!ok)
{
ParentForm.Lb.Text = "";
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(245029868 ^ 245027900);
ParentForm.Txterr.Refresh();
System.Windows.Forms.MessageBox.Show(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275196057), StringDecoder.Decode(936446317 << 2 ^ -549182064));
ParentForm.MainTabControl.SelectedIndex = 2;
return;
}
cmd.Dispose();
}
}

// Each row of the bill list supplies the five arguments of ImportBill.
using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
{
conn.Open();
string sql;
sql = StringDecoder.Decode(-9192908 >> 6 ^ -213764);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(425400566 ^ 425397528);
sql = sql + StringDecoder.Decode(-9192908 >> 6 ^ -148550);
sql = sql + StringDecoder.Decode(1604961519 ^ 1604956565);
sql = sql + StringDecoder.Decode(271989741 << 2 ^ 1088003526);
OleDbCommand cmd = new OleDbCommand(sql, conn);
OleDbDataReader reader = cmd.ExecuteReader();
DataTable table = new DataTable();
// The command is executed twice. The first result is loaded only to count rows for the progress
// bar, and the second reader is the one walked below.
table.Load(reader);
total = table.Rows.Count;
table.Dispose();
reader = cmd.ExecuteReader();
// With an empty list, the progress bar stays hidden, its Maximum is left untouched, and the loop
// below does not run.
if (total > 0)
{
ParentForm.ProgressIndicator.Maximum = total;
ParentForm.ProgressIndicator.Visible = true;
ParentForm.Lb.Visible = true;
}
while (reader.Read())
{
Application.DoEvents();
// The status text shows the 1-based position and the total. For example, processed 2 and total 5
// show 3 and 5 between the decoded fragments.
ParentForm.Lb.Text = StringDecoder.Decode(-12474357 ^ -12473929) + Convert.ToString(processed + 1) + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643470319) + Convert.ToString(total) + StringDecoder.Decode(-570659787 ^ -570680893);
ParentForm.Lb.Refresh();
// The bar is set to the number of bills finished before this one, so it reaches total - 1 on the
// last bill and is hidden after the loop.
ParentForm.ProgressIndicator.Value = processed;
ParentForm.ProgressIndicator.Refresh();
// A second message pump through the Visual Basic application base lets the updated label and bar
// paint before the ERP calls for this bill run.
new WindowsFormsApplicationBase().DoEvents();
// ImportBill writes its own success log. A false return only adds a line naming the bill and
// switches to the error tab here, and the next bill is still attempted.
if (!(ImportBill(Convert.ToString(reader[StringDecoder.Decode(-12474357 ^ -12531829)]), Convert.ToString(reader[StringDecoder.Decode(-810081490 ^ -810070602)]), Convert.ToString(reader[StringDecoder.Decode(-(247494372) ^ -247470148)]), Convert.ToString(reader[StringDecoder.Decode(-(-1922514242) ^ 1922511840)]), Convert.ToString(reader[StringDecoder.Decode(951930285 ^ 951919443)]))))
{
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(51857068 - 526615493 ^ -474755321) + Convert.ToString(reader[StringDecoder.Decode(-678514653 - -1189823497 ^ 511285900)]) + StringDecoder.Decode(1164412270 ^ 1164137260);
ParentForm.Txterr.Refresh();
ParentForm.Txterr.Focus();
ParentForm.Txterr.Select(ParentForm.Txterr.TextLength, 0);
ParentForm.Txterr.ScrollToCaret();
ParentForm.MainTabControl.SelectedIndex = 2;
}
ParentForm.Refresh();
// Incremented for failed bills as well, so it tracks position in the list, not the number of
// successful imports.
processed = processed + 1;
}
ParentForm.ProgressIndicator.Visible = false;
reader.Close();
}
// The difference between start and now is taken in the unit named by the decoded interval string.
// It is then divided by 60 and formatted with a decoded pattern for the status label.
elapsed = DateAndTime.DateDiff(StringDecoder.Decode(-1223389719 ^ -1223392293), startTime, System.DateTime.Now);
ParentForm.StatusLabel.Text = StringDecoder.Decode(1269474787 ^ 1269476315) + Strings.Format(elapsed / 60, StringDecoder.Decode(-459297281 ^ -459299907)) + StringDecoder.Decode(-553220053 ^ -553220495);
ParentForm.Lb.Text = StringDecoder.Decode(565976776 ^ 566006766);
ParentForm.Lb.Refresh();
}
/// <summary>
/// Builds and posts one bill. It reads the bill's staged lines and logs in, then assembles a
/// request with a header model, one entry per line and a finance row of totals, and calls Save,
/// Submit and Audit. It returns true only when all three succeed. A failed login returns false
/// silently; a failed save, submit or audit also adds the bill number to TxtAbort.
/// </summary>
private bool ImportBill(string orgCode, string billDate, string billNo, string partnerCode, string typeCode)
 {
System.Windows.Forms.TextBox log = ParentForm.txtlog;
// Each bill gets a timestamped log line before any query, so a bill that later fails still appears
// in the log.
log.Text = log.Text + Convert.ToString(System.DateTime.Now) + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643459003) + billNo + StringDecoder.Decode(1295153676 ^ 1295153154);
// Running sums over all lines of this bill, written into the finance row after the loop.
double totalAmount = 0;
double totalQty = 0;
using (OleDbConnection conn = new OleDbConnection(SessionState.ServerVersion))
{
conn.Open();
string sql;
// Staged lines are selected by organization code, bill number and partner code, each concatenated
// into the query text between decoded fragments.
sql = StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845375486);
sql = sql + SessionState.ClientVersion;
sql = sql + StringDecoder.Decode(-9192908 >> 6 ^ -213970);
sql = sql + orgCode;
sql = sql + StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035350474);
sql = sql + billNo;
sql = sql + StringDecoder.Decode(unchecked(-(247494372)) ^ -247540726);
sql = sql + partnerCode;
sql = sql + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551308859);
OleDbCommand cmd = new OleDbCommand(sql, conn);
OleDbDataReader reader = cmd.ExecuteReader();
// A new client is created and logged in for every bill. QueryLinkSource and the two linked-entry
// queries do the same again for every line.
Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
// The login reply is parsed as JSON and a decoded key is read as an int. Only the value 1 counts
// as success; any other value makes this method return false without a message.
int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(1321775076 ^ 1321774578)].Value<int>() ;
if (loginState == 1)
{
string formId;
formId = StringDecoder.Decode(149741408 ^ 149794186);
// updateFields stays empty, and returnFields holds one fixed decoded pair. Both go into the
// request unchanged.
JArray updateFields = new JArray();
JArray returnFields = new JArray();
JObject returnField = new JObject();
returnField.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218767898), StringDecoder.Decode(1277692173 << 3 ^ 1631600346));
returnFields.Add(returnField);
// Fixed request options: option2, option8 and option9 are empty strings, and the rest are decoded
// constants.
string option1 = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120606589) ;
string option2 = "" ;
string option3 = StringDecoder.Decode(-74199989 ^ -74199515) ;
string option4 = StringDecoder.Decode(-1223389719 ^ -1223389301);
string option5 = StringDecoder.Decode(-982309192 ^ -982309670);
string option6 = StringDecoder.Decode(463176879 ^ 463177421);
string option7 = StringDecoder.Decode(-853083340 ^ -853083818);
string option8 = "";
string option9 = "";
JObject request = new JObject();
request.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885878), updateFields);
request.Add(StringDecoder.Decode(-1375058067 ^ -1375058483), returnFields);
request.Add(StringDecoder.Decode(565976776 ^ 565976076), option1);
request.Add(StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883824865), option2);
request.Add(StringDecoder.Decode(-217439239 ^ -217439995), option3);
request.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875919), option4);
request.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591875883), option5);
request.Add(StringDecoder.Decode(420268606 << 5 ^ 563692714), option6);
request.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375662), option7);
request.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845411690), option8);
request.Add(StringDecoder.Decode(1411227564 ^ 1411226722), option9);
JObject model = new JObject();
int billId = 0;
// The bill id written into the model is always 0.
model.Add(StringDecoder.Decode(586015962 ^ 586018766), billId);
// The caller's bill number goes into the model only when SessionState.Priority is 0. With any
// other value, that field is left out of the request.
if (SessionState.Priority == 0)
{
model.Add(StringDecoder.Decode(-1375058067 ^ -1375063999), billNo);
}
string dateValue = billDate;
// The same bill date string is written under two keys.
model.Add(StringDecoder.Decode(1740485071 ^ 1740490449), dateValue);
model.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120566609), dateValue);
// One object wrapping orgCode is placed under three model keys and later under every entry.
JObject orgRef = new JObject();
string text = orgCode;
orgRef.Add(StringDecoder.Decode(1560397665 ^ 1560396653), text);
model.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035399286), orgRef);
model.Add(StringDecoder.Decode(-1944616155 ^ -1944656573), orgRef);
model.Add(StringDecoder.Decode(-459297281 ^ -459355261), orgRef);
JObject partnerRef = new JObject();
text = partnerCode;
partnerRef.Add(StringDecoder.Decode(-958320926 ^ -958321938), text);
model.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734124052), partnerRef);
model.Add(StringDecoder.Decode(-570659787 ^ -570613993), partnerRef);
JArray entries = new JArray();
long rowNo = 0;
// Each staged row becomes one entry. Header fields that depend on line data are taken from the
// first row only.
while (reader.Read())
{
rowNo = rowNo + 1;
// Each line amount is the product of two columns rounded to 2 places before it is added. For
// example, 3 × 1.111 = 3.333 adds 3.33. The value added to totalQty is not rounded.
totalAmount = totalAmount + Math.Round(System.Convert.ToDouble(reader[StringDecoder.Decode(-1770644296 ^ -1770605596)]) * Convert.ToDouble(reader[StringDecoder.Decode(1889502137 ^ 1889479819)]), 2);
totalQty = totalQty + Convert.ToDouble(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638968959)]);
JObject entry = new JObject();
// Header fields are added only while reading the first row, because JObject.Add throws on a
// duplicate key and each of these keys must appear once.
if (rowNo == 1)
{
JObject firstRef = new JObject();
text = Convert.ToString(reader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149409717) ]);
firstRef.Add(StringDecoder.Decode(1164412270 ^ 1164411234), text);
model.Add(StringDecoder.Decode(1411227564 ^ 1411246096), firstRef);
text = Convert.ToString(reader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735659118) ]);
JObject secondRef = new JObject();
secondRef.Add(StringDecoder.Decode(1824279551 ^ 1824280563), text);
model.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487427688), secondRef);
// This value comes from ErpGateway.QueryFirstValue, using a column of the row, a decoded key and
// orgCode. An empty result is sent as is.
text = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623892380)]), StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -953023643), orgCode);
JObject lookupRef = new JObject();
lookupRef.Add(StringDecoder.Decode(-936252426 ^ -936251398), text);
model.Add(StringDecoder.Decode(~1518635174 ^ -1518730227), lookupRef);
JObject typeRef = new JObject();
// ErpGateway.QueryFirstInt turns the typeCode argument into an integer id, which is wrapped and
// written under two keys.
int typeId = ErpGateway.QueryFirstInt(typeCode);
typeRef.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764923823), typeId);
model.Add(StringDecoder.Decode(-936252426 ^ -936251136), typeRef);
model.Add(StringDecoder.Decode(~-1307809919 ^ 1307804524), typeRef);
// partnerRef is placed under two more keys besides the two set earlier.
model.Add(StringDecoder.Decode(~-1307809919 ^ 1307756026), partnerRef);
model.Add(StringDecoder.Decode(1557292096 ^ 1557357526), partnerRef);
model.Add(StringDecoder.Decode(1241922757 ^ 1241995881), false);
text = Convert.ToString(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727837979) ]);
model.Add(StringDecoder.Decode(1506986634 ^ 1507047904), text);
model.Add(StringDecoder.Decode(-217439239 ^ -217365247), Convert.ToString(reader[StringDecoder.Decode(951930285 ^ 951856823)]));
text = Convert.ToString(reader[StringDecoder.Decode(1050486580 ^ 1050443360)]);
JObject thirdRef = new JObject();
thirdRef.Add(StringDecoder.Decode(~-1186437358 ^ 1186438369), text);
model.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764851163), thirdRef);
text = Convert.ToString(reader[StringDecoder.Decode(-1967494588 ^ -1967478760)]);
JObject fourthRef = new JObject();
fourthRef.Add(StringDecoder.Decode(1740485071 ^ 1740486083), text);
model.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626299639), fourthRef);
model.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511218456), fourthRef);
// A nested object is added as one header field. It combines the result of
// ErpGateway.FindBillNumber(orgCode), a fixed decoded pair and a numeric column of the first row.
JObject subObject = new JObject();
text = ErpGateway.FindBillNumber(orgCode);
JObject subRef = new JObject();
subRef.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005643372), text);
subObject.Add(StringDecoder.Decode(~-1508531829 ^ 1508566770), subRef);
JObject subRef2 = new JObject();
subRef2.Add(StringDecoder.Decode(1411227564 ^ 1411191072), StringDecoder.Decode(1889502137 ^ 1889471767));
subObject.Add(StringDecoder.Decode(564799343 ^ 564832739), subRef2);
double subValue = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-(-551428635)) ^ 551456041)]);
subObject.Add(StringDecoder.Decode(-1833269755 ^ -1833301821), subValue);
model.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643401031), subObject);
int fieldIndex = 0;
// Columns whose names start with one decoded two-character prefix go into the model as plain
// strings. Columns with the other prefix go in wrapped under the same key used by the other
// reference objects. In both cases the prefix is cut off to form the key. Every column name must
// be at least two characters long, or Substring(0, 2) throws, and the remaining name must not
// repeat a key already in the model.
for (fieldIndex = 0; fieldIndex <= reader.FieldCount - 1; fieldIndex++)
{
string fieldName;
fieldName = reader.GetName(fieldIndex);
if (fieldName.Substring(0, 2) == StringDecoder.Decode(-958320926 ^ -958310728))
{
model.Add(fieldName.Substring(2, fieldName.Length - 2), Convert.ToString(reader[fieldName]));
}
if (fieldName.Substring(0, 2) == StringDecoder.Decode(565976776 ^ 565995178))
{
JObject fieldRef = new JObject();
string refKey = StringDecoder.Decode(1560397665 ^ 1560396653) ;
string fieldValue = Convert.ToString(reader[fieldName]);
fieldRef[refKey] = fieldValue;
model.Add(fieldName.Substring(2, fieldName.Length - 2), fieldRef);
}
}
}
// From here, each row fills its own entry.
text = Convert.ToString(reader[StringDecoder.Decode(-15295715 ^ -15289835) ]);
JObject lineRef = new JObject();
lineRef.Add(StringDecoder.Decode(586015962 ^ 586014934), text);
entry.Add(StringDecoder.Decode(463176879 ^ 463207641), lineRef);
bool lineFound = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1644715538 ^ -1644709938), Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632100391)]), Convert.ToString(reader[StringDecoder.Decode(245029868 ^ 245085292)]), IntSettings2.PollIntervalMs);
// Three entry fields come from StringSettings rather than from the row, so every line of every
// bill gets the same values.
text = StringSettings.ProfileName;
JObject profileRef = new JObject();
profileRef.Add(StringDecoder.Decode(672908641 ^ 672907629), text);
entry.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643093644), profileRef);
// unitQty is written under two keys. baseQty becomes linkQty below and decides the direction.
double unitQty = Convert.ToDouble(reader[StringDecoder.Decode(1295153676 ^ 1295127734)]);
double baseQty = Convert.ToDouble(reader[StringDecoder.Decode(463176879 ^ 463146471)]);
entry.Add(StringDecoder.Decode(-1576200930 >> 6 ^ -24597316), unitQty);
entry.Add(StringDecoder.Decode(~971459849 ^ -971390616), unitQty);
text = StringSettings.EndpointUrl;
JObject endpointRef = new JObject();
endpointRef.Add(StringDecoder.Decode(-1578886959 ^ -1578885923), text);
entry.Add(StringDecoder.Decode(unchecked(-(-222785620)) ^ 222692324), endpointRef);
text = StringSettings.RegionCode;
JObject regionRef = new JObject();
regionRef.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232591154), text);
entry.Add(StringDecoder.Decode(463176879 ^ 463140705), regionRef);
// This is the price net of a percentage rate, rounded to 6 places. For example, 113 with a rate of
// 13 gives 113 / 1.13 = 100.
double netPrice = Math.Round(System.Convert.ToDouble(reader[StringDecoder.Decode(1506986634 ^ 1506960816)]) / (1d + System.Convert.ToDouble(reader[StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718693294)]) / 100d), 6);
entry.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638955405), netPrice);
double linePrice = System.Convert.ToDouble(reader[StringDecoder.Decode(1264330365 ^ 1264355655)]);
entry.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36422342), linePrice);
// A zero line price sets a decoded flag to true. Any other price, including a negative one, sets
// it to false.
if (linePrice == 0)
{
entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232503762), true);
}
else
{
entry.Add(StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232503762), false);
}
// Convert.ToInt16 throws when the column value lies outside the 16-bit range.
short lineFlag = System.Convert.ToInt16(reader[StringDecoder.Decode(-1025690180 ^ -1025696520)]);
entry.Add(StringDecoder.Decode(-1066751833 ^ -1066768899), lineFlag);
entry.Add(StringDecoder.Decode(629784192 >> 5 ^ 19737180), System.Convert.ToDouble(reader[StringDecoder.Decode(1513663460 ^ 1513726536)]));
// Each of these amounts is a product of two columns rounded to 2 places. The plain values written
// between them are sent unrounded.
entry.Add(StringDecoder.Decode(990159936 >> 6 ^ 15562079), Math.Round(System.Convert.ToDouble(reader[StringDecoder.Decode(~-1307809919 ^ 1307742674) ]) * Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149393301)]), 2));
entry.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623896850), System.Convert.ToDouble(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638968907)]));
entry.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262222944), Math.Round(System.Convert.ToDouble(reader[StringDecoder.Decode(990159936 >> 6 ^ 15515129)]) * Convert.ToDouble(reader[StringDecoder.Decode(-853083340 ^ -853126138)]), 2));
entry.Add(StringDecoder.Decode(-381761763 - -242876505 ^ -138825894), System.Convert.ToDouble(reader[StringDecoder.Decode(399096865 + -990121865 ^ -591068220) ]));
entry.Add(StringDecoder.Decode(-(1136617759) ^ -1136525649), Math.Round(System.Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845367706)]) * Convert.ToDouble(reader[StringDecoder.Decode(-1549443950 ^ -1549405280) ]), 2));
text = System.Convert.ToString(reader[StringDecoder.Decode(1295153676 ^ 1295127770) ]);
// lotRef is added only when its column is not an empty string. A DBNull value also converts to an
// empty string and is skipped.
if (text != "")
{
JObject lotRef = new JObject();
lotRef.Add(StringDecoder.Decode(-1014904730 ^ -1014903702), text);
entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632112715), lotRef);
}
// The organization reference is repeated on every entry.
entry.Add(StringDecoder.Decode(-9192908 >> 6 ^ -149500), orgRef);
string lineNote = Convert.ToString(reader[StringDecoder.Decode(564799343 ^ 564802647) ]);
entry.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474830195), lineNote);
double lineExtra = System.Convert.ToDouble(reader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474764195) ]);
// The same base quantity is written under four keys.
double linkQty = baseQty;
entry.Add(StringDecoder.Decode(437428798 ^ 437414288), lineExtra);
entry.Add(StringDecoder.Decode(1604961519 ^ 1604889745), linkQty);
entry.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275106811), linkQty);
entry.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120561395), linkQty);
entry.Add(StringDecoder.Decode(1456900792 ^ 1456988674), linkQty);
// direction must be set before QueryLinkSource, which reads it to pick the source form. For
// example, a line with quantity -5 gives 1, while a match on the marker column gives -1 whatever
// the sign.
if (linkQty < 0)
{
direction = 1;
}
else
{
direction = 0;
}
if (Convert.ToString(reader[StringDecoder.Decode(1295153676 ^ 1295194390) ]) == StringDecoder.Decode(1557292096 ^ 1557285176))
{
direction = -1;
}
// Fills linkedBillNo, linkedEntryId and SessionState.StartTicks and EndTicks from the source line
// named by two columns of this row. The link fields below are built from these values.
QueryLinkSource(reader[StringDecoder.Decode(unchecked(-(224897777)) ^ -224907401)].ToString(), System.Convert.ToInt64(reader[StringDecoder.Decode(-1967494588 ^ -1967517504)]));
// When the source query returns any number of rows other than one, StartTicks is reset to 0, and
// such a line gets no link fields.
if (SessionState.StartTicks != 0)
{
if (direction == 1)
{
entry.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259666606), linkedBillNo);
entry.Add(StringDecoder.Decode(-891464673 ^ -891425105), StringDecoder.Decode(~971459849 ^ -971389200));
entry.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922454966), Convert.ToString(reader[StringDecoder.Decode(1164412270 ^ 1164443414) ]));
entry.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224838627), linkedEntryId);
JArray links = new JArray();
JObject link = new JObject();
// Called after the entry fields above and before the link is built, because it sets
// SessionState.TaxRate, which the link reads a few lines down. StartTicks and EndTicks are passed
// as its head and entry ids.
QueryLinkedEntry(SessionState.StartTicks, SessionState.EndTicks);
link.Add(StringDecoder.Decode(-1076029917 ^ -1076068589), StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149469327));
link.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264318651), StringDecoder.Decode(1508635977 ^ 1508540693));
link.Add(StringDecoder.Decode(1506986634 ^ 1507042160), SessionState.StartTicks);
link.Add(StringDecoder.Decode(1314915865 ^ 1315007533), SessionState.EndTicks);
link.Add(StringDecoder.Decode(1269474787 ^ 1269550981), SessionState.TaxRate);
link.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734130604), baseQty);
links.Add(link);
// The link array holds a single object that ties this entry to the source line by the two ids,
// along with the rate and the base quantity.
entry.Add(StringDecoder.Decode(437428798 ^ 437504202), links);
}
else if (direction == 0)
{
entry.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695205912), linkedBillNo);
entry.Add(StringDecoder.Decode(-1967494588 ^ -1967468300), StringDecoder.Decode(-570659787 ^ -570615385));
entry.Add(StringDecoder.Decode(990159936 >> 6 ^ 15563365), Convert.ToString(reader[StringDecoder.Decode(1508635977 ^ 1508609841)]));
entry.Add(StringDecoder.Decode(-1644715538 ^ -1644771076), linkedEntryId);
JArray links = new JArray();
JObject link = new JObject();
// The charge variant also sets SessionState.FreightCharge. This link carries that charge plus a
// price column multiplied by unitQty.
QueryLinkedEntryWithCharge(SessionState.StartTicks, SessionState.EndTicks);
link.Add(StringDecoder.Decode(586015962 ^ 585928170), StringDecoder.Decode(1506986634 ^ 1507204332));
link.Add(StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695206226), StringDecoder.Decode(1740485071 ^ 1740384097));
link.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224838411), SessionState.StartTicks);
link.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535263992), SessionState.EndTicks);
link.Add(StringDecoder.Decode(308656770 ^ 308596964), SessionState.TaxRate);
link.Add(StringDecoder.Decode(~971459849 ^ -971384762), baseQty);
link.Add(StringDecoder.Decode(-758617702 ^ -758571674), SessionState.FreightCharge);
link.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007103612), System.Convert.ToDouble(reader[StringDecoder.Decode(1241922757 ^ 1241945087)]) * unitQty);
links.Add(link);
entry.Add(StringDecoder.Decode(-1644715538 ^ -1644770534), links);
}
else if (direction == -1)
{
// For this direction the entry gets a fixed value of 2 and no linked-entry query runs, so the link
// carries only the two ids.
entry.Add(StringDecoder.Decode(1456900792 ^ 1456988478), 2);
// A positive value in this column picks one set of decoded constants for three fields; zero or a
// negative value picks the other set.
if (System.Convert.ToDouble(reader[StringDecoder.Decode(425400566 ^ 425424460)]) > 0)
{
entry.Add(StringDecoder.Decode(672908641 ^ 672837329), StringDecoder.Decode(-1804364295 ^ -1804410773));
text = StringDecoder.Decode(~-1307809919 ^ 1307766224);
JObject stockRef = new JObject();
stockRef.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275197803), text);
entry.Add(StringDecoder.Decode(~1518635174 ^ -1518730581), stockRef);
entry.Add(StringDecoder.Decode(-1461891257 ^ -1461848585), StringDecoder.Decode(-810081490 ^ -810135100));
}
else
{
entry.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551306171), StringDecoder.Decode(-1770644296 ^ -1770559298));
text = StringDecoder.Decode(-599119846 ^ -148132951 ^ 727774611);
JObject stockRef = new JObject();
stockRef.Add(StringDecoder.Decode(2131130859 << 2 ^ -65412192), text);
entry.Add(StringDecoder.Decode(1314915865 ^ 1315009515), stockRef);
entry.Add(StringDecoder.Decode(-936252426 ^ -936292026), StringDecoder.Decode(-1804364295 ^ -1804409069));
}
entry.Add(StringDecoder.Decode(1557292096 ^ 1557335192), linkedBillNo);
entry.Add(StringDecoder.Decode(-1066751833 ^ -1066680237), Convert.ToString(reader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474761057)]));
entry.Add(StringDecoder.Decode(-1804364295 ^ -1804403477), linkedEntryId);
JArray links = new JArray();
JObject link = new JObject();
link.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551305531), StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845480098));
link.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264318651), StringDecoder.Decode(1508635977 ^ 1508541381));
link.Add(StringDecoder.Decode(-810081490 ^ -810136876), SessionState.StartTicks);
link.Add(StringDecoder.Decode(420268606 << 5 ^ 563621364), SessionState.EndTicks);
links.Add(link);
entry.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136526315), links);
}
}
entries.Add(entry);
}
// One finance row carries the bill date, a fixed 100 and the line totals, with each total written
// under two keys.
JArray financeRows = new JArray();
JObject financeRow = new JObject();
financeRow.Add(StringDecoder.Decode(unchecked(-(643147530)) ^ -643091204), billDate);
financeRow.Add(StringDecoder.Decode(1879443545 ^ 1879532615), 100);
financeRow.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120565037), totalQty);
financeRow.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548925653), totalAmount);
financeRow.Add(StringDecoder.Decode(~-836359424 ^ 836286615), totalAmount);
financeRow.Add(StringDecoder.Decode(-570659787 ^ -570621791), totalQty);
financeRows.Add(financeRow);
request.Add(StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007097848), financeRows);
// Entries are attached only after the loop, once every line has been appended.
model.Add(StringDecoder.Decode(1651179206 ^ 1651216934), entries);
request.Add(StringDecoder.Decode(-516919413 ^ -516921309), model);
string json;
// The request is serialized without indentation, and one decoded substring is replaced by another
// before it is sent.
json = request.ToString(Formatting.None, null);
json = json.Replace(StringDecoder.Decode(-1770644296 ^ -1770626638), StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952954933));
// Save returns a JSON reply. The success flag is read at a fixed nested path, the same path
// IsResultSuccess reads for Submit and Audit.
string saveResult = client.Save(formId, json);
JObject response = JObject.Parse(saveResult);
bool success = response[StringDecoder.Decode(~-1508531829 ^ 1508530586)][StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308754)][StringDecoder.Decode(1241922757 ^ 1241920731)].Value<bool>();
if (success)
{
// On success, the new id and the first entity of the success list give the id that is logged and
// the number that Submit and Audit are called with.
int newBillId = response[StringDecoder.Decode(1897733698 << 4 ^ 298968014)][StringDecoder.Decode(1295153676 ^ 1295153238)].Value<int>() ;
JArray successEntities = JArray.Parse(response[StringDecoder.Decode(1560397665 ^ 1560395919) ][StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623808832)].ToString());
string billNumber = successEntities[0][StringDecoder.Decode(936446317 << 2 ^ -549170536)].ToString();
// Decoded fragments wrap the saved number into the data argument of each call. Because of ||,
// Audit runs only when Submit succeeded. Either failure adds the caller's bill number to TxtAbort
// and returns false, with no call here that undoes the save.
if (!IsResultSuccess(client.Submit(formId, StringDecoder.Decode(2141654226 << 4 ^ -93272732) + billNumber + StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100553279))) || !IsResultSuccess(client.Audit(formId, StringDecoder.Decode(425400566 ^ 425398450) + billNumber + StringDecoder.Decode(-976626665 ^ -976628467))))
{
ParentForm.TxtAbort.Text = ParentForm.TxtAbort.Text + billNo + StringDecoder.Decode(1557292096 ^ 1557292622);
ParentForm.MainTabControl.SelectedIndex = 2;
return false;
}
log.Text = log.Text + StringDecoder.Decode(1164646136 << 4 ^ 1454466206) + newBillId + StringDecoder.Decode(1241922757 ^ 1241921525) + billNumber + StringDecoder.Decode(-1461891257 ^ -1461891767);
// With SessionState.IsPosted set, the log box is scrolled to its end and the log tab is shown
// after each success.
if (SessionState.IsPosted)
{
ParentForm.txtlog.Focus();
ParentForm.txtlog.Select(ParentForm.txtlog.TextLength, 0);
ParentForm.txtlog.ScrollToCaret();
ParentForm.MainTabControl.SelectedIndex = 1;
}
return true;
}
else
{
ParentForm.TxtAbort.Text = ParentForm.TxtAbort.Text + billNo + StringDecoder.Decode(1557292096 ^ 1557292622);
// On a failed save, only the first error's message is copied to the error box.
JArray errors = JArray.Parse(response[StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623806738)][StringDecoder.Decode(-599119846 ^ -148132951 ^ 727811149) ][StringDecoder.Decode(1241922757 ^ 1241921217)].ToString());
string message = errors[0][StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262132324)].ToString();
ParentForm.Txterr.Text = ParentForm.Txterr.Text + StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259713702) + message + StringDecoder.Decode(245029868 ^ 245029346);
ParentForm.MainTabControl.SelectedIndex = 2;
return false;
}
}
else
{
// A failed login returns false without writing to TxtAbort or the error box; the caller still
// reports the bill as failed.
return false;
}
}
}
/// <summary>
/// Parses a Submit or Audit reply and reads the success flag at the same nested path used after
/// Save. A reply missing any level of that path throws rather than returning false.
/// </summary>
private static bool IsResultSuccess(string result)
{
JObject response = JObject.Parse(result);
return response[StringDecoder.Decode(~-1508531829 ^ 1508530586)][StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308754)][StringDecoder.Decode(1241922757 ^ 1241920731)].Value<bool>();
}
/// <summary>
/// Looks up two values for one source entry by the head id and entry id passed in, and stores them
/// in SessionState.DiscountRate and TaxRate. Exactly one returned row supplies them from its first
/// two columns. Zero rows or several rows set both to 0. When login fails, nothing is changed, and
/// both keep whatever the previous call left.
/// </summary>
private void QueryLinkedEntry(long headId, long entryId)
{
Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(1604961519 ^ 1604962041) ].Value<int>() ;
if (loginState == 1)
{
string formId = StringDecoder.Decode(300211582 >> 5 ^ 9327341) ;
// The filter text is two decoded fragments with the two ids appended as numbers.
string fieldKeys = StringDecoder.Decode(-140707255 ^ -140669711) ;
string filter;
filter = StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591056540) ;
filter = filter + headId;
filter = filter + StringDecoder.Decode(-1025690180 ^ -1025760250) ;
filter = filter + entryId;
string orderBy;
orderBy = "" ;
// These three query options are sent as zero.
int topCount = 0;
int startRow = 0;
int limit = 0;
JObject query = new JObject();
query.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591015204), formId);
query.Add(StringDecoder.Decode(-958320926 ^ -958312266), fieldKeys);
query.Add(StringDecoder.Decode(-853083340 ^ -853113506), filter);
query.Add(StringDecoder.Decode(-982309192 ^ -982296514), orderBy);
query.Add(StringDecoder.Decode(586015962 ^ 585996922), topCount);
query.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222194888), startRow);
query.Add(StringDecoder.Decode(-908130927 ^ -908100769), limit);
string json = query.ToString(Formatting.None, null);
// Row values are read by position, so changing the decoded field key list changes which value
// lands in each SessionState field.
System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(json);
int rowCount = rows.Count;
if (rowCount == 1)
{
System.Collections.Generic.List<object> row = rows[0];
SessionState.DiscountRate = System.Convert.ToDouble(row[0]);
SessionState.TaxRate = System.Convert.ToDouble(row[1]);
}
else
{
SessionState.DiscountRate = 0;
SessionState.TaxRate = 0;
}
}
}
/// <summary>
/// Runs the same kind of query as QueryLinkedEntry against its own decoded form, and also reads a
/// third column into SessionState.FreightCharge. All three values are reset to 0 unless exactly one
/// row comes back, and none change when login fails.
/// </summary>
private void QueryLinkedEntryWithCharge(long headId, long entryId)
{
Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(-1944616155 ^ -1944616653) ].Value<int>() ;
if (loginState == 1)
{

string formId = StringDecoder.Decode(-758617702 ^ -758572024) ;
string fieldKeys = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100609413) ;
string filter;
filter = StringDecoder.Decode(unchecked(-(-551428635)) ^ 551469031) ;
filter = filter + headId;
filter = filter + StringDecoder.Decode(1456900792 ^ 1456970498) ;
filter = filter + entryId;
string orderBy;
orderBy = "" ;
int topCount = 0;
int startRow = 0;
int limit = 0;
JObject query = new JObject();
query.Add(StringDecoder.Decode(-1401177042 ^ -1401175446), formId);
query.Add(StringDecoder.Decode(-1578886959 ^ -1578867067), fieldKeys);
query.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19544014), filter);
query.Add(StringDecoder.Decode(-1076029917 ^ -1076008795), orderBy);
query.Add(StringDecoder.Decode(-553220053 ^ -553191797), topCount);
query.Add(StringDecoder.Decode(1506986634 ^ 1506980912), startRow);
query.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035352412), limit);
string json = query.ToString(Formatting.None, null);
System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(json);
int rowCount = rows.Count;
if (rowCount == 1)
{
System.Collections.Generic.List<object> row = rows[0];
SessionState.DiscountRate = System.Convert.ToDouble(row[0]);
SessionState.TaxRate = System.Convert.ToDouble(row[1]);
SessionState.FreightCharge = System.Convert.ToDouble(row[2]);
}
else
{
SessionState.DiscountRate = 0;
SessionState.TaxRate = 0;
SessionState.FreightCharge = 0;
}
}
}
/// <summary>
/// Finds the source line for the current entry. It stores the line's two ids in
/// SessionState.StartTicks and EndTicks, and its bill number and entry id in linkedBillNo and
/// linkedEntryId. The form, field keys and filter are picked by the direction field, so direction
/// must be set first. The filter joins sourceBillNo and sourceLine between decoded fragments.
/// </summary>
private void QueryLinkSource(string sourceBillNo, long sourceLine)
{
string formId = "";
string fieldKeys = "";
string filter = "";
Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(SessionState.ServerAddress);
string loginResult = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
int loginState = JObject.Parse(loginResult)[StringDecoder.Decode(2141654226 << 4 ^ -93270218) ].Value<int>() ;
if (loginState == 1)
{
string orderBy;
int topCount = 0;
int startRow = 0;
int limit = 0;
if (direction == 1)
{
formId = StringDecoder.Decode(1879443545 ^ 1879538783) ;
fieldKeys = StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136533237) ;
filter = StringDecoder.Decode(672908641 ^ 672905395) + sourceBillNo + StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264250675) + sourceLine;
}
else if (direction == 0)
{
formId = StringDecoder.Decode(1506986634 ^ 1507049240) ;
fieldKeys = StringDecoder.Decode(463176879 ^ 463142127) ;
filter = StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952955095) + sourceBillNo + StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632111413) + sourceLine;
}
else if (direction == -1)
{
formId = StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035416952) ;
fieldKeys = StringDecoder.Decode(-1644715538 ^ -1644766860) ;
filter = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120626381) + sourceBillNo + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591040884) + sourceLine;
}
orderBy = "" ;
topCount = 0;
startRow = 0;
limit = 0;
JObject query = new JObject();
query.Add(StringDecoder.Decode(300211582 >> 5 ^ 9394351), formId);
query.Add(StringDecoder.Decode(672908641 ^ 672906037), fieldKeys);
query.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262151706), filter);
query.Add(StringDecoder.Decode(unchecked(-(247494372)) ^ -247466086), orderBy);
query.Add(StringDecoder.Decode(-1223389719 ^ -1223363767), topCount);
query.Add(StringDecoder.Decode(-12474357 ^ -12462415), startRow);
query.Add(StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035352412), limit);
string json = query.ToString(Formatting.None, null);
System.Collections.Generic.List<System.Collections.Generic.List<object>> rows = client.ExecuteBillQuery(json);
int rowCount = rows.Count;
// Only a single match is used. No match or several matches reset all four values, which ImportBill
// then sees as StartTicks == 0, so it skips the link fields.
if (rowCount == 1)
{
System.Collections.Generic.List<object> row = rows[0];
SessionState.StartTicks = System.Convert.ToInt64(row[0]);
SessionState.EndTicks = System.Convert.ToInt64(row[1]);
linkedBillNo = System.Convert.ToString(row[2]);
linkedEntryId = System.Convert.ToInt64(row[3]);
}
else
{
SessionState.StartTicks = 0L;
SessionState.EndTicks = 0L;
linkedBillNo = "";
linkedEntryId = 0L;
}
}
}
}
}
