using System.Text;

namespace Zaldetor.Scale
{
    /// <summary>
    /// Turns text into the bytes of a code page and back.
    /// </summary>
    public static class Language
    {
        /// <summary>
        /// Reads single-byte text, such as the digits and letters of a reply's header.
        /// </summary>
        public static string GetStringOfBuffer(byte[] btBuffer)
        {
            return Encoding.Default.GetString(btBuffer);
        }

        public static string GetStringOfBuffer(byte[] btBuffer, int nCodePage)
        {
            return Encoding.GetEncoding(nCodePage).GetString(btBuffer);
        }

        /// <summary>
        /// Reads text the scale stores as Unicode (UTF-16, low byte first).
        /// </summary>
        public static string GetUnicodStringOfBuffer(byte[] btBuffer, int nCodePage)
        {
            return Encoding.Unicode.GetString(btBuffer);
        }

        public static byte[] GetBufferAsCodePage(string strText, int nCodePage)
        {
            return Encoding.GetEncoding(nCodePage).GetBytes(strText);
        }
    }
}
