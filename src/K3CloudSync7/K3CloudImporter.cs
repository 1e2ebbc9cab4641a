/*
 * Imports purchase orders from an Excel worksheet into K3 Cloud. SyncRecords first checks that the
 * sheet has all 19 expected columns, then groups the rows by their header columns and calls
 * ImportBill once for each group. ImportBill reads the first matching row, logs in, and builds a
 * JSON purchase order from it. It then calls Save, Submit and Audit in that order. The sheet
 * location and login values come from the shared SessionState, and all progress and error text is
 * written to the controls of the MainForm held in Form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using App.Records;
using K3Cloud.Integration;
using K3Cloud数据接口;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace K3CloudSync7
{
    /// <summary>
    /// Does one import run per SyncRecords call. All output goes to the Form controls, and nothing
    /// is returned to the caller.
    /// </summary>
    sealed class K3CloudImporter
    {
        /// <summary>
        /// Holds the total number of sheet rows after the column check. It is then overwritten with
        /// the number of distinct header groups, which is the bill count used for the progress bar
        /// and the status text.
        /// </summary>
        public int RowCount;
        /// <summary>
        /// Must be assigned before SyncRecords runs, because every step reads or writes controls on
        /// this form.
        /// </summary>
        public MainForm Form;
        /// <summary>
        /// Runs in two passes over the sheet, each on its own connection. The first pass checks the
        /// column names and stops the run if any expected column is missing. The second pass
        /// imports one bill per distinct header group.
        /// </summary>
        public void SyncRecords()
        {
            bool isValid;
            // Has 40 slots, but the switch below can set only indices 0 to 18, one for each entry
            // in ColumnMap.bi.
            bool[] columnFound = new bool[40];

            // Shows the warning and stops before touching the form or the sheet when
            // SessionState.RowCount is above 10 and ValidFlags[66] is false.
            if ((SessionState.RowCount) > 10 && !SessionState.ValidFlags[66])
            {
                MessageBox.Show("您已使用最大运行次数，软件将不再继续运行.如有疑问请联系供应商.", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
            }

            // Resets the status label and error box. Txterr starts with a one-line heading, and
            // each missing column or failed bill is added after it.
            Form.Lb.Visible = true;
            Form.Lb.Text = "正在检查字段对应关系...";
            Form.Txterr.Text = "以下出现错误,请查检字段对应关系";
            Form.Txterr.Text = Form.Txterr.Text + Environment.NewLine;
            Form.Txterr.Refresh();

            Form.txtlog.Text = "导入记录";
            Form.txtlog.Text = Form.txtlog.Text + Environment.NewLine;
            Form.txtlog.Refresh();
            isValid = true;
            Form.Lb.Refresh();
            Form.Refresh();
            // SessionState.ServerVersion is used as the OLE DB connection string, and
            // ClientVersion as the worksheet name.
            using (OleDbConnection oledbConnection = new OleDbConnection(SessionState.ServerVersion))
            {
                oledbConnection.Open();
                // The Excel OLE DB provider addresses a worksheet as [name$], so a ClientVersion
                // of "Sheet1" gives SELECT * from [Sheet1$]. The query text is also kept in
                // SessionState.BuildNumber.
                SessionState.BuildNumber = "SELECT * from [" + SessionState.ClientVersion + "$] ";
                OleDbCommand oleDbCommand = new OleDbCommand(SessionState.BuildNumber, oledbConnection);
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                DataTable dataTable = new DataTable();
                // The whole sheet is loaded, but this pass uses only the column names and the row
                // count.
                dataTable.Load((IDataReader)oleDbDataReader);
                RowCount = dataTable.Rows.Count;
                for (int i = 0; i <= dataTable.Columns.Count - 1; i++)
                {
                    string columnName = dataTable.Columns[i].ColumnName;
                    if (!(columnName == null))
                    {
                        // The map from column name to slot is built once and kept in the static
                        // ColumnMap.bi, so later runs reuse it as it stands.
                        if (ColumnMap.bi == null)
                        {
                            ColumnMap.bi = new Dictionary<string, int>(19)
                            {
                                    { "单据头_单据类型",  0 },  //1
                                    { "单据头_日期", 1 }, //2
                                    { "单据头_组织", 2 },   //3 
                                    { "单据头_供应商", 3 },    //4
                                    { "单据头_采购组织", 4 },   //5 
                                    { "单据头_付款组织", 5 },      //6
                                    { "单据头_币别", 6 },      //7
                                    { "单据头_结算币别", 7 },//8
                                    { "单据头_汇率类型", 8 },//9
                                    { "单据头_汇率", 9 },//10
                                    { "单据头_备注", 10 },//11
                                    { "单据体_物料编码", 11 },//12
                                    { "单据体_数量", 12 },//13
                                    { "单据体_单位", 13 },//14
                                    { "单据体_辅助属性", 14 },//15
                                    { "单据体_批号", 15 },//16
                                    { "单据体_生产日期", 16 },//17
                                    { "单据体_有效期至", 17 },//18
                                    { "单据体_保质期", 18 }//19
                            };
                        }
                        int columnIndex;
                        // Column names that are not in the map are skipped, so extra columns in
                        // the sheet do no harm.
                        if (ColumnMap.bi.TryGetValue(columnName, out columnIndex))
                        {
                            // Each case sets the slot equal to its own index. For example, a
                            // column named 单据体_批号 maps to 15 and sets columnFound[15].
                            switch (columnIndex)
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
                                    columnFound[18] = true;
                                    break;
                            }
                        }
                    }
                }
                // Integer overflow in this block throws instead of wrapping.
                checked
                {
                    // Walks all 40 slots. Slots 19 to 39 have no case, so they never add a message
                    // and never clear isValid.
                    for (int i = 0; i <= columnFound.Length - 1; i++)
                    {
                        // Every missing column adds its own line, so the user sees all missing
                        // columns at once. Any single miss fails the check.
                        if (!columnFound[i])
                            switch (i)
                            {
                                case 0:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_单据类型】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 1:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_日期】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 2:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_组织】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 3:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_供应商】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 4:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_采购组织】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 5:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_付款组织】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 6:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_币别】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 7:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_结算币别】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 8:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_汇率类型】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 9:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_汇率】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 10:
                                    Form.Txterr.Text += Environment.NewLine + "【单据头_备注】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 11:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_物料编码】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 12:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_数量】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 13:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_单位】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 14:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_辅助属性】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 15:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_批号】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 16:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_生产日期】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 17:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_有效期至】字段对应不正确";
                                    isValid = false;
                                    break;
                                case 18:
                                    Form.Txterr.Text += Environment.NewLine + "【单据体_保质期】字段对应不正确";
                                    isValid = false;
                                    break;
                            }
                    }
                }
                dataTable.Dispose();
                oleDbDataReader.Close();
            }
            // Leaves the run before any bill is imported. It selects tab 2, the same tab chosen
            // later whenever errors are written to Txterr.
            if (!isValid)
            {
                MessageBox.Show("Excel模板中列数据不完整，模板可能被修改过", "提示");
                Form.MainTabControl.SelectedIndex = 2;
                Form.Lb.Text = "";
                Form.Lb.Refresh();
                Form.Refresh();
                return;
            }

            // Reset here because the import pass below keeps its own success state per bill and
            // does not use isValid.
            isValid = true;

            Form.TxtAbort.Text = "";
            using (OleDbConnection oledbConnection = new OleDbConnection(SessionState.ServerVersion))
            {
                oledbConnection.Open();
                // Grouping on all eleven header columns gives one row per distinct header
                // combination. Only three of them are selected, and they are passed to ImportBill.
                // For example, five sheet rows with two distinct header combinations give RowCount
                // 2 and two ImportBill calls.
                string cmdText = "SELECT 单据头_单据类型,单据头_日期,单据头_组织 from [" + SessionState.ClientVersion + "$] ";
                cmdText += " group by " +
"单据头_单据类型,单据头_日期,单据头_组织,单据头_供应商,单据头_采购组织,单据头_付款组织,单据头_币别,单据头_结算币别,单据头_汇率类型,单据头_汇率,单据头_备注";
                OleDbCommand oleDbCommand = new OleDbCommand(cmdText, oledbConnection);
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();
                DataTable dataTable = new DataTable();
                dataTable.Load((IDataReader)oleDbDataReader);
                RowCount = dataTable.Rows.Count;
                dataTable.Dispose();
                // The command is run a second time because Load consumed the first reader, which
                // was used only to count the groups.
                oleDbDataReader = oleDbCommand.ExecuteReader();
                // The progress bar is set up only when there is at least one group. With zero
                // groups the read loop below does not run.
                if (RowCount > 0)
                {
                    Form.ProgressIndicator.Maximum = RowCount;
                    Form.ProgressIndicator.Visible = true;
                    Form.Lb.Visible = true;
                }
                SessionState.IsDirty = false;
                checked
                {
                    // Counts from 1 so that the progress value equals Maximum on the last bill.
                    int num = 1;

                    while (oleDbDataReader.Read())
                    {
                        Form.Lb.Text = "正在导入第" + Convert.ToString(num) + "张，共" + Convert.ToString(RowCount) + "张订单";
                        Form.Lb.Refresh();
                        Form.ProgressIndicator.Value = num;
                        Form.ProgressIndicator.Refresh();
                        // Lets the form repaint and handle other pending UI events before the
                        // blocking ImportBill call.
                        Application.DoEvents();
                        // ImportBill queries the sheet again with these three values to get the
                        // bill's rows. Any false result adds the organization value to Txterr with
                        // the same text, whatever the cause of the failure.
                        if (!ImportBill(Convert.ToString(oleDbDataReader["单据头_单据类型"]), Convert.ToString(oleDbDataReader["单据头_日期"]), Convert.ToString(oleDbDataReader["单据头_组织"])))
                        {
                            Form.Txterr.Text += Environment.NewLine + "【" + Convert.ToString(oleDbDataReader["单据头_组织"]) + "】不能为空";
                            Form.Txterr.Refresh();
                            Form.MainTabControl.SelectedIndex = 2;
                            Form.Txterr.Focus();
                            Form.Txterr.Select(Form.Txterr.TextLength, 0);
                            Form.Txterr.ScrollToCaret();
                        }
                        Form.Refresh();
                        // Moves the counter on whether the bill succeeded or failed, so one bad
                        // bill does not stop the ones after it.
                        num += 1;
                    }
                }
                // Hides the progress bar and clears the status label once every group has been
                // read.
                Form.ProgressIndicator.Visible = false;
                Form.Lb.Text = "";
                oleDbDataReader.Close();
            }
        }
        /// <summary>
        /// Loads the sheet rows that match one bill, logs in, and saves the bill to the purchase
        /// order form. Returns true only when Save, Submit and Audit report success; a failed login,
        /// a bill with no matching sheet row, or a failed save, submit or audit returns false.
        /// </summary>
        private bool ImportBill(string billType, string billDate, string orgNumber)
        {
            // Adds a timestamped start line to the import log for each bill.
            Form.txtlog.Text = Form.txtlog.Text + Convert.ToString(DateTime.Now) + " 开始同步第 " + orgNumber + " 个采购订单";
            using (OleDbConnection oledbConnection = new OleDbConnection(SessionState.ServerVersion))
            {
                oledbConnection.Open();
                string text = "SELECT * from [" + SessionState.ClientVersion + "$]";
                // Single quotes in each value are doubled, and a null value becomes an empty
                // string. For example, a value of A'B becomes 'A''B' in the WHERE clause.
                text = text + " WHERE 单据头_单据类型 = '" + (billType ?? "").Replace("'", "''") + "'";
                text = text + " AND 单据头_日期 = '" + (billDate ?? "").Replace("'", "''") + "'";
                text = text + " AND 单据头_组织 = '" + (orgNumber ?? "").Replace("'", "''") + "'";
                OleDbCommand oleDbCommand = new OleDbCommand(text, oledbConnection);
                // The reader is opened before the login. If the login fails, the method returns
                // false without reading any row.
                OleDbDataReader oleDbDataReader = oleDbCommand.ExecuteReader();

                K3CloudApiClient k3CloudApiClient = new K3CloudApiClient(SessionState.ServerAddress);
                // Logs in with the database, user, language and port values held in SessionState.
                // The call returns a JSON string.
                string loginResult = k3CloudApiClient.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
                // Only LoginResultType 1 continues to the save. Any other value falls through to
                // the final return false.
                int loginResultType = JObject.Parse(loginResult).Value<int>("LoginResultType");
                if (loginResultType == 1)
                {
                    // Only the first matching sheet row is read, so every header and entry value
                    // below comes from that one row. With no matching row nothing is saved and
                    // false is returned.
                    if (!oleDbDataReader.Read())
                    {
                        return false;
                    }
                    // Every bill is sent to the PUR_PurchaseOrder form. The same form id is used
                    // for Save, Submit and Audit.
                    string formId = "PUR_PurchaseOrder";
                    JArray returnFields = new JArray();
                    JArray bizTypes = new JArray();
                    // The one-element array holding FBizType NORMAL is stored under the
                    // IsDeleteEntry key of the save options.
                    bizTypes.Add(new JObject
                    {
                        {
                            "FBizType",
                            "NORMAL"
                        }
                    });
                    // The Save request body is this options object. The bill itself is added to it
                    // under Model, just before it is serialized.
                    JObject saveOptions = new JObject
                    {
                        {
                            "NeedReturnFields",
                            returnFields
                        },
                        {
                            "IsDeleteEntry",
                            bizTypes
                        },
                        {
                            "IgnoreWarn",
                            "false"
                        },
                        {
                            "SubSystemId",
                            ""
                        },
                        {
                            "IsVerifyBaseDataField",
                            "false"
                        },
                        {
                            "IsEntryBatchFill",
                            "false"
                        },
                        {
                            "ValidateFlag",
                            "false"
                        },
                        {
                            "NumberSearch",
                            "false"
                        },
                        {
                            "IsAutoAdjustField",
                            "false"
                        },
                        {
                            "InterationFlags",
                            ""
                        },
                        {
                            "IgnoreInterationFlag",
                            ""
                        }
                    };

                    JObject model = new JObject();
                    model.Add("FID", 0);
                    model.Add("FNumber", orgNumber);
                    JObject useOrg = new JObject();
                    // ErpGateway.QueryFirstInt turns the row's organization text into an integer
                    // id. The same FOrgID object is then used for both FCreateOrgId and FUseOrgId.
                    int useOrgId = ErpGateway.QueryFirstInt(Convert.ToString(oleDbDataReader["单据头_组织"]));
                    useOrg.Add("FOrgID", useOrgId);
                    model.Add("FCreateOrgId", useOrg);
                    model.Add("FUseOrgId", useOrg);
                    JObject billTypeObject = new JObject();
                    billTypeObject.Add("FNumber", billType);
                    model.Add("FBillTypeID", billTypeObject);
                    model.Add("FTypeID", billTypeObject);
                    JObject dateObject = new JObject();
                    dateObject.Add("FNumber", billDate);
                    model.Add("FDate", dateObject);
                    model.Add("Note", Convert.ToString(oleDbDataReader["单据头_供应商"]));
                    JObject purchaseOrg = new JObject();
                    purchaseOrg.Add("FNumber", Convert.ToString(oleDbDataReader["单据头_采购组织"]));
                    model.Add("FPURCHASEORGID", purchaseOrg);
                    model.Add("FPayOrgId", Convert.ToDouble(oleDbDataReader["单据头_付款组织"]));
                    JObject currency = new JObject();
                    currency.Add("FNumber", Convert.ToString(oleDbDataReader["单据头_币别"]));
                    model.Add("FCurrencyID", currency);
                    JObject settleCurrency = new JObject();
                    settleCurrency.Add("FNumber", Convert.ToString(oleDbDataReader["单据头_结算币别"]));
                    model.Add("FSettleCurrId", settleCurrency);
                    model.Add("FIsIncludedTax", Convert.ToString(oleDbDataReader["单据头_备注"]));
                    model.Add("Fexchangerate", Convert.ToString(oleDbDataReader["单据头_汇率"]));
                    model.Add("FLocalCurrId", "CNY");
                    model.Add("FKeepDays", Convert.ToString(oleDbDataReader["单据体_保质期"]));

                    // Two order lines are built from the same sheet row. They differ only in their
                    // fixed material numbers, 101.01 and PO01_SYS.
                    JArray orderEntries = new JArray();
                    JObject firstEntry = new JObject();
                    JObject firstMaterial = new JObject();
                    firstMaterial.Add("FNumber", "101.01");
                    firstEntry.Add("FMaterialId", firstMaterial);
                    JObject firstStock = new JObject();
                    firstStock.Add("FNumber", "");
                    firstEntry.Add("FStockId", firstStock);
                    firstEntry.Add("FEntryNote", Convert.ToString(oleDbDataReader["单据头_备注"]));
                    firstEntry.Add("FPrice", Convert.ToDouble(oleDbDataReader["单据体_物料编码"]));
                    firstEntry.Add("FQty", Convert.ToDouble(oleDbDataReader["单据体_数量"]));
                    // Convert.ToInt16 throws OverflowException for values outside -32768 to 32767.
                    firstEntry.Add("FUnitID", Convert.ToInt16(oleDbDataReader["单据体_单位"]));
                    firstEntry.Add("FAuxPropId", Convert.ToString(oleDbDataReader["单据体_辅助属性"]));
                    firstEntry.Add("FIsFree", false);
                    orderEntries.Add(firstEntry);
                    JObject secondEntry = new JObject();
                    JObject secondMaterial = new JObject();
                    secondMaterial.Add("FNumber", "PO01_SYS");
                    secondEntry.Add("FMaterialId", secondMaterial);
                    JObject secondStock = new JObject();
                    secondStock.Add("FNumber", "");
                    secondEntry.Add("FStockId", secondStock);
                    secondEntry.Add("FEntryNote", Convert.ToString(oleDbDataReader["单据头_备注"]));
                    secondEntry.Add("FPrice", Convert.ToDouble(oleDbDataReader["单据体_物料编码"]));
                    secondEntry.Add("FQty", Convert.ToDouble(oleDbDataReader["单据体_数量"]));
                    secondEntry.Add("FUnitID", Convert.ToInt16(oleDbDataReader["单据体_单位"]));
                    secondEntry.Add("FAuxPropId", Convert.ToString(oleDbDataReader["单据体_辅助属性"]));
                    secondEntry.Add("FIsFree", false);
                    orderEntries.Add(secondEntry);
                    model.Add("FOrderEntry", orderEntries);

                    // The FEntryEntity array holds a single entry. FAmount and FAllAmount both
                    // read the same cell.
                    JArray entryEntities = new JArray();
                    JObject entryEntity = new JObject();
                    entryEntity.Add("FOrgId", orgNumber);
                    JObject lot = new JObject();
                    lot.Add("FNumber", Convert.ToString(oleDbDataReader["单据体_批号"]));
                    entryEntity.Add("FLOT", lot);
                    entryEntity.Add("FAmount", Convert.ToDouble(oleDbDataReader["单据头_付款组织"]));
                    entryEntity.Add("FAllAmount", Convert.ToDouble(oleDbDataReader["单据头_付款组织"]));
                    entryEntity.Add("FIsDefault", true);
                    entryEntities.Add(entryEntity);
                    model.Add("FEntryEntity", entryEntities);

                    // The F_TS_ZFMXB array also holds a single entry built from the same row, with
                    // FRate fixed at 100.
                    JArray detailEntries = new JArray();
                    JObject detail = new JObject();
                    detail.Add("FStockOrgId", orgNumber);
                    JObject mfgDate = new JObject();
                    mfgDate.Add("FNumber", Convert.ToString(oleDbDataReader["单据体_生产日期"]));
                    detail.Add("FMFGDATE", mfgDate);
                    detail.Add("FRate", 100d);
                    JObject expiryDate = new JObject();
                    expiryDate.Add("FNumber", Convert.ToString(oleDbDataReader["单据体_有效期至"]));
                    detail.Add("FExpiryDate", expiryDate);
                    detail.Add("FRemark", Convert.ToString(oleDbDataReader["单据头_备注"]));
                    // Parses the cell as a date and adds the number of months read from the 单据体_单位
                    // column. For example, a cell value of 6 adds six months. Text that cannot be
                    // parsed as a date throws.
                    detail.Add("FEndDate", Convert.ToString(Convert.ToDateTime(oleDbDataReader["单据头_备注"]).AddMonths(Convert.ToInt16(oleDbDataReader["单据体_单位"]))));
                    detailEntries.Add(detail);
                    model.Add("F_TS_ZFMXB", detailEntries);
                    saveOptions.Add("Model", model);

                    // Serializes without indentation, and this string is the body sent to Save.
                    string saveData = saveOptions.ToString(Formatting.None, null);
                    string saveResult = k3CloudApiClient.Save(formId, saveData);
                    JObject result = JObject.Parse(saveResult);
                    // Success is read from Result.ResponseStatus.IsSuccess. The parse throws if
                    // that path is missing from the response.
                    bool isSuccess = result["Result"]["ResponseStatus"].Value<bool>("IsSuccess");
                    if (isSuccess)
                    {
                        // Id and the first SuccessEntitys Number are used only in the log line.
                        // Result.Number is the value passed to Submit and Audit.
                        int billId = result["Result"].Value<int>("Id");
                        JArray returnData = JArray.Parse(result["Result"]["SuccessEntitys"].ToString());
                        string billNumber = returnData[0]["Number"].ToString();
                        string number = result["Result"].Value<string>("Number");
                        // Submit runs before Audit. A rejected Submit or Audit puts the bill in the
                        // abort box and returns false.
                        JObject stepResult = JObject.Parse(k3CloudApiClient.Submit(formId, "{\"Numbers\": [\"" + number + "\"]}"));
                        if (stepResult["Result"]["ResponseStatus"].Value<bool>("IsSuccess"))
                        {
                            stepResult = JObject.Parse(k3CloudApiClient.Audit(formId, "{\"Numbers\": [\"" + number + "\"]}"));
                        }
                        // This holds the Audit result when Submit succeeded and the Submit result
                        // when it did not, so one check covers both steps.
                        if (!stepResult["Result"]["ResponseStatus"].Value<bool>("IsSuccess"))
                        {
                            Form.TxtAbort.Text = Form.TxtAbort.Text + billType + " " + billDate + " " + orgNumber + "]同步中止";
                            Form.MainTabControl.SelectedIndex = 2;
                            return false;
                        }
                        // A full success adds the bill id and number to the log, switches to tab
                        // 1, and scrolls the log to its end.
                        TextBox textBox = Form.txtlog;
                        textBox.Text = textBox.Text + Environment.NewLine + " 第" + billId + "张订单[订单编号:" + billNumber + "]同步完成";
                        Form.MainTabControl.SelectedIndex = 1;
                        Form.txtlog.Focus();
                        Form.txtlog.Select(Form.txtlog.TextLength, 0);
                        Form.txtlog.ScrollToCaret();
                        return true;
                    }
                    // Handles a failed Save. The bill is added to the abort box, and only the
                    // first message in ResponseStatus.Errors is copied into Txterr.
                    TextBox textBox2 = Form.TxtAbort;
                    textBox2.Text = textBox2.Text + billType + " " + billDate + " " + orgNumber + "]同步中止";
                    JArray errors = JArray.Parse(result["Result"]["ResponseStatus"]["Errors"].ToString());
                    string message = errors[0]["Message"].ToString();
                    TextBox textBox3 = Form.Txterr;
                    textBox3.Text = Form.Txterr.Text + Environment.NewLine + "中止原因:" + billType + " " + billDate + " " + orgNumber + " " + message + Environment.NewLine;
                    Form.MainTabControl.SelectedIndex = 2;
                    Form.Txterr.Focus();
                    Form.Txterr.Select(Form.Txterr.TextLength, 0);
                    Form.Txterr.ScrollToCaret();
                    return false;
                }
                // Reached only when the login result type is not 1.
                return false;
            }
        }
    }
}
