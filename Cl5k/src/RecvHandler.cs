/*
 * Finds fields in a received reply by searching bytes: the command starts after the first '.' that
 * follows a '?', and the data starts after the first ':' from that point. Each search covers the
 * whole array, not only the first nLength bytes, and 0 is returned when a marker is missing.
 */
using System;

namespace Cl5k
{
    class RecvHandler
    {
        /// <summary>
        /// For "?A.B" the '?' is at 0 and the '.' at 2, so 3 is returned.
        /// </summary>
        public static int GetStartPosition(Byte[] btRecvData, int nLength)
        {
            int nCommandPosition = 0;

            if (btRecvData == null || nLength == 0)
            {
                return nCommandPosition;
            }

            int nTempPosition = Array.IndexOf(btRecvData, (byte)'?');

            if (nTempPosition > -1)
            {
                nTempPosition = Array.IndexOf(btRecvData, (byte)'.', nTempPosition);

                if (nTempPosition > -1)
                {
                    nCommandPosition = nTempPosition + 1;
                }
            }

            return nCommandPosition;
        }
	
        public static int GetDataPosition(Byte[] btRecvData, int nLength)
        {
            int nDataPosition = 0;

            if (btRecvData == null || nLength == 0)
            {
                return nDataPosition;
            }

            int nTempPosition = 0;

            int nFoundPosition = Array.IndexOf(btRecvData, (byte)'?');

            if (nFoundPosition > -1)
            {
                nFoundPosition = Array.IndexOf(btRecvData, (byte)'.', nFoundPosition);

                if (nFoundPosition > -1)
                {
                    nTempPosition = nFoundPosition + 1;
                }
            }

            // A start past nLength gives 0. A missing '?' or '.' makes the ':' search start at
            // index 0.
            if (nTempPosition > nLength)
            {
                return nDataPosition;
            }

            nFoundPosition = Array.IndexOf(btRecvData, (byte)':', nTempPosition);

            if (nFoundPosition > -1)
            {
                nDataPosition = nFoundPosition + 1;
            }

            return nDataPosition;
        }
    }
}
