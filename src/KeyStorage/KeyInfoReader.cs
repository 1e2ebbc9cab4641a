/*
 * Reads a length-prefixed string from the key device at MM.LicenseKey.KeyPath and stores it in
 * MM.FooterText. The length is read first at address 0, and the text follows it, so MM.LicenseKey
 * must already be set.
 */
using System.Text;
using System.Security;
using System.Windows.Forms;
using Kingdee.BOS.WebApi.Client;
using Newtonsoft.Json.Linq;
using K3Cloud数据接口;

using MM = App.Records.SessionState;

namespace KeyStorage
{
	internal sealed class KeyInfoReader
	{
        public static object LoadKeyInfo()
        {
            object result = null;
            int readResult;
            int length = 0;
            StringBuilder buffer = null;
            string readPassword1 = "";
            string readPassword2 = "";
            int address = 0;
            address = 0;
            readPassword1 = Resources.StringDecoder.urBtFrITOD(-908130927 ^ -908078491);
            readPassword2 = Resources.StringDecoder.urBtFrITOD(-1944616155 ^ -1944626387);
            if (MM.LicenseKey.KeyPath != null)
            {
                // YtReadLong fills length by reference, and length sets both the buffer capacity
                // and the number of bytes read next.
                readResult = K3Cloud数据接口.SoftKey.YtReadLong(ref length, (short)address, readPassword1, readPassword2, MM.LicenseKey.KeyPath);
            }
            buffer = new StringBuilder("", length);
            // The text starts at address + 4, just past the length word; with address 0 it is read
            // from offset 4.
            readResult = K3Cloud数据接口.SoftKey.YtReadSting(buffer, (short)(address + 4), (short)length, readPassword1, readPassword2, MM.LicenseKey.KeyPath);
            MM.FooterText = buffer.ToString();
            // result is never assigned, so callers always get null.
            return result;
        }

	}
}
