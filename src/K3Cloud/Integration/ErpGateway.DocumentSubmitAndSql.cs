/*
 * Logs in to a K3 Cloud Web API server with the credentials held in SessionState, builds a JSON
 * save request from decoded option keys and values, and posts it to the server. It reads the bill
 * number out of the response. It also runs a single non-query SQL statement against a given
 * connection string.
 */
using System;
using System.Runtime.Remoting.Metadata.W3cXsd2001;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Security.Policy;
using System.Data.SqlClient;
using App.Records;
using System.Data.OleDb;
using System.Security.Cryptography;
using Microsoft.VisualBasic;
namespace K3Cloud.Integration
{
	internal partial class ErpGateway
	{
		/// <summary>
		/// Returns the saved bill number on success, or an empty string when login is rejected or
		/// the save reports failure.
		/// </summary>
		public static string SubmitDocument(string strFormId, string strSaveData, short sleepFlag)
		{
			K3CloudApiClient client = new K3CloudApiClient(SessionState.ServerUrl);
			string jResult = client.ValidateLogin(SessionState.AccountId, SessionState.UserName, SessionState.Password, SessionState.LanguageId);
			// Only a login result of 1 lets the save go ahead. A response without this field makes
			// the int cast throw rather than return.
			int RET = (int)JObject.Parse(jResult)[Resources.StringDecoder.Decode(534)];
			if (RET == 1)
			{
				string formId = Resources.StringDecoder.Decode(116646);
				// Both field lists are sent empty.
				Newtonsoft.Json.Linq.JArray Needupdatefields = new Newtonsoft.Json.Linq.JArray
				{
					
				};
				Newtonsoft.Json.Linq.JArray Needreturnfields = new Newtonsoft.Json.Linq.JArray
				{
					
				};
				string IsDeleteEntry = Resources.StringDecoder.Decode(622);
				string SubSystemId = "";
				string IsVerifyBaseDataField = Resources.StringDecoder.Decode(622);
				string IsEntryBatchFill = Resources.StringDecoder.Decode(610);
				string ValidateFlag = Resources.StringDecoder.Decode(610);
				string NumberSearch = Resources.StringDecoder.Decode(610);
				string InterationFlags = Resources.StringDecoder.Decode(622);
				string IgnoreWarnning = "";
				string IsAutoAdjustField = "";
				// Each option is stored under a key decoded at run time. The nested object added
				// below carries SessionState.HeadId and the constant 6.
				Newtonsoft.Json.Linq.JObject modelValue = new Newtonsoft.Json.Linq.JObject();
				modelValue.Add(Resources.StringDecoder.Decode(636), Needupdatefields);
				modelValue.Add(Resources.StringDecoder.Decode(672), Needreturnfields);
				modelValue.Add(Resources.StringDecoder.Decode(708), IsDeleteEntry);
				modelValue.Add(Resources.StringDecoder.Decode(738), SubSystemId);
				modelValue.Add(Resources.StringDecoder.Decode(764), IsVerifyBaseDataField);
				modelValue.Add(Resources.StringDecoder.Decode(810), IsEntryBatchFill);
				modelValue.Add(Resources.StringDecoder.Decode(846), ValidateFlag);
				modelValue.Add(Resources.StringDecoder.Decode(874), NumberSearch);
				modelValue.Add(Resources.StringDecoder.Decode(902), InterationFlags);
				modelValue.Add(Resources.StringDecoder.Decode(940), IgnoreWarnning);
				modelValue.Add(Resources.StringDecoder.Decode(974), IsAutoAdjustField);
				Newtonsoft.Json.Linq.JObject para = new Newtonsoft.Json.Linq.JObject();
				para.Add(Resources.StringDecoder.Decode(7008), SessionState.HeadId);
				para.Add(Resources.StringDecoder.Decode(116746), 6);
				modelValue.Add(Resources.StringDecoder.Decode(1960), para);
				// The indented text is built but not sent. The request uses the compact form.
				string strParam = modelValue.ToString(Newtonsoft.Json.Formatting.Indented);
				string strSaveData_new = modelValue.ToString(Newtonsoft.Json.Formatting.None);
				string savereturn = client.Save(formId, strSaveData_new);
				JObject jBatchSaveResult = JObject.Parse(savereturn);
				// The success flag is read through a three-level path. The cast throws if any
				// level is missing.
				Boolean bCheckSaveSucc = (Boolean)jBatchSaveResult[Resources.StringDecoder.Decode(2030)][Resources.StringDecoder.Decode(2046)][Resources.StringDecoder.Decode(2078)];
				if (bCheckSaveSucc == true)
				{
					int nNumber = (int)jBatchSaveResult[Resources.StringDecoder.Decode(2030)][Resources.StringDecoder.Decode(602)];
					// Explicitly casting a missing token to string yields null, so a response
					// without this field returns null.
					string billNo = (string)jBatchSaveResult[Resources.StringDecoder.Decode(2030)][Resources.StringDecoder.Decode(2100)];
					return billNo;
				}
				else
				{
					// On failure the error list is re-parsed from the same nested path. Indexing
					// its first element throws if the list is empty.
					JArray result = JArray.Parse(jBatchSaveResult[Resources.StringDecoder.Decode(2030)][Resources.StringDecoder.Decode(2046)][Resources.StringDecoder.Decode(2564)].ToString());
					string validationReport = result[0][Resources.StringDecoder.Decode(2580)].ToString();
					return "";
				}
			}
			else
			{
				return "";
			}
		}
		/// <summary>
		/// The using block disposes the connection even when the statement throws. Exceptions
		/// propagate, so 0 is returned only after the statement has run.
		/// </summary>
		public static short ExecuteSql(string strConnectionString, string strSQL)
		{
			using (SqlConnection conn = new SqlConnection(strConnectionString))
			{
				conn.Open();
				SqlCommand cmd = new SqlCommand(strSQL, conn);
				cmd.ExecuteNonQuery();
			}
			return 0;
		}
	}
}
