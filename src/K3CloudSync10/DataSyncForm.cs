/*
 * Checks a local source table's columns, optionally validates each row, then turns rows into ERP
 * purchase requisitions that are saved, submitted and audited through K3CloudApiClient. RunSync
 * drives the whole run and calls CreateRequisition once per row read by its final query;
 * CreateRequisition uses FindReqRelation and LoadReqRelationRates for each entry line. These
 * methods share static SessionState: FindReqRelation writes StartTicks and EndTicks, which
 * CreateRequisition reads right after the call and passes to LoadReqRelationRates, which then
 * writes DiscountRate and TaxRate. Failures are reported by appending text to MainForm's text
 * boxes, while parse and conversion exceptions propagate to the caller.
 */
using ApiModel;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using Kingdee.BOS.WebApi.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.ApplicationServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace K3CloudSync10
{
  /// <summary>
  /// Holds no state of its own apart from the form reference. Every progress or error message goes
  /// to MainForm's controls, and every lookup goes to SessionState or the ERP client.
  /// </summary>
  internal sealed class DataSyncForm
  {
    /// <summary>
    /// Must be assigned before RunSync is called. Its first use comes right after the guard, so a
    /// null form only goes unnoticed when the guard stops the run.
    /// </summary>
    public K3Cloud数据接口.MainForm MainForm;

    /// <summary>
    /// Runs in three stages: a column-presence check, an optional per-row validation when
    /// SessionState.IsApproved is set, and the creation loop. Failing either check stops the run
    /// before anything is saved. Failures inside the creation loop are logged, and the loop moves
    /// on to the next row.
    /// </summary>
    public void RunSync()
    {
      // num1 counts rows handed to CreateRequisition, num2 holds the row count of the latest
      // query, num3 receives the elapsed seconds, and dateTime marks the start time used for the
      // duration shown at the end.
      int num1 = 0;
      int num2 = 0;
      double num3 = 0.0;
      DateTime dateTime = DateTime.Now;
      // Each slot records whether one expected column was seen. Only slots 0 to 18 can be set, so
      // slots 19 to 25 always stay false.
      bool[] flagArray = new bool[26];
      // With RowCount 11 and ValidFlags[83] false, only the message box appears and nothing else
      // runs. With RowCount 10 or less, the run goes ahead whatever the flag says.
      if (SessionState.RowCount > 10 && !SessionState.ValidFlags[83])
      {
        MessageBox.Show("系统未授权，请联系系统开发商王明帐号(000-0000-0000)，用于完善功能！", "收费账号使用提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else
      {
        this.MainForm.Lb.Visible = true;
        this.MainForm.Lb.Text = "开始进行连接测试！";
        this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "开始进行连接测试！" + Convert.ToString(Strings.Chr(13));
        this.MainForm.Txterr.Refresh();
        this.MainForm.txtlog.Text = this.MainForm.txtlog.Text + "开始进行格式测试！" + Convert.ToString(Strings.Chr(13));
        this.MainForm.txtlog.Refresh();
        // Cleared by any missing-column report and, later, by any failed row check. It decides
        // whether the run goes on.
        bool flag = true;
        this.MainForm.Lb.Refresh();
        this.MainForm.Refresh();
        // SessionState.ServerVersion is used as the OleDb connection string. The using block
        // closes the connection even when a query throws.
        using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
        {
          connection.Open();
          string cmdText1 = "SELECT name,sql FROM [sqlite_master] ";
          // Chr(39) is the single quote, so ClientVersion ends up inside a quoted string literal
          // of the SQL text. The same filter text is rebuilt before each later pass.
          string cmdText2 = cmdText1 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
          OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText2), connection);
          OleDbDataReader dataReader1 = oleDbCommand.ExecuteReader();
          DataTable dataTable2 = new DataTable();
          // DataTable.Load reads the reader to the end. Only the loaded table's column names are
          // inspected below, and its row count is kept in num2.
          dataTable2.Load(dataReader1);
          num2 = dataTable2.Rows.Count;
          int index1 = 0;
          // Checks every column name of the loaded table against the expected names. Names not in
          // the dictionary are ignored.
          while (index1 <= dataTable2.Columns.Count - 1)
          {
            string columnName = dataTable2.Columns[index1].ColumnName;
            if (columnName != null)
            {
              // Maps each expected column name to a case number. Matching is by exact,
              // case-sensitive string comparison, because the dictionary uses the default
              // comparer.
              Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
              dictionary.Add("entryuuid", 0);
              dictionary.Add("uuid", 1);
              dictionary.Add("materialno", 2);
              dictionary.Add("orderno", 3);
              dictionary.Add("orderseq", 4);
              dictionary.Add("autoreceive", 5);
              dictionary.Add("submaterialno", 6);
              dictionary.Add("submaterialqty", 7);
              dictionary.Add("required_date", 8);
              dictionary.Add("used", 9);
              dictionary.Add("batchno", 10);
              dictionary.Add("serialno", 11);
              dictionary.Add("validity", 12);
              dictionary.Add("validityperiod", 13);
              dictionary.Add("material_batchno", 14);
              dictionary.Add("archive", 15);
              dictionary.Add("material_sn", 16);
              dictionary.Add("spare1", 17);
              int num5;
              // Case numbers 0 to 4 set the slot with the same index, and case numbers 5 to 17 set
              // the slot one higher. So "autoreceive" sets slot 6, "spare1" sets slot 18, and slot
              // 5 is never set.
              if (dictionary.TryGetValue(columnName, out num5))
              {
                switch (num5)
                {
                  case 0:
                    flagArray[0] = true;
                    break;
                  case 1:
                    flagArray[1] = true;
                    break;
                  case 2:
                    flagArray[2] = true;
                    break;
                  case 3:
                    flagArray[3] = true;
                    break;
                  case 4:
                    flagArray[4] = true;
                    break;
                  case 5:
                    flagArray[6] = true;
                    break;
                  case 6:
                    flagArray[7] = true;
                    break;
                  case 7:
                    flagArray[8] = true;
                    break;
                  case 8:
                    flagArray[9] = true;
                    break;
                  case 9:
                    flagArray[10] = true;
                    break;
                  case 10:
                    flagArray[11] = true;
                    break;
                  case 11:
                    flagArray[12] = true;
                    break;
                  case 12:
                    flagArray[13] = true;
                    break;
                  case 13:
                    flagArray[14] = true;
                    break;
                  case 14:
                    flagArray[15] = true;
                    break;
                  case 15:
                    flagArray[16] = true;
                    break;
                  case 16:
                    flagArray[17] = true;
                    break;
                  case 17:
                    flagArray[18] = true;
                    break;
                }
              }
            }
            ++index1;
          }
          // Second pass over all 26 slots. Every unset slot that has a case below adds one line to
          // Txterr and clears flag, so every gap is listed, not just the first one.
          int index2 = 0;
          while (index2 <= flagArray.Length - 1)
          {
            if (!flagArray[index2])
            {
              // No case exists for slot 5 or slots 19 to 25, so those slots never cause a failure
              // even though they stay false.
              switch (index2)
              {
                case 0:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含entryuuid字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 1:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含uuid字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 2:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含materialno字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 3:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含orderno字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 4:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含orderseq字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 6:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含submaterialno字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 7:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含submaterialqty字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 8:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含required_date字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 9:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含used字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 10:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含batchno字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 11:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含serialno字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 12:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含validity字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 13:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含validityperiod字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 14:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含material_batchno字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 15:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含archive字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 16:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含material_sn字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 17:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含spare1字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
                case 18:
                  this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "接口中未包含uuid字段，请检查！" + Convert.ToString(Strings.Chr(13));
                  flag = false;
                  break;
              }
            }
            ++index2;
          }
          dataTable2.Dispose();
          dataReader1.Close();
        }
        // Resets the label and switches to tab index 2, the same tab every error path below
        // selects for Txterr.
        if (!flag)
        {
          Interaction.MsgBox("源表字段严重不匹配,请检查！", MsgBoxStyle.OkOnly, "测试失败");
          this.MainForm.Lb.Text = "";
          this.MainForm.Lb.Refresh();
          this.MainForm.MainTabControl.SelectedIndex = 2;
          this.MainForm.Refresh();
        }
        else
        {
          flag = true;
          // When IsApproved is false, row validation is skipped entirely and creation starts
          // straight after the column check.
          if (SessionState.IsApproved)
          {
            using (OleDbConnection connection = new OleDbConnection(Convert.ToString(SessionState.ServerVersion)))
            {
              connection.Open();
              string cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText4 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(cmdText4), connection);
              OleDbDataReader dataReader2 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表uuid重复！";
              this.MainForm.Lb.Refresh();
              // Every row is checked even after a failure, so the user sees all bad rows in a
              // single run.
              while (dataReader2.Read())
              {
                // Pumps pending window messages between rows so the form keeps repainting during
                // long checks.
                Application.DoEvents();
                string msg = "主表:接口中uuid重复--";
                // Each pass passes uuid and materialno to ErpGateway.TryLoadBill2 with its own
                // prefix text; only the fourth argument changes between passes (MaxRetryCount
                // here, then 1, TimeoutSeconds, PageSize and PollIntervalMs).
                bool flag1 = ErpGateway.TryLoadBill2(msg, Convert.ToString(dataReader2["uuid"]), Convert.ToString(dataReader2["materialno"]), IntSettings2.MaxRetryCount);
                if (!flag1)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  txterr.Text = txterr.Text + "主表:接口中uuid重复--" + Convert.ToString(dataReader2["uuid"]) + Convert.ToString(Strings.Chr(13));
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  // Putting the caret at the end of the text and scrolling to it keeps the newest
                  // error line in view.
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              // Closes this reader before the same command object runs again on the same
              // connection for the next pass.
              dataReader2.Close();
              cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText5 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              oleDbCommand.CommandText = Convert.ToString(cmdText5);
              OleDbDataReader dataReader3 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表materialno数值！";
              this.MainForm.Lb.Refresh();
              while (dataReader3.Read())
              {
                Application.DoEvents();
                bool flag2 = ErpGateway.TryLoadBill2("主表:接口中materialno数值不正确--", Convert.ToString(dataReader3["uuid"]), Convert.ToString(dataReader3["materialno"]), 1);
                if (!flag2)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  txterr.Text = txterr.Text + "主表:接口中materialno数值不正确--" + Convert.ToString(dataReader3["materialno"]) + Convert.ToString(Strings.Chr(13));
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              dataReader3.Close();
              cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText6 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              oleDbCommand.CommandText = Convert.ToString(cmdText6);
              OleDbDataReader dataReader4 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表orderno数值！";
              this.MainForm.Lb.Refresh();
              while (dataReader4.Read())
              {
                Application.DoEvents();
                bool flag3 = ErpGateway.TryLoadBill2("主表:接口中orderno数值不正确--", Convert.ToString(dataReader4["uuid"]), Convert.ToString(dataReader4["materialno"]), 1);
                if (!flag3)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  // Unlike the other passes, this message puts the orderno value first and the
                  // description after it.
                  txterr.Text = txterr.Text + Convert.ToString(dataReader4["orderno"]) + " 主表:接口中orderno数值不正确" + Convert.ToString(Strings.Chr(13));
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              dataReader4.Close();
              cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText9 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              oleDbCommand.CommandText = Convert.ToString(cmdText9);
              OleDbDataReader dataReader6 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表orderseq数值！";
              this.MainForm.Lb.Refresh();
              while (dataReader6.Read())
              {
                Application.DoEvents();
                bool flag4 = ErpGateway.TryLoadBill2("主表:接口中orderseq数值不正确--", Convert.ToString(dataReader6["uuid"]), Convert.ToString(dataReader6["materialno"]), IntSettings2.TimeoutSeconds);
                if (!flag4)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  txterr.Text = txterr.Text + "主表:接口中orderseq数值不正确--" + Convert.ToString(dataReader6["orderseq"]) + Convert.ToString(Strings.Chr(13));
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              dataReader6.Close();
              cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText10 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              oleDbCommand.CommandText = Convert.ToString(cmdText10);
              OleDbDataReader dataReader7 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表submaterialno数值！";
              this.MainForm.Lb.Refresh();
              while (dataReader7.Read())
              {
                Application.DoEvents();
                bool flag5 = ErpGateway.TryLoadBill2("主表:接口中submaterialno数值不正确--", Convert.ToString(dataReader7["uuid"]), Convert.ToString(dataReader7["materialno"]), IntSettings2.PageSize);
                if (!flag5)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  txterr.Text = txterr.Text + "主表:接口中submaterialno数值不正确--" + Convert.ToString(dataReader7["submaterialno"]) + Convert.ToString(Strings.Chr(13));
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              dataReader7.Close();
              this.MainForm.Refresh();
              cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText11 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              oleDbCommand.CommandText = Convert.ToString(cmdText11);
              OleDbDataReader dataReader8 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表required_date数值！";
              this.MainForm.Lb.Refresh();
              while (dataReader8.Read())
              {
                Application.DoEvents();
                bool flag6 = ErpGateway.TryLoadBill2("主表:接口中required_date数值不正确--", Convert.ToString(dataReader8["uuid"]), Convert.ToString(dataReader8["materialno"]), IntSettings2.PollIntervalMs);
                if (!flag6)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  txterr.Text = txterr.Text + "主表:接口中required_date数值不正确--" + Convert.ToString(dataReader8["required_date"]) + Convert.ToString(Strings.Chr(13));
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              dataReader8.Close();
              cmdText3 = "SELECT name,sql FROM [sqlite_master] ";
              string cmdText7 = cmdText3 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
              oleDbCommand.CommandText = Convert.ToString(cmdText7);
              OleDbDataReader dataReader5 = oleDbCommand.ExecuteReader();
              this.MainForm.Lb.Text = "开始检测主表uuid重复！";
              this.MainForm.Lb.Refresh();
              // This pass goes to FindReqRelation, not ErpGateway. A row passes only when the ERP
              // holds exactly one PUR_ReqRelation row for it. As a side effect, the call also
              // overwrites SessionState.StartTicks and EndTicks.
              while (dataReader5.Read())
              {
                Application.DoEvents();
                // Convert.ToInt64 throws on a non-numeric materialno. The exception is not caught
                // here, so it ends RunSync.
                bool flag7 = FindReqRelation(dataReader5["uuid"].ToString(), Convert.ToInt64(dataReader5["materialno"]));
                if (!flag7)
                {
                  TextBox txterr = this.MainForm.Txterr;
                  string[] strArray = new string[6]
                  {
                    this.MainForm.Txterr.Text,
                    "主表:接口中材料:",
                    Convert.ToString(dataReader5["materialno"]),
                    " 订单号:",
                    Convert.ToString(dataReader5["orderno"]),
                    " 在K3系统中未匹配到对应值,请先维护！" + Convert.ToString(Strings.Chr(13))
                  };
                  txterr.Text = string.Concat(strArray);
                  this.MainForm.Txterr.Refresh();
                  this.MainForm.MainTabControl.SelectedIndex = 2;
                  this.MainForm.Txterr.Focus();
                  this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                  this.MainForm.Txterr.ScrollToCaret();
                  flag = false;
                  Application.DoEvents();
                }
              }
              dataReader5.Close();
              // Any failed row check ends the run here, after all passes have finished. The
              // connection is still closed by the using block.
              if (!flag)
              {
                this.MainForm.Lb.Text = "";
                this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + Convert.ToString(Strings.Chr(13));
                this.MainForm.Txterr.Refresh();
                Interaction.MsgBox("较验失败，请注意错误！", MsgBoxStyle.OkOnly, "测试失败");
                return;
              }
              oleDbCommand.Dispose();
            }
          }
          // The creation query adds LIKE conditions on the sql column to the same type and name
          // filter used by the checks.
          using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
          {
            connection.Open();
            string str1 = "SELECT name,sql FROM [sqlite_master] ";
            string str2 = str1 + "where type=" + Convert.ToString(Strings.Chr(39)) + "table" + Convert.ToString(Strings.Chr(39)) + " and name=" + Convert.ToString(Strings.Chr(39)) + SessionState.ClientVersion + Convert.ToString(Strings.Chr(39));
            // The LIKE conditions are joined with OR inside parentheses, so each of them is tested
            // together with the type and name filter.
            string str3 = str2 + " and (sql like" + Convert.ToString(Strings.Chr(39)) + "%InterID%" + Convert.ToString(Strings.Chr(39));
            string str4 = str3 + " or sql like" + Convert.ToString(Strings.Chr(39)) + "%FNumber%" + Convert.ToString(Strings.Chr(39));
            string cmdText8 = str4 + " or sql like" + Convert.ToString(Strings.Chr(39)) + "%RedInvoice%" + Convert.ToString(Strings.Chr(39)) + ")";
            OleDbCommand oleDbCommand = new OleDbCommand(cmdText8, connection);
            OleDbDataReader dataReader = oleDbCommand.ExecuteReader();
            DataTable dataTable3 = new DataTable();
            // Load consumes the first reader only to count rows. The command is then run a second
            // time to get a reader for the loop.
            dataTable3.Load(dataReader);
            num2 = dataTable3.Rows.Count;
            dataTable3.Dispose();
            dataReader = oleDbCommand.ExecuteReader();
            // With zero rows the progress bar is never shown, and the loop below does nothing.
            if (num2 > 0)
            {
              this.MainForm.ProgressIndicator.Maximum = num2;
              this.MainForm.ProgressIndicator.Visible = true;
              this.MainForm.Lb.Visible = true;
            }
            while (dataReader.Read())
            {
              TextBox label = this.MainForm.Lb;
              string[] strArray1 = new string[5]
              {
                "一共有",
                Convert.ToString(num1 + 1),
                "行,当前是第",
                Convert.ToString(num2),
                "行"
              };
              // Shows num1 + 1 and num2 in the label.
              label.Text = string.Concat(strArray1);
              this.MainForm.Lb.Refresh();
              // The value is set before the row is processed, so with 3 rows it goes 0, 1, 2 and
              // never reaches Maximum (3). The bar is hidden after the loop.
              this.MainForm.ProgressIndicator.Value = num1;
              this.MainForm.ProgressIndicator.Refresh();
              // A failed row only adds a message; flag is not changed and the next row is still
              // processed. Exceptions thrown inside CreateRequisition end the whole run.
              if (!this.CreateRequisition(Convert.ToString(dataReader["uuid"]), Convert.ToString(dataReader["materialno"]), Convert.ToString(dataReader["orderno"]), Convert.ToString(dataReader["orderseq"]), Convert.ToString(dataReader["required_date"])))
              {
                new WindowsFormsApplicationBase().DoEvents();
                TextBox txterr = this.MainForm.Txterr;
                txterr.Text = txterr.Text + "主表:接口中" + Convert.ToString(dataReader["submaterialno"]) + "生成信息保存失败,请检查！" + Convert.ToString(Strings.Chr(13));
                this.MainForm.Txterr.Refresh();
                this.MainForm.Txterr.Focus();
                this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
                this.MainForm.Txterr.ScrollToCaret();
                this.MainForm.MainTabControl.SelectedIndex = 2;
              }
              this.MainForm.Refresh();
              ++num1;
            }
            this.MainForm.ProgressIndicator.Visible = false;
            dataReader.Close();
          }
          // Whole seconds between the start time and now. For example, 150 seconds gives 150 / 60
          // = 2.5, which the format "0.00##" shows as "2.50", and 100 seconds shows as "1.6667".
          num3 = DateAndTime.DateDiff(DateInterval.Second, dateTime, DateTime.Now, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
          this.MainForm.StatusLabel.Text = "共计耗时:" + Strings.Format(num3 / 60.0, "0.00##") + "分钟";
          this.MainForm.Lb.Text = "";
          this.MainForm.Lb.Refresh();
        }
      }
    }

    /// <summary>
    /// Builds and saves one PUR_Requisition from all local rows that match uuid, orderno and
    /// orderseq, then submits and audits it. Returns false if login, save, submit or audit fails.
    /// Exceptions from parsing or conversion are not caught here.
    /// </summary>
    private bool CreateRequisition(
      string uuid,
      string materialNo,
      string orderNo,
      string orderSeq,
      string requiredDate)
    {
      // Adds one line with the current time and the order number to txtlog before anything else,
      // so even rows that fail to log in leave a trace.
      TextBox local = this.MainForm.txtlog;
      local.Text = local.Text + Convert.ToString(DateTime.Now) + " 订单号:" + orderNo + Convert.ToString(Strings.Chr(13));
      using (OleDbConnection connection = new OleDbConnection(SessionState.ServerVersion))
      {
        connection.Open();
        // OleDb binds "?" placeholders by position, not by name, so the three AddWithValue calls
        // must stay in the order uuid, orderno, orderseq. ClientVersion is placed into the SQL as
        // the table name.
        string cmdText = "SELECT  *  FROM " + SessionState.ClientVersion + " where uuid=? and orderno=? and orderseq=? order by uuid,entryuuid,submaterialno";
        OleDbCommand oleDbCommand = new OleDbCommand(cmdText, connection);
        oleDbCommand.Parameters.AddWithValue("?", uuid);
        oleDbCommand.Parameters.AddWithValue("?", orderNo);
        oleDbCommand.Parameters.AddWithValue("?", orderSeq);
        OleDbDataReader dataReader = oleDbCommand.ExecuteReader();
        // A new client is created and logged in for every row. The reader above is already open,
        // and it is never read if login fails.
        K3CloudApiClient api = new K3CloudApiClient(SessionState.ServerAddress);
        string value = api.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
        // Only LoginResultType 1 is accepted. Any other value skips to the final return false, and
        // no error message is written.
        if (JObject.Parse(value)["LoginResultType"].Value<int>() == 1)
        {
          string formId = "PUR_Requisition";
          // NeedReturnFields stays empty. MustUpdateFields gets a single entry whose Key is
          // FBillNo.
          JArray jarray1 = new JArray();
          JArray jarray2 = new JArray();
          JObject jobject1 = new JObject();
          jobject1.Add("Key", "FBillNo");
          jarray2.Add(jobject1);
          // These option values are sent as JSON strings such as "true", not as JSON booleans.
          string str2 = "true";
          string str3 = "";
          string str4 = "false";
          string str5 = "true";
          string str6 = "true";
          string str7 = "true";
          string str8 = "false";
          string str9 = "";
          string str10 = "";
          JObject jobject2 = new JObject();
          jobject2.Add("NeedReturnFields", jarray1);
          jobject2.Add("MustUpdateFields", jarray2);
          jobject2.Add("IsDeleteEntry", str2);
          jobject2.Add("SubSystemId", str3);
          jobject2.Add("IsVerifyBaseDataField", str4);
          jobject2.Add("IsEntryBatchFill", str5);
          jobject2.Add("ValidateFlag", str6);
          jobject2.Add("NumberSearch", str7);
          jobject2.Add("IsAutoAdjustField", str8);
          jobject2.Add("InterationFlags", str9);
          jobject2.Add("IgnoreInterationFlag", str10);
          JObject jobject3 = new JObject();
          int num1 = 0;
          jobject3.Add("IgnoreWarnUpdate", num1);
          // IsAutoSubmitAndAudit is sent only when Priority is 0, and its value is the order
          // number.
          if (SessionState.Priority == 0)
            jobject3.Add("IsAutoSubmitAndAudit", orderNo);
          string str11 = materialNo;
          jobject3.Add("SerialSubEntity", str11);
          // jobject4 ({"FNumber": uuid}) is added under many properties below. Json.NET copies a
          // token that already has a parent, so each place gets its own copy with the same
          // content.
          JObject jobject4 = new JObject();
          string str12 = uuid;
          jobject4.Add("FNumber", str12);
          jobject3.Add("PurchaseOrgId", jobject4);
          JObject jobject5 = new JObject();
          str12 = orderSeq;
          jobject5.Add("FNumber", str12);
          jobject3.Add("SubHeadEntity", jobject5);
          jobject3.Add("BillTypeID", "1");
          JArray jarray3 = new JArray();
          short num2 = 0;
          // Builds one entry object per matching local row, in the order uuid, entryuuid,
          // submaterialno.
          while (dataReader.Read())
          {
            ++num2;
            JObject jobject6 = new JObject();
            // Header fields come from the first row only. JObject.Add throws on a property name
            // that already exists, so these Adds must not run again for later rows.
            if (num2 == 1)
            {
              JObject jobject7 = new JObject();
              str12 = Convert.ToString(dataReader["uuid"]);
              jobject7.Add("FNumber", str12);
              jobject3.Add("FBillTypeID", jobject7);
              str12 = Convert.ToString(dataReader["materialno"]);
              JObject jobject8 = new JObject();
              jobject8.Add("FNumber", str12);
              jobject3.Add("MaterialId", jobject8);
              JObject jobject9 = new JObject();
              // The number comes from the method's requiredDate argument, not from the row. The
              // same object is placed under both FStockID and FPrice.
              int num3 = ErpGateway.QueryFirstInt(requiredDate);
              jobject9.Add("FNumber", num3);
              jobject3.Add("FStockID", jobject9);
              jobject3.Add("FPrice", jobject9);
              // NeedDate uses the row's own required_date, formatted through
              // ErpGateway.QueryFirstValue with the pattern "yyyy-MM-dd".
              str12 = ErpGateway.QueryFirstValue(Convert.ToString(dataReader["required_date"]), "yyyy-MM-dd", uuid);
              JObject jobject10 = new JObject();
              jobject10.Add("FDate", str12);
              jobject3.Add("NeedDate", jobject10);
              jobject3.Add("POOrderEntry", jobject5);
              jobject3.Add("OrgId", jobject5);
              jobject3.Add("DeptId", jobject5);
              jobject3.Add("FIsNotAllowAdd", false);
              jobject3.Add("FIsQuote", "0");
              jobject3.Add("FEntryCreateOrgId", "0");
              // FMaterialMap2 takes submaterialno, batchno and submaterialqty from the first row
              // only.
              JObject jobject11 = new JObject();
              str12 = Convert.ToString(dataReader["submaterialno"]);
              JObject jobject12 = new JObject();
              jobject12.Add("FNumber", str12);
              jobject11.Add("FPurchaseUnitId", jobject12);
              JObject jobject13 = new JObject();
              jobject13.Add("FNumber", "AUTO");
              jobject11.Add("FPurchaseOrgId", jobject13);
              str12 = Convert.ToString(dataReader["batchno"]);
              JObject jobject14 = new JObject();
              jobject14.Add("FNumber", str12);
              jobject11.Add("FLot", jobject14);
              double num4 = Convert.ToDouble(dataReader["submaterialqty"]);
              jobject11.Add("FValue", num4);
              jobject11.Add("FPriceType", "2");
              jobject11.Add("FSupplierId", jobject4);
              jobject11.Add("FIsMaterialCore", true);
              jobject11.Add("FIsGIVE", true);
              jobject11.Add("FBaseUnitQty", 1.0);
              jobject11.Add("FIsVmiBusiness", false);
              jobject3.Add("FMaterialMap2", jobject11);
            }
            jobject6.Add("FRowType", "Standard");
            str12 = Convert.ToString(dataReader["submaterialno"]);
            JObject jobject15 = new JObject();
            jobject15.Add("FNumber", str12);
            jobject6.Add("FMaterialId", jobject15);
            // num5 (submaterialqty) and num6 (used) feed the stock and price quantities, the link
            // entry and, when there is a relation, the relation link too.
            double num5 = Convert.ToDouble(dataReader["submaterialqty"]);
            double num6 = Convert.ToDouble(dataReader["used"]);
            jobject6.Add("FReqStockQty", num5);
            jobject6.Add("FReqRemainStockQty", num6);
            jobject6.Add("FPurchaseOrgId", jobject4);
            jobject6.Add("FEntryCreateOrgId", jobject4);
            ErpGateway.TryLoadBill2("PUR_Requisition", Convert.ToString(dataReader["serialno"]), uuid, IntSettings2.PollIntervalMs);
            // jobject16 and jobject17 are reused inside PUR_ReqLinkSup below. FUnitID and
            // FPriceUnitId both take StringSettings.ChannelName.
            str12 = StringSettings.ChannelName;
            JObject jobject16 = new JObject();
            jobject16.Add("FNumber", str12);
            jobject6.Add("FUnitID", jobject16);
            str12 = StringSettings.EndpointUrl;
            JObject jobject17 = new JObject();
            jobject17.Add("FNumber", str12);
            jobject6.Add("FStockID", jobject17);
            str12 = StringSettings.ChannelName;
            JObject jobject18 = new JObject();
            jobject18.Add("FNumber", str12);
            jobject6.Add("FPriceUnitId", jobject18);
            str12 = StringSettings.RegionCode;
            JObject jobject19 = new JObject();
            jobject19.Add("FNumber", str12);
            jobject6.Add("FReceiveOrgId", jobject19);
            jobject6.Add("FReqPriceQty", num5);
            jobject6.Add("FReqRemainPriceQty", num6);
            str12 = Convert.ToString(dataReader["batchno"]);
            jobject6.Add("FLOT", str12);
            // Convert.ToInt16 throws when archive is not numeric or lies outside -32768 to 32767.
            short num7 = Convert.ToInt16(dataReader["archive"]);
            jobject6.Add("F_KYN_IsArchive", num7);
            jobject6.Add("FRequireOrgId", jobject4);
            jobject6.Add("FSettleOrgId", jobject4);
            jobject6.Add("FStockOrgId", jobject4);
            jobject6.Add("IgnoreIFERPValidate", false);
            jobject6.Add("IgnoreCreditCheck", false);
            jobject6.Add("IgnoreMobileCheck", false);
            // Divides the quantity by 1 plus validity percent. For example, 113 with validity 13
            // gives 113 / 1.13 = 100. A validity of -100 divides by zero, which gives infinity for
            // doubles rather than an exception.
            double num8 = Convert.ToDouble(dataReader["submaterialqty"]) / (1.0 + Convert.ToDouble(dataReader["validity"]) / 100.0);
            jobject6.Add("F_KYN_NotaxPrice", num8);
            double num9 = Convert.ToDouble(dataReader["validityperiod"]);
            jobject6.Add("F_KYN_NotaxAmount", num9);
            string str13 = Convert.ToString(dataReader["material_batchno"]);
            jobject6.Add("F_KYN_MaterialBatchNo", str13);
            // PUR_ReqLinkSup always holds exactly one element, which uses materialNo as both its
            // bill number and its material.
            JArray jarray4 = new JArray();
            JObject jobject20 = new JObject();
            jobject20.Add("FIP_BillNo", str11);
            jobject20.Add("FIP_Qty", num5);
            jobject20.Add("FIP_RemainQty", num6);
            jobject20.Add("FIP_MaterialId", str11);
            jobject20.Add("FIP_UnitId", jobject16);
            jobject20.Add("FIP_StockId", jobject17);
            jarray4.Add(jobject20);
            jobject6.Add("PUR_ReqLinkSup", jarray4);
            // The return value is ignored; what matters is that the call writes StartTicks and
            // EndTicks. If its login fails, it returns without changing them, so the values from
            // the previous call stay.
            FindReqRelation(dataReader["serialno"].ToString(), Convert.ToInt64(dataReader["purapplyentryid"]));
            // StartTicks is non-zero only after exactly one relation row was found. Otherwise, the
            // source-link block is left out of this entry.
            if (SessionState.StartTicks != 0L)
            {
              jobject6.Add("FSrcBillTypeId", "PUR_Requisition");
              jobject6.Add("FPO_BillNo", dataReader["orderno"].ToString());
              jobject6.Add("FPO_EntryId", SessionState.EndTicks);
              JArray jarray5 = new JArray();
              JObject jobject21 = new JObject();
              // Must run before the FEntryRowCount and FMATERIALID Adds below, because those read
              // the DiscountRate and TaxRate values it sets.
              this.LoadReqRelationRates(SessionState.StartTicks, SessionState.EndTicks);
              jobject21.Add("FPurApplyEntryId_Link", "purapplyentryid|purapply");
              jobject21.Add("StringValue", "purapplyentryid");
              jobject21.Add("Key", "purapply");
              jobject21.Add("SourceFormId", "PUR_Requisition");
              jobject21.Add("FSBillId", SessionState.StartTicks);
              jobject21.Add("FSId", SessionState.EndTicks);
              jobject21.Add("FEntryRowCount", SessionState.DiscountRate);
              jobject21.Add("FInStockQty", num5);
              jobject21.Add("FMATERIALID", SessionState.TaxRate);
              jobject21.Add("FOutStockQty", num6);
              jarray5.Add(jobject21);
              jobject6.Add("FPurApplyEntryId_Link", jarray5);
            }
            jarray3.Add(jobject6);
          }
          // With no matching rows, the entry array is empty and the first-row header fields are
          // missing, but the save request is still sent.
          jobject3.Add("PUR_RequisitionEntry_F7CN", jarray3);
          jobject2.Add("Model", jobject3);
          string str14 = jobject2.ToString(Formatting.None);
          // A plain text replacement over the whole serialized JSON, so it also changes any value
          // that contains "BusinessDate".
          str14 = str14.Replace("BusinessDate", "BusinessInfo");
          string str15 = api.Save(formId, str14);
          JObject jobject22 = JObject.Parse(str15);
          // The save counts as successful only when Result.ResponseStatus.IsSuccess is true.
          // Otherwise, the errors are read from this save response.
          bool flag2 = jobject22["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
          if (flag2)
          {
            // num10 comes from Result.Id and appears in the log. The Id of the first success
            // entity is the one that gets submitted and audited.
            int num10 = jobject22["Result"]["Id"].Value<int>();
            JArray jarray6 = JArray.Parse(jobject22["Result"]["SuccessEntitys"].ToString());
            // Only the first success entity is submitted and audited. A refused submit or audit
            // goes to the failure report below with its own errors and returns false.
            string str16 = jarray6[0]["Id"].ToString();
            // The Id goes into a JSON body as a string; for example, Id 100234 gives
            // {"Ids":"100234"}.
            jobject22 = JObject.Parse(api.Submit("PUR_Requisition", "{\"Ids\":\"" + str16 + "\"}"));
            if (jobject22["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
            {
              jobject22 = JObject.Parse(api.Audit("PUR_Requisition", "{\"Ids\":\"" + str16 + "\"}"));
            }
            // jobject22 now holds the audit response if submit succeeded, and otherwise the submit
            // response. So true means both steps succeeded.
            if (jobject22["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>())
            {
              TextBox control = this.MainForm.txtlog;
              control.Text = control.Text + "第" + num10 + "行生成单号" + str16 + "生成完成" + Convert.ToString(Strings.Chr(13));
              // Only when IsPosted is set does the form jump to the log tab (index 1) and scroll
              // to the new line.
              if (SessionState.IsPosted)
              {
                this.MainForm.txtlog.Focus();
                this.MainForm.txtlog.Select(this.MainForm.txtlog.TextLength, 0);
                this.MainForm.txtlog.ScrollToCaret();
                this.MainForm.MainTabControl.SelectedIndex = 1;
              }
              return true;
            }
          }
          // A refused save, submit or audit ends here. Only the first error is reported, and its
          // FieldName is shown in the "row" position of the message. If the Errors array is
          // empty, the [0] index throws.
          JArray jarray8 = JArray.Parse(jobject22["Result"]["ResponseStatus"]["Errors"].ToString());
          string str31 = jarray8[0]["FieldName"].ToString();
          this.MainForm.Txterr.Text = this.MainForm.Txterr.Text + "第" + str31 + "行生成需求单失败！请对源数据重新检查！" + Convert.ToString(Strings.Chr(13));
          this.MainForm.Txterr.Focus();
          this.MainForm.Txterr.Select(this.MainForm.Txterr.TextLength, 0);
          this.MainForm.Txterr.ScrollToCaret();
          this.MainForm.MainTabControl.SelectedIndex = 2;
          return false;
        }
        // Reached only when login fails. No message is written to Txterr in that case.
        return false;
      }
    }

    /// <summary>
    /// Looks up FBaseQty on the PUR_ReqRelation row with the given FID and FEntryID, as
    /// FindReqRelation returns them, and stores the result in both DiscountRate and TaxRate.
    /// </summary>
    private void LoadReqRelationRates(long headId, long entryId)
    {
      // Logs in again on every call. If login fails, DiscountRate and TaxRate keep whatever values
      // they held before.
      K3CloudApiClient api = new K3CloudApiClient(SessionState.ServerAddress);
      string value = api.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
      if (JObject.Parse(value)["LoginResultType"].Value<int>() == 1)
      {
        string str5 = "PUR_ReqRelation";
        string str6 = "FBaseQty";
        string str1 = "FId=";
        string str2 = " and FEntryID=";
        // Plain concatenation of numbers; for example, headId 1001 and entryId 5 give "FId=1001
        // and FEntryID=5".
        string str3 = str1 + headId + str2 + entryId;
        string str4 = "";
        int num1 = 0;
        int num2 = 0;
        int num3 = 0;
        JObject jobject1 = new JObject();
        jobject1.Add("FormId", str5);
        jobject1.Add("FieldKeys", str6);
        jobject1.Add("FilterString", str3);
        jobject1.Add("OrderString", str4);
        jobject1.Add("TopRowCount", num1);
        jobject1.Add("StartRow", num2);
        jobject1.Add("Limit", num3);
        string jsonData = jobject1.ToString(Formatting.None);
        List<List<object>> source = api.ExecuteBillQuery(jsonData);
        int count = source.Count;
        // Only exactly one result row is used, and its FBaseQty goes into both rates. No rows or
        // several rows set both rates to 0.
        if (count == 1)
        {
          List<object> objectList = source[0];
          SessionState.DiscountRate = Convert.ToDouble(objectList[0]);
          SessionState.TaxRate = Convert.ToDouble(objectList[0]);
        }
        else
        {
          SessionState.DiscountRate = 0.0;
          SessionState.TaxRate = 0.0;
        }
      }
    }

    /// <summary>
    /// Asks the ERP for PUR_ReqRelation rows whose material number and FId match. It returns true
    /// only for exactly one row, and in that case it stores that row's FID in StartTicks and its
    /// FEntryID in EndTicks. No rows or several rows reset both to 0 and return false. A failed
    /// login returns false and leaves both unchanged.
    /// </summary>
    private static bool FindReqRelation(string materialNumber, long billId)
    {
      K3CloudApiClient api = new K3CloudApiClient(SessionState.ServerAddress);
      string value = api.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
      if (JObject.Parse(value)["LoginResultType"].Value<int>() == 1)
      {
        string str5 = "PUR_ReqRelation";
        string str6 = "FID,FEntryID";
        string str1 = "FMaterialId.FNumber=";
        string str2 = " and FId=";
        // Single quotes inside the material number are doubled, and null becomes an empty string.
        // For example, "A'B" with billId 7 gives "FMaterialId.FNumber='A''B' and FId=7".
        string str3 = str1 + "'" + (materialNumber ?? "").Replace("'", "''") + "'" + str2 + billId;
        string str4 = "";
        int num1 = 0;
        int num2 = 0;
        int num3 = 0;
        JObject jobject1 = new JObject();
        jobject1.Add("FormId", str5);
        jobject1.Add("FieldKeys", str6);
        jobject1.Add("FilterString", str3);
        jobject1.Add("OrderString", str4);
        jobject1.Add("TopRowCount", num1);
        jobject1.Add("StartRow", num2);
        jobject1.Add("Limit", num3);
        string jsonData = jobject1.ToString(Formatting.None);
        List<List<object>> source = api.ExecuteBillQuery(jsonData);
        int count = source.Count;
        if (count == 1)
        {
          List<object> objectList = source[0];
          // The query asks for FID then FEntryID, so column 0 and column 1 of the result row
          // follow that order.
          SessionState.StartTicks = Convert.ToInt64(objectList[0]);
          SessionState.EndTicks = Convert.ToInt64(objectList[1]);
          return true;
        }
        SessionState.StartTicks = 0L;
        SessionState.EndTicks = 0L;
        return false;
      }
      return false;
    }
  }
}
