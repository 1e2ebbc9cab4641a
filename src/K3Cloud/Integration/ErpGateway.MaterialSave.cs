/*
 * Creates and edits material records in the ERP through its Web API client, using connection
 * values from App.Records.SessionState. Each method builds its own client and validates the login
 * itself, so the two share no state and need no call order. SubmitAndAudit builds a nested JSON
 * payload, saves it, then submits and audits the record by number. SaveGroup sends one flat object
 * through GroupSave. A failed login or a rejected save yields 0 or an empty string.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;

namespace K3Cloud.Integration
{
    partial class ErpGateway
    {
		///提交
		public static int SubmitAndAudit(string FNumber, string FMODEL, string FMODEL1)
		{
			Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
			var loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
			JObject LoginResult = JObject.Parse(loginResult);
			// Only a LoginResultType of 1 goes on to build the payload; any other value returns 0.
			int status = (int)LoginResult["LoginResultType"];
			if (status == 1)
			{
				string formId = "BD_MATERIAL";
				JArray modelFields = new JArray();
				JArray modelValues = new JArray();
				JObject createOrgId0 = new JObject();
				createOrgId0.Add("FNumber", "100");
				// The FMODEL and FMODEL1 keys hold these arrays: an empty one and one holding an
				// object with FNumber "100". The parameters with the same names are used
				// elsewhere, as the specification and the material class number.
				modelValues.Add(createOrgId0);
				string FSerItem = @"";
				string FErpClsID = @"";
				string FErpClsID1 = @"";
				string FMaterialSource = @"8";
				string FMaterialSource1 = @"";
				string FMaterialVersion = @"10";
				string FMaterialVersion1 = "";
				string FProduceAttr = "";
				string FPlanclsID = @"";
				JObject model = new JObject();
				model.Add("FMODEL", modelFields);
				model.Add("FMODEL1", modelValues);
				model.Add("FErpClsID", FErpClsID);
				model.Add("FErpClsID1", FErpClsID1);
				model.Add("FMATERIALSOURCE", FMaterialSource);
				model.Add("FMATERIALSOURCE2", FMaterialSource1);
				model.Add("FMATERIALVERSION", FMaterialVersion);
				model.Add("FMATERIALVERSION2", FMaterialVersion1);
				model.Add("FSERITEM", FSerItem);
				model.Add("FPLANCLSID", FPlanclsID);
				model.Add("FPRODUCEATTR", FProduceAttr);

				// The material fields go in this inner object, which is nested under the "Model"
				// key of the outer object next to the extra keys set above.
				JObject Model = new JObject();
				var FUnitConvertDirV = 0;
				Model.Add("FUnitConvertDir", FUnitConvertDirV);
				// Both the use organisation and the operator are looked up by the session's
				// FilterExpression value.
				Model.Add("FUseOrgId", new JObject() { { "FNumber", App.Records.SessionState.FilterExpression } });
				Model.Add("FOperatorId", new JObject() { { "FNumber", App.Records.SessionState.FilterExpression } });
				Model.Add("FNumber", FNumber);
				Model.Add("FSpecification", FMODEL);//规格型号
				Model.Add("FMaterialClsId", new JObject() { { "FNumber", FMODEL1 } });//物料分类
				Model.Add("FLogRecordTime", System.DateTime.Now.ToString("yyyy-MM-dd"));//记录日期
				Model.Add("FDataOriginType", @"1");
				Model.Add("F_VV5_DropGroup_RO", new JObject() { { "FItemID", "0" } });
				Model.Add("FErpClsID", "2");//物料属性
				model.Add("Model", Model);

				string sugBom = model.ToString(Newtonsoft.Json.Formatting.Indented);
				string sugBom1 = model.ToString(Newtonsoft.Json.Formatting.None);
				// Only the compact text is sent, with a fixed date-string replacement applied to
				// it first.
				sugBom1 = sugBom1.Replace("0000-01-01", "2020-01-01");

				string Save_Tips = client.Save(formId, sugBom1);    // 先保存再提交

				JObject jo = JObject.Parse(Save_Tips);
				Boolean bo = (Boolean)jo["Result"]["ResponseStatus"]["IsSuccess"];
				if (bo)
				{
					// The Id from the save response is returned whatever Submit and Audit report,
					// because their responses are not read.
					int ix1 = (Int32)jo["Result"]["Id"];
					JArray FNo = JArray.Parse(jo["Result"]["SuccessEntitys"].ToString());

					// Both calls find the material by FNumber with CreateOrgId "0", and Submit
					// runs before Audit.
					var re = client.Submit("BD_MATERIAL", "{" + "\"CreateOrgId\":\"0\",\"Numbers\":[\"" + FNumber + "\"]}");
					var ree = client.Audit("BD_MATERIAL", "{" + "\"CreateOrgId\":\"0\",\"Numbers\":[\"" + FNumber + "\"]}");
					return ix1;
				}
				else
				{
					JArray FNo = JArray.Parse(jo["Result"]["ResponseStatus"]["Errors"].ToString());
					string erritem = FNo[0]["FieldName"].ToString();//这是提示字段
					int item1 = 0;
					// Returning 0 here gives the caller the same result as a failed login.
					return item1;
				}
			}
			else
			{
				return 0;
			}
		}
		///修改
		public static string SaveGroup(int FMrpSoId, string FNumber, string FMODEL)
		{
			Kingdee.BOS.WebApi.Client.K3CloudApiClient client = new Kingdee.BOS.WebApi.Client.K3CloudApiClient(App.Records.SessionState.ServerAddress);
			var loginResult = client.ValidateLogin(App.Records.SessionState.DatabaseAlias, App.Records.SessionState.TemplateName, App.Records.SessionState.LanguageCode, App.Records.SessionState.DefaultPort);
			JObject LoginResult = JObject.Parse(loginResult);
			int status = (int)LoginResult["LoginResultType"];
			if (status == 1)
			{
				string FormId = "BD_MATERIAL";
				// The FId key is set from FMrpSoId and the FName key from FNumber. FNumber and
				// FLongNumber are sent empty and FParentId as 0.
				JObject GroupObject = new JObject();
				GroupObject.Add("FNumber", "");
				GroupObject.Add("FParentId", 0);
				GroupObject.Add("FId", FMrpSoId);
				GroupObject.Add("FName", FNumber);
				GroupObject.Add("fspecification", FMODEL);
				GroupObject.Add("FLongNumber", "");
				string sugBom = GroupObject.ToString(Newtonsoft.Json.Formatting.Indented);
				string sugBom1 = GroupObject.ToString(Newtonsoft.Json.Formatting.None);
				string Save_Tips = client.GroupSave(FormId, sugBom1);
				JObject jo1 = JObject.Parse(Save_Tips);
				Boolean bo1 = (Boolean)jo1["Result"]["ResponseStatus"]["IsSuccess"];
				if (bo1)
				{
					// The caller gets back the number it passed in. An empty string means a
					// rejected save or a failed login.
					return FNumber;
				}
				else
				{
					JArray FNo = JArray.Parse(jo1["Result"]["ResponseStatus"]["Errors"].ToString());
					string demsge = FNo[0]["Message"].ToString();
					string Number = "";
					return Number;
				}
			}
			else
			{
				return "";
			}
		}
	}
}
