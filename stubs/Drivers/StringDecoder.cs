// Stand-in for the obfuscator's string table (Resources.StringDecoder), which the repository does not hold.
// It decodes nothing: every key gives a placeholder that is distinct per key and is no plain text.
namespace Resources
{
    internal static class StringDecoder
    {
        public static string Decode(int key)
        {
            return "\u00A7" + key.ToString("x8") + "\u00A7";
        }

        public static string urBtFrITOD(int key)
        {
            return "\u00A4" + key.ToString("x8") + "\u00A4";
        }

        public static void llntZANuqQ()
        {
        }

        public static void mqRtgDiLZX()
        {
        }
    }
}
