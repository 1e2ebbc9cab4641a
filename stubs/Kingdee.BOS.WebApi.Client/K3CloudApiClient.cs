// Stand-in for the ERP's web-API client (Kingdee.BOS.WebApi.Client). SKELETON: completed by the ERP client issue.
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.Client
{
    public class ApiClient
    {
        protected readonly string ServerUrl;

        public ApiClient(string serverUrl)
        {
            ServerUrl = serverUrl;
        }

        public string ValidateLogin(string acctId, string userName, string password, int lcid)
        {
            throw new NotImplementedException();
        }
    }

    public class K3CloudApiClient : ApiClient
    {
        public K3CloudApiClient(string serverUrl) : base(serverUrl)
        {
        }

        public string Save(string formId, string data) { throw new NotImplementedException(); }
        public string GroupSave(string formId, string data) { throw new NotImplementedException(); }
        public string Submit(string formId, string data) { throw new NotImplementedException(); }
        public string Audit(string formId, string data) { throw new NotImplementedException(); }
        public string ExcuteOperation(string formId, string opNumber, string data) { throw new NotImplementedException(); }
        public string View(string formId, string data) { throw new NotImplementedException(); }
        public List<List<object>> ExecuteBillQuery(string data) { throw new NotImplementedException(); }
        public string LoginBySimplePassport(string passport, int lcid) { throw new NotImplementedException(); }
    }
}
