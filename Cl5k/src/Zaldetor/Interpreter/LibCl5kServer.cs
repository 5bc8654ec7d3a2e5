/*
 * Reads packets that arrive from a scale and builds replies to them. InterpreteRecvData sorts a
 * packet by its first bytes and parses the header of 'i' packets field by field. It checks the
 * block check character and passes sale transactions to SaleTransaction.RecvPacket; every other
 * kind returns null. GenerateSendData takes an interpreted item and builds a reply only for a
 * sale. The class holds no fields, so each call stands alone.
 */
using System;
using System.Data;
using System.Text;

using Zaldetor;
using Zaldetor.Scale;
using Zaldetor.Scale.Data; 
using Zaldetor.Scale.Data.Structure;
using Zaldetor.Scale.Data.Join;

using Cl5k;

namespace Zaldetor.Interpreter
{
    public class LibCl5kServer
    {
        #region public method

        /// <summary>
        /// Returns null with nReturn 0 for short packets, unhandled kinds, a failed check, and
        /// every command except BASE with TRANSACTION. Apart from that, only
        /// SaleTransaction.RecvPacket can set nReturn.
        /// </summary>
        public IData InterpreteRecvData(Byte[] bArrRecvBuffer, out int nReturn)
        {
            IData returnData = null;
            nReturn = 0;

            // An empty or one-byte buffer is rejected before the first two bytes are read.
            if (bArrRecvBuffer.Length < 2) // if minimum length
            {
                return returnData;
            }

            byte FirstByte = 0;
            byte SecByte = 0;

            Byte[] bArrRealData = null;

            // nTempIndex walks the buffer, and nPart counts the header fields parsed so far, from
            // 0 up to 4 when the data is reached.
            int nTempIndex = 0;
            int nPart = 0;
            byte[] arrTemp = null;

            Byte[] bArrTemp = new Byte[2];
            String szData = String.Empty;

            int nCommand = 0;
            int nSystemKind = 0;
            int nDataType = 0;

            INTERKIND InterKind = INTERKIND.NONE;

            FirstByte = bArrRecvBuffer[0];
            SecByte = bArrRecvBuffer[1];

           
            // Only a packet starting "Wr" is NORMAL. Any other packet is sorted by its first byte,
            // so 'W' here means 'W' followed by something other than 'r'. Only the 'i' kind is
            // parsed further, and first bytes that are not listed keep NONE.
            if (FirstByte.CompareTo((byte)'W') != 0 || SecByte.CompareTo((byte)'r') != 0) // if W5buy packet
            {
                switch (FirstByte)
                {
                    case (byte)'R':
                        InterKind = INTERKIND.READ;
                        break;

                    case (byte)'W':
                        InterKind = INTERKIND.WRITE;
                        break;

                    case (byte)'I':
                        InterKind = INTERKIND.INTERN;
                        break;

                    case (byte)'?':
                        InterKind = INTERKIND.QUESTION;
                        break;

                    case (byte)'i':
                        InterKind = INTERKIND.INTERFACE;

                        // The fields are parsed in order: 'i', command (2 hex), 'F' with sub-kind
                        // (3 hex), ',' with data type (2 hex), 'L' with length (3 hex), and then
                        // the data.
                        while (nTempIndex < bArrRecvBuffer.Length)
                        {
                            // The increment at the top skips the 'i' on the first pass, so a
                            // well-formed header is read in one pass: the command at 1-2, 'F' at 3
                            // with digits 4-6, ',' at 7 with 8-9, and 'L' at 10 with 11-13.
                            nTempIndex++;

                            if (nPart == 0 && nTempIndex + 2 <= bArrRecvBuffer.Length) // Commnand and SubCommand
                            {
                                Array.Clear(bArrTemp, 0, bArrTemp.Length);

                                Buffer.BlockCopy(bArrRecvBuffer, nTempIndex, bArrTemp, 0, 2);

                                szData = Encoding.Default.GetString(bArrTemp);

                                nCommand = szData.ConvertHexStringTo<int>(0);

                                nTempIndex += 2;
                                nPart++;
                            }

                            // Each part is parsed only when its marker and its digits are inside
                            // the packet. Otherwise nPart stays where it is, and the loop goes on
                            // one byte at a time.
                            if (nPart == 1 && nTempIndex + 4 <= bArrRecvBuffer.Length && bArrRecvBuffer[nTempIndex] == Convert.ToByte('F')) // special code
                            {
                                nTempIndex++;

                                arrTemp = new Byte[3];

                                Buffer.BlockCopy(bArrRecvBuffer, nTempIndex, arrTemp, 0, 3);

                                szData = Encoding.Default.GetString(arrTemp);

                                nSystemKind = szData.ConvertHexStringTo<int>(0);

                                nTempIndex += 3;
                                nPart++;
                            }

                            if (nPart == 2 && nTempIndex + 3 <= bArrRecvBuffer.Length && bArrRecvBuffer[nTempIndex] == Convert.ToByte(',')) // Data type
                            {
                                nTempIndex++;

                                Array.Clear(bArrTemp, 0, bArrTemp.Length);

                                Buffer.BlockCopy(bArrRecvBuffer, nTempIndex, bArrTemp, 0, 2);

                                szData = Encoding.Default.GetString(bArrTemp);

                                nDataType = szData.ConvertHexStringTo<int>(0);

                                nTempIndex += 2;
                                nPart++;
                            }

                            if (nPart == 3 && nTempIndex + 4 <= bArrRecvBuffer.Length && bArrRecvBuffer[nTempIndex] == Convert.ToByte('L')) // Length
                            {
                                nTempIndex++;

                                arrTemp = new Byte[3];

                                Buffer.BlockCopy(bArrRecvBuffer, nTempIndex, arrTemp, 0, 3);

                                szData = Encoding.Default.GetString(arrTemp);

                                // The length is parsed, but its value is not used.
                                szData.ConvertHexStringTo<int>(0);

                                nTempIndex += 3;
                                nPart++;
                            }

                            if (nPart == 4) // Only Data
                            {
                                // After a full header nTempIndex is 14. The data needs more than
                                // two bytes left after that, so the packet must be at least 17
                                // bytes long.
                                if (nTempIndex >= bArrRecvBuffer.Length - 2)
                                {
                                    break;
                                }

                                // The data starts one byte past nTempIndex, so the byte at index
                                // 14 is skipped. It runs to the end of the packet, last byte
                                // included.
                                bArrRealData = new Byte[bArrRecvBuffer.Length - (nTempIndex + 1)];

                                Buffer.BlockCopy(bArrRecvBuffer, nTempIndex + 1, bArrRealData, 0, bArrRealData.Length);

                                // The BCC is taken over the data without its last byte and
                                // compared with the packet's last byte. For a 20-byte packet, the
                                // data holds indexes 15 to 19, the check covers 15 to 18, and
                                // index 19 is the expected value. A mismatch returns null.
                                if (CHECKSUM.GetBcc(bArrRealData, 0, bArrRealData.Length - 1) != bArrRecvBuffer[bArrRecvBuffer.Length - 1])
                                {
                                    return returnData;
                                }

                                // Breaking here ends the loop once the data is taken, so the data
                                // is read only once.
                                break;
                            }
                        }
                        break;
                }
            }
            else
            {
                InterKind = INTERKIND.NORMAL;
            }
                       
            // Kinds other than INTERFACE, NORMAL included, fall to the default case and return
            // null.
            switch (InterKind)
            {
                #region INTERFACE
                case INTERKIND.INTERFACE:
                    // Only BASE/TRANSACTION yields data. nDataType carries the sale's protocol.
                    switch (nCommand)
                    {
                        case (int)E_INTERFACE.BASE:
                            // nSystemKind is the value from the 'F' field, and nCommand is the one
                            // after 'i'.
                            switch (nSystemKind)
                            {
                                case (int)E_SYSTEM_KIND.TRANSACTION:
                                    // A packet that ends before its data has none to read.
                                    if (bArrRealData != null)
                                    {
                                        returnData = SaleTransaction.RecvPacket(bArrRealData, nDataType, out nReturn);
                                    }
                                    break;

                                case (int)E_SYSTEM_KIND.HARDWARE_INFO:
                                    break;

                                case (int)E_SYSTEM_KIND.NETWORK_INFO:
                                    break;

                                case (int)E_SYSTEM_KIND.HEART_BIT:
                                    break;
                            }
                            break;

                        case (int)E_INTERFACE.SALE:
                            break;

                        case (int)E_INTERFACE.BACKUP:
                            break;

                        case (int)E_INTERFACE.UPDATE:
                            break;

                        case (int)E_INTERFACE.SYSTEM:
                            break;
                    }
                    break;		
                 #endregion INTERFACE             

                default:    // OTHERS
                    break;
            }

            return returnData;
        }

        public Byte[] GenerateSendData(ref IData InterpretedData, out int nReturn)
        {
            nReturn = 0;
            Byte[] result = null;

            // The item's own code picks the reply. Only SALE builds one, so any other code returns
            // null with nReturn 0.
            int nCommand = InterpretedData.GetCode();

            switch (nCommand)
            {                
                case (int)E_INTERFACE.SALE:
                    // InterpretedData is passed by ref, so SaleTransaction.MakePacket can replace
                    // the caller's reference.
                    result = SaleTransaction.MakePacket(ref InterpretedData, out nReturn);
                    break;
            }            

            return result;
        }

        #endregion
    }
}
