/*
 * Converts printer and network setting values between the form shown to the user and the form
 * stored on the scale. ChangeToScaleValue scales user values up into the dot and intensity units.
 * ChangeToPCValue goes the other way: it decodes a text buffer, can pass the number through
 * PostProcessValue to pull a bit field out of a packed word, and then scales it down or formats it
 * as an IP address. Packet building dispatches on the work type; its one route, delete, returns
 * null.
 */
using System;

namespace Cl5k
{
    public static class Parameter
    {
        /// <summary>
        /// Setting parameter's item id constants
        /// </summary>
        private const int DF_ITEM_PRT_LBLWIDTH           = 1753;
        private const int DF_ITEM_PRT_LBLHEIGHT          = 1754;
        private const int DF_ITEM_PRT_LBLGAP             = 1755;
        private const int DF_ITEM_PRT_TCKWIDTH           = 1756;
        private const int DF_ITEM_PRT_TCKHEIGHT          = 1757;
        private const int DF_ITEM_PRT_TCKGAP             = 1758;
        private const int DF_ITEM_PRT_CLBWIDTH           = 1759;
        private const int DF_ITEM_PRT_CLBHEIGHT          = 1760;
        private const int DF_ITEM_PRT_CLBGAP             = 1761;
        private const int DF_ITEM_PRT_INTENSITY          = 1774;
        private const int DF_ITEM_PRT_PREPRTLEN          = 1777;
        /// <summary>
        /// Network address items; ChangeToPCValue turns their stored decimal text into a dotted IP
        /// string instead of scaling them.
        /// </summary>
        private const int DF_SCALE_IP                    = 1910;
        private const int DF_GATEWAY                    = 1911;
        private const int DF_SUBNET_MASK                    = 1912;
        private const int DF_REMOTE_IP                    = 1914;

        private const int DF_REMOTE_IP2                    = 1916;
        private const int DF_DNS1_IP                    = 1920;
        private const int DF_DNS2_IP                    = 1921;

        /// <summary>
        /// UPLOADBASIC steps to UPLOADENDALL and UPLOADENDALL to UPLOADENDSALE; any other state is
        /// returned unchanged.
        /// </summary>
        private static int ChangeStateForUploadAll(int nCommState)
        {
            int cChangeState = nCommState;

            switch (nCommState)
            {
                case Zaldetor.Scale.STATE.UPLOADBASIC:
                    cChangeState = Zaldetor.Scale.STATE.UPLOADENDALL;
                    break;

                case Zaldetor.Scale.STATE.UPLOADENDALL:
                    cChangeState = Zaldetor.Scale.STATE.UPLOADENDSALE;
                    break;
            }

            return cChangeState;
        }

