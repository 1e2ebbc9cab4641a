/*
 * Checks a staging table reached over OLE DB, optionally looks up its referenced values through
 * ErpGateway, and then sends each staged bill to K3Cloud through its Web API, writing progress,
 * log and error text to the main form as it goes. RunDataSync runs three stages in order: a check
 * that the required result columns exist, a series of lookup passes that runs only when
 * SessionState.IsApproved is set, and a per-row loop that calls PushBill. A failure in either of
 * the first two stages ends the run before any bill is sent. Each stage opens its own connection
 * from SessionState.ServerVersion and disposes it in a finally block. All work runs on the calling
 * thread, so the code repaints controls and pumps window messages itself.
 */
using App.IntSettings;
using App.Records;
using ApiModel;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Resources;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace App.DataSync
{
    /// <summary>
    /// Its only state is the Form reference and the static column-name table. RunDataSync is the
    /// entry point, and it calls PushBill once for each row of the final query.
    /// </summary>
    internal sealed class DataSyncWorker
    {
        /// <summary>
        /// Maps each required column name to a slot number from 0 to 30. RunDataSync builds it on
        /// first use and keeps it for the life of the process, and every instance shares it.
        /// Lookups use the dictionary's default ordinal, case-sensitive comparer, so a column whose
        /// name differs only in letter case is treated as missing.
        /// </summary>
        private static Dictionary<string, int> requiredColumnIndex;

        /// <summary>
        /// Receives all progress, log and error output. It must be assigned before RunDataSync gets
        /// past its opening row-count check, because every later step reads or writes its controls.
        /// </summary>
        public K3Cloud数据接口.MainForm Form;

        public void RunDataSync()
        {
            // Row count of the final push query. It becomes the progress bar maximum and the total
            // shown in the progress label.
            int rowCount = 0;
            // Filled twice by DateDiff at the end of the run and divided by 60.0 before it is
            // shown.
            double elapsedSeconds = 0d;
            // Set just after the row-count check, so the elapsed time covers validation, lookups
            // and pushing.
            DateTime startTime = default(DateTime);
            bool ok;
            // Holds one flag per expected column. Slots 0–17 receive table values 0–17, and slots
            // 20–32 receive values 18–30. Slots 18, 19, 33 and 34 are never set. The check below
            // has no case for them, nor for slot 13, so their state never fails the run.
            bool[] columnFound = new bool[35];
            // Returns before touching the form or the database when SessionState.RowCount is above
            // 10 and ValidFlags[1] is false. For example, a count of 11 with the flag clear shows
            // the warning and stops, while a count of 10 goes on whatever the flag holds.
            if (SessionState.RowCount > 10 && !SessionState.ValidFlags[1])
            {
                MessageBox.Show(StringDecoder.Decode(1164646136 << 4 ^ 1454468992), StringDecoder.Decode(-1401177042 ^ -1401177078), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            startTime = DateTime.Now;
            // The label stays visible for the whole run and shows the current stage.
            Form.Lb.Visible = true;
            Form.Lb.Text = StringDecoder.Decode(378943817 ^ 378943845);
            // Both text boxes are cleared so each run shows only its own messages. Every later
            // step appends to them.
            Form.Txterr.Text = "";
            Form.txtlog.Text = "";
            Form.Txterr.Text += StringDecoder.Decode(564799343 ^ 564884667);
            Form.Txterr.Text += StringDecoder.Decode(446273902 ^ 446273846);
            // Each stage repaints controls explicitly because the work runs on this thread, and
            // painting would otherwise wait until the method returns or DoEvents is called.
            Form.Txterr.Refresh();
            Form.txtlog.Text += StringDecoder.Decode(-(-1035356050) ^ 1035408454);
            Form.txtlog.Text += StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735745858);
            Form.txtlog.Refresh();
            // ok records whether the column check passed. It starts true, and each missing
            // required column clears it.
            ok = true;
            Form.Lb.Refresh();
            Form.Refresh();
            // The connection string is SessionState.ServerVersion. No stage catches exceptions: a
            // finally block disposes the connection, and the exception then leaves RunDataSync and
            // ends the run.
            OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            string sql;
            OleDbCommand command;
            OleDbDataReader reader;
            DataTable table;
            bool found;
            string lookupResult;
            try
            {
                connection.Open();
                sql = StringDecoder.Decode(-9192908 >> 6 ^ -147324);
                // The query text wraps SessionState.ClientVersion between two fixed parts. This
                // stage only reads the result's column names, never its rows.
                sql = sql + StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548835841) + SessionState.ClientVersion + StringDecoder.Decode(936446317 << 2 ^ -549180638);
                command = new OleDbCommand(Convert.ToString(sql), connection);
                // A CommandTimeout of zero means this command waits without limit. The later
                // commands in this method keep the provider default.
                command.CommandTimeout = 0;
                reader = command.ExecuteReader();
                table = new DataTable();
                // Loading into a DataTable exposes the column collection, so the names can be
                // checked without walking the reader's schema.
                table.Load(reader);
                int columnIndex = 0;
                // Visits each result column once and sets the flag for every name found in the
                // required-name table. Names not in the table are ignored.
                while (columnIndex <= table.Columns.Count - 1)
                {
                    string columnName = table.Columns[columnIndex].ColumnName;
                    if (columnName != null)
                    {
                        // The table is built lazily on the first column of the first run and
                        // reused after that. Dictionary.Add throws on a repeated key, so all 31
                        // names must differ.
                        if (requiredColumnIndex == null)
                        {
                            Dictionary<string, int> dictionary = new Dictionary<string, int>(31);
                            dictionary.Add(StringDecoder.Decode(1050486580 ^ 1050495404), 0);
                            dictionary.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36397388), 1);
                            dictionary.Add(StringDecoder.Decode(2131130859 << 2 ^ -65426426), 2);
                            dictionary.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591040828), 3);
                            dictionary.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845401038), 4);
                            dictionary.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138892852), 5);
                            dictionary.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638968857), 6);
                            dictionary.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727788783), 7);
                            dictionary.Add(StringDecoder.Decode(-1066751833 ^ -1066756623), 8);
                            dictionary.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734197242), 9);
                            dictionary.Add(StringDecoder.Decode(1651179206 ^ 1651150904), 10);
                            dictionary.Add(StringDecoder.Decode(1897733698 << 4 ^ 298945168), 11);
                            dictionary.Add(StringDecoder.Decode(-12474357 ^ -12484273), 12);
                            dictionary.Add(StringDecoder.Decode(-958320926 ^ -958299766), 13);
                            dictionary.Add(StringDecoder.Decode(1651179206 ^ 1651150864), 14);
                            dictionary.Add(StringDecoder.Decode(2141654226 << 4 ^ -93266408), 15);
                            dictionary.Add(StringDecoder.Decode(-1401177042 ^ -1401171236), 16);
                            dictionary.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895283630), 17);
                            dictionary.Add(StringDecoder.Decode(1241922757 ^ 1241945079), 18);
                            dictionary.Add(StringDecoder.Decode(378943817 ^ 378993603), 19);
                            dictionary.Add(StringDecoder.Decode(-553220053 ^ -553244925), 20);
                            dictionary.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149498375), 21);
                            dictionary.Add(StringDecoder.Decode(564799343 ^ 564824179), 22);
                            dictionary.Add(StringDecoder.Decode(565976776 ^ 566014350), 23);
                            dictionary.Add(StringDecoder.Decode(-(-222785620) ^ 222802678), 24);
                            dictionary.Add(StringDecoder.Decode(-459297281 ^ -459332425), 25);
                            dictionary.Add(StringDecoder.Decode(-810081490 ^ -810032768), 26);
                            dictionary.Add(StringDecoder.Decode(271989741 << 2 ^ 1087930534), 27);
                            dictionary.Add(StringDecoder.Decode(-217439239 ^ -217435975), 28);
                            dictionary.Add(StringDecoder.Decode(~1518635174 ^ -1518602099), 29);
                            dictionary.Add(StringDecoder.Decode(1897733698 << 4 ^ 298904972), 30);
                            requiredColumnIndex = dictionary;
                        }
                        int index;
                        // A column that is not required leaves every flag unchanged. A repeated
                        // required column just sets the same flag again, so duplicates are
                        // harmless here.
                        if (requiredColumnIndex.TryGetValue(columnName, out index))
                        {
                            // Values 0–17 map to the slot of the same number, and values 18–30
                            // move up by two. For example, the name mapped to 18 sets slot 20, and
                            // the one mapped to 30 sets slot 32.
                            switch (index)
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
                                case 16:
                                    columnFound[16] = true;
                                    break;
                                case 17:
                                    columnFound[17] = true;
                                    break;
                                case 18:
                                    columnFound[20] = true;
                                    break;
                                case 19:
                                    columnFound[21] = true;
                                    break;
                                case 20:
                                    columnFound[22] = true;
                                    break;
                                case 21:
                                    columnFound[23] = true;
                                    break;
                                case 22:
                                    columnFound[24] = true;
                                    break;
                                case 23:
                                    columnFound[25] = true;
                                    break;
                                case 24:
                                    columnFound[26] = true;
                                    break;
                                case 25:
                                    columnFound[27] = true;
                                    break;
                                case 26:
                                    columnFound[28] = true;
                                    break;
                                case 27:
                                    columnFound[29] = true;
                                    break;
                                case 28:
                                    columnFound[30] = true;
                                    break;
                                case 29:
                                    columnFound[31] = true;
                                    break;
                                case 30:
                                    columnFound[32] = true;
                                    break;
                            }
                        }
                    }
                    columnIndex++;
                }
                // Walks all 35 slots. Each unset slot that has a case appends its own message to
                // Txterr and clears ok. The walk does not stop early, so every missing column is
                // listed in one run.
                int flagIndex = 0;
                while (flagIndex <= columnFound.Length - 1)
                {
                    if (!columnFound[flagIndex])
                    {
                        // Slots 13, 18, 19, 33 and 34 have no case here, so a false value in them
                        // adds no message and leaves ok as it is.
                        switch (flagIndex)
                        {
                            case 0:
                                Form.Txterr.Text += StringDecoder.Decode(-(-1035356050) ^ 1035348108);
                                ok = false;
                                break;
                            case 1:
                                Form.Txterr.Text += StringDecoder.Decode(-1549443950 ^ -1549454380);
                                ok = false;
                                break;
                            case 2:
                                Form.Txterr.Text += StringDecoder.Decode(-(1487481694) ^ -1487495328);
                                ok = false;
                                break;
                            case 3:
                                Form.Txterr.Text += StringDecoder.Decode(-1401177042 ^ -1401192708);
                                ok = false;
                                break;
                            case 4:
                                Form.Txterr.Text += StringDecoder.Decode(1251109136 >> 6 ^ 19554352);
                                ok = false;
                                break;
                            case 5:
                                Form.Txterr.Text += StringDecoder.Decode(-1576200930 >> 6 ^ -24618092);
                                ok = false;
                                break;
                            case 6:
                                Form.Txterr.Text += StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100592213);
                                ok = false;
                                break;
                            case 7:
                                Form.Txterr.Text += StringDecoder.Decode(1787225619 ^ 1787189113);
                                ok = false;
                                break;
                            case 8:
                                Form.Txterr.Text += StringDecoder.Decode(-1549443950 ^ -1549442564);
                                ok = false;
                                break;
                            case 9:
                                Form.Txterr.Text += StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695273548);
                                ok = false;
                                break;
                            case 10:
                                Form.Txterr.Text += StringDecoder.Decode(1277692173 << 3 ^ 1631598732);
                                ok = false;
                                break;
                            case 11:
                                Form.Txterr.Text += StringDecoder.Decode(-758617702 ^ -758643188);
                                ok = false;
                                break;
                            case 12:
                                Form.Txterr.Text += StringDecoder.Decode(936446317 << 2 ^ -549187644);
                                ok = false;
                                break;
                            case 14:
                                Form.Txterr.Text += StringDecoder.Decode(-12474357 ^ -12462025);
                                ok = false;
                                break;
                            case 15:
                                Form.Txterr.Text += StringDecoder.Decode(1251109136 >> 6 ^ 19553532);
                                ok = false;
                                break;
                            case 16:
                                Form.Txterr.Text += StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548858941);
                                ok = false;
                                break;
                            case 17:
                                Form.Txterr.Text += StringDecoder.Decode(1879443545 ^ 1879450277);
                                ok = false;
                                break;
                            case 20:
                                Form.Txterr.Text += StringDecoder.Decode(-1804364295 ^ -1804393159);
                                ok = false;
                                break;
                            case 21:
                                Form.Txterr.Text += StringDecoder.Decode(-140707255 ^ -140756535);
                                ok = false;
                                break;
                            case 22:
                                Form.Txterr.Text += StringDecoder.Decode(-958320926 ^ -958292364);
                                ok = false;
                                break;
                            case 23:
                                Form.Txterr.Text += StringDecoder.Decode(-1833269755 ^ -1833204527);
                                ok = false;
                                break;
                            case 24:
                                Form.Txterr.Text += StringDecoder.Decode(~1518635174 ^ -1518614733);
                                ok = false;
                                break;
                            case 25:
                                Form.Txterr.Text += StringDecoder.Decode(-1384095688 ^ -1384066772);
                                ok = false;
                                break;
                            case 26:
                                Form.Txterr.Text += StringDecoder.Decode(951930285 ^ 951946869);
                                ok = false;
                                break;
                            case 27:
                                Form.Txterr.Text += StringDecoder.Decode(1241922757 ^ 1241954007);
                                ok = false;
                                break;
                            case 28:
                                Form.Txterr.Text += StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149383331);
                                ok = false;
                                break;
                            case 29:
                                Form.Txterr.Text += StringDecoder.Decode(-758617702 ^ -758638430);
                                ok = false;
                                break;
                            case 30:
                                Form.Txterr.Text += StringDecoder.Decode(-(-1035356050) ^ 1035358738);
                                ok = false;
                                break;
                            case 31:
                                Form.Txterr.Text += StringDecoder.Decode(-1944616155 ^ -1944661815);
                                ok = false;
                                break;
                            case 32:
                                Form.Txterr.Text += StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845487836);
                                ok = false;
                                break;
                        }
                    }
                    flagIndex++;
                }
                // Releases the loaded table and closes the reader before the finally block
                // disposes the connection.
                table.Dispose();
                reader.Close();
            }
            finally
            {
                // Runs on both normal and exceptional exit from the column check.
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }
            // Any missing column ends the run here. The user is told, the status label is cleared,
            // and tab index 2 is selected, the same tab every lookup failure below selects after
            // writing to Txterr.
            if (!ok)
            {
                Interaction.MsgBox(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895275988), MsgBoxStyle.OkOnly, StringDecoder.Decode(1824279551 ^ 1824279515));
                Form.Lb.Text = "";
                Form.Lb.Refresh();
                Form.MainTabControl.SelectedIndex = 2;
                Form.Refresh();
                return;
            }
            // ok is reused to record lookup misses from the passes below.
            ok = true;
            // The lookup passes run only when SessionState.IsApproved is true. Otherwise the run
            // goes straight to pushing rows.
            if (SessionState.IsApproved)
            {
                // A new connection is needed because the previous one was disposed in the finally
                // block above.
                connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
                try
                {
                    connection.Open();
                    // Nine passes follow the same pattern. Each builds a query around
                    // SessionState.ClientVersion, runs it on the shared command, looks up every
                    // row through ErpGateway and appends a message for each miss. Seven passes use
                    // TryLoadBill2 and two use QueryFirstValue.
                    sql = StringDecoder.Decode(-(-1035356050) ^ 1035420818);
                    sql = sql + StringDecoder.Decode(1612404971 ^ 1612404663) + SessionState.ClientVersion + StringDecoder.Decode(-459297281 ^ -459331875);
                    command = new OleDbCommand(Convert.ToString(sql), connection);
                    reader = command.ExecuteReader();
                    // The label names the current pass so the user can see which lookup is
                    // running.
                    Form.Lb.Text = StringDecoder.Decode(-1066751833 ^ -1066784513);
                    Form.Lb.Refresh();
                    // Calls DoEvents for every row so the form keeps processing messages and
                    // repainting during long lookups.
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // TryLoadBill2 receives a fixed name, two column values of the current row
                        // and an integer that differs between passes. Here the integer is
                        // IntSettings2.MaxRetryCount. Later passes use 1, TimeoutSeconds,
                        // BillLookupMode or PollIntervalMs.
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1461891257 ^ -1461910745), Convert.ToString(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632124549)]), Convert.ToString(reader[StringDecoder.Decode(-9192908 >> 6 ^ -209848)]), IntSettings2.MaxRetryCount);
                        if (!found)
                        {
                            // On a miss, the row's identifying column is placed between fixed
                            // texts and appended. The caret moves to the end and scrolls into view
                            // so the newest message shows. ok is cleared, but the loop carries on
                            // through the remaining rows.
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1314915865 ^ 1314917369) + Convert.ToString(reader[StringDecoder.Decode(-1076029917 ^ -1076011639)]) + StringDecoder.Decode(-459297281 ^ -459330155);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    // Closes the reader before CommandText changes, so the same command and
                    // connection can run the next query.
                    reader.Close();
                    sql = StringDecoder.Decode(1612404971 ^ 1612340177);
                    sql = sql + StringDecoder.Decode(-12474357 ^ -12474537) + SessionState.ClientVersion + StringDecoder.Decode(-(-788213537) ^ 788261855);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(1897733698 << 4 ^ 298918156);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Same lookup shape as the first pass, with the integer argument fixed at
                        // 1.
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1066751833 ^ -1066787843), Convert.ToString(reader[StringDecoder.Decode(-1529850518 >> 1 ^ -764876567)]), Convert.ToString(reader[StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007076754)]), 1);
                        if (!found)
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668928418) + Convert.ToString(reader[StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36425144)]) + StringDecoder.Decode(-(718374578) ^ -718357490);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120542601);
                    sql = sql + StringDecoder.Decode(1508635977 ^ 1508637205) + SessionState.ClientVersion + StringDecoder.Decode(1164412270 ^ 1164381772);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(-(1591876197) ^ -1591872787);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Also passes 1. Its failure message starts directly with the row value,
                        // without the leading fixed text the other passes add.
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005647334), Convert.ToString(reader[StringDecoder.Decode(565976776 ^ 565997622)]), Convert.ToString(reader[StringDecoder.Decode(463176879 ^ 463111695)]), 1);
                        if (!found)
                        {
                            Form.Txterr.Text = Form.Txterr.Text + Convert.ToString(reader[StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638952925)]) + StringDecoder.Decode(1740485071 ^ 1740489527);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(-1375058067 ^ -1375005911);
                    sql = sql + StringDecoder.Decode(-(-1035356050) ^ 1035356366) + SessionState.ClientVersion + StringDecoder.Decode(-936252426 ^ -936301040);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(-570659787 ^ -570607541);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Passes IntSettings2.TimeoutSeconds as the integer argument, as the next
                        // pass also does.
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275164335), Convert.ToString(reader[StringDecoder.Decode(-936252426 ^ -936302212)]), Convert.ToString(reader[StringDecoder.Decode(1557292096 ^ 1557358304)]), IntSettings2.TimeoutSeconds);
                        if (!found)
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(463176879 ^ 463178063) + Convert.ToString(reader[StringDecoder.Decode(~-2086189176 ^ 2086173437)]) + StringDecoder.Decode(-976626665 ^ -976676349);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(~-1186437358 ^ 1186372643);
                    sql = sql + StringDecoder.Decode(-853083340 ^ -853085080) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005606454);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(-1384095688 ^ -1384115738);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-853083340 ^ -853118724), Convert.ToString(reader[StringDecoder.Decode(-758617702 ^ -758593914)]), Convert.ToString(reader[StringDecoder.Decode(-(224897777) ^ -224831569)]), IntSettings2.TimeoutSeconds);
                        if (!found)
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734204668) + Convert.ToString(reader[StringDecoder.Decode(-(-788213537) ^ 788234301)]) + StringDecoder.Decode(463176879 ^ 463155243);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(1277692173 << 3 ^ 1631657210);
                    sql = sql + StringDecoder.Decode(-1066751833 ^ -1066752005) + SessionState.ClientVersion + StringDecoder.Decode(1560397665 ^ 1560392707);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718712164);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // QueryFirstValue receives a column value, a fixed name and a second
                        // column value. An empty string result counts as a miss.
                        lookupResult = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-1770644296 ^ -1770622456)]), StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845415770), Convert.ToString(reader[StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735680954)]));
                        if (lookupResult == "")
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(-1401177042 ^ -1401179698) + Convert.ToString(reader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262155968)]) + StringDecoder.Decode(~-1307809919 ^ 1307831256);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(420268606 << 5 ^ 563626696);
                    sql = sql + StringDecoder.Decode(-(-788213537) ^ 788209789) + SessionState.ClientVersion + StringDecoder.Decode(-1549443950 ^ -1549408158);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(-549623992 << 4 ^ -204029544);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Second QueryFirstValue pass. On a miss it appends and scrolls Txterr
                        // like the others, but it leaves the selected tab unchanged.
                        lookupResult = ErpGateway.QueryFirstValue(Convert.ToString(reader[StringDecoder.Decode(-570659787 ^ -570637539)]), StringDecoder.Decode(-1076029917 ^ -1075993847), Convert.ToString(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33259775)]));
                        if (lookupResult == "")
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(990159936 >> 6 ^ 15474545) + Convert.ToString(reader[StringDecoder.Decode(751647727 ^ 751670471)]) + StringDecoder.Decode(672908641 ^ 672886869);
                            Form.Txterr.Refresh();
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(-1482642865 ^ -1482555771);
                    sql = sql + StringDecoder.Decode(936446317 << 2 ^ -549180696) + SessionState.ClientVersion + StringDecoder.Decode(-1576200930 >> 6 ^ -24625082);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(463176879 ^ 463182983);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Passes IntSettings2.BillLookupMode as the integer argument.
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952931645), Convert.ToString(reader[StringDecoder.Decode(586015962 ^ 586013068)]), Convert.ToString(reader[StringDecoder.Decode(-891464673 ^ -891529537)]), IntSettings2.BillLookupMode);
                        if (!found)
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(936446317 << 2 ^ -549181356) + Convert.ToString(reader[StringDecoder.Decode(1050486580 ^ 1050483298)]) + StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626388385);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    sql = StringDecoder.Decode(586015962 ^ 585949594);
                    sql = sql + StringDecoder.Decode(308656770 ^ 308655582) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138890484);
                    command.CommandText = Convert.ToString(sql);
                    reader = command.ExecuteReader();
                    Form.Lb.Text = StringDecoder.Decode(-936252426 ^ -936272048);
                    Form.Lb.Refresh();
                    while (reader.Read())
                    {
                        Application.DoEvents();
                        // Last lookup pass, with IntSettings2.PollIntervalMs as the integer
                        // argument.
                        found = ErpGateway.TryLoadBill2(StringDecoder.Decode(-(-222785620) ^ 222783092), Convert.ToString(reader[StringDecoder.Decode(-(-551428635) ^ 551422739)]), Convert.ToString(reader[StringDecoder.Decode(1612404971 ^ 1612339787)]), IntSettings2.PollIntervalMs);
                        if (!found)
                        {
                            Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(1513663460 ^ 1513661956) + Convert.ToString(reader[StringDecoder.Decode(2131130859 << 2 ^ -65417564)]) + StringDecoder.Decode(990159936 >> 6 ^ 15492647);
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                            ok = false;
                            Application.DoEvents();
                        }
                    }
                    reader.Close();
                    // Misses from all passes are reported together only after every pass has run.
                    // The run then stops before any bill is pushed. Because the return is inside
                    // try, the finally block still disposes the connection.
                    if (!ok)
                    {
                        Form.Lb.Text = "";
                        Form.Txterr.Text += StringDecoder.Decode(-(643147530) ^ -643147994);
                        Form.Txterr.Refresh();
                        // The message box appears after the summary text is appended, so Txterr
                        // already holds the full list when the user reads it.
                        Interaction.MsgBox(StringDecoder.Decode(-908130927 ^ -908129681), MsgBoxStyle.OkOnly, StringDecoder.Decode(-1644715538 ^ -1644715574));
                        Form.MainTabControl.SelectedIndex = 2;
                        return;
                    }
                    command.Dispose();
                }
                finally
                {
                    if (connection != null)
                    {
                        ((IDisposable)connection).Dispose();
                    }
                }
            }
            // Reached after a passed column check and, when approval is set, lookups with no
            // misses. TxtAbort is reset to fixed text, and PushBill later appends failed bill
            // numbers to it.
            Form.TxtAbort.Text = StringDecoder.Decode(271989741 << 2 ^ 1087938256);
            Form.MainTabControl.SelectedIndex = 1;
            connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();
                // Builds the push query from five fixed parts around SessionState.ClientVersion.
                // Each returned row describes one bill to push.
                sql = StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120554523) + SessionState.ClientVersion + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551370213);
                sql += StringDecoder.Decode(-(643147530) ^ -643158620);
                sql += StringDecoder.Decode(-1944616155 ^ -1944586657);
                sql += StringDecoder.Decode(672908641 ^ 672842673);
                command = new OleDbCommand(sql, connection);
                // The query runs twice: first into a DataTable only to count rows, then again just
                // below to get the reader that drives the loop. rowCount therefore comes from the
                // first execution.
                reader = command.ExecuteReader();
                table = new DataTable();
                table.Load(reader);
                rowCount = table.Rows.Count;
                table.Dispose();
                reader = command.ExecuteReader();
                // The progress controls are set up only when at least one row came back. With no
                // rows the loop below does not run.
                if (rowCount > 0)
                {
                    Form.ProgressIndicator.Maximum = rowCount;
                    Form.ProgressIndicator.Visible = true;
                    Form.Lb.Visible = true;
                }
                // SessionState.IsDirty is cleared before any bill is pushed.
                SessionState.IsDirty = false;
                // current is 1-based so it can go straight into ProgressIndicator.Value, whose
                // maximum is rowCount. With 3 rows, the label and bar show 1, 2 and 3 and end at
                // the maximum.
                int current = 1;
                while (reader.Read())
                {
                    // The label shows the current position and rowCount between fixed texts.
                    Form.Lb.Text = StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005642716) + Convert.ToString(current) + StringDecoder.Decode(378943817 ^ 378948781) + Convert.ToString(rowCount) + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643470333);
                    Form.Lb.Refresh();
                    Form.ProgressIndicator.Value = current;
                    Form.ProgressIndicator.Refresh();
                    // Passes five columns of the row as bill type, date, number, partner code and
                    // department code, in that order. A false result adds a line naming the row to
                    // Txterr, and the loop moves on to the next bill. An exception from PushBill
                    // is not caught here and ends the run.
                    if (!PushBill(Convert.ToString(reader[StringDecoder.Decode(1560397665 ^ 1560331713)]), Convert.ToString(reader[StringDecoder.Decode(629784192 >> 5 ^ 19669868)]), Convert.ToString(reader[StringDecoder.Decode(1321775076 ^ 1321779524)]), Convert.ToString(reader[StringDecoder.Decode(1604961519 ^ 1604947781)]), Convert.ToString(reader[StringDecoder.Decode(-(-551428635) ^ 551439589)])))
                    {
                        Application.DoEvents();
                        Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683914) + Convert.ToString(reader[StringDecoder.Decode(~-1508531829 ^ 1508520148)]) + StringDecoder.Decode(1787225619 ^ 1787178841);
                        Form.Txterr.Refresh();
                    }
                    // Repaints the whole form after each bill, since the loop pumps messages only
                    // when a push fails.
                    Form.Refresh();
                    current++;
                }
                // DateDiff measures from startTime to now in the interval given by its first
                // argument. The week settings only matter for week-based intervals. The result is
                // divided by 60.0 and formatted into StatusLabel.
                elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668927604), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                Form.StatusLabel.Text = StringDecoder.Decode(1241922757 ^ 1241920253) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100553983)) + StringDecoder.Decode(565976776 ^ 565973138);
                Form.ProgressIndicator.Visible = false;
                // Setting the label to fixed text marks the end of the push loop.
                Form.Lb.Text = StringDecoder.Decode(-570659787 ^ -570680815);
                reader.Close();
            }
            finally
            {
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }
            // Computed again after the connection is disposed. This overwrites the label set
            // inside the try block with a slightly later elapsed time.
            elapsedSeconds = DateAndTime.DateDiff(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638928145), startTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            Form.StatusLabel.Text = StringDecoder.Decode(-(-551428635) ^ 551431203) + Strings.Format(elapsedSeconds / 60.0, StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845408388)) + StringDecoder.Decode(-74199989 ^ -74202607);
            Form.Lb.Refresh();
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal: a'b becomes
        /// a''b. A null value is returned unchanged, and string concatenation turns it into no
        /// text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Pushes one bill. It logs the start, reads the bill's rows from the staging database and
        /// logs in to the K3Cloud Web API. It then builds one save request, taking the header from
        /// the first row and one entry per row, saves it, and on success submits and audits the
        /// saved bill. It returns true only when the save reply reports success. A rejected login
        /// or failed save returns false, and exceptions propagate to the caller.
        /// </summary>
        private bool PushBill(string billType, string billDate, string billNo, string partnerCode, string deptCode)
        {
            // Each call adds a line to txtlog with the current time and billNo before any database
            // or network work.
            TextBox logBox = Form.txtlog;
            logBox.Text = logBox.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(990159936 >> 6 ^ 15469345) + billNo + StringDecoder.Decode(-1014904730 ^ -1014904216);
            OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion);
            try
            {
                connection.Open();
                // The line query filters on the escaped bill date, type, number and partner code.
                // deptCode is not part of the filter and is used only for a lookup on the first
                // row.
                string sql = StringDecoder.Decode(-516919413 ^ -516917683);
                sql = sql + StringDecoder.Decode(760075001 >> 2 ^ 190016864) + SessionState.ClientVersion + StringDecoder.Decode(-1578886959 ^ -1578893023);
                sql = sql + StringDecoder.Decode(1295153676 ^ 1295200110) + EscapeSql(billDate) + StringDecoder.Decode(951930285 ^ 951851049) + EscapeSql(billType) + StringDecoder.Decode(-976626665 ^ -976639409) + EscapeSql(billNo) + StringDecoder.Decode(-(-551428635) ^ 551458169) + EscapeSql(partnerCode) + StringDecoder.Decode(-(1487481694) ^ -1487495466);
                sql += StringDecoder.Decode(-12474357 ^ -12485549);
                OleDbCommand command = new OleDbCommand(sql, connection);
                OleDbDataReader reader = command.ExecuteReader();
                // A new client is created, and its login validated, for every bill. The call uses
                // SessionState.ServerAddress and four further session values.
                K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
                string loginJson = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // The login reply is parsed as JSON and one integer field is read from it. Only
                // the value 1 lets the bill be built and saved. Any other value falls through to
                // return false without adding a message.
                int loginResult = JObject.Parse(loginJson)[StringDecoder.Decode(1314915865 ^ 1314915343)].Value<int>();
                if (loginResult == 1)
                {
                    // formId names the form that Save, Submit and Audit all act on.
                    string formId = StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551321001);
                    // The request carries an empty update-field list and a list with one field to
                    // return.
                    JArray updateFields = new JArray();
                    JArray returnFields = new JArray();
                    JObject returnField = new JObject();
                    returnField.Add(StringDecoder.Decode(~-1508531829 ^ 1508531236), (JToken)StringDecoder.Decode(1456900792 ^ 1456929802));
                    returnFields.Add((JToken)returnField);
                    // Fixed request options. settingB, settingH and settingI are sent as empty
                    // strings.
                    string settingA = StringDecoder.Decode(-1375058067 ^ -1375058673);
                    string settingB = "";
                    string settingC = StringDecoder.Decode(~-2086189176 ^ 2086189593);
                    string settingD = StringDecoder.Decode(936446317 << 2 ^ -549181482);
                    string settingE = StringDecoder.Decode(-553220053 ^ -553219511);
                    string settingF = StringDecoder.Decode(-74199989 ^ -74199511);
                    string settingG = StringDecoder.Decode(-908130927 ^ -908130317);
                    string settingH = "";
                    string settingI = "";
                    JObject request = new JObject();
                    // Every option goes under its own fixed key. JObject.Add throws on a repeated
                    // name, so these keys must all differ.
                    request.Add(StringDecoder.Decode(1340944928 ^ 1340944476), (JToken)updateFields);
                    request.Add(StringDecoder.Decode(unchecked(-1386725872 + -1758807913) ^ 1149432839), (JToken)returnFields);
                    request.Add(StringDecoder.Decode(~-1307809919 ^ 1307810490), (JToken)settingA);
                    request.Add(StringDecoder.Decode(990159936 >> 6 ^ 15470707), (JToken)settingB);
                    request.Add(StringDecoder.Decode(-12474357 ^ -12473609), (JToken)settingC);
                    request.Add(StringDecoder.Decode(-1025690180 ^ -1025689962), (JToken)settingD);
                    request.Add(StringDecoder.Decode(1889502137 ^ 1889501431), (JToken)settingE);
                    request.Add(StringDecoder.Decode(1513663460 ^ 1513662606), (JToken)settingF);
                    request.Add(StringDecoder.Decode(-(-1035356050) ^ 1035355156), (JToken)settingG);
                    request.Add(StringDecoder.Decode(760075001 >> 2 ^ 190019346), (JToken)settingH);
                    request.Add(StringDecoder.Decode(1897733698 << 4 ^ 298969070), (JToken)settingI);
                    // model gathers header fields, the sub-header block and the entry list. It is
                    // added to the request only after all rows are read.
                    JObject model = new JObject();
                    int zero = 0;
                    // The model starts with the integer 0 under a fixed key.
                    model.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591026292), (JToken)zero);
                    // billNo is written into the model only when SessionState.Priority is 0. For
                    // any other value the model carries no bill number from the caller.
                    if (SessionState.Priority == 0)
                    {
                        model.Add(StringDecoder.Decode(-1482642865 ^ -1482629789), (JToken)billNo);
                    }
                    model.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638954557), (JToken)billDate);
                    // typeRef wraps billType in an object with one property. The same object is
                    // added again under a second key on the first row.
                    JObject typeRef = new JObject();
                    string value = billType;
                    typeRef.Add(StringDecoder.Decode(-1833269755 ^ -1833270775), (JToken)value);
                    model.Add(StringDecoder.Decode(300211582 >> 5 ^ 9415143), (JToken)typeRef);
                    JObject subHeader = new JObject();
                    JArray entries = new JArray();
                    // rowNumber counts the rows read, so header fields are filled only from the
                    // first row and later rows add entries only. With no rows, the model has no
                    // header fields and an empty entry list, and Save is still called.
                    short rowNumber = 0;
                    while (reader.Read())
                    {
                        rowNumber++;
                        JObject entry = new JObject();
                        if (rowNumber == 1)
                        {
                            // Each header reference is an object with one property, holding a code
                            // read from the first row. headRef2 is reused under a further model
                            // key and twice in subHeader.
                            JObject headRef1 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33259775)]);
                            headRef1.Add(StringDecoder.Decode(565976776 ^ 565975748), (JToken)value);
                            model.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551378663), (JToken)headRef1);
                            JObject headRef2 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695195232)]);
                            headRef2.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120608019), (JToken)value);
                            model.Add(StringDecoder.Decode(-1025690180 ^ -1025744776), (JToken)headRef2);
                            JObject headRef3 = new JObject();
                            model.Add(StringDecoder.Decode(-(-1883824131) ^ 1883777509), (JToken)typeRef);
                            // The next model property is a fixed text value rather than a row
                            // value.
                            model.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643470697), (JToken)StringDecoder.Decode(-891464673 ^ -891466955));
                            model.Add(StringDecoder.Decode(586015962 ^ 585995100), (JToken)headRef2);
                            value = Convert.ToString(reader[StringDecoder.Decode(425400566 ^ 425424868)]);
                            headRef3.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764924231), (JToken)value);
                            model.Add(StringDecoder.Decode(~-836359424 ^ 836346691), (JToken)headRef3);
                            // This first-row column is written as a plain string rather than
                            // wrapped in a reference object.
                            model.Add(StringDecoder.Decode(446273902 ^ 446255728), (JToken)Convert.ToString(reader[StringDecoder.Decode(~971459849 ^ -971476904)]));
                            JObject headRef4 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(-(-1922514242) ^ 1922564040)]);
                            headRef4.Add(StringDecoder.Decode(-(-788213537) ^ 788212525), (JToken)value);
                            model.Add(StringDecoder.Decode(-1066751833 ^ -1066664635), (JToken)headRef4);
                            JObject headRef5 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(990159936 >> 6 ^ 15498273)]);
                            headRef5.Add(StringDecoder.Decode(-1549443950 ^ -1549444962), (JToken)value);
                            model.Add(StringDecoder.Decode(-(1136617759) ^ -1136598779), (JToken)headRef5);
                            JObject headRef6 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982283868)]);
                            headRef6.Add(StringDecoder.Decode(-1967494588 ^ -1967493560), (JToken)value);
                            model.Add(StringDecoder.Decode(1411227564 ^ 1411160296), (JToken)headRef6);
                            JObject headRef7 = new JObject();
                            value = Convert.ToString(reader[StringDecoder.Decode(~1518635174 ^ -1518610319)]);
                            headRef7.Add(StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952928521), (JToken)value);
                            model.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120653641), (JToken)headRef7);
                            JObject headRef8 = new JObject();
                            // QueryFirstInt turns deptCode into an integer id. The same object is
                            // then added under two model keys.
                            int deptId = ErpGateway.QueryFirstInt(deptCode);
                            headRef8.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718689294), (JToken)deptId);
                            model.Add(StringDecoder.Decode(-1066751833 ^ -1066749359), (JToken)headRef8);
                            model.Add(StringDecoder.Decode(-553220053 ^ -553217223), (JToken)headRef8);
                            JObject headRef9 = new JObject();
                            // partnerCode comes from the caller rather than the row, and the same
                            // object is referenced under two model keys.
                            value = partnerCode;
                            headRef9.Add(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548837513), (JToken)value);
                            model.Add(StringDecoder.Decode(-570659787 ^ -570679085), (JToken)headRef9);
                            model.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845393076), (JToken)headRef9);
                            // Another fixed text value written straight into the model.
                            model.Add(StringDecoder.Decode(-1967494588 ^ -1967439942), (JToken)StringDecoder.Decode(-9192908 >> 6 ^ -146426));
                            // subHeader collects a nested block of first-row values, reused header
                            // objects and fixed values. It is attached to the model only after all
                            // its fields are set.
                            value = Convert.ToString(reader[StringDecoder.Decode(-(-1035356050) ^ 1035371982)]);
                            JObject subRef1 = new JObject();
                            subRef1.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19549608), (JToken)value);
                            subHeader.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727796059), (JToken)headRef2);
                            subHeader.Add(StringDecoder.Decode(1295153676 ^ 1295216500), (JToken)headRef2);
                            subHeader.Add(StringDecoder.Decode(1340944928 ^ 1340974138), (JToken)subRef1);
                            // Written as the literal true, with no row value involved.
                            subHeader.Add(StringDecoder.Decode(1557292096 ^ 1557328554), (JToken)true);
                            subHeader.Add(StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623789172), (JToken)StringDecoder.Decode(-74199989 ^ -74195651));
                            // FindBillNumber is called with billType, and its result is wrapped as
                            // a reference inside subHeader.
                            value = ErpGateway.FindBillNumber(billType);
                            JObject subRef2 = new JObject();
                            subRef2.Add(StringDecoder.Decode(-74199989 ^ -74201017), (JToken)value);
                            subHeader.Add(StringDecoder.Decode(-1578886959 ^ -1578839429), (JToken)subRef2);
                            JObject subRef3 = new JObject();
                            // A reference whose value is fixed text rather than row data.
                            subRef3.Add(StringDecoder.Decode(-1223389719 ^ -1223425179), (JToken)StringDecoder.Decode(586015962 ^ 585984628));
                            subHeader.Add(StringDecoder.Decode(564799343 ^ 564832739), (JToken)subRef3);
                            value = Convert.ToString(reader[StringDecoder.Decode(-1576200930 >> 6 ^ -24578314)]);
                            JObject subRef4 = new JObject();
                            subRef4.Add(StringDecoder.Decode(-140707255 ^ -140706235), (JToken)value);
                            subHeader.Add(StringDecoder.Decode(1321775076 ^ 1321755938), (JToken)subRef4);
                            double subAmount = Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100595087)]);
                            subHeader.Add(StringDecoder.Decode(1321775076 ^ 1321738530), (JToken)subAmount);
                            bool subFlag = true;
                            subHeader.Add(StringDecoder.Decode(-1014904730 ^ -1014931604), (JToken)subFlag);
                            // The sub-header goes into the model only after all its fields are
                            // set.
                            model.Add(StringDecoder.Decode(1824279551 ^ 1824333281), (JToken)subHeader);
                            // Copies extra header fields driven by column names. A column whose
                            // first two characters match the first prefix becomes a string
                            // property named by the rest of the column name. A column matching the
                            // second prefix becomes an object with one property under that name.
                            int fieldIndex = 0;
                            while (fieldIndex < reader.FieldCount)
                            {
                                string fieldName = reader.GetName(fieldIndex);
                                // Every column name must be at least two characters long, because
                                // Substring(0, 2) throws otherwise. The stripped name must not
                                // already be in the model, because JObject.Add throws on a
                                // duplicate name.
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(1164412270 ^ 1164442932))
                                {
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), (JToken)Convert.ToString(reader[fieldName]));
                                }
                                if (fieldName.Substring(0, 2) == StringDecoder.Decode(-459297281 ^ -459287139))
                                {
                                    JObject extraRef = new JObject();
                                    string extraKey = StringDecoder.Decode(951930285 ^ 951929249);
                                    string extraValue = Convert.ToString(reader[fieldName]);
                                    // The indexer assignment creates the single property of the
                                    // wrapper object before it is added.
                                    extraRef[extraKey] = (JToken)extraValue;
                                    model.Add(fieldName.Substring(2, fieldName.Length - 2), (JToken)extraRef);
                                }
                                fieldIndex++;
                            }
                        }
                        // An entry is built for every row, including the first. The fixed text
                        // here is the same for all rows.
                        string entryText = StringDecoder.Decode(1264330365 ^ 1264381249);
                        entry.Add(StringDecoder.Decode(1241922757 ^ 1241954865), (JToken)entryText);
                        value = Convert.ToString(reader[StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548844941)]);
                        JObject entryRef1 = new JObject();
                        entryRef1.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895274194), (JToken)value);
                        entry.Add(StringDecoder.Decode(1295153676 ^ 1295123066), (JToken)entryRef1);
                        // Convert.ToString turns a database null into an empty string, so a null
                        // in this column skips both optional properties. The second property is
                        // only written together with the first.
                        value = Convert.ToString(reader[StringDecoder.Decode(~-1508531829 ^ 1508520070)]);
                        if (value != "")
                        {
                            entry.Add(StringDecoder.Decode(-(-788213537) ^ 788223987), (JToken)value);
                            entry.Add(StringDecoder.Decode(-845747266 ^ -845769904), (JToken)Convert.ToString(reader[StringDecoder.Decode(1277692173 << 3 ^ 1631609112)]));
                        }
                        // The note column is copied as text. A database null becomes an empty
                        // string, not a missing property.
                        string entryNote = Convert.ToString(reader[StringDecoder.Decode(-982309192 ^ -982305408)]);
                        entry.Add(StringDecoder.Decode(-1967494588 ^ -1967469162), (JToken)entryNote);
                        // Looks up two column values of the row through TryLoadBill2, with
                        // IntSettings2.PollIntervalMs as the integer argument.
                        bool entryLoaded = ErpGateway.TryLoadBill2(StringDecoder.Decode(-1833269755 ^ -1833267163), Convert.ToString(reader[StringDecoder.Decode(1508635977 ^ 1508629569)]), Convert.ToString(reader[StringDecoder.Decode(1897733698 << 4 ^ 298903168)]), IntSettings2.PollIntervalMs);
                        // These references come from StringSettings rather than from the row, so
                        // every entry carries the same values. entryRef2 and entryRef4 are each
                        // added under two keys.
                        value = StringSettings.RegionCode;
                        JObject entryRef2 = new JObject();
                        entryRef2.Add(StringDecoder.Decode(-(-1922514242) ^ 1922513230), (JToken)value);
                        entry.Add(StringDecoder.Decode(990159936 >> 6 ^ 15493633), (JToken)entryRef2);
                        entry.Add(StringDecoder.Decode(1411227564 ^ 1411188576), (JToken)entryRef2);
                        value = StringSettings.EndpointUrl;
                        JObject entryRef3 = new JObject();
                        entryRef3.Add(StringDecoder.Decode(-(-788213537) ^ 788212525), (JToken)value);
                        entry.Add(StringDecoder.Decode(-122797193 ^ -122750411), (JToken)entryRef3);
                        value = StringSettings.SchemaName;
                        JObject entryRef4 = new JObject();
                        entryRef4.Add(StringDecoder.Decode(-1804364295 ^ -1804365323), (JToken)value);
                        entry.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474835801), (JToken)entryRef4);
                        entry.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264306033), (JToken)entryRef4);
                        double amountA = Convert.ToDouble(reader[StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643464369)]);
                        double amountB = Convert.ToDouble(reader[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727780091)]);
                        entry.Add(StringDecoder.Decode(1513663460 ^ 1513622598), (JToken)amountA);
                        entry.Add(StringDecoder.Decode(951930285 ^ 951967149), (JToken)amountA);
                        entry.Add(StringDecoder.Decode(420268606 << 5 ^ 563614134), (JToken)amountA);
                        entry.Add(StringDecoder.Decode(-(-1922514242) ^ 1922460618), (JToken)amountA);
                        entry.Add(StringDecoder.Decode(-(224897777) ^ -224830021), (JToken)amountB);
                        entry.Add(StringDecoder.Decode(-549623992 << 4 ^ -204018562), (JToken)amountB);
                        entry.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218732528), (JToken)Convert.ToDouble(reader[StringDecoder.Decode(-853083340 ^ -853117728)]));
                        entry.Add(StringDecoder.Decode(-516919413 ^ -516890517), (JToken)Convert.ToDouble(reader[StringDecoder.Decode(-459297281 ^ -459333077)]));
                        // amountC is written under two keys.
                        double amountC = Convert.ToDouble(reader[StringDecoder.Decode(-15295715 ^ -15322021)]);
                        entry.Add(StringDecoder.Decode(760075001 >> 2 ^ 189991952), (JToken)amountC);
                        entry.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120554429), (JToken)amountC);
                        // A null or empty value in this column leaves this reference out of the
                        // entry.
                        value = Convert.ToString(reader[StringDecoder.Decode(~-1307809919 ^ 1307834024)]);
                        if (value != "")
                        {
                            JObject entryRef5 = new JObject();
                            entryRef5.Add(StringDecoder.Decode(1824279551 ^ 1824280563), (JToken)value);
                            entry.Add(StringDecoder.Decode(300211582 >> 5 ^ 9396111), (JToken)entryRef5);
                        }
                        value = Convert.ToString(reader[StringDecoder.Decode(-1076029917 ^ -1076024459)]);
                        JObject entryRef6 = new JObject();
                        entryRef6.Add(StringDecoder.Decode(-217439239 ^ -217438219), (JToken)value);
                        entry.Add(StringDecoder.Decode(-(-1922514242) ^ 1922516042), (JToken)entryRef6);
                        // entryCode is fixed text, the same for every entry.
                        string entryCode = StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100550039);
                        entry.Add(StringDecoder.Decode(271989741 << 2 ^ 1087906580), (JToken)entryCode);
                        // Written as the literal false for every entry. A second fixed false
                        // follows after the channel reference.
                        entry.Add(StringDecoder.Decode(~1518635174 ^ -1518617627), (JToken)false);
                        // The channel reference also comes from StringSettings, so it is identical
                        // across entries.
                        value = StringSettings.ChannelName;
                        JObject entryRef7 = new JObject();
                        entryRef7.Add(StringDecoder.Decode(425400566 ^ 425401594), (JToken)value);
                        entry.Add(StringDecoder.Decode(-(224897777) ^ -224853043), (JToken)entryRef7);
                        entry.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33264829), (JToken)false);
                        // price is written under two keys before the zero test below.
                        double price = Convert.ToDouble(reader[StringDecoder.Decode(1557292096 ^ 1557318522)]);
                        entry.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632156673), (JToken)price);
                        entry.Add(StringDecoder.Decode(-(1487481694) ^ -1487437236), (JToken)price);
                        // A price of exactly zero sets one flag property to true. Any other price,
                        // including a negative one, writes a differently named property as false,
                        // so each entry holds exactly one of the two.
                        if (price == 0.0)
                        {
                            entry.Add(StringDecoder.Decode(1879443545 ^ 1879491869), (JToken)true);
                        }
                        else
                        {
                            entry.Add(StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144132593), (JToken)false);
                        }
                        // Convert.ToInt16 throws OverflowException for values outside -32768 to
                        // 32767, and throws on a database null.
                        short rowType = Convert.ToInt16(reader[StringDecoder.Decode(-936252426 ^ -936262990)]);
                        entry.Add(StringDecoder.Decode(1314915865 ^ 1314966339), (JToken)rowType);
                        JObject entryRef8 = new JObject();
                        value = Convert.ToString(reader[StringDecoder.Decode(-1578886959 ^ -1578821007)]);
                        entryRef8.Add(StringDecoder.Decode(-1482642865 ^ -1482641853), (JToken)value);
                        entry.Add(StringDecoder.Decode(-217439239 ^ -217387391), (JToken)entryRef8);
                        // Three computed amounts follow, each the product of two columns rounded
                        // to two decimals with Math.Round's default round-to-even rule. For
                        // example, 0.125 × 1 gives 0.12, not 0.13. The plain column written before
                        // each product is copied unrounded.
                        entry.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262092598), (JToken)Convert.ToDouble(reader[StringDecoder.Decode(1251109136 >> 6 ^ 19611656)]));
                        entry.Add(StringDecoder.Decode(-1770644296 ^ -1770566734), (JToken)Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-(718374578) ^ -718311198)]) * Convert.ToDouble(reader[StringDecoder.Decode(-1482642865 ^ -1482685059)]), 2));
                        entry.Add(StringDecoder.Decode(2131130859 << 2 ^ -65474976), (JToken)Convert.ToDouble(reader[StringDecoder.Decode(1508635977 ^ 1508596257)]));
                        entry.Add(StringDecoder.Decode(1508635977 ^ 1508549227), (JToken)Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(-(1535323844) ^ -1535345068)]) * Convert.ToDouble(reader[StringDecoder.Decode(1269474787 ^ 1269435089)]), 2));
                        entry.Add(StringDecoder.Decode(1411227564 ^ 1411159456), (JToken)Convert.ToDouble(reader[StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262106924)]));
                        entry.Add(StringDecoder.Decode(1314915865 ^ 1314982973), (JToken)Math.Round(Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632131699)]) * Convert.ToDouble(reader[StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551388985)]), 2));
                        // A fixed property is added only when this column's text equals one fixed
                        // value exactly, compared ordinally as strings.
                        if (Convert.ToString(reader[StringDecoder.Decode(-217439239 ^ -217390761)]) == StringDecoder.Decode(-1804364295 ^ -1804384539))
                        {
                            entry.Add(StringDecoder.Decode(-15295715 ^ -15217577), (JToken)StringDecoder.Decode(-1833269755 ^ -1833184923));
                        }
                        // Applies the same prefix-driven copy as the header, this time to the
                        // entry, for every row. The same length and duplicate-name rules apply.
                        int entryFieldIndex = 0;
                        while (entryFieldIndex < reader.FieldCount)
                        {
                            string name = reader.GetName(entryFieldIndex);
                            if (name.Substring(0, 2) == StringDecoder.Decode(936446317 << 2 ^ -549168818))
                            {
                                entry.Add(name.Substring(2, name.Length - 2), (JToken)Convert.ToString(reader[name]));
                            }
                            if (name.Substring(0, 2) == StringDecoder.Decode(-1066751833 ^ -1066740315))
                            {
                                JObject extraRef = new JObject();
                                string extraKey = StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264227621);
                                string extraValue = Convert.ToString(reader[name]);
                                extraRef[extraKey] = (JToken)extraValue;
                                entry.Add(name.Substring(2, name.Length - 2), (JToken)extraRef);
                            }
                            entryFieldIndex++;
                        }
                        // The entry joins the list only after all its properties are set.
                        entries.Add((JToken)entry);
                    }
                    // The entry list is attached after the last row is read, and the model is
                    // added to the request last.
                    model.Add(StringDecoder.Decode(-140707255 ^ -140661469), (JToken)entries);
                    request.Add(StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718682434), (JToken)model);
                    // The request is serialized without indentation. The Replace that follows
                    // swaps one fixed text for another across the whole JSON text, property names
                    // and values alike.
                    string requestJson = request.ToString(Formatting.None, new JsonConverter[0]);
                    requestJson = requestJson.Replace(StringDecoder.Decode(1879443545 ^ 1879471443), StringDecoder.Decode(2141654226 << 4 ^ -93278192));
                    // Save sends the request for formId and returns the reply as JSON text.
                    string saveJson = client.Save(formId, requestJson);
                    JObject saveResult = JObject.Parse(saveJson);
                    // Success is read from a three-level path in the reply. If a level is missing,
                    // the indexer returns null and the next index then throws.
                    bool isSuccessful = saveResult[StringDecoder.Decode(1277692173 << 3 ^ 1631604614)][StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705228)][StringDecoder.Decode(586015962 ^ 586017988)].Value<bool>();
                    if (isSuccessful)
                    {
                        // On success, the saved id and the number of the first saved entity are
                        // read. savedEntities[0] throws if the reply lists no entities.
                        int id = saveResult[StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308738)][StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638925177)].Value<int>();
                        JArray savedEntities = JArray.Parse(saveResult[StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195441)][StringDecoder.Decode(~-1307809919 ^ 1307805634)].ToString());
                        string savedNumber = savedEntities[0][StringDecoder.Decode(2141654226 << 4 ^ -93275636)].ToString();
                        // Submit and then Audit are called with the saved number placed between
                        // fixed texts. Their replies are not parsed, so the method reports success
                        // as soon as Save has succeeded.
                        string submitResult = client.Submit(formId, StringDecoder.Decode(-516919413 ^ -516921393) + savedNumber + StringDecoder.Decode(378943817 ^ 378941899));
                        string auditResult = client.Audit(formId, StringDecoder.Decode(-(1136617759) ^ -1136615771) + savedNumber + StringDecoder.Decode(-1944616155 ^ -1944609543));
                        // The log line records both the saved id and the saved number.
                        Form.txtlog.Text = Form.txtlog.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591026298) + Convert.ToString(id) + StringDecoder.Decode(~-1186437358 ^ 1186436061) + savedNumber + StringDecoder.Decode(-1944616155 ^ -1944616661);
                        // When SessionState.IsPosted is true, the log is scrolled to its end and
                        // tab index 1 is shown.
                        if (SessionState.IsPosted)
                        {
                            Form.txtlog.Focus();
                            Form.txtlog.Select(Form.txtlog.TextLength, 0);
                            Form.txtlog.ScrollToCaret();
                            Form.MainTabControl.SelectedIndex = 1;
                        }
                        return true;
                    }
                    // On a failed save, billNo is appended to TxtAbort, the first error message in
                    // the reply is added to Txterr, and tab index 2 is shown.
                    Form.TxtAbort.Text = Form.TxtAbort.Text + billNo + StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885768);
                    JArray errors = JArray.Parse(saveResult[StringDecoder.Decode(-599119846 ^ -148132951 ^ 727811165)][StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626389523)][StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264229165)].ToString());
                    // errors[0] throws if the failed reply lists no errors, and that exception
                    // propagates to RunDataSync.
                    string errorMessage = errors[0][StringDecoder.Decode(-(1136617759) ^ -1136616203)].ToString();
                    Form.Txterr.Text = Form.Txterr.Text + StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591033272) + errorMessage + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36376038);
                    Form.MainTabControl.SelectedIndex = 2;
                    return false;
                }
                // Reached when the login check does not return 1. Nothing is logged here, but the
                // caller adds its own failure line for the bill.
                return false;
            }
            finally
            {
                // The connection is disposed on every exit, including both returns and any
                // exception.
                if (connection != null)
                {
                    ((IDisposable)connection).Dispose();
                }
            }
        }
    }
}
