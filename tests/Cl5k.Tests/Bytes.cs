using System.Linq;
using System.Text;

namespace Cl5kTests
{
    /// <summary>
    /// Builds the bytes a test expects or plays as the scale.
    /// </summary>
    internal static class Bytes
    {
        public static byte[] Ascii(string strText)
        {
            return Encoding.ASCII.GetBytes(strText);
        }

        /// <summary>
        /// A command line: the text and LF.
        /// </summary>
        public static byte[] Line(string strText)
        {
            return Ascii(strText + "\n");
        }

        public static byte Bcc(byte[] arrData)
        {
            return arrData.Aggregate((byte)0, (bcc, b) => (byte)(bcc ^ b));
        }

        /// <summary>
        /// A framed packet: the header, the body and the XOR of the body.
        /// </summary>
        public static byte[] Frame(string strHeader, byte[] arrBody)
        {
            return Ascii(strHeader).Concat(arrBody).Append(Bcc(arrBody)).ToArray();
        }

        public static byte[] Frame(string strHeader, string strBody)
        {
            return Frame(strHeader, Ascii(strBody));
        }
    }
}
