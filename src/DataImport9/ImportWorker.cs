/*
 * Imports bills from an OLE DB source into the ERP through its web API client, and reports
 * progress, log text and errors on the owning MainForm. RunImport first checks that a source query
 * exposes 23 expected column names. When SessionState.IsApproved is set, it then runs several
 * row-by-row lookup passes through ErpGateway and LoadBillHead, and it stops before importing if
 * any of them fails. After that it reads the bill list and calls SaveBill once per row. SaveBill
 * collects that bill's source lines, builds the JSON model and sends save, submit and audit
 * requests. LoadBillHead and LoadRates hand their query results to SaveBill through static
 * SessionState fields, so each must run before the fields it fills are read.
 */
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using Microsoft.VisualBasic;

using Resources;
using App.IntSettings;
using ApiModel;
using K3Cloud.Integration;
using App.Records;


namespace DataImport9
{
  /// <summary>
  /// Stateless apart from ParentForm: every pass reads its connection string, ERP login details and
  /// query fragments from SessionState, and writes its results either to the form or back into
  /// SessionState.
  /// </summary>
  internal sealed class ImportWorker
  {
    /// <summary>
    /// Must be assigned before RunImport is called. RunImport and SaveBill write to its text boxes,
    /// progress bar, status label and tab control, and they dereference it without a null check.
    /// </summary>
    public K3Cloud数据接口.MainForm ParentForm;

