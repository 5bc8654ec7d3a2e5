using System.Collections.Generic;

namespace Zaldetor
{
    public static class CHECKSUM
    {
        /// <summary>
        /// XOR of nLength bytes from nStart.
        /// </summary>
        public static byte GetBcc(IList<byte> arrData, int nStart, int nLength)
        {
            byte btBcc = 0;

            for (int i = nStart; i < nStart + nLength; i++)
            {
                btBcc ^= arrData[i];
            }

            return btBcc;
        }

        /// <summary>
        /// Sum of nLength bytes from nStart, cut to a byte.
        /// </summary>
        public static byte GetBccSum(byte[] arrData, int nStart, int nLength)
        {
            byte btSum = 0;

            for (int i = nStart; i < nStart + nLength; i++)
            {
                btSum += arrData[i];
            }

            return btSum;
        }
    }
}
