// Stand-in for the hardware licence key and its key server (a device that can't be had here).
// The key server is never reached and no key is found, so every check fails and the program runs in its trial mode.
using System.Text;

namespace K3Cloud数据接口
{
    public class SoftKey
    {
        /// <summary>Where the key was found; null: no key is plugged in.</summary>
        public string KeyPath;

        /// <summary>Asks the key server; non-zero means it was not reached.</summary>
        public long ConnectSvr(string server, int port)
        {
            return -1;
        }

        public bool YCheckKey_1()
        {
            return false;
        }

        /// <summary>Reads a number from the key; non-zero means the read failed (there is no key).</summary>
        public static int YtReadLong(ref int value, short address, string password1, string password2, string keyPath)
        {
            return -1;
        }

        /// <summary>Reads a text from the key; non-zero means the read failed (there is no key).</summary>
        public static int YtReadSting(StringBuilder buffer, short address, short length, string password1, string password2, string keyPath)
        {
            return -1;
        }
    }
}
