/*
 * Builds version-request packets, first choosing a route by work type and then, for a full upload,
 * by the model code from sendData.GetSubData(). Of the builders here, only the CL5000 route, which
 * also serves sub-data value 5010, produces bytes. That frame holds the letters 'RV', zero-filled
 * fields, separators, a BCC checksum and a CR. The other builders return null. Small helpers
 * convert a hex digit character, and pairs of digits offset by 30, into numbers.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Cl5k
{
    public static partial class VersionInfo
    {
        public static byte[] Make4UploadToCL5KJ(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;
            // A scratch buffer; the finished frame uses only its first 13 bytes, which are copied
            // out at the end.
            byte[] btSendData = new byte[4096];
            UInt32 unVersion = 0;
            UInt16 usTest = 0;
            int nStringSize = 0;
            int nSetIndex = 0;

            // Direct cast: any other send-data type throws InvalidCastException, even though cVer
            // is not read afterwards.
            Zaldetor.Scale.Data.Structure.VersionInfo cVer = (Zaldetor.Scale.Data.Structure.VersionInfo)sendData;

            // BitConverter has no byte overload, so the byte widens to short and two bytes come
            // back. Copying only the first keeps the character on a little-endian machine.
            Buffer.BlockCopy(BitConverter.GetBytes((byte)'R'), 0, btSendData, nSetIndex, 1);
            nSetIndex += 1;

            Buffer.BlockCopy(BitConverter.GetBytes((byte)'V'), 0, btSendData, nSetIndex, 1);
            nSetIndex += 1;

            // Version
            unVersion = 0;
            // A 4-byte version field, all zero bytes in any byte order since the value is 0.
            nStringSize = 4;
            Buffer.BlockCopy(BitConverter.GetBytes(unVersion), 0, btSendData, nSetIndex, nStringSize);
            nSetIndex += nStringSize;

            // ','
            Buffer.BlockCopy(BitConverter.GetBytes((byte)','), 0, btSendData, nSetIndex, 1);
            nSetIndex += 1;

            // A 2-byte zero field after the comma, filling positions 7 and 8.
            usTest = 0;
            nStringSize = 2;
            Buffer.BlockCopy(BitConverter.GetBytes(usTest), 0, btSendData, nSetIndex, nStringSize);
            nSetIndex += nStringSize;

            // ':'
            Buffer.BlockCopy(BitConverter.GetBytes((byte)':'), 0, btSendData, nSetIndex, 1);
            nSetIndex += 1;

            Buffer.BlockCopy(BitConverter.GetBytes((byte)':'), 0, btSendData, nSetIndex, 1);
            nSetIndex += 1;

            // Checksum
            nStringSize = nSetIndex;
            // The frame holds 11 bytes at this point, so the checksum lands at index 11. GetBccSum
            // gets offset 2 and length 9, leaving out the 'R','V' command letters.
            btSendData[nSetIndex] = Zaldetor.CHECKSUM.GetBccSum(btSendData, 2, nStringSize - 2);
            nSetIndex += 1;

            // CR
            btSendData[nSetIndex] = 13;
            nSetIndex += 1;

            // btrst is still null here, so the result is always a fresh array of the exact frame
            // length, 13 bytes.
            if (btrst == null)
                btrst = new byte[nSetIndex];

            Buffer.BlockCopy(btSendData, 0, btrst, 0, nSetIndex);

            // The array is never empty at this point, so nResult is always set to 1.
            if (btrst.Length > 0)
            {
                nResult = 1;
            }
            else
            {
                nResult = 0;
            }

            return btrst;
        }

        /// <summary>
        /// No frame is built for these models: each builder returns null and leaves nResult
        /// unchanged, as Make4UploadOne does.
        /// </summary>
        public static byte[] Make4UploadToLP17(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        public static byte[] Make4UploadToPOSCALE(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        public static byte[] Make4UploadToCL5K(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        public static byte[] Make4UploadRemainData(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        public static byte[] Make4Upload(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            // Routes by the model code the send data reports; unlisted codes fall to default and
            // return null with nResult unchanged.
            switch (sendData.GetSubData())
            {
                // add here last(200903169)
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.LP17:
                  btrst = Make4UploadToLP17(nLanguage, scaleConnect, sendData, ref nResult);
                  break;

                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.POSCALE:
                    btrst = Make4UploadToPOSCALE(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                // add here last(200905140)
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL5K:
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL5000J:
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL5500:
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL5200:
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL5210:
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL7200:
                    btrst = Make4UploadToCL5K(nLanguage, scaleConnect, sendData, ref nResult);
                    break;

                // add here last(200905140)
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.CL5000:
                // The raw value 5010 shares the CL5000 frame builder.
                case 5010:
                     btrst = Make4UploadToCL5KJ(nLanguage, scaleConnect, sendData, ref nResult);
                  break;

                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.HOTKEY     :
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.TARE       :
                case (int)Zaldetor.Scale.Data.Structure.PluRecord.DataType.TIMESERVER :
                    // These data kinds share a builder that returns null.
                    btrst = Make4UploadRemainData(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                    
                default :
                  break;
            }

            return btrst;
        }

        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        /// <summary>
        /// Maps "EU" to 3 and "RU" to 5; any other code is not a key.
        /// </summary>
        private static Dictionary<string, uint> m_dicScaleNationNo = new Dictionary<string, uint>() { { "EU", 3 }, { "RU", 5 } };

        public static int Char2HexInt(byte cc)
        {
            int nRst = 0;

            string strTemp = string.Format("{0}", (char)cc);
            // Reads one character as a base-16 digit: '7' gives 7, and 'A' or 'a' gives 10. A
            // non-hex character makes Convert throw FormatException.
            nRst = Convert.ToInt32(strTemp, 16);

            return nRst;
        }

        public static string HexStrToIntStr(string strHex)
        {
            int nCount = 0;
            string result = "";
            string value = "";

            // Reads two characters at a time; a trailing odd character is dropped.
            for (int i = 0; i < strHex.Length; i++)
            {
                nCount += 1;
                value += strHex.Substring(i, 1);
                if (nCount == 2)
                {
                    // Each pair is parsed as a decimal number, 30 is subtracted, and the
                    // difference's digits are appended. So "3132" gives 1 then 2, which is "12". A
                    // pair below 30 adds a minus sign ("29" gives "-1"), and non-digit pairs throw
                    // FormatException.
                    result += (Convert.ToInt32(value) - 30);
                    nCount = 0;
                    value = "";
                }
            }
            return result;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            // Single upload goes to a builder that returns null; a full upload is dispatched again
            // on model type inside Make4Upload.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btrst = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case Zaldetor.Scale.CommStateHandler.POPUP_ALLUPLOAD:
                    btrst = Make4Upload(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btrst;
        }
    }
}