        /// <summary>
        /// Returns null and leaves nResult unassigned.
        /// </summary>
        public static byte[] Make4Delete(
                        int nLanguage,
                        Zaldetor.IConnect scaleConnect, 
                        Zaldetor.Scale.Data.IData sendData,
                        ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        /// <summary>
        /// Changing info that will diplayed on system to info that can be saved on system variable
        /// </summary>
        private static int ChangeToScaleValue(UInt32 nID, int nValue)
        {
            int nRst = 0;
            nRst = nValue;

            // IDs that match no case, network addresses among them, return nValue unchanged.
            switch (nID)
            {
                case DF_ITEM_PRT_LBLWIDTH:
                case DF_ITEM_PRT_TCKWIDTH:
                case DF_ITEM_PRT_CLBWIDTH:
                    // Values above 58 are held at 448; otherwise 2 is taken off and the rest
                    // multiplied by 8. For example, 40 gives 38 * 8 = 304, and 58 gives 448 by
                    // either branch. Inputs under 2 come out negative: 0 gives -16.
                    nRst = (nValue > 58 ? 448 : (nValue - 2) * 8);
                    break;

                case DF_ITEM_PRT_LBLHEIGHT:
                case DF_ITEM_PRT_LBLGAP:
                case DF_ITEM_PRT_TCKHEIGHT:
                case DF_ITEM_PRT_TCKGAP:
                case DF_ITEM_PRT_CLBHEIGHT:
                case DF_ITEM_PRT_CLBGAP:
                    // Heights and gaps are multiplied by 8, so 30 becomes 240.
                    nRst = nValue * 8;
                    break;

                case DF_ITEM_PRT_INTENSITY:
                    // Intensity 10 is stored as 130.
                    nRst = nValue * 13;
                    break;

                case DF_ITEM_PRT_PREPRTLEN:
                    nRst = nValue * 8;
                    break;
            }
            
            // Reversed by ChangeToPCValue through integer division by the same factors.
            return nRst;
        }

        /// <summary>
        /// Changing values that were saved on system veriable to values that 
        /// can be displayed on systemm
        /// </summary>
        private static object ChangeToPCValue(UInt32 nID, byte[] bArrValue, int nLanguage, bool blMask = true)
        {
            object nRst = 0;
            UInt32 nTempValue = 0;
            UInt32 nValue = 0;
            // The decoded text is the default result, so an ID that no case matches is returned as
            // a string rather than a number.
            string strTemp = Zaldetor.Scale.Language.GetStringOfBuffer(bArrValue, nLanguage);
            nRst = strTemp;
            // On a parse failure, TryParse sets nValue to 0, so every numeric case then works from
            // zero.
            UInt32.TryParse(strTemp,out nValue);

            // Masking runs before scaling, so each scaling case below divides the extracted bit
            // field, not the whole stored word.
            if (blMask)
            {
                nValue = PostProcessValue(nID, nValue);
            }
            switch (nID)
            {
                case DF_ITEM_PRT_LBLWIDTH:
                case DF_ITEM_PRT_TCKWIDTH:
                case DF_ITEM_PRT_CLBWIDTH:
                    {
                        // Inverse of the width rule in ChangeToScaleValue: stored 304 gives 38 and
                        // then 40. Stored 448 gives 56, which is shown as 60 rather than 58.
                        nTempValue = nValue / 8;
                        // The 60 branch yields a boxed int, while the other branch yields a boxed
                        // UInt32.
                        nRst = (nTempValue == 56 ? (object)60 : nTempValue + 2);
                    }
                    break;

                case DF_ITEM_PRT_LBLHEIGHT:
                case DF_ITEM_PRT_LBLGAP:
                case DF_ITEM_PRT_TCKHEIGHT:
                case DF_ITEM_PRT_TCKGAP:
                case DF_ITEM_PRT_CLBHEIGHT:
                case DF_ITEM_PRT_CLBGAP:
                    // Integer division truncates, so a stored 243 shows as 30.
                    nRst = (nValue / 8);
                    break;

                case DF_ITEM_PRT_INTENSITY:
                    // A stored intensity of 130 shows as 10.
                    nRst = (nValue / 13);
                    break;

                case DF_ITEM_PRT_PREPRTLEN:
                    nRst = (nValue / 8);
                    break;

                case DF_SCALE_IP:
                case DF_GATEWAY:
                case DF_SUBNET_MASK:
                case DF_REMOTE_IP:
                case DF_REMOTE_IP2:
                case DF_DNS1_IP:
                case DF_DNS2_IP :
                    {
                        // Parses strTemp again so the address uses the full stored number rather
                        // than a masked one; if parsing fails, the result stays the raw text.
                        if (UInt32.TryParse(strTemp, out nValue))
                        {
                            System.Net.IPAddress ipInfo = new System.Net.IPAddress(nValue);
                            nRst = String.Format("{0}", ipInfo.ToString());
                        }
                    }
                    break;

                // The case constant is cast to ushort and then compared with the UInt32 ID. The
                // low 16 bits are read as a signed short and negated: stored 5 gives -5, and
                // stored 65535 gives 1.
                case (ushort)Zaldetor.Scale.Data.Structure.PARAMETER_DATA.SPECIALCASE4INT.ZERODIVIER:
                    {
                        nRst = -((short)nValue);
                    }
                    break;
            }

            return nRst;
        }

        /// <summary>
        /// By which additional needs, value that read to map system variable to 
        /// UI can have more additional meaning.
        /// </summary>
        /// <param name="nID">Parameter id</param>
        /// <param name="nValue">Parameter value</param>
        /// <returns>masked value chage</returns>
        private static UInt32 PostProcessValue(UInt32 nID, UInt32 nValue)
        {
            UInt32 nRst = nValue;

            // IDs missing from the parameter list, and entries whose flag is neither BIT8 nor
            // BIT32, return the value unchanged.
            if (Zaldetor.Scale.Data.Structure.PARAMETER_DATA.dicParameterList.ContainsKey((ushort)nID))
            {
                if (Zaldetor.Scale.Data.Structure.PARAMETER_DATA.dicParameterList[(ushort)nID].bBitFlag == (byte)Zaldetor.Scale.Data.Structure.PARAMETER_DATA.FLAGTYPE.BIT8 ||
                    Zaldetor.Scale.Data.Structure.PARAMETER_DATA.dicParameterList[(ushort)nID].bBitFlag == (byte)Zaldetor.Scale.Data.Structure.PARAMETER_DATA.FLAGTYPE.BIT32)
                {
                    UInt32 nTemp = nValue;
                    UInt32 nMask = UInt32.MaxValue;

                    // bStartBit is the field's highest bit, so shifting by bStartBit + 1 -
                    // bCountBit moves its lowest bit to bit 0. For example, start bit 7 and count
                    // 3 give a shift of 5.
                    nTemp >>= (Zaldetor.Scale.Data.Structure.PARAMETER_DATA.dicParameterList[(ushort)nID].bStartBit + 1 - Zaldetor.Scale.Data.Structure.PARAMETER_DATA.dicParameterList[(ushort)nID].bCountBit);
                    // Shifting all ones left by the count and then inverting leaves exactly
                    // bCountBit low one bits; a count of 3 gives 7.
                    nMask <<= Zaldetor.Scale.Data.Structure.PARAMETER_DATA.dicParameterList[(ushort)nID].bCountBit;
                    nMask = ~nMask;

                    // Continuing the example, stored 224 (binary 11100000) shifts to 7, and 7 & 7
                    // returns 7.
                    nRst = nTemp & nMask;
                }
            }

            return nRst;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            // Work type 5001 goes to Make4Delete, which returns null, so the packet is null
            // whichever work type arrives.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case 5001:
                    btrst = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btrst;
        }
    }
}
