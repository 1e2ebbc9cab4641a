/*
 * Logs into a K3Cloud web API server using the session settings, looks up ids for a bill through a
 * raw SQL query, saves a form built as nested JSON, and reports the outcome in the owner form's
 * text boxes. Run is the entry point and calls SaveInventoryBill. SaveInventoryBill logs in,
 * starts building the entry object, and calls LoadBillInfo partway through. LoadBillInfo hands its
 * results back only through static StringSettings fields, which SaveInventoryBill reads right
 * after it returns true. OwnerForm must be assigned before Run, because both save outcomes write
 * to its controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using FlexCell;
using Newtonsoft.Json;
using Microsoft.VisualBasic;
using App.Records;
using ApiModel;
namespace K3CloudBridge
{
    class CloudSyncWorker
    {
        public int SyncCount;
        /// <summary>
        /// Both save outcomes in SaveInventoryBill read this without a null check, so it must be
        /// set before Run is called.
        /// </summary>
        public K3Cloud数据接口.MainForm OwnerForm;
        /// <summary>
        /// Logs in on its own client and queries TableName for the bill whose FBillNo equals
        /// FormID. On one returned row it writes three of the columns into StringSettings and
        /// returns true. Otherwise it returns false and leaves StringSettings untouched.
        /// </summary>
        static bool LoadBillInfo(string TableName, string FormID)
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            // Only a LoginResultType of 1 counts as logged in. Any other value returns false
            // without running the query.
            int iLogin = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (iLogin == 1)
            {
                string iBillString = "";
                // Single quotes in FormID are doubled, so O'Neil becomes O''Neil, and a null
                // FormID becomes an empty string. The select has only max() columns and no GROUP
                // BY, so in SQL it normally yields one row even when nothing matches.
                iBillString = "/*dialect*/SELECT max(FInterID) FInterID,max(FBillNo) FBillNo,max(FID) FID,max(FEntryID) FEntryID,max(FEntrySelfA0244) FEntrySelfA0244 FROM " + TableName + " where FBillno='" + (FormID ?? "").Replace("'", "''") + "'";
                List<List<object>> lstBillNo = client.ExecuteBillQuery(iBillString);
                int iCount = lstBillNo.Count;
                if (iCount == 1)
                {
                    List<object> objBillNo = lstBillNo[0];
                    // Columns are read by position: index 3 is FEntryID, index 2 is FID and index
                    // 4 is FEntrySelfA0244. Reordering the select list would silently move values
                    // between these settings.
                    StringSettings.EndpointUrl = System.Convert.ToString(objBillNo[3]);
                    StringSettings.ProfileName = System.Convert.ToString(objBillNo[2]);
                    StringSettings.RegionCode = System.Convert.ToString(objBillNo[4]);
                    return true;
                }
                else
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }
        public void Run()
        {
            SaveInventoryBill();
        }
        /// <summary>
        /// Returns true only when login succeeds, LoadBillInfo returns true, and the server reports
        /// IsSuccess. Any earlier failure returns false before anything is sent.
        /// </summary>
        private bool SaveInventoryBill()
        {
            K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerAddress);
            string result = client.ValidateLogin(SessionState.DatabaseAlias, SessionState.TemplateName, SessionState.LanguageCode, SessionState.DefaultPort);
            int iLogin = JObject.Parse(result)["LoginResultType"].Value<int>();
            if (iLogin == 1)
            {
                string FormID = "IOM_STK_INVENTORY";
                JArray NeedReturnFields = new JArray();
                JArray EntryEntities = new JArray();
                JObject FieldsKV = new JObject();
                FieldsKV.Add("key", "FieldValue");
                EntryEntities.Add(FieldsKV);//可重复节点，是数组格式 
                string FBillTypeID = "";
                string FDate = "";
                string FPreparerID = "";
                string FSaleStyle = "";
                string FSaleOrgId = "";
                string FWarehouseId = "";
                string FPosInvFlag = "";
                string FPosBillNo = "";
                string FReceiveCustId = "";
                JObject Model2 = new JObject();
                Model2.Add("FID", 331205);
                JArray Entity = new JArray();
                JObject FSAL_SALORDERENTRY = new JObject();
                FSAL_SALORDERENTRY.Add("EntryField01", 1);
                string sNumber = "";
                JObject NumberKV1 = new JObject();
                // The JValue is created from sNumber's current value here. Later assignments to
                // sNumber do not change NumberKV1, which is why each Number object is built right
                // after sNumber is set.
                NumberKV1.Add("Number", sNumber);
                FSAL_SALORDERENTRY.Add("EntryField02", NumberKV1);
                FSAL_SALORDERENTRY.Add("EntryField03", "EntryValue03");
                // This must run before EndpointUrl is read below. When it returns false nothing is
                // saved, so no value left over from an earlier load is used.
                bool iSaveReturn = LoadBillInfo("", "");
                if (!iSaveReturn)
                {
                    return false;
                }
                // This is the FEntryID column from the query in LoadBillInfo, and it becomes the
                // Number of EntryField04.
                sNumber = StringSettings.EndpointUrl;
                JObject NumberKV2 = new JObject();
                NumberKV2.Add("Number", sNumber);
                FSAL_SALORDERENTRY.Add("EntryField04", NumberKV2);
                FSAL_SALORDERENTRY.Add("EntryField05", "EntryValue05");
                FSAL_SALORDERENTRY.Add("EntryField06", 1);
                FSAL_SALORDERENTRY.Add("EntryField07", 1);
                FSAL_SALORDERENTRY.Add("EntryField08", 0);
                FSAL_SALORDERENTRY.Add("EntryField09", 0);
                FSAL_SALORDERENTRY.Add("EntryField10", "EntryValue10");
                FSAL_SALORDERENTRY.Add("EntryField11", false);
                FSAL_SALORDERENTRY.Add("EntryField12", false);
                FSAL_SALORDERENTRY.Add("EntryField13", false);
                FSAL_SALORDERENTRY.Add("EntryField14", false);
                FSAL_SALORDERENTRY.Add("EntryField15", false);
                FSAL_SALORDERENTRY.Add("EntryField16", false);
                FSAL_SALORDERENTRY.Add("EntryField17", false);
                FSAL_SALORDERENTRY.Add("EntryField18", false);
                FSAL_SALORDERENTRY.Add("EntryField19", "EntryValue10");
                // The date is formatted with the current culture's short pattern, so the text sent
                // depends on the machine's regional settings.
                FSAL_SALORDERENTRY.Add("EntryField20", DateTime.Now.ToShortDateString());
                FSAL_SALORDERENTRY.Add("EntryField21", "EntryValue21");
                FSAL_SALORDERENTRY.Add("EntryField22", "EntryValue10");
                FSAL_SALORDERENTRY.Add("EntryField23", true);
                FSAL_SALORDERENTRY.Add("EntryField24", "EntryValue10");
                FSAL_SALORDERENTRY.Add("EntryField25", false);
                FSAL_SALORDERENTRY.Add("EntryField26", 10);
                FSAL_SALORDERENTRY.Add("EntryField27", "EntryValue27");
                FSAL_SALORDERENTRY.Add("EntryField28", true);
                FSAL_SALORDERENTRY.Add("EntryField29", 4);
                FSAL_SALORDERENTRY.Add("EntryField30", 1);
                FSAL_SALORDERENTRY.Add("EntryField31", 1);
                FSAL_SALORDERENTRY.Add("EntryField32", 1);
                FSAL_SALORDERENTRY.Add("EntryField33", 1);
                sNumber = "EntryValue34";
                JObject NumberKV3 = new JObject();
                NumberKV3.Add("Number", sNumber);
                FSAL_SALORDERENTRY.Add("EntryField34", NumberKV3);
                FSAL_SALORDERENTRY.Add("EntryField35", 100001);
                FSAL_SALORDERENTRY.Add("EntryField36", 1);

                Entity.Add(FSAL_SALORDERENTRY);
                Entity.Add(FSAL_SALORDERENTRY);
                Model2.Add("FEntity", Entity);
                JObject model = new JObject();
                model.Add("NeedUpDateFields", NeedReturnFields);
                model.Add("NeedReturnFields", EntryEntities);
                model.Add("IsDeleteEntry", FBillTypeID);
                model.Add("SubSystemId", "");
                model.Add("IsVerifyBaseDataField", FPreparerID);
                model.Add("IsEntryBatchFill", FSaleStyle);
                model.Add("ValidateFlag", FSaleOrgId);
                model.Add("NumberSearch", FWarehouseId);
                model.Add("IsAutoAdjustField", FPosInvFlag);
                model.Add("InterationFlags", "");
                model.Add("IgnoreInterationFlag", "");
                model.Add("Model", Model2);
                string postData = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                // This is a plain text replace on the serialized JSON. It renames every occurrence
                // of FEntity, including any inside string values, not only the key added to
                // Model2.
                postData = postData.Replace("FEntity", "FSAL_SALORDERENTRY");
                string result1 = client.Save(FormID, postData);
                JObject result2 = JObject.Parse(result1);
                // The reply is read at Result.ResponseStatus.IsSuccess. If that path is missing,
                // the indexer returns null and an exception is thrown rather than false being
                // returned.
                bool zStatus = result2["Result"]["ResponseStatus"]["IsSuccess"].Value<bool>();
                if (zStatus == true)
                {
                    int iSuccess = result2["Result"]["Id"].Value<int>();
                    JArray SuccessEntitys = JArray.Parse(result2["Result"]["SuccessEntitys"].ToString());
                    // Only the first entry in SuccessEntitys is read. If the array is empty,
                    // indexing it throws.
                    string Number = SuccessEntitys[0]["Number"].ToString();
                    OwnerForm.txtlog.Text = OwnerForm.txtlog.Text + "\n" + "保存成功！内码为" + iSuccess + "!单据编号为:" + Number + "\n";
                    // The log text is appended in every success case. Focusing, scrolling to the
                    // end and switching to tab 1 happen only when IsPosted is set.
                    if (SessionState.IsPosted)
                    {
                        this.OwnerForm.txtlog.Focus();
                        this.OwnerForm.txtlog.Select(OwnerForm.txtlog.TextLength, 0);//不选中文本    
                        this.OwnerForm.txtlog.ScrollToCaret();
                        OwnerForm.MainTabControl.SelectedIndex = 1;
                    }
                    return true;
                }
                else
                {
                    // Only the first error's Message is reported. If the Errors array is empty,
                    // indexing it throws before anything is written to Txterr.
                    JArray SuccessDataStores = JArray.Parse(result2["Result"]["ResponseStatus"]["Errors"].ToString());
                    string Message = SuccessDataStores[0]["Message"].ToString();
                    OwnerForm.Txterr.Text = OwnerForm.Txterr.Text + "\n" + "保存失败!" + Message + "\n";
                    OwnerForm.MainTabControl.SelectedIndex = 2;
                    return false;
                }

            }
            else
            {
                // A failed login returns false without writing to either text box and without
                // changing tabs.
                return false;
            }
        }
    }
}
