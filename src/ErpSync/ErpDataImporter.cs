/*
 * Checks a source database through OleDb, then sends each of its rows to the web API as a bill
 * that is saved, submitted and audited, reporting progress and errors on the host form. SyncOrders
 * runs three phases, each on its own connection. The first checks the result columns against a
 * static name table that is built on first use. The second passes each row to
 * ErpGateway.TryLoadBill2 as a pre-check, and the third builds and sends one JSON save request per
 * row. A phase runs only if the earlier phases left Flag1 true. Throughout, the method writes
 * directly to the controls of hostForm and overwrites rowCount.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.IntSettings;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using Resources;

namespace ErpSync
{
  /// <summary>
  /// Holds the last result-table row count and the form that receives all output. The single method
  /// runs on the caller's thread and calls Application.DoEvents inside its loops, so the form can
  /// still repaint during long reads.
  /// </summary>
  internal sealed class ErpDataImporter
  {
    /// <summary>
    /// Maps each expected column name to a slot index from 0 to 10 in the flagArray of SyncOrders.
    /// It is static and built once, so every later call and every instance reuses the same 11
    /// entries.
    /// </summary>
    private static Dictionary<string, int> requiredColumns;

    /// <summary>
    /// Row count of the most recent result table. The column-check query sets it first, then the
    /// upload query overwrites it, and the second value also becomes the progress bar maximum.
    /// </summary>
    public int rowCount;
    /// <summary>
    /// Form whose label, text boxes, tab control and progress bar SyncOrders reads and writes. It
    /// is dereferenced without a check, so it must be assigned before SyncOrders is called.
    /// </summary>
    public MainForm hostForm;

    /// <summary>
    /// Runs the whole import in one call. A failed column check or a rejected pre-check row stops
    /// the run before anything is uploaded. In the upload loop, a row that fails login, save,
    /// submit or audit is reported and the loop moves on to the next row. Exceptions from the
    /// database, the API client or JSON parsing are not caught here; the finally blocks only
    /// dispose the open connection as the exception propagates.
    /// </summary>
    public void SyncOrders()
    {
      // Stays true only while every check so far has passed. It is set true once the guard passes,
      // and it is cleared by any missing column or by any row that the pre-check rejects.
      bool Flag1 = false;
      // One slot per expected column, set true when a matching column name is found. Only slots 0
      // to 10 have a name and a message. Slots 11 to 24 are never set, and the report switch has
      // no case for them.
      bool[] flagArray = new bool[25];
      // Guard that runs before any other work. With SessionState.RowCount above 10 and
      // ValidFlags[90] false, only a warning box is shown and the method ends. For example,
      // RowCount 11 with the flag false stops here, while RowCount 10, or any count with the flag
      // set, lets the import run.
      if (SessionState.RowCount > 10 && !SessionState.ValidFlags[90])
      {
        MessageBox.Show(StringDecoder.Decode(unchecked(1877634282 - -681587196 ^ -1735745818)), StringDecoder.Decode(-(-788213537) ^ 788213509), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
      else
      {
        // Shows the status label, then assigns (not appends) new text to Txterr and txtlog.
        // Messages from an earlier run are therefore cleared before this run adds any.
        this.hostForm.Lb.Visible = true;
        this.hostForm.Lb.Text = StringDecoder.Decode(586015962 ^ 586015990);
        this.hostForm.Txterr.Text = StringDecoder.Decode(-1578886959 ^ -1578880979);
        this.hostForm.Txterr.Text = this.hostForm.Txterr.Text + StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695261336);
        // The rest of the method blocks the UI thread, so these Refresh calls repaint each control
        // right away; without them the new texts would appear only when the method finishes.
        this.hostForm.Txterr.Refresh();
        this.hostForm.txtlog.Text = StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883818239);
        this.hostForm.txtlog.Text = this.hostForm.txtlog.Text + StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511308916);
        this.hostForm.txtlog.Refresh();
        // Set only after the guard has passed, so the column check starts from a passing state and
        // only failures clear it.
        Flag1 = true;
        this.hostForm.Lb.Refresh();
        this.hostForm.Refresh();
        // SessionState.ServerVersion is used as the OleDb connection string for all three
        // connections in this method.
        OleDbConnection oleDbConnection1 = new OleDbConnection(SessionState.ServerVersion);
        try
        {
          oleDbConnection1.Open();
          // The column-check query text is assembled in SessionState.BuildNumber, with
          // SessionState.ClientVersion placed between two fixed parts, and the text stays in that
          // field after the method ends.
          SessionState.BuildNumber = StringDecoder.Decode(unchecked(-(-1883824131)) ^ 1883827823);
          SessionState.BuildNumber = SessionState.BuildNumber + StringDecoder.Decode(unchecked(-(-551428635)) ^ 551431327) + SessionState.ClientVersion + StringDecoder.Decode(300211582 >> 5 ^ 9382013);
          OleDbCommand oleDbCommand = new OleDbCommand(SessionState.BuildNumber, oleDbConnection1);
          OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
          DataTable dataTable1 = new DataTable();
          // Loads the whole result into memory only to read its column names and row count; the
          // row values are not used in this phase.
          dataTable1.Load((IDataReader) oleDbDataReader);
          this.rowCount = dataTable1.Rows.Count;
          int index1 = 0;
          // Visits each result column once. A name found in requiredColumns marks its slot;
          // unknown names are ignored, and a repeated name just sets the same slot again.
          while (index1 <= dataTable1.Columns.Count - 1)
          {
            string columnName = dataTable1.Columns[index1].ColumnName;
            if (columnName != null)
            {
              // Built at most once per process. Because the check sits inside the column loop, the
              // table is built only when the query returns at least one column with a non-null
              // name.
              if (ErpDataImporter.requiredColumns == null)
              {
                // The capacity of 11 matches the 11 names. Each value is the flagArray slot that
                // the switch below sets for that name.
                ErpDataImporter.requiredColumns = new Dictionary<string, int>(11)
                {
                  {
                    StringDecoder.Decode(-1014904730 ^ -1014898322),
                    0
                  },
                  {
                    StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668937558),
                    1
                  },
                  {
                    StringDecoder.Decode(2131130859 << 2 ^ -65417588),
                    2
                  },
                  {
                    StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548844969),
                    3
                  },
                  {
                    StringDecoder.Decode(2131130859 << 2 ^ -65417580),
                    4
                  },
                  {
                    StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33205019),
                    5
                  },
                  {
                    StringDecoder.Decode(420268606 << 5 ^ 563703436),
                    6
                  },
                  {
                    StringDecoder.Decode(1456900792 ^ 1456907236),
                    7
                  },
                  {
                    StringDecoder.Decode(1824279551 ^ 1824285327),
                    8
                  },
                  {
                    StringDecoder.Decode(760075001 >> 2 ^ 190012866),
                    9
                  },
                  {
                    StringDecoder.Decode(1321775076 ^ 1321764460),
                    10
                  }
                };
              }
              int num2;
              // The dictionary uses the default string comparer, which is ordinal and
              // case-sensitive, so a column name that differs only in letter case does not match
              // and its slot stays false.
              if (ErpDataImporter.requiredColumns.TryGetValue(columnName, out num2))
              {
                // Each case sets exactly the slot equal to its own value, so a name mapped to n
                // marks flagArray[n]. For example, a name mapped to 4 sets flagArray[4].
                switch (num2)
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
                    flagArray[5] = true;
                    break;
                  case 6:
                    flagArray[6] = true;
                    break;
                  case 7:
                    flagArray[7] = true;
                    break;
                  case 8:
                    flagArray[8] = true;
                    break;
                  case 9:
                    flagArray[9] = true;
                    break;
                  case 10:
                    flagArray[10] = true;
                    break;
                }
              }
            }
            ++index1;
          }
          // Second pass over all 25 slots. For every slot from 0 to 10 that is still false, the
          // matching missing-column message is appended to Txterr and Flag1 is cleared. Every
          // missing column is therefore listed, not just the first one found.
          int index2 = 0;
          while (index2 <= flagArray.Length - 1)
          {
            if (!flagArray[index2])
            {
              // Indexes 11 to 24 have no case, so they add no message and leave Flag1 unchanged,
              // even though those slots are false.
              switch (index2)
              {
                case 0:
                  // Each case appends its own fixed message without a separator added here; any
                  // spacing or line break has to come from the message text itself.
                  this.hostForm.Txterr.Text += StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626383993);
                  Flag1 = false;
                  break;
                case 1:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(1879443545 ^ 1879450009);
                  Flag1 = false;
                  break;
                case 2:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(425400566 ^ 425406746);
                  Flag1 = false;
                  break;
                case 3:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(~1518635174 ^ -1518641855);
                  Flag1 = false;
                  break;
                case 4:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(1879443545 ^ 1879450141);
                  Flag1 = false;
                  break;
                case 5:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(990159936 >> 6 ^ 15481057);
                  Flag1 = false;
                  break;
                case 6:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218757842);
                  Flag1 = false;
                  break;
                case 7:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638935531);
                  Flag1 = false;
                  break;
                case 8:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(~-1186437358 ^ 1186443793);
                  Flag1 = false;
                  break;
                case 9:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(-1770644296 ^ -1770637424);
                  Flag1 = false;
                  break;
                case 10:
                  this.hostForm.Txterr.Text += StringDecoder.Decode(990159936 >> 6 ^ 15481285);
                  Flag1 = false;
                  break;
              }
            }
            ++index2;
          }
          // On the normal path the table and reader are released here. If an exception is thrown,
          // only the connection is disposed, in the finally block below.
          dataTable1.Dispose();
          oleDbDataReader.Close();
        }
        finally
        {
          if (oleDbConnection1 != null)
            oleDbConnection1.Dispose();
        }
        // If any column is missing, the import stops before the second connection opens: a message
        // box is shown, tab 2 is selected and the status label is cleared.
        if (!Flag1)
        {
          MessageBox.Show(StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548836239), StringDecoder.Decode(1277692173 << 3 ^ 1631602764));
          this.hostForm.MainTabControl.SelectedIndex = 2;
          this.hostForm.Lb.Text = "";
          this.hostForm.Lb.Refresh();
          this.hostForm.Refresh();
        }
        else
        {
          Flag1 = true;
          // Second phase. Every row returned by the pre-check query goes through
          // ErpGateway.TryLoadBill2 before anything is uploaded.
          OleDbConnection oleDbConnection2 = new OleDbConnection(Convert.ToString(SessionState.ServerVersion));
          try
          {
            oleDbConnection2.Open();
            // The pre-check query is built the same way as the first one, with
            // SessionState.ClientVersion between fixed parts.
            string sqlText = StringDecoder.Decode(-1401177042 ^ -1401186386);
            sqlText = sqlText + StringDecoder.Decode(-15295715 ^ -15297471) + SessionState.ClientVersion + StringDecoder.Decode(760075001 >> 2 ^ 190013214);
            OleDbCommand oleDbCommand = new OleDbCommand(Convert.ToString(sqlText), oleDbConnection2);
            OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
            while (oleDbDataReader.Read())
            {
              // Pumps pending window messages once per row, so the form can repaint and respond
              // while the reader is open.
              Application.DoEvents();
              // A true result from TryLoadBill2 marks the row as rejected. The value of one named
              // column is appended to Txterr between fixed texts, and Flag1 is cleared. The loop
              // keeps reading, so every rejected row is listed, not just the first.
              if (ErpGateway.TryLoadBill2(StringDecoder.Decode(-549623992 << 4 ^ -204053856), Convert.ToString(oleDbDataReader[StringDecoder.Decode(1612404971 ^ 1612411363)]), SessionState.CompanyName, IntSettings2.PollIntervalMs))
              {
                TextBox txterr = this.hostForm.Txterr;
                txterr.Text = txterr.Text + StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551364075) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(1314915865 ^ 1314926353)]) + StringDecoder.Decode(unchecked(1877634282 - -681587196) ^ -1735740116);
                this.hostForm.Txterr.Refresh();
                // Selects tab 2, puts the caret at the end of Txterr and scrolls to it, so the
                // newest rejection is in view.
                this.hostForm.MainTabControl.SelectedIndex = 2;
                this.hostForm.Txterr.Focus();
                this.hostForm.Txterr.Select(this.hostForm.Txterr.TextLength, 0);
                this.hostForm.Txterr.ScrollToCaret();
                Flag1 = false;
                Application.DoEvents();
              }
            }
            // The reader is closed before the Flag1 test, so it is closed whether or not the
            // method returns early below.
            oleDbDataReader.Close();
            // If any row was rejected, nothing is uploaded: a closing line is appended, a message
            // box is shown, tab 2 is selected and the method returns. The return still runs the
            // finally block, so the connection is disposed.
            if (!Flag1)
            {
              this.hostForm.Lb.Text = "";
              this.hostForm.Txterr.Text = this.hostForm.Txterr.Text + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456475);
              this.hostForm.Txterr.Refresh();
              MessageBox.Show(StringDecoder.Decode(-810081490 ^ -810079024), StringDecoder.Decode(-1529850518 >> 1 ^ -764925295));
              this.hostForm.MainTabControl.SelectedIndex = 2;
              return;
            }
            // Reached only when every pre-check row passed.
            oleDbCommand.Dispose();
          }
          finally
          {
            if (oleDbConnection2 != null)
              oleDbConnection2.Dispose();
          }
          // Third phase. Both checks have passed, so each row of the upload query becomes one save
          // request.
          OleDbConnection oleDbConnection3 = new OleDbConnection(SessionState.ServerVersion);
          try
          {
            oleDbConnection3.Open();
            // The upload query is built from fixed parts around SessionState.ClientVersion,
            // followed by two more fixed parts.
            string sqlText = StringDecoder.Decode(-1529850518 >> 1 ^ -764925045) + SessionState.ClientVersion + StringDecoder.Decode(-122797193 ^ -122797549);
            sqlText += StringDecoder.Decode(1295153676 ^ 1295143398);
            sqlText += StringDecoder.Decode(-570659787 ^ -570671065);
            OleDbCommand oleDbCommand = new OleDbCommand(sqlText, oleDbConnection3);
            OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
            // This first execution only counts the rows for the progress bar.
            DataTable dataTable = new DataTable();
            dataTable.Load((IDataReader) oleDbDataReader);
            this.rowCount = dataTable.Rows.Count;
            dataTable.Dispose();
            // The command is run a second time so the rows can be read one at a time. With 3 rows,
            // Maximum becomes 3 and Value steps through 1, 2 and 3 as the rows are read.
            oleDbDataReader = oleDbCommand.ExecuteReader();
            // With zero rows, the progress bar and label keep their earlier state, and the loop
            // below does not run.
            if (this.rowCount > 0)
            {
              this.hostForm.ProgressIndicator.Maximum = this.rowCount;
              this.hostForm.ProgressIndicator.Visible = true;
              this.hostForm.Lb.Visible = true;
            }
            // SessionState.IsDirty is cleared before the first row is sent.
            SessionState.IsDirty = false;
            // One-based position of the current row. It is shown in the label and used as the
            // progress bar value.
            int rowNumber = 1;
            while (oleDbDataReader.Read())
            {
              // The label shows the current row and the total between fixed texts. For example, at
              // row 2 of 5 it contains 2 and 5.
              this.hostForm.Lb.Text = StringDecoder.Decode(300211582 >> 5 ^ 9381719) + Convert.ToString(rowNumber) + StringDecoder.Decode(-853083340 ^ -853083406) + Convert.ToString(this.rowCount) + StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36376116);
              this.hostForm.Lb.Refresh();
              this.hostForm.ProgressIndicator.Value = rowNumber;
              this.hostForm.ProgressIndicator.Refresh();
              // Appends one line per row to txtlog: the current time, then two columns of the row,
              // each between fixed texts. txtlog was cleared at the start of the method, so it
              // holds only this run.
              this.hostForm.txtlog.Text = this.hostForm.txtlog.Text + Convert.ToString(DateTime.Now) + StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643456981) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474747921)]) + StringDecoder.Decode(1557292096 ^ 1557292476) + Convert.ToString(oleDbDataReader[StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222182250)]) + StringDecoder.Decode(463176879 ^ 463177377);
              this.hostForm.Txterr.Refresh();
              // A new client is created and login is validated on every row, using the server
              // address, database alias, template name, language code and default port from
              // SessionState, so each row is sent under a fresh login.
              K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
              string loginResult = ((ApiClient) k3CloudApiClient).ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
              // The login response is parsed as JSON, and one named property is read as an
              // integer; that value chooses between saving the row and reporting the response.
              int loginType = JObject.Parse(loginResult)[StringDecoder.Decode(unchecked(-(718374578)) ^ -718374056)].Value<int>();
              // Only login result type 1 goes on to save. Any other result skips the row and
              // reports the login result, but rowNumber still advances.
              if (loginType == 1)
              {
                // Form identifier passed to the Save, Submit and Audit calls for this row.
                string formId = StringDecoder.Decode(2131130859 << 2 ^ -65408628);
                // updateFields is sent as an empty array; returnFields holds a single object that
                // names one field.
                JArray updateFields = new JArray();
                JArray returnFields = new JArray();
                JObject returnField = new JObject();
                returnField.Add(StringDecoder.Decode(760075001 >> 2 ^ 190019310), StringDecoder.Decode(-1014904730 ^ -1014904260));
                returnFields.Add(returnField);

                // Top-level save request: the two arrays, several fixed option values, three keys
                // with empty string values, and the model, which is added last.
                JObject saveRequest = new JObject();
                saveRequest.Add(StringDecoder.Decode(1277692173 << 3 ^ 1631603220), updateFields);
                saveRequest.Add(StringDecoder.Decode(1508635977 ^ 1508636649), returnFields);
                saveRequest.Add(StringDecoder.Decode(-1482642865 ^ -1482643317), StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683276));
                saveRequest.Add(StringDecoder.Decode(245029868 ^ 245029134), "");
                saveRequest.Add(StringDecoder.Decode(1456900792 ^ 1456900164), StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839147));
                saveRequest.Add(StringDecoder.Decode(1295153676 ^ 1295153446), StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618365));
                saveRequest.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922514444), StringDecoder.Decode(271989741 << 2 ^ 1087958486));
                saveRequest.Add(StringDecoder.Decode(~-2086189176 ^ 2086189853), StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591024390));
                saveRequest.Add(StringDecoder.Decode(-976626665 ^ -976625775), StringDecoder.Decode(1651179206 ^ 1651178660));
                saveRequest.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551365543), "");
                saveRequest.Add(StringDecoder.Decode(-1967494588 ^ -1967494774), "");

                // The bill model. It starts with a numeric 0, a nested reference,
                // SessionState.FilterExpression, three columns of the current row and fixed texts;
                // the sections below are then added to it.
                JObject model = new JObject();
                model.Add(StringDecoder.Decode(-891464673 ^ -891465895), 0);
                JObject typeRef = new JObject();
                typeRef.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375528), StringDecoder.Decode(1321775076 ^ 1321763804));
                model.Add(StringDecoder.Decode(1314915865 ^ 1314914823), typeRef);
                // fieldText is reused as scratch storage: first the session filter expression,
                // then two row columns, then the result of QueryBillFieldText, and last the number
                // column.
                string fieldText = SessionState.FilterExpression;
                JObject filterRef = new JObject();
                filterRef.Add(StringDecoder.Decode(-1223389719 ^ -1223390747), fieldText);
                model.Add(StringDecoder.Decode(unchecked(-(718374578)) ^ -718373516), filterRef);
                // Convert.ToString turns a database null into an empty string, so a null column is
                // sent as an empty value instead of throwing.
                fieldText = Convert.ToString(oleDbDataReader[StringDecoder.Decode(1787225619 ^ 1787219739)]);
                model.Add(StringDecoder.Decode(unchecked(-(1136617759)) ^ -1136618771), fieldText);
                fieldText = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1944616155 ^ -1944606159)]);
                model.Add(StringDecoder.Decode(564799343 ^ 564798233), fieldText);
                model.Add(StringDecoder.Decode(308656770 ^ 308647616), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-1066751833 ^ -1066761849)]));
                model.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36381578), StringDecoder.Decode(-810081490 ^ -810081984));
                model.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551423643), StringDecoder.Decode(1277692173 << 3 ^ 1631610058));
                model.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275187663), StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222171156));

                // The header section holds only fixed values and is added to the model under its
                // own key.
                JObject headerSection = new JObject();
                headerSection.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922503044), StringDecoder.Decode(1604961519 ^ 1604961921));
                headerSection.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734213112), StringDecoder.Decode(-(-1232592190) ^ 1232592720));
                headerSection.Add(StringDecoder.Decode(2141654226 << 4 ^ -93265886), StringDecoder.Decode(1560397665 ^ 1560397071));
                headerSection.Add(StringDecoder.Decode(1557292096 ^ 1557285218), StringDecoder.Decode(-853083340 ^ -853083814));
                headerSection.Add(StringDecoder.Decode(-549623992 << 4 ^ -204056132), StringDecoder.Decode(-1967494588 ^ -1967495126));
                model.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551423811), headerSection);

                // The detail section depends on the row: the item-kind column picks one of four
                // extra entries, and the rest of the section is built the same way for every row.
                JObject detailSection = new JObject();
                string itemKind = Convert.ToString(oleDbDataReader[StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264236549)]);
                // The four comparisons are exact and case-sensitive. A value that matches none of
                // them, including an empty one, adds no extra entry.
                if (itemKind == StringDecoder.Decode(-891464673 ^ -891468439))
                  detailSection.Add(StringDecoder.Decode(-(-1922514242) ^ 1922502854), StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007014472));
                else if (itemKind == StringDecoder.Decode(-982309192 ^ -982304122))
                  detailSection.Add(StringDecoder.Decode(~-1186437358 ^ 1186444649), StringDecoder.Decode(2141654226 << 4 ^ -93269730));
                else if (itemKind == StringDecoder.Decode(1513663460 ^ 1513653916))
                  detailSection.Add(StringDecoder.Decode(446273902 ^ 446280938), StringDecoder.Decode(~-1307809919 ^ 1307817222));
                else if (itemKind == StringDecoder.Decode(-15295715 ^ -15288733))
                  detailSection.Add(StringDecoder.Decode(1787225619 ^ 1787218839), StringDecoder.Decode(1340944928 ^ 1340940126));
                detailSection.Add(StringDecoder.Decode(2131130859 << 2 ^ -65418698), StringDecoder.Decode(-553220053 ^ -553215651));
                JObject detailRefA = new JObject();
                detailRefA.Add(StringDecoder.Decode(-810081490 ^ -810080478), StringDecoder.Decode(-982309192 ^ -982316274));
                detailSection.Add(StringDecoder.Decode(1513663460 ^ 1513653802), detailRefA);
                JObject detailRefB = new JObject();
                detailRefB.Add(StringDecoder.Decode(-1770644296 ^ -1770645324), StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718692098));
                detailSection.Add(StringDecoder.Decode(-853083340 ^ -853087578), detailRefB);
                JObject fieldTextRef = new JObject();
                // Convert.ToInt16 throws OverflowException for a value outside -32768 to 32767,
                // FormatException for non-numeric text, and InvalidCastException for a database
                // null; the exception leaves the loop, and the finally block disposes the
                // connection.
                fieldText = ErpGateway.QueryBillFieldText(Convert.ToInt16(oleDbDataReader[StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232598138)]));
                fieldTextRef.Add(StringDecoder.Decode(2141654226 << 4 ^ -93271764), fieldText);
                detailSection.Add(StringDecoder.Decode(672908641 ^ 672918373), fieldTextRef);
                // numberRef wraps the row's number column. It is added under a key here and under
                // several keys in later sections, so all of those entries carry the same number.
                JObject numberRef = new JObject();
                fieldText = Convert.ToString(oleDbDataReader[StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138875314)]);
                numberRef.Add(StringDecoder.Decode(1251109136 >> 6 ^ 19549608), fieldText);
                detailSection.Add(StringDecoder.Decode(-122797193 ^ -122786453), numberRef);
                detailSection.Add(StringDecoder.Decode(-958320926 ^ -958332716), StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138885868));
                detailSection.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224887969), StringDecoder.Decode(-936252426 ^ -936253036));
                detailSection.Add(StringDecoder.Decode(-936252426 ^ -936262246), StringDecoder.Decode(586015962 ^ 586016440));
                detailSection.Add(StringDecoder.Decode(-976626665 ^ -976620901), StringDecoder.Decode(-1066751833 ^ -1066751291));
                detailSection.Add(StringDecoder.Decode(-1375058067 ^ -1375049229), StringDecoder.Decode(1879443545 ^ 1879444027));
                detailSection.Add(StringDecoder.Decode(-891464673 ^ -891454807), StringDecoder.Decode(1824279551 ^ 1824278929));
                JObject detailRefC = new JObject();
                detailRefC.Add(StringDecoder.Decode(~-1307809919 ^ 1307810930), StringDecoder.Decode(-1644715538 ^ -1644720348));
                detailSection.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551423177), detailRefC);
                JObject detailRefD = new JObject();
                detailRefD.Add(StringDecoder.Decode(1295153676 ^ 1295154688), StringDecoder.Decode(unchecked(-(-1232592190)) ^ 1232597966));
                detailSection.Add(StringDecoder.Decode(1824279551 ^ 1824285961), detailRefD);
                model.Add(StringDecoder.Decode(-1944616155 ^ -1944605647), detailSection);

                // The second section reuses numberRef, takes two more row columns, and fills its
                // other keys with fixed text and one nested reference.
                JObject secondSection = new JObject();
                secondSection.Add(StringDecoder.Decode(-758617702 ^ -758626648), numberRef);
                secondSection.Add(StringDecoder.Decode(-9192908 >> 6 ^ -138842), StringDecoder.Decode(1241922757 ^ 1241918899));
                secondSection.Add(StringDecoder.Decode(1557292096 ^ 1557285680), StringDecoder.Decode(-976626665 ^ -976626059));
                secondSection.Add(StringDecoder.Decode(1456900792 ^ 1456907572), StringDecoder.Decode(-1549443950 ^ -1549443332));
                secondSection.Add(StringDecoder.Decode(539804118 ^ 539815526), StringDecoder.Decode(-599119846 ^ -148132951 ^ 727814853));
                secondSection.Add(StringDecoder.Decode(1612404971 ^ 1612412705), StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36380318));
                secondSection.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632099023), StringDecoder.Decode(-9192908 >> 6 ^ -144250));
                secondSection.Add(StringDecoder.Decode(1411227564 ^ 1411231662), Convert.ToString(oleDbDataReader[StringDecoder.Decode(1251109136 >> 6 ^ 19554536)]));
                secondSection.Add(StringDecoder.Decode(-(-1232592190) ^ 1232596252), Convert.ToString(oleDbDataReader[StringDecoder.Decode(-(-1035356050) ^ 1035366094)]));
                secondSection.Add(StringDecoder.Decode(672908641 ^ 672920925), StringDecoder.Decode(1513663460 ^ 1513662858));
                JObject secondSectionRef = new JObject();
                secondSectionRef.Add(StringDecoder.Decode(unchecked(-(1535323844)) ^ -1535322832), StringDecoder.Decode(-1967494588 ^ -1967490194));
                secondSection.Add(StringDecoder.Decode(586015962 ^ 586011780), secondSectionRef);
                secondSection.Add(StringDecoder.Decode(1456900792 ^ 1456913088), StringDecoder.Decode(-976626665 ^ -976626055));
                secondSection.Add(StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36388726), StringDecoder.Decode(1787225619 ^ 1787225213));
                secondSection.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218764430), StringDecoder.Decode(-1066751833 ^ -1066751287));
                secondSection.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138872934), StringDecoder.Decode(1295153676 ^ 1295153250));
                secondSection.Add(StringDecoder.Decode(~-1186437358 ^ 1186441725), StringDecoder.Decode(1889502137 ^ 1889501655));
                secondSection.Add(StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895277556), StringDecoder.Decode(unchecked(-27575765 + -8800791) ^ -36375942));
                secondSection.Add(StringDecoder.Decode(1321775076 ^ 1321770668), StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100551627));
                secondSection.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140) ^ -1120610937), StringDecoder.Decode(149741408 ^ 149736982));
                model.Add(StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005638632), secondSection);

                // The third section uses numberRef under two keys and a numeric 100000 as a
                // double, which Json.NET writes as 100000.0; all other values are fixed text.
                JObject thirdSection = new JObject();
                thirdSection.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668935658), numberRef);
                thirdSection.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224893747), numberRef);
                thirdSection.Add(StringDecoder.Decode(-758617702 ^ -758622084), 100000d);
                thirdSection.Add(StringDecoder.Decode(~-2086189176 ^ 2086177167), StringDecoder.Decode(479456805 ^ -2061691597 ^ -1718683272));
                thirdSection.Add(StringDecoder.Decode(unchecked(-(-1922514242)) ^ 1922502480), StringDecoder.Decode(1651179206 ^ 1651178664));
                thirdSection.Add(StringDecoder.Decode(unchecked(922480922 - -296287536) ^ 1218763898), StringDecoder.Decode(-1576200930 >> 6 ^ -24627654));
                thirdSection.Add(StringDecoder.Decode(-1804364295 ^ -1804359759), StringDecoder.Decode(1164646136 << 4 ^ 1454468578));
                thirdSection.Add(StringDecoder.Decode(unchecked(629256133 + -1749863140 ^ -1120610625)), StringDecoder.Decode(unchecked(-(1136617759) ^ -1136618353)));
                thirdSection.Add(StringDecoder.Decode(-1384095688 ^ -1384099260), StringDecoder.Decode(-1410744610 ^ -735728021 ^ 2144080599));
                thirdSection.Add(StringDecoder.Decode(unchecked(-381761763 - -242876505) ^ -138873362), StringDecoder.Decode(-1576200930 >> 6 ^ -24627658));
                thirdSection.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668934908), StringDecoder.Decode(1889502137 ^ 1889501655));
                thirdSection.Add(StringDecoder.Decode(-1223389719 ^ -1223377089), StringDecoder.Decode(1321775076 ^ 1321770268));
                thirdSection.Add(StringDecoder.Decode(425400566 ^ 425404936), StringDecoder.Decode(~-1307809919 ^ 1307814758));
                thirdSection.Add(StringDecoder.Decode(1897733698 << 4 ^ 298964738), StringDecoder.Decode(~-1508531829 ^ 1508531226));
                thirdSection.Add(StringDecoder.Decode(-1770644296 ^ -1770639484), StringDecoder.Decode(unchecked(-1743631504 + -263379106) ^ -2007011168));
                model.Add(StringDecoder.Decode(-1482642865 ^ -1482647251), thirdSection);

                // The fourth section uses numberRef under two keys, plus fixed values and one
                // nested reference; it takes nothing else from the row.
                JObject fourthSection = new JObject();
                fourthSection.Add(StringDecoder.Decode(446273902 ^ 446278380), numberRef);
                fourthSection.Add(StringDecoder.Decode(308656770 ^ 308644134), numberRef);
                fourthSection.Add(StringDecoder.Decode(-58953222 ^ 1222188845 ^ -1264231161), StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474759031));
                fourthSection.Add(StringDecoder.Decode(-1076029917 ^ -1076025913), StringDecoder.Decode(unchecked(1642778868 - -1699258887) ^ -952933491));
                fourthSection.Add(StringDecoder.Decode(unchecked(-(-551428635)) ^ 551424487), StringDecoder.Decode(-1529850518 >> 1 ^ -764925733));
                fourthSection.Add(StringDecoder.Decode(300211582 >> 5 ^ 9385173), StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643457125));
                fourthSection.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262133868), StringDecoder.Decode(672908641 ^ 672909071));
                fourthSection.Add(StringDecoder.Decode(-1401177042 ^ -1401190396), StringDecoder.Decode(-1578886959 ^ -1578886477));
                fourthSection.Add(StringDecoder.Decode(unchecked(1057489755 - -204641045 ^ 1262133792)), StringDecoder.Decode(unchecked(-27575765 + -8800791 ^ -36375942)));
                JObject fourthSectionRef = new JObject();
                fourthSectionRef.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33195603), StringDecoder.Decode(-1482642865 ^ -1482645957));
                fourthSection.Add(StringDecoder.Decode(1889502137 ^ 1889515319), fourthSectionRef);
                fourthSection.Add(StringDecoder.Decode(-1375058067 ^ -1375046719), StringDecoder.Decode(1506986634 ^ 1506991100));
                model.Add(StringDecoder.Decode(1557292096 ^ 1557287046), fourthSection);

                // The fifth section holds no row data: fixed text, one nested reference, the
                // doubles 100000 and 1, which are written with a trailing .0, and the integer 999.
                JObject fifthSection = new JObject();
                fifthSection.Add(StringDecoder.Decode(-1578886959 ^ -1578881993), StringDecoder.Decode(-459297281 ^ -459293559));
                JObject fifthSectionRef = new JObject();
                fifthSectionRef.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275197803), StringDecoder.Decode(1295153676 ^ 1295142656));
                fifthSection.Add(StringDecoder.Decode(1506986634 ^ 1507000236), fifthSectionRef);
                fifthSection.Add(StringDecoder.Decode(446273902 ^ 446278700), StringDecoder.Decode(1787225619 ^ 1787230053));
                fifthSection.Add(StringDecoder.Decode(~-2086189176 ^ 2086178065), StringDecoder.Decode(-810081490 ^ -810077608));
                fifthSection.Add(StringDecoder.Decode(-459297281 ^ -459302795), StringDecoder.Decode(672908641 ^ 672912407));
                fifthSection.Add(StringDecoder.Decode(586015962 ^ 586010984), StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626382997));
                fifthSection.Add(StringDecoder.Decode(~-1508531829 ^ 1508535190), 100000d);
                fifthSection.Add(StringDecoder.Decode(unchecked(550157192 - 516962601) ^ 33208231), 1d);
                fifthSection.Add(StringDecoder.Decode(-958320926 ^ -958326554), 1d);
                fifthSection.Add(StringDecoder.Decode(1456900792 ^ 1456913558), StringDecoder.Decode(-1458983880 ^ -1983958851 ^ 548839143));
                fifthSection.Add(StringDecoder.Decode(-599119846 ^ -148132951 ^ 727823871), StringDecoder.Decode(1604961519 ^ 1604961921));
                fifthSection.Add(StringDecoder.Decode(~-836359424 ^ 836362903), StringDecoder.Decode(425400566 ^ 425396608));
                fifthSection.Add(StringDecoder.Decode(300211582 >> 5 ^ 9375855), StringDecoder.Decode(1050486580 ^ 1050486106));
                fifthSection.Add(StringDecoder.Decode(951930285 ^ 951941899), 999);
                fifthSection.Add(StringDecoder.Decode(unchecked(-877505358 - 1572050924) ^ 1845398018), StringDecoder.Decode(1251109136 >> 6 ^ 19549126));
                fifthSection.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474745855), StringDecoder.Decode(-1076029917 ^ -1076033707));
                fifthSection.Add(StringDecoder.Decode(unchecked(-(-788213537)) ^ 788207665), 1d);
                model.Add(StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259709274), fifthSection);

                // The sixth section uses numberRef under three keys, two nested references, fixed
                // values, and one pair of entries chosen by a column.
                JObject sixthSection = new JObject();
                sixthSection.Add(StringDecoder.Decode(-936252426 ^ -936256326), numberRef);
                JObject sixthSectionRefA = new JObject();
                sixthSectionRefA.Add(StringDecoder.Decode(564799343 ^ 564798307), StringDecoder.Decode(-74199989 ^ -74187993));
                sixthSection.Add(StringDecoder.Decode(-516919413 ^ -516925425), sixthSectionRefA);
                JObject sixthSectionRefB = new JObject();
                sixthSectionRefB.Add(StringDecoder.Decode(760075001 >> 2 ^ 190017714), StringDecoder.Decode(760075001 >> 2 ^ 190006038));
                sixthSection.Add(StringDecoder.Decode(unchecked(-(1591876197)) ^ -1591881125), sixthSectionRefB);
                sixthSection.Add(StringDecoder.Decode(1557292096 ^ 1557287846), StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734202226));
                sixthSection.Add(StringDecoder.Decode(463176879 ^ 463191201), StringDecoder.Decode(1557292096 ^ 1557292590));
                sixthSection.Add(StringDecoder.Decode(990159936 >> 6 ^ 15477439), numberRef);
                // Exact comparison of one column with a fixed text. A match adds one pair of
                // entries; any other value, including an empty or null column, adds the other
                // pair.
                if (Convert.ToString(oleDbDataReader[StringDecoder.Decode(751647727 ^ 751637187)]) == StringDecoder.Decode(1340944928 ^ 1340941142))
                {
                  sixthSection.Add(StringDecoder.Decode(-1537909915 ^ -979340434 ^ 1643450445), StringDecoder.Decode(-122797193 ^ -122797799));
                  sixthSection.Add(StringDecoder.Decode(1879443545 ^ 1879453703), StringDecoder.Decode(~-1307809919 ^ 1307810320));
                }
                else
                {
                  sixthSection.Add(StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632096617), StringDecoder.Decode(-553220053 ^ -553219511));
                  sixthSection.Add(StringDecoder.Decode(unchecked(-(1487481694)) ^ -1487475460), StringDecoder.Decode(463176879 ^ 463177421));
                }
                sixthSection.Add(StringDecoder.Decode(1822474088 ^ 219201099 ^ 1638938963), StringDecoder.Decode(760075001 >> 2 ^ 190019280));
                sixthSection.Add(StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591031272), StringDecoder.Decode(-908130927 ^ -908127001));
                sixthSection.Add(StringDecoder.Decode(-15295715 ^ -15301091), StringDecoder.Decode(unchecked(1057489755 - -204641045) ^ 1262126854));
                sixthSection.Add(StringDecoder.Decode(-217439239 ^ -217441439), 1d);
                sixthSection.Add(StringDecoder.Decode(1612404971 ^ 1612399909), StringDecoder.Decode(245029868 ^ 245029250));
                sixthSection.Add(StringDecoder.Decode(-74199989 ^ -74189569), StringDecoder.Decode(unchecked(-2039083828 + 1938528375) ^ -100554963));
                sixthSection.Add(StringDecoder.Decode(-1967494588 ^ -1967500664), StringDecoder.Decode(1241922757 ^ 1241923243));
                sixthSection.Add(StringDecoder.Decode(1508635977 ^ 1508625829), numberRef);
                sixthSection.Add(StringDecoder.Decode(951930285 ^ 951940259), StringDecoder.Decode(-1944616155 ^ -1944602089));
                sixthSection.Add(StringDecoder.Decode(245029868 ^ 245031634), StringDecoder.Decode(unchecked(399096865 + -990121865) ^ -591020562));
                model.Add(StringDecoder.Decode(1787225619 ^ 1787223885), sixthSection);

                // The seventh section uses numberRef under two keys and one nested reference.
                JObject seventhSection = new JObject();
                seventhSection.Add(StringDecoder.Decode(1321775076 ^ 1321768602), numberRef);
                seventhSection.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668933598), numberRef);
                JObject seventhSectionRef = new JObject();
                seventhSectionRef.Add(StringDecoder.Decode(unchecked(-(224897777)) ^ -224898813), StringDecoder.Decode(1787225619 ^ 1787224023));
                seventhSection.Add(StringDecoder.Decode(-553220053 ^ -553209353), seventhSectionRef);
                model.Add(StringDecoder.Decode(-12474357 ^ -12480013), seventhSection);

                // The eighth section holds only fixed text values.
                JObject eighthSection = new JObject();
                eighthSection.Add(StringDecoder.Decode(1050486580 ^ 1050484012), StringDecoder.Decode(unchecked(-666112423 - -1298223318) ^ 632110401));
                eighthSection.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511299092), StringDecoder.Decode(-1932141800 ^ -1443146268 ^ 623807634));
                eighthSection.Add(StringDecoder.Decode(-1967494588 ^ -1967501294), StringDecoder.Decode(-1804364295 ^ -1804363881));
                eighthSection.Add(StringDecoder.Decode(unchecked(-35452886 - -1769654514) ^ 1734208364), StringDecoder.Decode(760075001 >> 2 ^ 190019280));
                eighthSection.Add(StringDecoder.Decode(308656770 ^ 308641806), StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005641742));
                eighthSection.Add(StringDecoder.Decode(-570659787 ^ -570665319), StringDecoder.Decode(unchecked(47627905 + -1307333367) ^ -1259705884));
                eighthSection.Add(StringDecoder.Decode(-1223389719 ^ -1223379137), StringDecoder.Decode(463176879 ^ 463177409));
                eighthSection.Add(StringDecoder.Decode(-217439239 ^ -217442051), StringDecoder.Decode(-549623992 << 4 ^ -204048658));
                eighthSection.Add(StringDecoder.Decode(1897733698 << 4 ^ 298966790), StringDecoder.Decode(586015962 ^ 586016436));
                eighthSection.Add(StringDecoder.Decode(~-1508531829 ^ 1508533556), StringDecoder.Decode(-891464673 ^ -891464079));
                eighthSection.Add(StringDecoder.Decode(unchecked(922480922 - -296287536 ^ 1218762024)), StringDecoder.Decode(unchecked(-(1136617759) ^ -1136618353)));
                model.Add(StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222177788), eighthSection);

                // Five entry rows in a fixed order. Each has a nested reference and four more
                // entries, and only the fourth row takes a value from the current row.
                JArray entryRows = new JArray();
                JObject entryRow1 = new JObject();
                JObject entryRow1Ref = new JObject();
                entryRow1Ref.Add(StringDecoder.Decode(unchecked(-(643147530) ^ -643146502)), StringDecoder.Decode(unchecked(-(224897777) ^ -224891223)));
                entryRow1.Add(StringDecoder.Decode(420268606 << 5 ^ 563706990), entryRow1Ref);
                entryRow1.Add(StringDecoder.Decode(629784192 >> 5 ^ 19691056), StringDecoder.Decode(unchecked(-(-1035356050)) ^ 1035355632));
                entryRow1.Add(StringDecoder.Decode(-1384095688 ^ -1384096798), StringDecoder.Decode(586015962 ^ 586016436));
                entryRow1.Add(StringDecoder.Decode(-1482642865 ^ -1482649163), StringDecoder.Decode(1241922757 ^ 1241923243));
                entryRow1.Add(StringDecoder.Decode(936446317 << 2 ^ -549185108), StringDecoder.Decode(unchecked(-(643147530)) ^ -643147112));
                entryRows.Add(entryRow1);
                JObject entryRow2 = new JObject();
                JObject entryRow2Ref = new JObject();
                entryRow2Ref.Add(StringDecoder.Decode(~971459849 ^ -971458822), StringDecoder.Decode(-122797193 ^ -122781887));
                entryRow2.Add(StringDecoder.Decode(~-1508531829 ^ 1508533722), entryRow2Ref);
                entryRow2.Add(StringDecoder.Decode(unchecked(2006814897 - -619221261) ^ -1668932998), StringDecoder.Decode(446273902 ^ 446274316));
                entryRow2.Add(StringDecoder.Decode(-1529850518 >> 1 ^ -764931729), StringDecoder.Decode(unchecked(780298172 - -225344164) ^ 1005641742));
                entryRow2.Add(StringDecoder.Decode(1437600474 ^ -1894121271 ^ -626380311), StringDecoder.Decode(-982309192 ^ -982309674));
                entryRow2.Add(StringDecoder.Decode(1604961519 ^ 1604974839), StringDecoder.Decode(-15295715 ^ -15296141));
                entryRows.Add(entryRow2);
                JObject entryRow3 = new JObject();
                JObject entryRow3Ref = new JObject();
                entryRow3Ref.Add(StringDecoder.Decode(1508635977 ^ 1508634949), StringDecoder.Decode(-74199989 ^ -74190731));
                entryRow3.Add(StringDecoder.Decode(-459297281 ^ -459303343), entryRow3Ref);
                entryRow3.Add(StringDecoder.Decode(-9192908 >> 6 ^ -133844), StringDecoder.Decode(300211582 >> 5 ^ 9380997));
                entryRow3.Add(StringDecoder.Decode(unchecked(-(1535323844) ^ -1535317274)), StringDecoder.Decode(unchecked(51857068 - 526615493 ^ -474759031)));
                entryRow3.Add(StringDecoder.Decode(-459297281 ^ -459303419), StringDecoder.Decode(1269474787 ^ 1269475213));
                entryRow3.Add(StringDecoder.Decode(1513663460 ^ 1513658364), StringDecoder.Decode(-1644715538 ^ -1644715136));
                entryRows.Add(entryRow3);
                JObject entryRow4 = new JObject();
                JObject entryRow4Ref = new JObject();
                entryRow4Ref.Add(StringDecoder.Decode(-891464673 ^ -891465709), StringDecoder.Decode(446273902 ^ 446276904));
                entryRow4.Add(StringDecoder.Decode(~-1186437358 ^ 1186440003), entryRow4Ref);
                // The only entry-row value read from the database; a null column becomes an empty
                // string.
                entryRow4.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511299560), Convert.ToString(oleDbDataReader[StringDecoder.Decode(437428798 ^ 437422962)]));
                entryRow4.Add(StringDecoder.Decode(1295153676 ^ 1295139286), StringDecoder.Decode(751647727 ^ 751647105));
                entryRow4.Add(StringDecoder.Decode(unchecked(-678514653 - -1189823497) ^ 511299542), StringDecoder.Decode(-2018711621 ^ -145001115 ^ 1895272624));
                entryRow4.Add(StringDecoder.Decode(-983556502 ^ -1990073587 ^ 1275183487), StringDecoder.Decode(-1529850518 >> 1 ^ -764925733));
                entryRows.Add(entryRow4);
                JObject entryRow5 = new JObject();
                JObject entryRow5Ref = new JObject();
                entryRow5Ref.Add(StringDecoder.Decode(1889502137 ^ 1889503157), StringDecoder.Decode(1164646136 << 4 ^ 1454461902));
                entryRow5.Add(StringDecoder.Decode(unchecked(51857068 - 526615493) ^ -474744503), entryRow5Ref);
                entryRow5.Add(StringDecoder.Decode(-1384095688 ^ -1384096772), StringDecoder.Decode(unchecked(-(-551428635)) ^ 551428213));
                entryRow5.Add(StringDecoder.Decode(1651179206 ^ 1651164444), StringDecoder.Decode(unchecked(-2094072618 - 505633302) ^ 1695260846));
                entryRow5.Add(StringDecoder.Decode(564799343 ^ 564796565), StringDecoder.Decode(378943817 ^ 378944295));
                entryRow5.Add(StringDecoder.Decode(629784192 >> 5 ^ 19689964), StringDecoder.Decode(539804118 ^ 539804600));
                entryRows.Add(entryRow5);
                model.Add(StringDecoder.Decode(378943817 ^ 378930463), entryRows);
                // The model is added last, so it is the final key of the serialized request.
                saveRequest.Add(StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551366563), model);

                // Serialized as compact JSON with no converters. One fixed substring is then
                // replaced throughout the text before it is sent.
                string oContent = saveRequest.ToString(Newtonsoft.Json.Formatting.None, null);
                oContent = oContent.Replace(StringDecoder.Decode(539804118 ^ 539805280), StringDecoder.Decode(-1223389719 ^ -1223390659));
                // Save returns JSON text, and its success flag is read through three nested keys.
                // If any of those keys is missing, the indexer returns null and the next indexing
                // throws.
                string saveResult = k3CloudApiClient.Save(formId, oContent);
                JObject saveResponse = JObject.Parse(saveResult);
                bool flag = saveResponse[StringDecoder.Decode(951930285 ^ 951929411)][StringDecoder.Decode(149741408 ^ 149739678)][StringDecoder.Decode(1277692173 << 3 ^ 1631600758)].Value<bool>();
                if (flag)
                {
                  // On success, the saved-entities array is parsed again from its text, and one
                  // named field of the first entry becomes billNumber. An empty array throws at
                  // index 0.
                  JArray savedEntities = JArray.Parse(saveResponse[StringDecoder.Decode(1889502137 ^ 1889502295)][StringDecoder.Decode(1261092703 ^ -1175760163 ^ -222170562)].ToString());
                  string billNumber = savedEntities[0][StringDecoder.Decode(1889502137 ^ 1889507583)].ToString();
                  // Submit runs before Audit, because audit needs a submitted document. The
                  // results of both calls are read, and a failed submit or audit is reported.
                  string submitResult = k3CloudApiClient.Submit(formId, StringDecoder.Decode(564799343 ^ 564801323) + billNumber + StringDecoder.Decode(1506986634 ^ 1506984456));
                  string auditResult = k3CloudApiClient.Audit(formId, StringDecoder.Decode(unchecked(-140405765 - 410958854) ^ -551362639) + billNumber + StringDecoder.Decode(271989741 << 2 ^ 1087956654));
                  // submitted reads the same three-key path as the save response. Because audited
                  // uses &&, a failed submit means the audit response is never parsed and the row
                  // counts as not audited.
                  bool submitted = JObject.Parse(submitResult)[StringDecoder.Decode(951930285 ^ 951929411)][StringDecoder.Decode(149741408 ^ 149739678)][StringDecoder.Decode(1277692173 << 3 ^ 1631600758)].Value<bool>();
                  bool audited = submitted && JObject.Parse(auditResult)[StringDecoder.Decode(951930285 ^ 951929411)][StringDecoder.Decode(149741408 ^ 149739678)][StringDecoder.Decode(1277692173 << 3 ^ 1631600758)].Value<bool>();
                  // Success selects tab 1. A failure appends billNumber and the raw response of
                  // the step that failed first, submit or else audit, between the fixed error
                  // prefix and suffix, then selects tab 2.
                  if (audited)
                    this.hostForm.MainTabControl.SelectedIndex = 1;
                  else
                  {
                    this.hostForm.Txterr.Text = this.hostForm.Txterr.Text + StringDecoder.Decode(245029868 ^ 245027274) + billNumber + " " + (submitted ? auditResult : submitResult) + StringDecoder.Decode(1612404971 ^ 1612405477);
                    this.hostForm.MainTabControl.SelectedIndex = 2;
                  }
                }
                else
                {
                  // A failed save parses the errors array again from its text and appends only the
                  // first error's message; any later errors are not shown, and an empty array
                  // throws at index 0.
                  JArray errors = JArray.Parse(saveResponse[StringDecoder.Decode(~971459849 ^ -971459304)][StringDecoder.Decode(1824279551 ^ 1824279553)][StringDecoder.Decode(-853083340 ^ -853085904)].ToString());
                  string errorText = errors[0][StringDecoder.Decode(-1375058067 ^ -1375056519)].ToString();
                  this.hostForm.Txterr.Text = this.hostForm.Txterr.Text + StringDecoder.Decode(245029868 ^ 245027274) + errorText + StringDecoder.Decode(1612404971 ^ 1612405477);
                  this.hostForm.MainTabControl.SelectedIndex = 2;
                }
              }
              else
              {
                // For any login result other than 1, the whole raw login response is appended
                // between the same fixed prefix and suffix used for save errors.
                this.hostForm.Txterr.Text = this.hostForm.Txterr.Text + StringDecoder.Decode(245029868 ^ 245027274) + loginResult + StringDecoder.Decode(1612404971 ^ 1612405477);
                this.hostForm.MainTabControl.SelectedIndex = 2;
              }
              // Repaints once per row and then advances. rowNumber grows whether the row
              // succeeded, failed or was skipped, so after the last row read it equals the number
              // of rows read.
              this.hostForm.Refresh();
              ++rowNumber;
            }
            // After the loop, the progress bar is hidden, the label gets a final fixed text and
            // the second reader is closed; the connection is disposed by the finally block.
            this.hostForm.ProgressIndicator.Visible = false;
            this.hostForm.Lb.Text = StringDecoder.Decode(2141654226 << 4 ^ -93272300);
            oleDbDataReader.Close();
          }
          finally
          {
            if (oleDbConnection3 != null)
              oleDbConnection3.Dispose();
          }
        }
      }
    }
  }
}
