/*
 * Creates the key object, connects it through MM.PrintFormat on port 3001, and returns a status
 * code that is also kept in MM.ColumnWidth.
 */
using System.Security;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using K3Cloud数据接口;

using MM = App.Records.SessionState;

namespace LicenseCheck
{
	internal sealed class LicenseValidator
	{
        public static object GetLicenseStatus()
        {
            object result = null;
            // LoadKeyInfo reads MM.LicenseKey, so this must run before it.
            MM.LicenseKey = new K3Cloud数据接口.SoftKey();
            long connectResult = 0;
            connectResult = MM.LicenseKey.ConnectSvr(MM.PrintFormat, 3001);
            // A nonzero connect result gives status 0; otherwise the status is 2 if YCheckKey_1
            // fails and 3 if it passes.
            if (connectResult != 0)
            {
                MM.ColumnWidth = 0;
            }
            else
            {
                if (!MM.LicenseKey.YCheckKey_1())
                {
                    MM.ColumnWidth = 2;
                }
                else
                {
                    MM.ColumnWidth = 3;
                }
            }
            result = MM.ColumnWidth;
            return result;
        }

	}
}