    /// <summary>
    /// Runs the whole import in stages: column check, optional validation passes, then one SaveBill
    /// call per bill row. A failed column check or a failed validation stops the run before any
    /// bill is sent. A failed SaveBill is only logged, and the loop goes on to the next bill.
    /// </summary>
    public void RunImport()
    {
      // Holds the row count of the last counting query. It becomes the progress bar Maximum and
      // the "of N" part of the per-row label.
      int i1 = 0;
      // Elapsed time from DateAndTime.DateDiff, in the unit chosen by its first argument. It is
      // divided by 60 before display, so 150 shows as 2.5 under the format string.
      double number = 0.0;
      // Start of the run. It is captured at the top of the else branch, and every elapsed-time
      // figure is measured from it.
      DateTime dateTime;
      dateTime = new DateTime();
      bool flag;
      // One slot per expected column. Only indexes 0 to 22 can be set by the lookup below. Slots
      // 23 to 27 stay false, and the reporting switch has no case for them, so they add no
      // message.
      bool[] df = new bool[28];

      // Blocks runs with more than 10 rows when SessionState.ValidFlags[2] is false. It shows only
      // a warning box, and nothing else in the method runs.
      if (SessionState.RowCount > 10 && !SessionState.ValidFlags[2])
      {
        MessageBox.Show(StringDecoder.urBtFrITOD(unchecked (629256133 + -1749863140) ^ -1120607007), StringDecoder.urBtFrITOD(-1944616155 ^ -1944616191), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else
      {
        dateTime = DateTime.Now;
        this.ParentForm.Lb.Visible = true;
        this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(unchecked (-(1535323844)) ^ -1535323888);
        // Both logs are cleared first, so each run shows only its own messages. Later steps only
        // append to them.
        this.ParentForm.Txterr.Text = "";
        this.ParentForm.txtlog.Text = "";
        this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (-(224897777)) ^ -224648469);
        this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (-(1136617759)) ^ -1136617799);
        // Refresh forces a repaint now. The long loops below keep the form busy, and the header
        // text would otherwise appear late.
        this.ParentForm.Txterr.Refresh();
        this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + StringDecoder.urBtFrITOD(unchecked (-(-1035356050)) ^ 1035087990);
        this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + StringDecoder.urBtFrITOD(unchecked (-(-1883824131)) ^ 1883824219);
        this.ParentForm.txtlog.Refresh();
        // Cleared by any missing column. It decides whether the run goes past the column check.
        flag = true;
        this.ParentForm.Lb.Refresh();
        this.ParentForm.Refresh();
        // SessionState.ServerVersion is used as the OLE DB connection string for every connection
        // opened in this class.
        string str1 = Convert.ToString(SessionState.ServerVersion);
        OleDbConnection oleDbConnection1 = new OleDbConnection(str1);
        try
        {
          // Opened inside the try block, so the finally block disposes the connection even when
          // the query or the column check throws.
          oleDbConnection1.Open();
          string str2 = StringDecoder.urBtFrITOD(1164412270 ^ 1164413698);
          // The query text is SessionState.ClientVersion placed between two fixed fragments. The
          // same pattern builds every later pass query.
          str2 = str2 + StringDecoder.urBtFrITOD(unchecked (-(-1883824131)) ^ 1883827847) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-853083340 ^ -853084766);
          OleDbCommand oleDbCommand1 = new OleDbCommand(Convert.ToString(str2), oleDbConnection1);
          // A CommandTimeout of 0 removes the time limit on this first query. The command at 377
          // does not set it and keeps the provider default.
          oleDbCommand1.CommandTimeout = 0;
          OleDbDataReader oleDbDataReader1 = oleDbCommand1.ExecuteReader();
          DataTable dataTable1 = new DataTable();
          // The rows are loaded but only the column schema is used. Each column name is checked
          // against the expected set.
          dataTable1.Load((IDataReader) oleDbDataReader1);
          for (int index1 = 0; index1 <= dataTable1.Columns.Count - 1; ++index1)
          {
            string columnName = dataTable1.Columns[index1].ColumnName;
            // Null names are skipped. ColumnName on a loaded table is normally non-null, so this
            // only guards the lookup.
            if (columnName != null)
            {
              // ColumnMap.cd is built on first use and then kept, so later runs reuse the same 23
              // entries without rebuilding them.
              if (ColumnMap.cd == null)
              {
                // Maps each expected column name to a slot index from 0 to 22. The collection
                // initializer calls Add, so two equal keys would throw ArgumentException while the
                // map is built. Lookups use the default, case-sensitive comparer: a column whose
                // name differs from a key only in letter case is treated as missing.
                ColumnMap.cd = new Dictionary<string, int>(23)
                {
                  {
                    StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19539772),
                    0
                  },
                  {
                    StringDecoder.urBtFrITOD(-570659787 ^ -570686827),
                    1
                  },
                  {
                    StringDecoder.urBtFrITOD(-1644715538 ^ -1644703930),
                    2
                  },
                  {
                    StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19539732),
                    3
                  },
                  {
                    StringDecoder.urBtFrITOD(-1375058067 ^ -1375048091),
                    4
                  },
                  {
                    StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24618258),
                    5
                  },
                  {
                    StringDecoder.urBtFrITOD(unchecked (-(1591876197)) ^ -1591899303),
                    6
                  },
                  {
                    StringDecoder.urBtFrITOD(-12474357 ^ -12466489),
                    7
                  },
                  {
                    StringDecoder.urBtFrITOD(1889502137 ^ 1889529199),
                    8
                  },
                  {
                    StringDecoder.urBtFrITOD(-758617702 ^ -758581308),
                    9
                  },
                  {
                    StringDecoder.urBtFrITOD(unchecked (-(-1922514242)) ^ 1922498580),
                    10
                  },
                  {
                    StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9390093),
                    11
                  },
                  {
                    StringDecoder.urBtFrITOD(unchecked (-1743631504 + -263379106) ^ -2007032772),
                    12
                  },
                  {
                    StringDecoder.urBtFrITOD(437428798 ^ 437422926),
                    13
                  },
                  {
                    StringDecoder.urBtFrITOD(unchecked (-27575765 + -8800791) ^ -36379860),
                    14
                  },
                  {
                    StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19539802),
                    15
                  },
                  {
                    StringDecoder.urBtFrITOD(-1770644296 ^ -1770604480),
                    16
                  },
                  {
                    StringDecoder.urBtFrITOD(245029868 ^ 245014932),
                    17
                  },
                  {
                    StringDecoder.urBtFrITOD(-982309192 ^ -982295492),
                    18
                  },
                  {
                    StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222199152),
                    19
                  },
                  {
                    StringDecoder.urBtFrITOD(unchecked (-(-222785620)) ^ 222820636),
                    20
                  },
                  {
                    StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65430038),
                    21
                  },
                  {
                    StringDecoder.urBtFrITOD(unchecked (47627905 + -1307333367) ^ -1259702070),
                    22
                  }
                };
              }
              int num3;
              // Names not in the map are ignored, so extra columns in the query result never make
              // the check fail.
              if (ColumnMap.cd.TryGetValue(columnName, out num3))
              {
                // Each case sets the slot equal to the mapped index. For example, a column mapped
                // to 7 sets df[7]. Duplicate columns set the same slot twice with no effect.
                switch (num3)
                {
                  case 0:
                    df[0] = true;
                    continue;
                  case 1:
                    df[1] = true;
                    continue;
                  case 2:
                    df[2] = true;
                    continue;
                  case 3:
                    df[3] = true;
                    continue;
                  case 4:
                    df[4] = true;
                    continue;
                  case 5:
                    df[5] = true;
                    continue;
                  case 6:
                    df[6] = true;
                    continue;
                  case 7:
                    df[7] = true;
                    continue;
                  case 8:
                    df[8] = true;
                    continue;
                  case 9:
                    df[9] = true;
                    continue;
                  case 10:
                    df[10] = true;
                    continue;
                  case 11:
                    df[11] = true;
                    continue;
                  case 12:
                    df[12] = true;
                    continue;
                  case 13:
                    df[13] = true;
                    continue;
                  case 14:
                    df[14] = true;
                    continue;
                  case 15:
                    df[15] = true;
                    continue;
                  case 16:
                    df[16] = true;
                    continue;
                  case 17:
                    df[17] = true;
                    continue;
                  case 18:
                    df[18] = true;
                    continue;
                  case 19:
                    df[19] = true;
                    continue;
                  case 20:
                    df[20] = true;
                    continue;
                  case 21:
                    df[21] = true;
                    continue;
                  case 22:
                    df[22] = true;
                    continue;
                  // Not reachable with the current map, which only holds values 0 to 22.
                  default:
                    continue;
                }
              }
            }
          }
          // Reports every missing column, not only the first. Each unset slot from 0 to 22 appends
          // its own message to Txterr and clears flag.
          for (int index2 = 0; index2 <= df.Length - 1; ++index2)
          {
            if (!df[index2])
            {
              // Each case appends a fixed message for one expected column. The case number matches
              // the value that column has in the map.
              switch (index2)
              {
                // Case 0 covers the first map entry. The remaining cases follow the same index
                // order.
                case 0:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(1612404971 ^ 1612396533);
                  flag = false;
                  continue;
                case 1:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-1401177042 ^ -1401171096);
                  flag = false;
                  continue;
                case 2:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (-678514653 - -1189823497) ^ 511286082);
                  flag = false;
                  continue;
                case 3:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-1384095688 ^ -1384116306);
                  flag = false;
                  continue;
                case 4:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(1295153676 ^ 1295143832);
                  flag = false;
                  continue;
                case 5:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (51857068 - 526615493) ^ -474763993);
                  flag = false;
                  continue;
                case 6:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(629784192 >> 5 ^ 19669532);
                  flag = false;
                  continue;
                case 7:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-1770644296 ^ -1770623830);
                  flag = false;
                  continue;
                case 8:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-1223389719 ^ -1223361067);
                  flag = false;
                  continue;
                case 9:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(1513663460 ^ 1513633148);
                  flag = false;
                  continue;
                case 10:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631614214);
                  flag = false;
                  continue;
                case 11:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (-(-551428635)) ^ 551441047);
                  flag = false;
                  continue;
                case 12:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631598800);
                  flag = false;
                  continue;
                case 13:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(446273902 ^ 446280594);
                  flag = false;
                  continue;
                case 14:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (-381761763 - -242876505) ^ -138882514);
                  flag = false;
                  continue;
                case 15:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (-(-1883824131)) ^ 1883803879);
                  flag = false;
                  continue;
                case 16:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(378943817 ^ 378969165);
                  flag = false;
                  continue;
                case 17:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(unchecked (550157192 - 516962601) ^ 33226181);
                  flag = false;
                  continue;
                case 18:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(760075001 >> 2 ^ 189991800);
                  flag = false;
                  continue;
                case 19:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(420268606 << 5 ^ 563689208);
                  flag = false;
                  continue;
                case 20:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(-1537909915 ^ -979340434 ^ 1643487769);
                  flag = false;
                  continue;
                case 21:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(1889502137 ^ 1889533143);
                  flag = false;
                  continue;
                case 22:
                  this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(751647727 ^ 751644271);
                  flag = false;
                  continue;
              }
            }
          }
          // The reader is closed only on the normal path. When an exception is thrown, the reader
          // is released with the connection in the finally block.
          dataTable1.Dispose();
          oleDbDataReader1.Close();
        }
        finally
        {
          if (oleDbConnection1 != null)
            oleDbConnection1.Dispose();
        }
        // Missing columns end the run here. A message box is shown, Lb is cleared and the same tab
        // index used by the later failure paths is selected, and no ERP call is made.
        if (!flag)
        {
          Interaction.MsgBox((object) StringDecoder.urBtFrITOD(unchecked (-(718374578)) ^ -718375356), MsgBoxStyle.OkOnly, (object) StringDecoder.urBtFrITOD(-122797193 ^ -122797229));
          this.ParentForm.Lb.Text = "";
          this.ParentForm.Lb.Refresh();
          this.ParentForm.MainTabControl.SelectedIndex = 2;
          this.ParentForm.Refresh();
        }
        else
        {
          // Reset so that the validation passes below start clean. Any failing row in any pass
          // clears it again.
          flag = true;
          // The lookup passes run only when SessionState.IsApproved is true. When it is false, the
          // run goes straight to the import loop.
          if (SessionState.IsApproved)
          {
            // One connection serves all validation passes. Each pass reuses oleDbCommand1 by
            // changing CommandText.
            OleDbConnection oleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
            try
            {
              oleDbConnection2.Open();
              string str2 = StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275156567);
              str2 = str2 + StringDecoder.urBtFrITOD(463176879 ^ 463178739) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-845747266 ^ -845782884);
              OleDbCommand oleDbCommand1 = new OleDbCommand(Convert.ToString(str2), oleDbConnection2);
              // First pass. Each source row is checked through ErpGateway.TryLoadBill2 with a
              // fixed form argument, two row values and IntSettings2.TimeoutSeconds as the last
              // argument.
              OleDbDataReader oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(1651179206 ^ 1651138920);
              this.ParentForm.Lb.Refresh();
              // Every row is checked even after a failure, so the log lists all failing rows in
              // one run.
              while (oleDbDataReader1.Read())
              {
                // DoEvents lets the form handle pending messages between rows. Without it the
                // window would not repaint during a long pass.
                Application.DoEvents();
                bool flag_valid = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked (-678514653 - -1189823497) ^ 511301342), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-459297281 ^ -459328607)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(~-1508531829 ^ 1508571788)]), IntSettings2.TimeoutSeconds);
                // A failure appends the row's identifying column with fixed text around it to
                // Txterr. It then moves the caret to the end and scrolls so the newest message is
                // visible.
                if (!flag_valid)
                {
                  TextBox textBox1 = this.ParentForm.Txterr;
                  textBox1.Text = textBox1.Text + StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727813715) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-1804364295 ^ -1804399705)]) + StringDecoder.urBtFrITOD(1740485071 ^ 1740451341);
                  this.ParentForm.Txterr.Refresh();
                  this.ParentForm.Txterr.Focus();
                  this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                  this.ParentForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              // The reader must be closed before ExecuteReader is called again on the same
              // connection. An open OLE DB data reader blocks further commands on its connection.
              oleDbDataReader1.Close();
              str2 = StringDecoder.urBtFrITOD(-810081490 ^ -810056126);
              str2 = str2 + StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222174498) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked (1642778868 - -1699258887) ^ -952895015);
              oleDbCommand1.CommandText = Convert.ToString(str2);
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(unchecked (-2039083828 + 1938528375) ^ -100552139);
              this.ParentForm.Lb.Refresh();
              while (oleDbDataReader1.Read())
              {
                Application.DoEvents();
                // Second pass, with a different form argument and columns. The last argument here
                // is the literal 1, not a setting.
                bool flag_valid = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-140707255 ^ -140710449), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(308656770 ^ 308663420)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-1076029917 ^ -1075989797)]), 1);
                if (!flag_valid)
                {
                  TextBox textBox1 = this.ParentForm.Txterr;
                  // Unlike the first pass, this message has no leading text. It starts directly
                  // with the row value.
                  textBox1.Text = textBox1.Text + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (1057489755 - -204641045) ^ 1262155918)]) + StringDecoder.urBtFrITOD(1651179206 ^ 1651149886);
                  this.ParentForm.Txterr.Refresh();
                  this.ParentForm.Txterr.Focus();
                  this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                  this.ParentForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              oleDbDataReader1.Close();
              str2 = StringDecoder.urBtFrITOD(-1076029917 ^ -1075989625);
              str2 = str2 + StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264230005) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1612404971 ^ 1612393353);
              oleDbCommand1.CommandText = Convert.ToString(str2);
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1461891257 ^ -1461895987);
              this.ParentForm.Lb.Refresh();
              while (oleDbDataReader1.Read())
              {
                Application.DoEvents();
                // Third pass. QueryFirstValue gets two row values around a fixed middle argument,
                // and an empty string result counts as not found.
                string firstValue = ErpGateway.QueryFirstValue(Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(1508635977 ^ 1508613113)]), StringDecoder.urBtFrITOD(-976626665 ^ -976638069), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764899763)]));
                // Only an exact empty string counts as a failure here. A null result is not equal
                // to "" and passes.
                if (firstValue == "")
                {
                  TextBox textBox1 = this.ParentForm.Txterr;
                  textBox1.Text = textBox1.Text + StringDecoder.urBtFrITOD(1508635977 ^ 1508636841) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548860469)]) + StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695273318);
                  this.ParentForm.Txterr.Refresh();
                  this.ParentForm.Txterr.Focus();
                  this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                  this.ParentForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              oleDbDataReader1.Close();
              str2 = StringDecoder.urBtFrITOD(-810081490 ^ -810055950);
              str2 = str2 + StringDecoder.urBtFrITOD(-1076029917 ^ -1076029057) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548858007);
              oleDbCommand1.CommandText = Convert.ToString(str2);
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1076029917 ^ -1076031989);
              this.ParentForm.Lb.Refresh();
              while (oleDbDataReader1.Read())
              {
                Application.DoEvents();
                // Fourth pass, with IntSettings2.aurp2kQuyg as the last argument.
                bool flag_valid = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(-1401177042 ^ -1401183210), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (-2039083828 + 1938528375) ^ -100558827)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(1612404971 ^ 1612446739)]), IntSettings2.aurp2kQuyg);
                if (!flag_valid)
                {
                  TextBox textBox1 = this.ParentForm.Txterr;
                  textBox1.Text = textBox1.Text + StringDecoder.urBtFrITOD(unchecked (-666112423 - -1298223318) ^ 632107727) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (-1743631504 + -263379106) ^ -2007019624)]) + StringDecoder.urBtFrITOD(-1944616155 ^ -1944609943);
                  this.ParentForm.Txterr.Refresh();
                  this.ParentForm.Txterr.Focus();
                  this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                  this.ParentForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              oleDbDataReader1.Close();
              // Fifth pass. The query runs once to count rows for the progress bar and once more
              // to read them.
              str2 = StringDecoder.urBtFrITOD(-936252426 ^ -936292896);
              str2 = str2 + StringDecoder.urBtFrITOD(unchecked (-1386725872 + -1758807913) ^ 1149434363) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-853083340 ^ -853110962);
              oleDbCommand1.CommandText = Convert.ToString(str2);
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              DataTable dataTable1 = new DataTable();
              dataTable1.Load((IDataReader) oleDbDataReader1);
              i1 = dataTable1.Rows.Count;
              dataTable1.Dispose();
              // The row loop uses this second execution. If it returned more rows than were
              // counted, setting ProgressIndicator.Value past Maximum would throw
              // ArgumentOutOfRangeException.
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              // With zero rows, the bar keeps its previous Maximum and visibility, and the loop
              // below does not run.
              if (i1 > 0)
              {
                this.ParentForm.ProgressIndicator.Maximum = i1;
                this.ParentForm.ProgressIndicator.Visible = true;
                this.ParentForm.Lb.Visible = true;
              }
              // A 1-based row counter. With 40 counted rows, Value goes 1, 2, … 40 and ends equal
              // to Maximum.
              int num2 = 0;
              this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454447398);
              this.ParentForm.Lb.Refresh();
              while (oleDbDataReader1.Read())
              {
                ++num2;
                Application.DoEvents();
                this.ParentForm.ProgressIndicator.Value = num2;
                this.ParentForm.ProgressIndicator.Refresh();
                // Same per-row check as the earlier passes, with IntSettings2.PollIntervalMs as
                // the last argument.
                bool flag_valid = ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(unchecked (-(643147530)) ^ -643150122), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (-877505358 - 1572050924) ^ 1845401038)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-459297281 ^ -459339513)]), IntSettings2.PollIntervalMs);
                if (!flag_valid)
                {
                  TextBox textBox1 = this.ParentForm.Txterr;
                  textBox1.Text = textBox1.Text + StringDecoder.urBtFrITOD(1787225619 ^ 1787227123) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695255496)]) + StringDecoder.urBtFrITOD(425400566 ^ 425421888);
                  this.ParentForm.Txterr.Refresh();
                  this.ParentForm.Txterr.Focus();
                  this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                  this.ParentForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              oleDbDataReader1.Close();
              // Sixth pass. Each row's two strings and a numeric id go to LoadBillHead, which must
              // find exactly one ERP record for the row to pass.
              str2 = StringDecoder.urBtFrITOD(unchecked (-678514653 - -1189823497) ^ 511209980);
              str2 = str2 + StringDecoder.urBtFrITOD(~-1186437358 ^ 1186437041) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895240238);
              oleDbCommand1.CommandText = Convert.ToString(str2);
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              dataTable1 = new DataTable();
              dataTable1.Load((IDataReader) oleDbDataReader1);
              i1 = dataTable1.Rows.Count;
              dataTable1.Dispose();
              oleDbDataReader1 = oleDbCommand1.ExecuteReader();
              if (i1 > 0)
              {
                this.ParentForm.ProgressIndicator.Maximum = i1;
                this.ParentForm.ProgressIndicator.Visible = true;
                this.ParentForm.Lb.Visible = true;
              }
              int num3 = 0;
              this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-140707255 ^ -140739759);
              this.ParentForm.Lb.Refresh();
              while (oleDbDataReader1.Read())
              {
                ++num3;
                Application.DoEvents();
                this.ParentForm.ProgressIndicator.Value = num3;
                this.ParentForm.ProgressIndicator.Refresh();
                // LoadBillHead also overwrites the SessionState head fields, but only its return
                // value matters here. SaveBill calls it again per line later on.
                bool flag_valid = LoadBillHead(oleDbDataReader1[StringDecoder.urBtFrITOD(1879443545 ^ 1879543341)].ToString(), oleDbDataReader1[StringDecoder.urBtFrITOD(-891464673 ^ -891446169)].ToString(), Convert.ToInt64(oleDbDataReader1[StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764878303)]));
                if (!flag_valid)
                {
                  TextBox textBox1 = this.ParentForm.Txterr;
                  textBox1.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(~-1186437358 ^ 1186456213) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(446273902 ^ 446255382)]) + StringDecoder.urBtFrITOD(unchecked (-(224897777)) ^ -224865241) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (780298172 - -225344164) ^ 1005595380)]) + StringDecoder.urBtFrITOD(unchecked (1057489755 - -204641045) ^ 1262098246);
                  this.ParentForm.Txterr.Refresh();
                  // This pass switches to tab 2 at the first failure instead of waiting for the
                  // end. The message includes two row values.
                  this.ParentForm.MainTabControl.SelectedIndex = 2;
                  this.ParentForm.Txterr.Focus();
                  this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                  this.ParentForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
                // Elapsed time since dateTime, refreshed after every row so the status label shows
                // progress during this pass.
                number = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298969618), (object) dateTime, (object) DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(unchecked (1642778868 - -1699258887) ^ -952927037) + Strings.Format((object) (number / 60.0), StringDecoder.urBtFrITOD(unchecked (47627905 + -1307333367) ^ -1259706936)) + StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144083695);
                this.ParentForm.Refresh();
              }
              oleDbDataReader1.Close();
              // Any failed row in the six passes stops the run here, before the import loop. The
              // return inside the try block still runs the finally block, which disposes the
              // connection.
              if (!flag)
              {
                this.ParentForm.Lb.Text = "";
                this.ParentForm.Txterr.Text = this.ParentForm.Txterr.Text + StringDecoder.urBtFrITOD(~1518635174 ^ -1518634871);
                this.ParentForm.Txterr.Refresh();
                Interaction.MsgBox((object) StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264230103), MsgBoxStyle.OkOnly, (object) StringDecoder.urBtFrITOD(-1025690180 ^ -1025690216));
                this.ParentForm.MainTabControl.SelectedIndex = 2;
                return;
              }
              // Only reached when every pass succeeded. On the failure return above, the command
              // is not disposed here.
              oleDbCommand1.Dispose();
            }
            finally
            {
              if (oleDbConnection2 != null)
                oleDbConnection2.Dispose();
            }
          }
          // Reset before importing. SaveBill appends the date value of each rejected bill to
          // TxtAbort.
          this.ParentForm.TxtAbort.Text = StringDecoder.urBtFrITOD(1340944928 ^ 1340949316);
          this.ParentForm.MainTabControl.SelectedIndex = 1;
          // A new connection for the import loop. It stays open while SaveBill opens its own
          // per-bill connections.
          OleDbConnection oleDbConnection3 = new OleDbConnection(SessionState.ServerVersion);
          try
          {
            oleDbConnection3.Open();
            // The bill-list query is SessionState.ClientVersion between fixed fragments, with
            // three more fixed fragments appended.
            string str2 = StringDecoder.urBtFrITOD(1612404971 ^ 1612447419) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(1314915865 ^ 1314919415);
            str2 += StringDecoder.urBtFrITOD(unchecked (-35452886 - -1769654514) ^ 1734190158);
            str2 += StringDecoder.urBtFrITOD(-1375058067 ^ -1375063529);
            str2 += StringDecoder.urBtFrITOD(-1076029917 ^ -1075990393);
            OleDbCommand oleDbCommand1 = new OleDbCommand(str2, oleDbConnection3);
            OleDbDataReader oleDbDataReader1 = oleDbCommand1.ExecuteReader();
            DataTable dataTable1 = new DataTable();
            dataTable1.Load((IDataReader) oleDbDataReader1);
            // Counted the same way as the validation passes: one run to count for the progress bar
            // and a second run to read rows.
            i1 = dataTable1.Rows.Count;
            dataTable1.Dispose();
            oleDbDataReader1 = oleDbCommand1.ExecuteReader();
            if (i1 > 0)
            {
              this.ParentForm.ProgressIndicator.Maximum = i1;
              this.ParentForm.ProgressIndicator.Visible = true;
              this.ParentForm.Lb.Visible = true;
            }
            // SessionState.IsDirty is cleared before the first bill is sent.
            SessionState.IsDirty = false;
            // Starts at 1, so the label shows the bill being worked on. The third row shows 3 of
            // i1 while SaveBill runs.
            int num2 = 1;
            while (oleDbDataReader1.Read())
            {
              TextBox textBox1 = this.ParentForm.Lb;
              textBox1.Text = StringDecoder.urBtFrITOD(unchecked (-678514653 - -1189823497) ^ 511309200) + Convert.ToString(num2) + StringDecoder.urBtFrITOD(951930285 ^ 951924809) + Convert.ToString(i1) + StringDecoder.urBtFrITOD(1508635977 ^ 1508606143);
              this.ParentForm.Lb.Refresh();
              this.ParentForm.ProgressIndicator.Value = (int) num2;
              this.ParentForm.ProgressIndicator.Refresh();
              // Each row gives SaveBill a bill number, two further values and a guid. SaveBill
              // re-reads all lines of that bill by number and date.
              if (!SaveBill(Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-(-1035356050) ^ 1035395946)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-(-222785620) ^ 222764748)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895300222)]), Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(463176879 ^ 463202897)])))
              {
                // A rejected bill is logged and tab 2 is selected, but flag is not changed and the
                // loop goes on to the next bill.
                Application.DoEvents();
                TextBox textBox2 = this.ParentForm.Txterr;
                textBox2.Text = textBox2.Text + StringDecoder.urBtFrITOD(1314915865 ^ 1314917369) + Convert.ToString(oleDbDataReader1[StringDecoder.urBtFrITOD(unchecked (-35452886 - -1769654514) ^ 1734197180)]) + StringDecoder.urBtFrITOD(1506986634 ^ 1507245436);
                this.ParentForm.Txterr.Refresh();
                this.ParentForm.Txterr.Focus();
                this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
                this.ParentForm.Txterr.ScrollToCaret();
                this.ParentForm.MainTabControl.SelectedIndex = 2;
              }
              // Elapsed time is refreshed after each bill, whether it succeeded or failed.
              number = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454465458), (object) dateTime, (object) DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
              this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(1456900792 ^ 1456899200) + Strings.Format((object) (number / 60.0), StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623804606)) + StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623804582);
              this.ParentForm.Refresh();
              ++num2;
            }
            // Final elapsed time, taken after the last row and before the reader closes.
            number = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(-15295715 ^ -15297233), (object) dateTime, (object) DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
            this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(751647727 ^ 751646167) + Strings.Format((object) (number / 60.0), StringDecoder.urBtFrITOD(-1549443950 ^ -1549446448)) + StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623804582);
            // The bar is hidden and Lb gets a fixed final text once every bill row has been
            // processed.
            this.ParentForm.ProgressIndicator.Visible = false;
            this.ParentForm.Lb.Text = StringDecoder.urBtFrITOD(-1833269755 ^ -1833242591);
            oleDbDataReader1.Close();
          }
          finally
          {
            if (oleDbConnection3 != null)
              oleDbConnection3.Dispose();
          }
          // Written again after the finally block, so the status label shows the time measured
          // after the import connection has been disposed.
          number = DateAndTime.DateDiff(StringDecoder.urBtFrITOD(unchecked (-35452886 - -1769654514) ^ 1734205230), (object) dateTime, (object) DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
          this.ParentForm.StatusLabel.Text = StringDecoder.urBtFrITOD(~-1307809919 ^ 1307809350) + Strings.Format((object) (number / 60.0), StringDecoder.urBtFrITOD(unchecked (-35452886 - -1769654514) ^ 1734205278)) + StringDecoder.urBtFrITOD(unchecked (51857068 - 526615493) ^ -474755907);
          this.ParentForm.Lb.Refresh();
        }
      }
    }

    /// <summary>
    /// Doubles each single quote and passes null through unchanged. For example, O'Brien becomes
    /// O''Brien. It is applied to the values that SaveBill and LoadBillHead put into query and
    /// filter text.
    /// </summary>
    private static string EscapeSql(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Builds one bill from every source line that shares s_num, then saves, submits and audits it
    /// in the ERP. Returns true only when the save, submit and audit report success. Login failure
    /// or a rejected save, submit or audit returns false.
    /// </summary>
    private bool SaveBill(string s_num, string shbsj, string shirq, string guid)
    {
      // Logs the current time and shirq before any work, so a bill that later fails still leaves
      // its start line in txtlog.
      this.ParentForm.txtlog.Text = this.ParentForm.txtlog.Text + DateTime.Now.ToString() + StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9387867) + shirq + StringDecoder.urBtFrITOD(1612404971 ^ 1612405477);
      // The source connection and its reader stay open for the whole method, because the line rows
      // are read while the JSON is built.
      OleDbConnection oleDbConnection1 = new OleDbConnection(SessionState.ServerVersion);
      try
      {
        oleDbConnection1.Open();
        string str1 = StringDecoder.urBtFrITOD(-1833269755 ^ -1833263165);
        str1 = str1 + StringDecoder.urBtFrITOD(1787225619 ^ 1787232205) + SessionState.ClientVersion + StringDecoder.urBtFrITOD(unchecked (-(-1883824131)) ^ 1883830771);
        // Filters the lines by the escaped s_num and shirq. Both values are passed through
        // EscapeSql first.
        string str2 = str1 + StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695163508) + EscapeSql(s_num) + StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454447064) + EscapeSql(shirq) + StringDecoder.urBtFrITOD(539804118 ^ 539790242);
        str2 += StringDecoder.urBtFrITOD(unchecked (-678514653 - -1189823497) ^ 511279704);
        OleDbCommand oleDbCommand1 = new OleDbCommand(str2, oleDbConnection1);
        // The reader opens before the login check. If login fails, it is released only when the
        // finally block disposes the connection.
        OleDbDataReader oleDbDataReader2 = oleDbCommand1.ExecuteReader();
        // A new API client is created for each bill. LoadBillHead and LoadRates create their own
        // clients and log in separately.
        K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
        string str3 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
        // Login counts as successful only when the parsed reply field equals 1. Any other value
        // skips straight to the return false on 904.
        if (JObject.Parse(str3)[StringDecoder.urBtFrITOD(1897733698 << 4 ^ 298968630)].Value<int>() == 1)
        {
          // The form identifier passed to Save, Submit and Audit for this bill.
          string str4 = StringDecoder.urBtFrITOD(-459297281 ^ -459439871);
          // jarray1 is added to the outer object with no items in it.
          JArray jarray1 = new JArray();
          JArray jarray2 = new JArray();
          // jarray2 holds a single one-pair object with fixed values.
          JObject jobject1 = new JObject();
          jobject1.Add(StringDecoder.urBtFrITOD(-74199989 ^ -74199525), (JToken) StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695274098));
          jarray2.Add((JToken) jobject1);
          string str5 = StringDecoder.urBtFrITOD(-1944616155 ^ -1944616633);
          string numberFieldKeys = "";
          string str6 = StringDecoder.urBtFrITOD(-459297281 ^ -459296879);
          string str7 = StringDecoder.urBtFrITOD(539804118 ^ 539804600);
          string str8 = StringDecoder.urBtFrITOD(-982309192 ^ -982309670);
          string str9 = StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222171168);
          string str10 = StringDecoder.urBtFrITOD(-1482642865 ^ -1482643411);
          string str11 = "";
          string str12 = StringDecoder.urBtFrITOD(-1461891257 ^ -1461891803);
          JObject jobject2 = new JObject();
          jobject2.Add(StringDecoder.urBtFrITOD(1557292096 ^ 1557292604), (JToken) jarray1);
          jobject2.Add(StringDecoder.urBtFrITOD(-1401177042 ^ -1401176434), (JToken) jarray2);
          jobject2.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563692804), (JToken) str5);
          jobject2.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833270041), (JToken) numberFieldKeys);
          jobject2.Add(StringDecoder.urBtFrITOD(unchecked (-(224897777)) ^ -224897037), (JToken) str6);
          jobject2.Add(StringDecoder.urBtFrITOD(271989741 << 2 ^ 1087958174), (JToken) str7);
          jobject2.Add(StringDecoder.urBtFrITOD(1508635977 ^ 1508636167), (JToken) str8);
          jobject2.Add(StringDecoder.urBtFrITOD(~-1186437358 ^ 1186438023), (JToken) str9);
          jobject2.Add(StringDecoder.urBtFrITOD(1164646136 << 4 ^ 1454468102), (JToken) str10);
          jobject2.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853084008), (JToken) str11);
          jobject2.Add(StringDecoder.urBtFrITOD(-810081490 ^ -810082080), (JToken) str12);
          // The bill header. Header fields come from constants, the parameters and the first line
          // row. The entries array is added after the loop.
          JObject jobject3 = new JObject();
          int num1 = 0;
          // The first header field is a fixed 0.
          jobject3.Add(StringDecoder.urBtFrITOD(unchecked (-381761763 - -242876505) ^ -138883998), (JToken) num1);
          // shirq goes into the header only when SessionState.Priority is 0.
          if (SessionState.Priority == 0)
            jobject3.Add(StringDecoder.urBtFrITOD(-74199989 ^ -74204313), (JToken) shirq);
          string str13 = shbsj;
          jobject3.Add(StringDecoder.urBtFrITOD(-9192908 >> 6 ^ -149002), (JToken) str13);
          // Wraps s_num in a one-pair object. The same instance is added under two header keys, a
          // third header key and every entry.
          JObject jobject4 = new JObject();
          string str14 = s_num;
          jobject4.Add(StringDecoder.urBtFrITOD(-1458983880 ^ -1983958851 ^ 548837513), (JToken) str14);
          jobject3.Add(StringDecoder.urBtFrITOD(672908641 ^ 672904077), (JToken) jobject4);
          jobject3.Add(StringDecoder.urBtFrITOD(760075001 >> 2 ^ 190044088), (JToken) jobject4);
          JObject jobject5 = new JObject();
          jobject5.Add(StringDecoder.urBtFrITOD(unchecked (-381761763 - -242876505) ^ -138886278), (JToken) StringDecoder.urBtFrITOD(378943817 ^ 378939491));
          jobject3.Add(StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623782972), (JToken) jobject5);
          jobject3.Add(StringDecoder.urBtFrITOD(-74199989 ^ -74223975), (JToken) StringDecoder.urBtFrITOD(-516919413 ^ -516919135));
          jobject3.Add(StringDecoder.urBtFrITOD(1506986634 ^ 1506961530), (JToken) jobject4);
          JArray jarray3 = new JArray();
          // Counts line rows. Row 1 alone fills the remaining header fields.
          short num2 = 0;
          while (oleDbDataReader2.Read())
          {
            ++num2;
            JObject jobject6 = new JObject();
            // Header fields come from the first line row only. Values in later rows for those
            // columns are ignored.
            if (num2 == (short) 1)
            {
              JObject jobject7 = new JObject();
              string str15 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93281742)]);
              jobject7.Add(StringDecoder.urBtFrITOD(300211582 >> 5 ^ 9380583), (JToken) str15);
              jobject3.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164377610), (JToken) jobject7);
              jobject3.Add(StringDecoder.urBtFrITOD(1269474787 ^ 1269481071), (JToken) Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(unchecked (-(643147530)) ^ -643156386)]));
              JObject jobject8 = new JObject();
              string str16 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(1508635977 ^ 1508613113)]);
              jobject8.Add(StringDecoder.urBtFrITOD(unchecked (51857068 - 526615493) ^ -474757397), (JToken) str16);
              jobject3.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19545664), (JToken) jobject8);
              JObject jobject9 = new JObject();
              // The result of ErpGateway.QueryFirstInt for the guid is wrapped once and added
              // under two header keys.
              int num3 = ErpGateway.QueryFirstInt(guid);
              jobject9.Add(StringDecoder.urBtFrITOD(-1223389719 ^ -1223387379), (JToken) num3);
              jobject3.Add(StringDecoder.urBtFrITOD(951930285 ^ 951932763), (JToken) jobject9);
              jobject3.Add(StringDecoder.urBtFrITOD(unchecked (1877634282 - -681587196) ^ -1735752204), (JToken) jobject9);
              // Copies prefixed columns into the header. The two-character prefix is dropped from
              // each column name to form the key.
              for (int index1 = 0; index1 < oleDbDataReader2.FieldCount; ++index1)
              {
                string name = oleDbDataReader2.GetName(index1);
                // Every column name must be at least two characters long, or Substring(0, 2)
                // throws. A six-character name such as XXabcd gives the key abcd. A stripped name
                // equal to a key already in jobject3 makes Add throw ArgumentException.
                if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(unchecked (-666112423 - -1298223318) ^ 632113013))
                  jobject3.Add(name.Substring(2, name.Length - 2), (JToken) Convert.ToString(oleDbDataReader2[name]));
                // The second prefix wraps the value in a one-pair object under the stripped name,
                // instead of storing it as a plain string.
                if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(-810081490 ^ -810067124))
                {
                  JObject jobject10 = new JObject();
                  string str17 = StringDecoder.urBtFrITOD(-908130927 ^ -908131939);
                  string str18 = Convert.ToString(oleDbDataReader2[name]);
                  jobject10.Add(str17, str18);
                  jobject3.Add(name.Substring(2, name.Length - 2), (JToken) jobject10);
                }
              }
            }
            // One entry object per line row. It holds fixed pairs, row values and shared
            // SessionState values.
            jobject6.Add(StringDecoder.urBtFrITOD(-1025690180 ^ -1025723568), (JToken) StringDecoder.urBtFrITOD(-1384095688 ^ -1384095146));
            string str19 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(unchecked (1877634282 - -681587196) ^ -1735739410)]);
            JObject jobject11 = new JObject();
            jobject11.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164411234), (JToken) str19);
            jobject6.Add(StringDecoder.urBtFrITOD(-459297281 ^ -459287159), (JToken) jobject11);
            jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(-1035356050)) ^ 1035452548), (JToken) StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275194385));
            jobject6.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144122675), (JToken) StringDecoder.urBtFrITOD(-1482642865 ^ -1482638535));
            // The return value of this ErpGateway.TryLoadBill2 call is ignored. The entry is built
            // whether it succeeds or not.
            ErpGateway.TryLoadBill2(StringDecoder.urBtFrITOD(1340944928 ^ 1340941312), Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(308656770 ^ 308646794)]), s_num, IntSettings2.PollIntervalMs);
            JObject jobject12 = new JObject();
            // jobject12 carries StringSettings.RegionCode and is added to the entry under two
            // keys.
            jobject12.Add(StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695262412), (JToken) StringSettings.RegionCode);
            jobject6.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340951216), (JToken) jobject12);
            jobject6.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086149233), (JToken) jobject12);
            JObject jobject13 = new JObject();
            jobject13.Add(StringDecoder.urBtFrITOD(308656770 ^ 308657806), (JToken) StringSettings.EndpointUrl);
            jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(-1232592190)) ^ 1232561276), (JToken) jobject13);
            // num4 and num5 are each added twice: num4 on 755 and 793, num5 on 794 and in the rate
            // object below.
            double num4 = Convert.ToDouble(oleDbDataReader2[StringDecoder.urBtFrITOD(-217439239 ^ -217428669)]);
            double num5 = Convert.ToDouble(oleDbDataReader2[StringDecoder.urBtFrITOD(479456805 ^ -2061691597 ^ -1718717858)]);
            jobject6.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264203403), (JToken) num4);
            double num6 = Convert.ToDouble(oleDbDataReader2[StringDecoder.urBtFrITOD(-810081490 ^ -810070548)]);
            jobject6.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050501018), (JToken) num6);
            jobject6.Add(StringDecoder.urBtFrITOD(-1529850518 >> 1 ^ -764915189), (JToken) Convert.ToDouble(oleDbDataReader2[StringDecoder.urBtFrITOD(1241922757 ^ 1241928201)]));
            string str23 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15498339)]);
            // These two pairs are added only when the row value is not an empty string.
            if (str23 != "")
            {
              jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(247494372)) ^ -247467570), (JToken) str23);
              jobject6.Add(StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264249287), (JToken) Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(-958320926 ^ -958330990)]));
            }
            string str24 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(unchecked (780298172 - -225344164) ^ 1005641526)]);
            JObject jobject14 = new JObject();
            jobject14.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15472285), (JToken) str24);
            jobject6.Add(StringDecoder.urBtFrITOD(586015962 ^ 585997778), (JToken) jobject14);
            string str25 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(-1578886959 ^ -1578863049)]);
            JObject jobject15 = new JObject();
            JObject jobject16 = new JObject();
            jobject16.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549183048), (JToken) str25);
            jobject15.Add(StringDecoder.urBtFrITOD(463176879 ^ 463207859), (JToken) jobject16);
            jobject6.Add(StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19542254), (JToken) jobject15);
            string str26 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(760075001 >> 2 ^ 189995624)]);
            // This wrapped value is added only when the row value is not empty.
            if (str26 != "")
            {
              JObject jobject17 = new JObject();
              jobject17.Add(StringDecoder.urBtFrITOD(1050486580 ^ 1050485560), (JToken) str26);
              jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-1743631504 + -263379106) ^ -2007037014), (JToken) jobject17);
            }
            string str27 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(-74199989 ^ -74231275)]);
            JObject jobject18 = new JObject();
            jobject18.Add(StringDecoder.urBtFrITOD(-1461891257 ^ -1461892277), (JToken) str27);
            jobject6.Add(StringDecoder.urBtFrITOD(437428798 ^ 437388680), (JToken) jobject18);
            string str28 = Convert.ToString(oleDbDataReader2[StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895268838)]);
            jobject6.Add(StringDecoder.urBtFrITOD(-599119846 ^ -148132951 ^ 727786593), (JToken) str28);
            jobject6.Add(StringDecoder.urBtFrITOD(936446317 << 2 ^ -549185108), (JToken) StringDecoder.urBtFrITOD(1164412270 ^ 1164412672));
            jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(224897777)) ^ -224908161), (JToken) StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264225795));
            JObject jobject19 = new JObject();
            jobject19.Add(StringDecoder.urBtFrITOD(-122797193 ^ -122796165), (JToken) s_num);
            jobject6.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891474541), (JToken) jobject19);
            jobject6.Add(StringDecoder.urBtFrITOD(437428798 ^ 437388766), (JToken) num4);
            jobject6.Add(StringDecoder.urBtFrITOD(unchecked (1877634282 - -681587196) ^ -1735771880), (JToken) num5);
            JObject jobject20 = new JObject();
            jobject20.Add(StringDecoder.urBtFrITOD(420268606 << 5 ^ 563692492), (JToken) StringDecoder.urBtFrITOD(1557292096 ^ 1557289854));
            jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(-222785620)) ^ 222759412), (JToken) jobject20);
            jobject6.Add(StringDecoder.urBtFrITOD(1340944928 ^ 1340951544), (JToken) StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24621662));
            jobject6.Add(StringDecoder.urBtFrITOD(-15295715 ^ -15277809), (JToken) jobject4);
            // Refreshes the SessionState head fields for this line. The return value is ignored,
            // but a miss sets StartTicks to 0, and that skips the block below.
            LoadBillHead(oleDbDataReader2[StringDecoder.urBtFrITOD(-1804364295 ^ -1804341313)].ToString(), oleDbDataReader2[StringDecoder.urBtFrITOD(-982309192 ^ -982295360)].ToString(), Convert.ToInt64(oleDbDataReader2[StringDecoder.urBtFrITOD(unchecked (-140405765 - 410958854) ^ -551375503)]));
            // The head block runs only when LoadBillHead found exactly one record for this line.
            // In that case StartTicks is non-zero unless the ERP value itself is 0.
            if (SessionState.StartTicks != 0L)
            {
              jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(-1883824131)) ^ 1883859227), (JToken) oleDbDataReader2[StringDecoder.urBtFrITOD(-1401177042 ^ -1401174424)].ToString());
              jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(-1035356050)) ^ 1035456166), (JToken) SessionState.StartTicks);
              jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-877505358 - 1572050924) ^ 1845472166), (JToken) oleDbDataReader2[StringDecoder.urBtFrITOD(-982309192 ^ -982295360)].ToString());
              jobject6.Add(StringDecoder.urBtFrITOD(245029868 ^ 244979168), (JToken) SessionState.EndTicks);
              jobject6.Add(StringDecoder.urBtFrITOD(unchecked (-(-788213537)) ^ 788178543), (JToken) Convert.ToInt32(oleDbDataReader2[StringDecoder.urBtFrITOD(unchecked (-1386725872 + -1758807913) ^ 1149406243)]));
              jobject6.Add(StringDecoder.urBtFrITOD(~-2086189176 ^ 2086220061), (JToken) SessionState.LastSyncTicks);
              jobject6.Add(StringDecoder.urBtFrITOD(1164412270 ^ 1164315670), (JToken) SessionState.eAfwak87rQ);
              jobject6.Add(StringDecoder.urBtFrITOD(-958320926 ^ -958355604), (JToken) SessionState.CreatedTicks);
              jobject6.Add(StringDecoder.urBtFrITOD(-1804364295 ^ -1804460961), (JToken) SessionState.ModifiedTicks);
              jobject6.Add(StringDecoder.urBtFrITOD(~971459849 ^ -971424970), (JToken) SessionState.CreatedTicks);
              JArray jarray4 = new JArray();
              JObject jobject21 = new JObject();
              // Must run before DiscountRate and TaxRate are read on the next two lines. It sets
              // them for the current StartTicks and EndTicks pair.
              this.LoadRates(SessionState.StartTicks, SessionState.EndTicks);
              jobject6.Add(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93301556), (JToken) SessionState.DiscountRate);
              jobject6.Add(StringDecoder.urBtFrITOD(1277692173 << 3 ^ 1631638120), (JToken) SessionState.TaxRate);
              // Chooses between two fixed sets of rate fields by a row value. When neither value
              // matches, jobject21 stays empty but is still added to the array.
              if (oleDbDataReader2[StringDecoder.urBtFrITOD(~-1307809919 ^ 1307828792)].ToString() == StringDecoder.urBtFrITOD(~-1186437358 ^ 1186337053))
              {
                jobject21.Add(StringDecoder.urBtFrITOD(463176879 ^ 463081141), (JToken) StringDecoder.urBtFrITOD(2131130859 << 2 ^ -65507862));
                jobject21.Add(StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144180775), (JToken) StringDecoder.urBtFrITOD(245029868 ^ 245277682));
                jobject21.Add(StringDecoder.urBtFrITOD(-1549443950 ^ -1549457830), (JToken) StringDecoder.urBtFrITOD(420268606 << 5 ^ 563953636));
                jobject21.Add(StringDecoder.urBtFrITOD(-982309192 ^ -982295162), (JToken) StringDecoder.urBtFrITOD(-15295715 ^ -15265281));
                jobject21.Add(StringDecoder.urBtFrITOD(unchecked (-(-1922514242)) ^ 1922516708), (JToken) SessionState.StartTicks);
                jobject21.Add(StringDecoder.urBtFrITOD(-1384095688 ^ -1384113172), (JToken) SessionState.EndTicks);
                jobject21.Add(StringDecoder.urBtFrITOD(760075001 >> 2 ^ 189988824), (JToken) SessionState.TaxRate);
                jobject21.Add(StringDecoder.urBtFrITOD(unchecked (-1743631504 + -263379106) ^ -2007041690), (JToken) num5);
              }
              else if (oleDbDataReader2[StringDecoder.urBtFrITOD(unchecked (1877634282 - -681587196) ^ -1735727968)].ToString() == StringDecoder.urBtFrITOD(463176879 ^ 463078009))
              {
                jobject21.Add(StringDecoder.urBtFrITOD(unchecked (780298172 - -225344164) ^ 1005676666), (JToken) StringDecoder.urBtFrITOD(unchecked (1877634282 - -681587196) ^ -1735715332));
                jobject21.Add(StringDecoder.urBtFrITOD(-217439239 ^ -217339541), (JToken) StringDecoder.urBtFrITOD(-758617702 ^ -758378108));
                jobject21.Add(StringDecoder.urBtFrITOD(unchecked (-(247494372)) ^ -247467052), (JToken) StringDecoder.urBtFrITOD(-1576200930 >> 6 ^ -24359920));
                jobject21.Add(StringDecoder.urBtFrITOD(-891464673 ^ -891474143), (JToken) StringDecoder.urBtFrITOD(-1549443950 ^ -1549720328));
                jobject21.Add(StringDecoder.urBtFrITOD(990159936 >> 6 ^ 15493431), (JToken) SessionState.StartTicks);
                jobject21.Add(StringDecoder.urBtFrITOD(245029868 ^ 245014584), (JToken) SessionState.EndTicks);
                jobject21.Add(StringDecoder.urBtFrITOD(unchecked (1057489755 - -204641045) ^ 1262165270), (JToken) SessionState.TaxRate);
                jobject21.Add(StringDecoder.urBtFrITOD(-2018711621 ^ -145001115 ^ 1895176566), (JToken) num5);
              }
              // The array always holds exactly one object per entry, even when that object is
              // empty.
              jarray4.Add((JToken) jobject21);
              jobject6.Add(StringDecoder.urBtFrITOD(1787225619 ^ 1787206271), (JToken) jarray4);
            }
            // The same prefix rules as the header loop, applied to each entry. A stripped name
            // that clashes with an entry key added earlier makes Add throw.
            for (int index1 = 0; index1 < oleDbDataReader2.FieldCount; ++index1)
            {
              string name = oleDbDataReader2.GetName(index1);
              if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(-1410744610 ^ -735728021 ^ 2144103503))
                jobject6.Add(name.Substring(2, name.Length - 2), (JToken) Convert.ToString(oleDbDataReader2[name]));
              if (name.Substring(0, 2) == StringDecoder.urBtFrITOD(-908130927 ^ -908101485))
              {
                JObject jobject7 = new JObject();
                string str14b = StringDecoder.urBtFrITOD(unchecked (-(-1922514242)) ^ 1922513230);
                string str16 = Convert.ToString(oleDbDataReader2[name]);
                jobject7.Add(str14b, str16);
                jobject6.Add(name.Substring(2, name.Length - 2), (JToken) jobject7);
              }
            }
            // The entry is appended only after every field is in place. With no line rows, the
            // header is saved with an empty entries array.
            jarray3.Add((JToken) jobject6);
          }
          jobject3.Add(StringDecoder.urBtFrITOD(-1076029917 ^ -1076031051), (JToken) jarray3);
          jobject2.Add(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93271416), (JToken) jobject3);
          // Serialized without indentation. A fixed text replacement is then applied to the whole
          // JSON string before it is sent.
          string str30 = jobject2.ToString(Formatting.None);
          string str31 = str30.Replace(StringDecoder.urBtFrITOD(unchecked (-140405765 - 410958854) ^ -551376129), StringDecoder.urBtFrITOD(-1375058067 ^ -1375061411));
          string r_result_a = k3CloudApiClient.Save(str4, str31);
          JObject jobject22 = JObject.Parse(r_result_a);
          // Reads the success flag through three nested keys. The same path is checked after
          // Submit and after Audit, so all three replies must share that shape.
          bool flag = jobject22[StringDecoder.urBtFrITOD(-853083340 ^ -853082918)][StringDecoder.urBtFrITOD(1889502137 ^ 1889502279)][StringDecoder.urBtFrITOD(1050486580 ^ 1050488618)].Value<bool>();
          if (flag)
          {
            // This value appears only in the success log line on 881.
            int int32 = jobject22[StringDecoder.urBtFrITOD(unchecked (550157192 - 516962601) ^ 33195441)][StringDecoder.urBtFrITOD(-976626665 ^ -976626099)].Value<int>();
            // Takes a field of the first element of the reply array. Submit and Audit are sent
            // with that field wrapped in fixed text.
            JArray jarray5 = JArray.Parse(jobject22[StringDecoder.urBtFrITOD(-58953222 ^ 1222188845 ^ -1264228039)][StringDecoder.urBtFrITOD(425400566 ^ 425396042)].ToString());
            string s1 = jarray5[0][StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695274476)].ToString();
            // Audit is sent only after an accepted submit. A rejected submit or audit takes the
            // failure path below with its own reply.
            jobject22 = JObject.Parse(k3CloudApiClient.Submit(str4, StringDecoder.urBtFrITOD(unchecked (-(-788213537)) ^ 788211557) + s1 + StringDecoder.urBtFrITOD(586015962 ^ 586017880)));
            if (jobject22[StringDecoder.urBtFrITOD(-853083340 ^ -853082918)][StringDecoder.urBtFrITOD(1889502137 ^ 1889502279)][StringDecoder.urBtFrITOD(1050486580 ^ 1050488618)].Value<bool>())
            {
              jobject22 = JObject.Parse(k3CloudApiClient.Audit(str4, StringDecoder.urBtFrITOD(-1932141800 ^ -1443146268 ^ 623806136) + s1 + StringDecoder.urBtFrITOD(1557292096 ^ 1557298076)));
            }
            // jobject22 now holds either the Submit reply, when Submit was rejected, or the Audit
            // reply, so this check fails when either step fails.
            if (jobject22[StringDecoder.urBtFrITOD(-853083340 ^ -853082918)][StringDecoder.urBtFrITOD(1889502137 ^ 1889502279)][StringDecoder.urBtFrITOD(1050486580 ^ 1050488618)].Value<bool>())
            {
              TextBox textBox1 = this.ParentForm.txtlog;
              textBox1.Text = textBox1.Text + StringDecoder.urBtFrITOD(unchecked (-(1535323844)) ^ -1535321566) + int32 + StringDecoder.urBtFrITOD(unchecked (1642778868 - -1699258887) ^ -952927797) + s1 + StringDecoder.urBtFrITOD(-516919413 ^ -516919931);
              // Only when SessionState.IsPosted is set does the log scroll to its end and tab 1
              // get selected for each saved bill.
              if (SessionState.IsPosted)
              {
                this.ParentForm.txtlog.Focus();
                this.ParentForm.txtlog.Select(this.ParentForm.txtlog.TextLength, 0);
                this.ParentForm.txtlog.ScrollToCaret();
                this.ParentForm.MainTabControl.SelectedIndex = 1;
              }
              return true;
            }
          }
          // Reached when Save, Submit or Audit was rejected. jobject22 then holds the reply of the
          // step that failed.
          TextBox textBox2 = this.ParentForm.TxtAbort;
          textBox2.Text = textBox2.Text + shirq + StringDecoder.urBtFrITOD(1506986634 ^ 1506986116);
          // Shows only the first error of the rejected reply. Indexing element 0 assumes the reply
          // carries at least one error.
          JArray jarray6 = JArray.Parse(jobject22[StringDecoder.urBtFrITOD(-1066751833 ^ -1066750135)][StringDecoder.urBtFrITOD(unchecked (-(1136617759)) ^ -1136619233)][StringDecoder.urBtFrITOD(-1833269755 ^ -1833268223)].ToString());
          string str32 = jarray6[0][StringDecoder.urBtFrITOD(unchecked (-(1591876197)) ^ -1591873649)].ToString();
          TextBox textBox3 = this.ParentForm.Txterr;
          textBox3.Text = textBox3.Text + StringDecoder.urBtFrITOD(1612404971 ^ 1612412987) + str32 + StringDecoder.urBtFrITOD(-758617702 ^ -758617196);
          this.ParentForm.Txterr.Focus();
          this.ParentForm.Txterr.Select(this.ParentForm.Txterr.TextLength, 0);
          this.ParentForm.Txterr.ScrollToCaret();
          this.ParentForm.MainTabControl.SelectedIndex = 2;
          return false;
        }
        // A failed login returns false without writing to any log, so RunImport's own failure
        // message is the only trace.
        return false;
      }
      finally
      {
        // Disposing the connection also releases the line reader, which is never closed explicitly
        // in this method.
        if (oleDbConnection1 != null)
          oleDbConnection1.Dispose();
      }
    }

    /// <summary>
    /// Looks up one ERP record by cname and cbillid and copies six of its values into SessionState.
    /// It returns true only when exactly one record is found. In every other case the fields are
    /// reset to zero or empty, so stale values from an earlier bill are never left behind.
    /// </summary>
    private static bool LoadBillHead(string cid, string cname, long cbillid)
    {
      K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
      string str1 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
      // On a failed login it returns false before touching SessionState, so the fields keep their
      // previous values.
      if (JObject.Parse(str1)[StringDecoder.urBtFrITOD(1787225619 ^ 1787225093)].Value<int>() != 1)
        return false;
      string formId;
      string fieldKeys;
      string filter;
      // cid chooses between two forms, each with its own field list and filter text. Any cid other
      // than the one matched value uses the second form.
      if (cid == StringDecoder.urBtFrITOD(1822474088 ^ 219201099 ^ 1639024851))
      {
        formId = StringDecoder.urBtFrITOD(1251109136 >> 6 ^ 19644500);
        fieldKeys = StringDecoder.urBtFrITOD(unchecked (-1386725872 + -1758807913) ^ 1149668905);
        // The filter combines the escaped cname with cbillid. For example, cbillid 1024 is
        // appended as the digits 1024.
        filter = StringDecoder.urBtFrITOD(-1375058067 ^ -1374958601) + EscapeSql(cname) + StringDecoder.urBtFrITOD(-1076029917 ^ -1076061547) + cbillid;
      }
      else
      {
        formId = StringDecoder.urBtFrITOD(unchecked (-(1591876197)) ^ -1591975091);
        fieldKeys = StringDecoder.urBtFrITOD(-1025690180 ^ -1025946470);
        filter = StringDecoder.urBtFrITOD(unchecked (-(1136617759)) ^ -1136584069) + EscapeSql(cname) + StringDecoder.urBtFrITOD(unchecked (-(247494372)) ^ -247593830) + cbillid;
      }
      // The order string is empty, and the three numeric query options are all 0.
      string orderString = "";
      int num1 = 0;
      int num2 = 0;
      int num3 = 0;
      JObject jobject1 = new JObject();
      jobject1.Add(StringDecoder.urBtFrITOD(565976776 ^ 565993612), (JToken) formId);
      jobject1.Add(StringDecoder.urBtFrITOD(1261092703 ^ -1175760163 ^ -222194730), (JToken) fieldKeys);
      jobject1.Add(StringDecoder.urBtFrITOD(2141654226 << 4 ^ -93277366), (JToken) filter);
      jobject1.Add(StringDecoder.urBtFrITOD(unchecked (-(1535323844)) ^ -1535332422), (JToken) orderString);
      jobject1.Add(StringDecoder.urBtFrITOD(565976776 ^ 565993576), (JToken) num1);
      jobject1.Add(StringDecoder.urBtFrITOD(unchecked (-877505358 - 1572050924) ^ 1845412476), (JToken) num2);
      jobject1.Add(StringDecoder.urBtFrITOD(378943817 ^ 378947463), (JToken) num3);
      string str2 = jobject1.ToString(Formatting.None);
      List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(str2);
      // Exactly one row is required. Zero rows or several rows both count as not found.
      if (rows.Count == 1)
      {
        List<object> row = rows[0];
        // Values are read by position, from 0 to 5, so they must match the order of fieldKeys.
        // Each Convert call throws when a value cannot be converted.
        SessionState.StartTicks = Convert.ToInt64(row[0]);
        SessionState.EndTicks = Convert.ToInt64(row[1]);
        SessionState.LastSyncTicks = Convert.ToInt64(row[2]);
        SessionState.CreatedTicks = Convert.ToInt64(row[3]);
        SessionState.eAfwak87rQ = Convert.ToString(row[4]);
        SessionState.ModifiedTicks = Convert.ToInt64(row[5]);
        return true;
      }
      // Resetting StartTicks to 0 makes SaveBill skip its head and rate block for this line.
      SessionState.StartTicks = 0L;
      SessionState.EndTicks = 0L;
      SessionState.LastSyncTicks = 0L;
      SessionState.CreatedTicks = 0L;
      SessionState.eAfwak87rQ = "";
      SessionState.ModifiedTicks = 0L;
      return false;
    }

    /// <summary>
    /// Looks up two rates for the intPID and t_ID pair and stores them in SessionState.DiscountRate
    /// and SessionState.TaxRate. Both are set to 0.0 unless exactly one row is found.
    /// </summary>
    private void LoadRates(long intPID, long t_ID)
    {
      K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
      string str1 = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
      // On a failed login it returns without writing the rates, so SaveBill reads whatever values
      // the last successful call left.
      if (JObject.Parse(str1)[StringDecoder.urBtFrITOD(unchecked (2006814897 - -619221261) ^ -1668930648)].Value<int>() != 1)
        return;
      string str2 = StringDecoder.urBtFrITOD(-983556502 ^ -1990073587 ^ 1275098263);
      string str3 = StringDecoder.urBtFrITOD(951930285 ^ 951661579);
      // The filter places the two ids between fixed fragments. For example, 101 and 7 are appended
      // as the digits 101 and 7.
      string cid = StringDecoder.urBtFrITOD(unchecked (-2094072618 - 505633302) ^ 1695235900) + intPID.ToString() + StringDecoder.urBtFrITOD(unchecked (1642778868 - -1699258887) ^ -952999365) + t_ID.ToString();
      string str4 = "";
      int num1 = 0;
      int num2 = 0;
      int num3 = 0;
      JObject jobject1 = new JObject();
      jobject1.Add(StringDecoder.urBtFrITOD(751647727 ^ 751650219), (JToken) str2);
      jobject1.Add(StringDecoder.urBtFrITOD(unchecked (-678514653 - -1189823497) ^ 511281784), (JToken) str3);
      jobject1.Add(StringDecoder.urBtFrITOD(-140707255 ^ -140737501), (JToken) cid);
      jobject1.Add(StringDecoder.urBtFrITOD(unchecked (-(-222785620)) ^ 222760658), (JToken) str4);
      jobject1.Add(StringDecoder.urBtFrITOD(-976626665 ^ -976641353), (JToken) num1);
      jobject1.Add(StringDecoder.urBtFrITOD(-853083340 ^ -853113458), (JToken) num2);
      jobject1.Add(StringDecoder.urBtFrITOD(-1833269755 ^ -1833240373), (JToken) num3);
      string str5 = jobject1.ToString(Formatting.None);
      List<List<object>> rows = k3CloudApiClient.ExecuteBillQuery(str5);
      // Row values are read by position: index 0 is the discount rate and index 1 is the tax rate.
      if (rows.Count == 1)
      {
        List<object> row = rows[0];
        SessionState.DiscountRate = Convert.ToDouble(row[0]);
        SessionState.TaxRate = Convert.ToDouble(row[1]);
      }
      else
      {
        // Zero rows or several rows both give 0.0 for each rate. These zeros then go into the
        // entry fields and the rate object.
        SessionState.DiscountRate = 0.0;
        SessionState.TaxRate = 0.0;
      }
    }
  }
}
