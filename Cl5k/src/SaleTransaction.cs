/*
 * Converts sale-registration packets between byte buffers and typed transaction records in four
 * layouts. RecvPacket picks a head parser by data type. The head parser walks a header of tag,
 * '=', value, '.' fields using IsTagAt and stores each value in a fresh record. On reaching the
 * 'T=' tag, or in the 51 layout an optional 'N=' tag after it, it passes every byte after the next
 * separator to a data parser that reads fixed binary offsets. MakePacket builds an outgoing header
 * of the same tag form, backfills a three-digit length and appends a check byte. Each path reports
 * 1 or 0 through nReturn, and the class keeps no state between calls.
 */
using System;
using System.Text;
using System.Net;

namespace Cl5k
{
    /// <summary>
    /// 판매등록 전문을 작성하기 위한 class 이다.
    /// </summary>
    public static class SaleTransaction
    {
        /// <summary>
        /// 판매등록 전문을 해석처리를 하기 위한 method 이다.
        /// </summary>
        /// <param name="bArrRecvBuffer"></param>   수신된 Binary Buffer
        /// <param name="nDataType"></param>        Data Type (판매 Type version)
        /// <param name="nReturn"></param>          처리결과 반환
        /// <returns></returns>                     해당되는 Version의 판매등록 전문 class
        public static Zaldetor.Scale.Data.IData RecvPacket(byte[] bArrRecvBuffer, int nDataType, out int nReturn)
        {
            // Stays null for data type 35 and for any value the switch does not list, so callers
            // then get a null record together with nReturn 0.
            Zaldetor.Scale.Data.IData iRet = null;
            nReturn = 0;

            // Each listed data type maps to its own head parser. Literals such as 09 and 03 are
            // ordinary decimal values, so case 09 matches 9.
            switch (nDataType)
            {
                case 3:
                    iRet = Interprete4HeadV1(bArrRecvBuffer, nDataType, out nReturn);
                    break;
                case 51:
                    iRet = Interprete4HeadV3(bArrRecvBuffer, nDataType, out nReturn);
                    break;
                case 09:
                    iRet = Interprete4HeadV9(bArrRecvBuffer, nDataType, out nReturn);
                    break;
                // Data type 35 is accepted by the switch but parsed by nothing, which gives the
                // same result as an unknown type: null and nReturn 0.
                case 35:
                    break;
                case 64:
                    iRet = Interprete4HeadV4(bArrRecvBuffer, nDataType, out nReturn);
                    break;
                default:
                    break;
            };

            // When a parser ran, nReturn holds what it set. It is 1 only if the binary payload
            // after the header was read, and 0 if the header ended without the tag that starts the
            // payload or the payload was too short.
            return iRet;
        }

        /// <summary>
        /// 판매등록 전문 SEND를 위한 method 이다.
        /// </summary>
        /// <param name="iData"></param>            판매등록 전문 SEND를 위한 class
        /// <param name="nReturn"></param>          처리결과 반환
        /// <returns></returns>                     Binary형식의 SEND Buffer
        public static byte[] MakePacket(ref Zaldetor.Scale.Data.IData iData, out int nReturn)
        {
            // Starts at 0, so either early exit reports failure together with a null buffer: a
            // non-sale record or an unlisted sub-data value.
            nReturn = 0;
            byte[] bArrRet = null;

            // Only records whose GetCode matches E_INTERFACE.SALE are built here; every other code
            // falls straight through to the null return.
            if (iData.GetCode() == (int)Zaldetor.Interpreter.E_INTERFACE.SALE)
            {
                // The builder is chosen by GetSubData using the same values RecvPacket accepts,
                // except 35, which has no builder. The record object must be of the class that the
                // chosen builder casts to.
                switch (iData.GetSubData())
                {
                    case 03:
                        bArrRet = Make4TransactionV1(ref iData, out nReturn);
                        break;
                    case 51:
                        bArrRet = Make4TransactionV3(ref iData, out nReturn);
                        break;
                    case 09:
                        bArrRet = Make4TransactionV9(ref iData, out nReturn);
                        break;
                    case 64:
                        bArrRet = Make4TransactionV4(ref iData, out nReturn);
                        break;
                    default:
                        break;
                };
            }

            return bArrRet;
        }

        /// <summary>
        /// Parses the header used by data type 3 into a TransactionRecordV01, then its 56-byte
        /// binary payload. The buffer must not be null, since its Length is read before any check.
        /// </summary>
        private static Zaldetor.Scale.Data.IData Interprete4HeadV1(byte[] bArrRecvBuffer, int nDataType, out int nReturn)
        {
            nReturn = 0;
            // A fresh record is made for each call. The status flags set later are only ever
            // switched to 1, so a clear bit leaves whatever value this constructor gave.
            Zaldetor.Scale.Data.Structure.TransactionRecordV01 iRet = new Zaldetor.Scale.Data.Structure.TransactionRecordV01();

            // Passes the data type to SetSubData; MakePacket later switches on GetSubData over the
            // same numbers 3, 51, 9 and 64.
            iRet.SetSubData(nDataType);

            byte[] bArrBuffer = null;
            // Scratch arrays reused by every fixed-width tag. Each copy fills them completely, so
            // their size must match the value width passed to IsTagAt for that tag.
            byte[] bArrBuf2 = new byte[2];
            byte[] bArrBuf4 = new byte[4];
            string strData = string.Empty;

            int nLoopCnt = 0;
            // Becomes 1 once the tag that ends the header has been read. That same pass then hands
            // off the payload and ends the scan.
            int nStatus = 0;

            // Tags are found by position, not by order. Every iteration tests each tag at the
            // current index, and a matched block moves nLoopCnt to the '.' after its value (the IP
            // block moves past it). The loop increment then steps over that '.' to the next tag.
            // Bytes that match no tag, such as the '#=01.' field or the digits after a zero-length
            // 'C=', are stepped over one per iteration.
            for (nLoopCnt = 0; nLoopCnt < bArrRecvBuffer.Length; nLoopCnt++)
            {
                //PC-Scale ID
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x5E, 2))
                {
                    // Skips the tag byte and the '=' so the value starts at nLoopCnt. IsTagAt has
                    // already confirmed that the two value bytes lie inside the buffer.
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    // Encoding.Default turns the two bytes into text. For the hex digit characters
                    // the builders write, that text matches the ASCII bytes under the usual
                    // ASCII-compatible default code pages.
                    strData = Encoding.Default.GetString(bArrBuf2);
                    // The two characters go to ConvertHexStringTo<int> with 0 as its second
                    // argument. The builders write this field with the X2 format, e.g. ScaleID 26
                    // as "1A".
                    iRet.ScaleID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    // Leaves nLoopCnt on the '.' separator. The checks below all fail on that
                    // byte, and the loop increment moves on to the next tag.
                    nLoopCnt += 2;
                }

                //PC-부서
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x2A, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.DepartmentID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //전자저울 $ ㅡPC-ScaleOnOff상태
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x24, 1))
                {
                    // Scale lock is a single character after the tag, as written by the {0:X1}
                    // format in the builders. So only one byte is copied and the index moves by
                    // one.
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ScaleLock = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //접속할 IP(PC IP)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x26, 9))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[9];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 9);

                    // The nine bytes are kept as raw bytes without conversion. In the layout the
                    // builders write, they are eight hex digits, two per address octet, followed
                    // by the '.'.
                    iRet.EthernetIP = bArrBuffer;

                    // Because the nine bytes include the '.', nLoopCnt now sits on the next tag
                    // itself, which the port check just below picks up in this same pass.
                    nLoopCnt += 9;
                }

                //Port번호  (default port 3001) 
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x40, 4))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf4, 0, bArrBuf4.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    // Four characters of port text. The builders write Port with {0:X4}, so port
                    // 3001 travels as "0BB9".
                    iRet.Port = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                }

                //ServiceType         (0 - CL5000J-Net, 1 - MonitorServer, 2 - CL5200PC, 3 - Dos Service)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x3F, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    // ServiceType uses the same one-character form and one-byte advance as the
                    // scale lock.
                    iRet.ServiceType = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //사원번호 소프트에서 처리불가 무시필
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x43, 0))
                {
                    // Only the tag is skipped. The value the builders put here ("00") is left for
                    // the loop to step over byte by byte, so nothing is stored for this tag in the
                    // 3, 9 and 64 layouts.
                    nLoopCnt += 2;
                }

                //Check Sum값
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x54, 4))
                {
                    nLoopCnt += 2;

                    // The scratch array is not cleared here, which makes no difference because all
                    // four bytes are overwritten before being read.
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.TailNumber = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                    // Marks the end of the header; in this layout the payload follows right after
                    // the '.' that closes this value.
                    nStatus = 1;
                }

                if (nStatus == 1)
                {
                    // The payload starts one byte past nLoopCnt, skipping the '.' after the
                    // checksum value. Example: a 120-byte buffer with nLoopCnt at 63 gives 120 -
                    // 64 = 56 bytes starting at index 64. Math.Max keeps the length at zero when
                    // the header ends at or near the buffer end.
                    int nDataLength = Math.Max(0, bArrRecvBuffer.Length - (nLoopCnt + 1));
                    byte[] bArrData = new byte[nDataLength];
                    // An empty array is still passed on. The data parser then reports 0 because
                    // the array is shorter than its minimum.
                    if (nDataLength > 0)
                        Buffer.BlockCopy(bArrRecvBuffer, (nLoopCnt + 1), bArrData, 0, bArrData.Length);

                    // The data parser fills the same record in place, and its 1 or 0 becomes this
                    // method's result.
                    nReturn = Interprete4DataV1(bArrData, ref iRet);
                    // Pushing the index to the buffer length ends the for loop after its
                    // increment. This way no byte pair inside the binary payload can be read as a
                    // header tag.
                    nLoopCnt = bArrRecvBuffer.Length;
                }
            }

            // Returned even when the 'T=' tag never appeared. The record then carries whatever
            // header fields were seen, and nReturn stays 0.
            return iRet;
        }

        /// <summary>
        /// Reads the 56-byte payload of data type 3 at fixed offsets counted from the first payload
        /// byte; any bytes after offset 55 are ignored.
        /// </summary>
        private static int Interprete4DataV1(byte[] bArrRecvBuffer, ref Zaldetor.Scale.Data.Structure.TransactionRecordV01 clRtnData)
        {
            int nRet = 0;

            // Anything shorter than 56 bytes is rejected before any read, leaving the record with
            // header fields only. 56 is exactly the sum of the field widths read below.
            if (bArrRecvBuffer == null || clRtnData == null || bArrRecvBuffer.Length < 56)
            {
                return nRet;
            }

            int nStartIndex = 0;

            // Offsets 0 to 2 are single bytes copied as they are.
            clRtnData.bTransactionType = bArrRecvBuffer[nStartIndex];     // 전문 타입
            ++nStartIndex;

            clRtnData.bScaleID = bArrRecvBuffer[nStartIndex];             // Scale ID
            ++nStartIndex;

            clRtnData.bSerialNo = bArrRecvBuffer[nStartIndex];            // Serial.
            ++nStartIndex;

            // Offset 3 is a set of eight sale flags, each tested on its own and turned into a 1 in
            // its field. Example: 0x05 has bits 0x1 and 0x4 set, so nStatusNegative and
            // nStatusVoid become 1. The other six flags keep their constructor values.
            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x1))    //-가중치
                clRtnData.nStatusNegative = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x2))    //반품가중치 
                clRtnData.nStatusReturn = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x4))    //취소가중
                clRtnData.nStatusVoid = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x8))    //Pack가중
                clRtnData.nStatusPrepack = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x10))   //labe상  	
                clRtnData.nStatusLabel = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x20))   //Override
                clRtnData.nStatusOverride = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x40))  // Additional Sale
                clRtnData.nStatusAdd = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x80))  // No Void Sale
                clRtnData.nStatusNoVoid = 1;

            // The index moves past the flag byte only after all eight bits are tested, so every
            // test reads the same byte.
            nStartIndex++;

            // 판매등록전문 Offset 11
            clRtnData.bPLUType = bArrRecvBuffer[nStartIndex];              //PLU 형태(무게, 개수)
            ++nStartIndex;

            clRtnData.bDept = bArrRecvBuffer[nStartIndex];                 //부서번호(0-99)
            ++nStartIndex;

            // 판매등록전문 Offset 13
            clRtnData.nPLU = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);      //PLU번호     
            nStartIndex += 4;

            clRtnData.bGroup = bArrRecvBuffer[nStartIndex];                //단품(1-99)
            ++nStartIndex;

            clRtnData.bClerk = bArrRecvBuffer[nStartIndex];                //사원번호(0-99)
            ++nStartIndex;

            clRtnData.nCode = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);     //PLU code
            nStartIndex += 4;

            // 판매등록전문 Offset 21
            clRtnData.nWeight = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //무게      
            nStartIndex += 4;

            // Quantity and piece count are two-byte fields at offsets 20 and 22, between the
            // 32-bit weight and the 32-bit unit price.
            clRtnData.nQty = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;

            clRtnData.nPCS = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;
           
            clRtnData.nUnitPrice = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);    //단가  
            nStartIndex += 4;
          
            clRtnData.nVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);       //금액  
            nStartIndex += 4;

            clRtnData.nDiscountVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //할인금액
            nStartIndex += 4;

            // Offset 36 holds a 16-bit unit weight, a field the 64 and 9 layouts do not carry.
            clRtnData.nWeightUnit = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);        //단위무게/개수 
            nStartIndex += 2;

            clRtnData.nTransactionCounter = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);//판매전문카운트 
            nStartIndex += 4;

            clRtnData.bTaxType = bArrRecvBuffer[nStartIndex];             //과세/면세 구분플래그
            ++nStartIndex;

            clRtnData.bTaxNumber = bArrRecvBuffer[nStartIndex];           //Department번호, Group번호
            ++nStartIndex;

            clRtnData.nTax = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);      //DepartmentTax금액, GroupTax금액
            nStartIndex += 4;

            // The ticket number is 32 bits wide here and in layout 51, at offsets 48 to 51, but
            // only 16 bits in layout 9.
            clRtnData.nTicketNumber = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex); //거래번호 (Ticket번호 )  
            nStartIndex += 4;

            // Status 2 is two bytes wide here, at offset 52. Layout 51 keeps only one byte at this
            // spot and uses the next byte for bIndividualNoIndex.
            clRtnData.nStatus2 = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);   /* Status값2	
														                                                * Bit1 미수금 구분
														                                                * Bit2 예비비용
														                                                * Bit3 예비비용
														                                                * Bit4 예비비용
														                                                * Bit5 예비비용
														                                                * Bit6 예비비용
														                                                * Bit7 예비비용
														                                                * Bit8 예비비용	*/
            nStartIndex += 2;
            // These last two bytes end at offset 55, which is why the minimum length checked above
            // is 56.
            clRtnData.nCreditCustomerNo = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);         // 미수금고객번호 (Bit1미수금구분 이 ON 일때)
            nStartIndex += 2;

            // Success is reported only after every field has been read.
            nRet = 1;

            return nRet;
        }

        /// <summary>
        /// Parses the header used by data type 51 into a TransactionRecordV03. It differs from the
        /// other head parsers in two ways: it reads a two-character clerk value, and it allows an
        /// 'N=' data-number tag after the checksum.
        /// </summary>
        private static Zaldetor.Scale.Data.IData Interprete4HeadV3(byte[] bArrRecvBuffer, int nDataType, out int nReturn)
        {
            nReturn = 0;
            Zaldetor.Scale.Data.Structure.TransactionRecordV03 iRet = new Zaldetor.Scale.Data.Structure.TransactionRecordV03();

            iRet.SetSubData(nDataType);

            byte[] bArrBuffer = null;
            byte[] bArrBuf2 = new byte[2];
            byte[] bArrBuf4 = new byte[4];
            string strData = string.Empty;

            int nLoopCnt = 0;
            int nStatus = 0;

            for (nLoopCnt = 0; nLoopCnt < bArrRecvBuffer.Length; nLoopCnt++)
            {
                //PC-Scale ID
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x5E, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.ScaleID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //PC-부서
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x2A, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.DepartmentID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //전자저울 $ ㅡPC-ScaleOnOff상태
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x24, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ScaleLock = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //접속할 IP(PC IP)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x26, 9))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[9];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 9);

                    iRet.EthernetIP = bArrBuffer;

                    nLoopCnt += 9;
                }

                //Port번호  (default port 3001) 
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x40, 4))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf4, 0, bArrBuf4.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.Port = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                }

                //ServiceType         (0 - CL5000J-Net, 1 - MonitorServer, 2 - CL5200PC, 3 - Dos Service)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x3F, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ServiceType = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //사원번호
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x43, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    // Unlike the 3, 9 and 64 layouts, the clerk value is stored here. The 51
                    // builder writes it with {0:X2}, e.g. clerk 12 as "0C".
                    iRet.Clerk = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //Check Sum값
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x54, 4))
                {
                    nLoopCnt += 2;

                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.TailNumber = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    // nLoopCnt now sits on the '.' after the checksum value, the position the
                    // look-ahead below counts from.
                    nLoopCnt += 4;

                    // Looks one byte past the checksum value, after the '.' separator, for an
                    // 'N=' tag. If it is there, nStatus stays 0 so the loop goes on, and the
                    // data starts after the Data-number value instead of after the checksum.
                    if (IsTagAt(bArrRecvBuffer, nLoopCnt + 1, 0x4E, 0))
                    {
                        nStatus = 0;
                    }
                    else
                    {
                        nStatus = 1;
                    }
                }

                //Data 번호
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x4E, 2))
                {
                    // Reached on the iteration after the checksum, once the loop increment has
                    // stepped over the '.'. So 'N=' must follow that '.' directly to be found.
                    nLoopCnt += 2;

                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.DataNumber = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                    // Ending the header here moves the payload start to one byte past the
                    // data-number value, that is, just after its '.' separator.
                    nStatus = 1;
                }

                if (nStatus == 1)
                {
                    // Same payload slicing as the other head parsers, counted from whichever tag
                    // ended the header.
                    int nDataLength = Math.Max(0, bArrRecvBuffer.Length - (nLoopCnt + 1));
                    byte[] bArrData = new byte[nDataLength];
                    if (nDataLength > 0)
                        Buffer.BlockCopy(bArrRecvBuffer, (nLoopCnt + 1), bArrData, 0, bArrData.Length);

                    nReturn = Interprete4DataV3(bArrData, ref iRet);
                    nLoopCnt = bArrRecvBuffer.Length;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Reads the payload of data type 51. It has the type 3 fields up to the ticket number,
        /// then narrower status fields, then a sale date, an overridden price and a name. The
        /// widths of the date and name come from the record's own arrays.
        /// </summary>
        private static int Interprete4DataV3(byte[] bArrRecvBuffer, ref Zaldetor.Scale.Data.Structure.TransactionRecordV03 clRtnData)
        {
            int nRet = 0;

            // The minimum is 60 fixed bytes plus the current lengths of bArrSaleDate and
            // bArrName1. For example, with a 3-byte date and a 20-byte name the payload would need
            // 83 bytes.
            if (bArrRecvBuffer == null || clRtnData == null
                || bArrRecvBuffer.Length < 60 + clRtnData.bArrSaleDate.Length + clRtnData.bArrName1.Length)
            {
                return nRet;
            }

            int nStartIndex = 0;

            clRtnData.bTransactionType = bArrRecvBuffer[nStartIndex];     // 전문 타입
            ++nStartIndex;

            clRtnData.bScaleID = bArrRecvBuffer[nStartIndex];             // Scale ID
            ++nStartIndex;

            clRtnData.bSerialNo = bArrRecvBuffer[nStartIndex];            // Serial.
            ++nStartIndex;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x1))    //-가중치
                clRtnData.nStatusNegative = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x2))    //반품가중치 
                clRtnData.nStatusReturn = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x4))    //취소가중
                clRtnData.nStatusVoid = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x8))    //Pack가중
                clRtnData.nStatusPrepack = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x10))   //labe상  	
                clRtnData.nStatusLabel = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x20))   //Override
                clRtnData.nStatusOverride = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x40))  // Additional Sale
                clRtnData.nStatusAdd = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x80))  // No Void Sale
                clRtnData.nStatusNoVoid = 1;

            nStartIndex++;

            // 판매등록전문 Offset 11
            clRtnData.bPLUType = bArrRecvBuffer[nStartIndex];              //PLU 형태(무게, 개수)
            ++nStartIndex;

            clRtnData.bDept = bArrRecvBuffer[nStartIndex];                 //부서번호(0-99)
            ++nStartIndex;

            // 판매등록전문 Offset 13
            clRtnData.nPLU = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);      //PLU번호     
            nStartIndex += 4;

            clRtnData.bGroup = bArrRecvBuffer[nStartIndex];                //단품(1-99)
            ++nStartIndex;

            clRtnData.bClerk = bArrRecvBuffer[nStartIndex];                //사원번호(0-99)
            ++nStartIndex;

            // The PLU code is read here as a signed 32-bit value, while the other layouts read it
            // unsigned. The four bytes consumed are the same.
            clRtnData.nCode = BitConverter.ToInt32(bArrRecvBuffer, nStartIndex);      //PLU code
            nStartIndex += 4;

            // 판매등록전문 Offset 21
            clRtnData.nWeight = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //무게      
            nStartIndex += 4;

            clRtnData.nQty = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;

            clRtnData.nPCS = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;
           
            clRtnData.nUnitPrice = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);    //단가  
            nStartIndex += 4;
          
            clRtnData.nVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);       //금액  
            nStartIndex += 4;

            clRtnData.nDiscountVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //할인금액
            nStartIndex += 4;

            clRtnData.nWeightUnit = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);        //단위무게/개수 
            nStartIndex += 2;

            clRtnData.nTransactionCounter = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);//판매전문카운트 
            nStartIndex += 4;

            clRtnData.bTaxType = bArrRecvBuffer[nStartIndex];             //과세/면세 구분플래그
            ++nStartIndex;

            clRtnData.bTaxNumber = bArrRecvBuffer[nStartIndex];           //Department번호, Group번호
            ++nStartIndex;

            clRtnData.nTax = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);      //DepartmentTax금액, GroupTax금액
            nStartIndex += 4;

            clRtnData.nTicketNumber = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex); //거래번호 (Ticket번호 )  
            nStartIndex += 4;

            // From here the layout departs from type 3: status 2 takes one byte at offset 52, and
            // bIndividualNoIndex takes the byte at 53.
            clRtnData.nStatus2 = bArrRecvBuffer[nStartIndex];
            ++nStartIndex;

            clRtnData.bIndividualNoIndex = bArrRecvBuffer[nStartIndex];
            ++nStartIndex;

            // The credit customer number sits at offsets 54 and 55, the same place as in type 3.
            clRtnData.nCreditCustomerNo = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);         // 미수금고객번호 (Bit1미수금구분 이 ON 일때)
            nStartIndex += 2;

            // The sale date fills bArrSaleDate completely. Its length decides both how many bytes
            // are read and where the next field starts, at 56 plus that length.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrSaleDate, 0, clRtnData.bArrSaleDate.Length);
            nStartIndex += clRtnData.bArrSaleDate.Length;

            // The overridden price follows the date at offset 56 + bArrSaleDate.Length.
            clRtnData.nOverriddenPrice = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);
            nStartIndex += 4;

            // The name is the last field and ends exactly at the checked minimum; any payload
            // bytes beyond it are ignored.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrName1, 0, clRtnData.bArrName1.Length);
            nStartIndex += clRtnData.bArrName1.Length;

            nRet = 1;

            return nRet;
        }

        /// <summary>
        /// Parses the header used by data type 64 into a TransactionRecordV04. The header steps
        /// match those of the type 3 parser; only the record type and the payload reader differ.
        /// </summary>
        private static Zaldetor.Scale.Data.IData Interprete4HeadV4(byte[] bArrRecvBuffer, int nDataType, out int nReturn)
        {
            nReturn = 0;
            Zaldetor.Scale.Data.Structure.TransactionRecordV04 iRet = new Zaldetor.Scale.Data.Structure.TransactionRecordV04();

            iRet.SetSubData(nDataType);

            byte[] bArrBuffer = null;
            byte[] bArrBuf2 = new byte[2];
            byte[] bArrBuf4 = new byte[4];
            string strData = string.Empty;

            int nLoopCnt = 0;
            int nStatus = 0;

            // Same scan and tag widths as the type 3 parser, including the zero-length clerk tag.
            for (nLoopCnt = 0; nLoopCnt < bArrRecvBuffer.Length; nLoopCnt++)
            {
                //PC-Scale ID
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x5E, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.ScaleID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //PC-부서
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x2A, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.DepartmentID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //전자저울 $ ㅡPC-ScaleOnOff상태
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x24, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ScaleLock = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //접속할 IP(PC IP)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x26, 9))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[9];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 9);

                    iRet.EthernetIP = bArrBuffer;

                    nLoopCnt += 9;
                }

                //Port번호  (default port 3001) 
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x40, 4))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf4, 0, bArrBuf4.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.Port = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                }

                //ServiceType         (0 - CL5000J-Net, 1 - MonitorServer, 2 - CL5200PC, 3 - Dos Service)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x3F, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ServiceType = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //사원번호 소프트에서 처리불가 무시필
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x43, 0))
                {
                    nLoopCnt += 2;
                }

                //Check Sum값
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x54, 4))
                {
                    nLoopCnt += 2;

                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.TailNumber = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                    nStatus = 1;
                }

                if (nStatus == 1)
                {
                    int nDataLength = Math.Max(0, bArrRecvBuffer.Length - (nLoopCnt + 1));
                    byte[] bArrData = new byte[nDataLength];
                    if (nDataLength > 0)
                        Buffer.BlockCopy(bArrRecvBuffer, (nLoopCnt + 1), bArrData, 0, bArrData.Length);

                    // Hands the bytes after the checksum's '.' to the 64 payload reader.
                    nReturn = Interprete4DataV4(bArrData, ref iRet);
                    nLoopCnt = bArrRecvBuffer.Length;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Reads the payload of data type 64, whose order differs from type 3. There is no serial
        /// byte, and the flag byte comes after the counter and a two-byte prefix. Date, barcode and
        /// individual-number blocks follow.
        /// </summary>
        private static int Interprete4DataV4(byte[] bArrRecvBuffer, ref Zaldetor.Scale.Data.Structure.TransactionRecordV04 clRtnData)
        {
            int nRet = 0;

            // The minimum is 64 fixed bytes plus the lengths of bArrSystemDate, bArrIndividualNo
            // and bArrName1. The fixed part includes the 3 date bytes and 20 barcode bytes copied
            // with literal counts below.
            if (bArrRecvBuffer == null || clRtnData == null
                || bArrRecvBuffer.Length < 64 + clRtnData.bArrSystemDate.Length + clRtnData.bArrIndividualNo.Length + clRtnData.bArrName1.Length)
            {
                return nRet;
            }

            int nStartIndex = 0;

            clRtnData.bTransactionType = bArrRecvBuffer[nStartIndex];    // 전문 타입
            ++nStartIndex;

            clRtnData.bScaleID = bArrRecvBuffer[nStartIndex];            // Scale ID
            ++nStartIndex;

            // PLU type moves up to offset 2 here, since this layout has no serial number.
            clRtnData.bPLUType = bArrRecvBuffer[nStartIndex];            //PLU type
            ++nStartIndex;

            clRtnData.bDept = bArrRecvBuffer[nStartIndex];               //부서번호(0-99)
            ++nStartIndex;

            // Offsets 4 to 35 hold PLU number, PLU code, weight, quantity, piece count, unit
            // price, amount, discount and counter. There are no group, clerk or unit-weight fields
            // between them.
            clRtnData.nPLU = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);      //PLU번호     
            nStartIndex += 4;

            clRtnData.nCode = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);     //PLU code
            nStartIndex += 4;

            clRtnData.nWeight = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //무게      
            nStartIndex += 4;

            clRtnData.nQty = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;

            clRtnData.nPCS = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;

            clRtnData.nUnitPrice = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);    //단가  
            nStartIndex += 4;

            clRtnData.nVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);       //금액  
            nStartIndex += 4;

            clRtnData.nDiscountVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //할인금액
            nStartIndex += 4;

            clRtnData.nTransactionCounter = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);//판매전문카운트 
            nStartIndex += 4;

            // Exactly two bytes, at offsets 36 and 37, go into bArrPrefix. That array must hold at
            // least two bytes or Buffer.BlockCopy throws.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrPrefix, 0, 2);
            nStartIndex += 2;

            // The flag byte is at offset 38 in this layout and is decoded with the same eight bit
            // masks as type 3.
            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x1))    //-가중치
                clRtnData.nStatusNegative = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x2))    //반품가중치 
                clRtnData.nStatusReturn = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x4))    //취소가중
                clRtnData.nStatusVoid = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x8))    //Pack가중
                clRtnData.nStatusPrepack = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x10))   //labe상  	
                clRtnData.nStatusLabel = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x20))   //Override
                clRtnData.nStatusOverride = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x40))  // Additional Sale
                clRtnData.nStatusAdd = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x80))  // No Void Sale
                clRtnData.nStatusNoVoid = 1;

            nStartIndex++;

            // The system date width comes from bArrSystemDate, so every later offset shifts with
            // it. The sale date starts at 39 + bArrSystemDate.Length.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrSystemDate, 0, clRtnData.bArrSystemDate.Length);
            nStartIndex += clRtnData.bArrSystemDate.Length;

            // Only 3 bytes are taken for the sale date, whatever bArrSaleDate's length is; the
            // array must have room for them.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrSaleDate, 0, 3);
            nStartIndex += 3;

            // The barcode block is a fixed 20 bytes, copied into the start of bArrBarCodeData.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrBarCodeData, 0, 20);
            nStartIndex += 20;

            // The individual number width again comes from its array, shifting the three fields
            // after it.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrIndividualNo, 0, clRtnData.bArrIndividualNo.Length);
            nStartIndex += clRtnData.bArrIndividualNo.Length;

            // Two single bytes, the slaughterhouse number and a reserved byte, sit between the
            // individual number and the name. They are part of the 64 fixed bytes in the length
            // check.
            clRtnData.bSlaughterHouseNo = bArrRecvBuffer[nStartIndex];
            ++nStartIndex;

            clRtnData.bReserved = bArrRecvBuffer[nStartIndex];
            ++nStartIndex;

            // Name1 is the last field; with all widths summed, this read ends exactly at the
            // checked minimum.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrName1, 0, clRtnData.bArrName1.Length);
            nStartIndex += clRtnData.bArrName1.Length;

            nRet = 1;

            return nRet;
        }

        /// <summary>
        /// Parses the header used by data type 9 into a TransactionRecordV09. Its header handling
        /// is the same as for types 3 and 64.
        /// </summary>
        private static Zaldetor.Scale.Data.IData Interprete4HeadV9(byte[] bArrRecvBuffer, int nDataType, out int nReturn)
        {
            nReturn = 0;
            Zaldetor.Scale.Data.Structure.TransactionRecordV09 iRet = new Zaldetor.Scale.Data.Structure.TransactionRecordV09();

            iRet.SetSubData(nDataType);

            byte[] bArrBuffer = null;
            byte[] bArrBuf2 = new byte[2];
            byte[] bArrBuf4 = new byte[4];
            string strData = string.Empty;

            int nLoopCnt = 0;
            int nStatus = 0;

            // Same scan, tag widths and payload hand-off as the type 3 parser; only the record
            // type and payload reader change.
            for (nLoopCnt = 0; nLoopCnt < bArrRecvBuffer.Length; nLoopCnt++)
            {
                //PC-Scale ID
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x5E, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.ScaleID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //PC-부서
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x2A, 2))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf2, 0, bArrBuf2.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf2, 0, 2);
                    strData = Encoding.Default.GetString(bArrBuf2);
                    iRet.DepartmentID = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 2;
                }

                //전자저울 $ ㅡPC-ScaleOnOff상태
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x24, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ScaleLock = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //접속할 IP(PC IP)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x26, 9))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[9];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 9);

                    iRet.EthernetIP = bArrBuffer;

                    nLoopCnt += 9;
                }

                //Port번호  (default port 3001) 
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x40, 4))
                {
                    nLoopCnt += 2;

                    Array.Clear(bArrBuf4, 0, bArrBuf4.Length);
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.Port = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                }

                //ServiceType         (0 - CL5000J-Net, 1 - MonitorServer, 2 - CL5200PC, 3 - Dos Service)
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x3F, 1))
                {
                    nLoopCnt += 2;

                    bArrBuffer = new byte[1];
                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuffer, 0, 1);
                    strData = Encoding.Default.GetString(bArrBuffer);
                    iRet.ServiceType = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 1;
                }

                //사원번호 소프트에서 처리불가 무시필
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x43, 0))
                {
                    nLoopCnt += 2;
                }

                //Check Sum값
                if (IsTagAt(bArrRecvBuffer, nLoopCnt, 0x54, 4))
                {
                    nLoopCnt += 2;

                    Buffer.BlockCopy(bArrRecvBuffer, nLoopCnt, bArrBuf4, 0, 4);
                    strData = Encoding.Default.GetString(bArrBuf4);
                    iRet.TailNumber = Zaldetor.Extensions.ConvertHexStringTo<int>(strData, 0);

                    nLoopCnt += 4;
                    nStatus = 1;
                }

                if (nStatus == 1)
                {
                    int nDataLength = Math.Max(0, bArrRecvBuffer.Length - (nLoopCnt + 1));
                    byte[] bArrData = new byte[nDataLength];
                    if (nDataLength > 0)
                        Buffer.BlockCopy(bArrRecvBuffer, (nLoopCnt + 1), bArrData, 0, bArrData.Length);

                    // The payload goes to the type 9 reader. Its fixed minimum equals that of
                    // layout 64 even though some fields differ.
                    nReturn = Interprete4DataV9(bArrData, ref iRet);
                    nLoopCnt = bArrRecvBuffer.Length;
                }
            }

            return iRet;
        }

        /// <summary>
        /// Reads the payload of data type 9. Offsets 0 to 35 match layout 64. After that, a 16-bit
        /// ticket number takes the prefix's place, and ticket sale order and clerk bytes take the
        /// place of the slaughterhouse and reserved bytes.
        /// </summary>
        private static int Interprete4DataV9(byte[] bArrRecvBuffer, ref Zaldetor.Scale.Data.Structure.TransactionRecordV09 clRtnData)
        {
            int nRet = 0;

            if (bArrRecvBuffer == null || clRtnData == null
                || bArrRecvBuffer.Length < 64 + clRtnData.bArrSystemDate.Length + clRtnData.bArrIndividualNo.Length + clRtnData.bArrName1.Length)
            {
                return nRet;
            }

            int nStartIndex = 0;

            clRtnData.bTransactionType = bArrRecvBuffer[nStartIndex];    // 전문 타입
            ++nStartIndex;

            clRtnData.bScaleID = bArrRecvBuffer[nStartIndex];            // Scale ID
            ++nStartIndex;

            clRtnData.bPLUType = bArrRecvBuffer[nStartIndex];            //PLU type
            ++nStartIndex;

            clRtnData.bDept = bArrRecvBuffer[nStartIndex];               //부서번호(0-99)
            ++nStartIndex;

            // PLU number through counter are read at the same offsets as in layout 64.
            clRtnData.nPLU = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);      //PLU번호     
            nStartIndex += 4;

            clRtnData.nCode = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);     //PLU code
            nStartIndex += 4;

            clRtnData.nWeight = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //무게      
            nStartIndex += 4;

            clRtnData.nQty = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;

            clRtnData.nPCS = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex);      //수량
            nStartIndex += 2;

            clRtnData.nUnitPrice = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);    //단가  
            nStartIndex += 4;

            clRtnData.nVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);       //금액  
            nStartIndex += 4;

            clRtnData.nDiscountVolume = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);   //할인금액
            nStartIndex += 4;

            clRtnData.nTransactionCounter = BitConverter.ToUInt32(bArrRecvBuffer, nStartIndex);//판매전문카운트 
            nStartIndex += 4;

            // The ticket number is only two bytes wide here, at offsets 36 and 37.
            clRtnData.nTicketNumber = BitConverter.ToUInt16(bArrRecvBuffer, nStartIndex); //거래번호 (Ticket번호 )  
            nStartIndex += 2;

            // The flag byte sits at offset 38, the same place as in layout 64.
            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x1))    //-가중치
                clRtnData.nStatusNegative = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x2))    //반품가중치 
                clRtnData.nStatusReturn = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x4))    //취소가중
                clRtnData.nStatusVoid = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x8))    //Pack가중
                clRtnData.nStatusPrepack = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x10))   //labe상  	
                clRtnData.nStatusLabel = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x20))   //Override
                clRtnData.nStatusOverride = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x40))  // Additional Sale
                clRtnData.nStatusAdd = 1;

            if (Convert.ToBoolean(bArrRecvBuffer[nStartIndex] & 0x80))  // No Void Sale
                clRtnData.nStatusNoVoid = 1;

            nStartIndex++;

            // As in layout 64, the system date width shifts every later offset.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrSystemDate, 0, clRtnData.bArrSystemDate.Length);
            nStartIndex += clRtnData.bArrSystemDate.Length;

            // A fixed 3-byte sale date and a fixed 20-byte barcode follow, whatever the
            // destination arrays' lengths.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrSaleDate, 0, 3);
            nStartIndex += 3;

            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrBarCodeData, 0, 20);
            nStartIndex += 20;

            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrIndividualNo, 0, clRtnData.bArrIndividualNo.Length);
            nStartIndex += clRtnData.bArrIndividualNo.Length;

            // Ticket sale order and clerk are single bytes just before the name.
            clRtnData.bTicketSaleOrder = bArrRecvBuffer[nStartIndex];
            ++nStartIndex;

            clRtnData.bClerk = bArrRecvBuffer[nStartIndex];
            ++nStartIndex;

            // The name ends exactly at the checked minimum, 64 plus the three array lengths.
            Buffer.BlockCopy(bArrRecvBuffer, nStartIndex, clRtnData.bArrName1, 0, clRtnData.bArrName1.Length);
            nStartIndex += clRtnData.bArrName1.Length;

            nRet = 1;

            return nRet;
        }

        /// <summary>
        /// Tells whether a tag followed by '=' starts at nIndex and whether nValueLength more bytes
        /// fit after it. The caller can then copy the value without running past the buffer.
        /// </summary>
        private static bool IsTagAt(byte[] bArrBuffer, int nIndex, byte bTag, int nValueLength)
        {
            // The bounds test comes first, so the two indexed reads cannot pass the end. Example:
            // a 20-byte buffer with nIndex 14 and value length 4 gives 14 + 2 + 4 = 20, which
            // passes. At nIndex 15 the sum is 21, and the result is false without reading. The
            // byte after the tag must be 0x3D, the '=' the builders write after each tag letter.
            return nIndex + 2 + nValueLength <= bArrBuffer.Length
                && bArrBuffer[nIndex] == bTag
                && bArrBuffer[nIndex + 1] == 0x3D;
        }

        /// <summary>
        /// Builds the outgoing header-only packet for a type 3 record: prefix, three-character
        /// length, ':', the tag fields, then one check byte. No binary payload is written.
        /// </summary>
        private static byte[] Make4TransactionV1(ref Zaldetor.Scale.Data.IData iData, out int nReturn)
        {
            nReturn = 0;
            // The record must really be a TransactionRecordV01. With another class the as-cast
            // gives null, and the first field read throws NullReferenceException.
            Zaldetor.Scale.Data.Structure.TransactionRecordV01 iTemp = iData as Zaldetor.Scale.Data.Structure.TransactionRecordV01;

            string strData = null;
            // A 500-byte work buffer. Every copy below uses a fixed count, so the built text
            // always reaches 68 bytes before the check byte.
            byte[] bArrSend = new byte[500];

            int nBufferCount = 0;
            int nLengthCount = 0;
            int nBeginCount = 0;
            int nCount = 0;

            byte[] bArrBuffer = new byte[500];

            #region  Head

            //전송 처리
            nCount = 11;
            // A fixed 11-byte prefix copied as it is; none of it comes from the record.
            bArrBuffer = Encoding.ASCII.GetBytes("i00F070,02L");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            // Remembers offset 11, where the length digits are written once the body size is
            // known.
            nLengthCount = nBufferCount;

            nCount = 3;
            // Three spaces hold the length's place until the body is complete.
            bArrBuffer = Encoding.ASCII.GetBytes("   ");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 1;
            // A ':' at offset 14 separates the prefix and length from the body.
            bArrSend[nBufferCount] = Convert.ToByte(':');
            nBufferCount += nCount;

            // The body starts at offset 15. It is the range counted for both the length field and
            // the check byte.
            nBeginCount = nBufferCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("^=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            // Two uppercase hex digits and a '.'. The 3-byte copy holds the whole text for values
            // 0 through 255, e.g. ScaleID 10 gives "0A.".
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.ScaleID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("*=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            // Department ID uses the same two-digit, 3-byte form.
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.DepartmentID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("$=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            // One hex digit and a '.', which fills the 2 bytes copied for values 0 through 15.
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ScaleLock));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("&=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 9;
            // The IP field comes from the local machine, not from the record. The host name is
            // resolved, and the first entry of AddressList is used.
            IPHostEntry pIPHostEntry = Dns.Resolve(Dns.GetHostName());

            string strIP = pIPHostEntry.AddressList[0].ToString();

            // A dotted four-part address splits into four decimal octet strings.
            string[] tokens = strIP.Split('.');

            string strIPAdrs = string.Empty;
            byte[] bIPAdrs;
            // Each octet is parsed as a byte and written as two uppercase hex digits, with a '.'
            // after the last. That gives the 9 characters copied: an octet of 10 becomes "0A", and
            // 255 becomes "FF".
            if (tokens.Length == 4)
            {
                bIPAdrs = new byte[4];
                bIPAdrs[0] = byte.Parse(tokens[0]);
                bIPAdrs[1] = byte.Parse(tokens[1]);
                bIPAdrs[2] = byte.Parse(tokens[2]);
                bIPAdrs[3] = byte.Parse(tokens[3]);

                strIPAdrs += string.Format("{0:X2}", bIPAdrs[0]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[1]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[2]);
                strIPAdrs += string.Format("{0:X2}.", bIPAdrs[3]);
            }

            bArrBuffer = Encoding.ASCII.GetBytes(strIPAdrs);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("@=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            // Port is written as four hex digits and a '.', the 5 bytes copied; 3001 becomes
            // "0BB9.".
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.Port));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("?=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            // Service type uses the same one-digit form as the scale lock.
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ServiceType));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 12;
            // Fixed text: clerk 00, a '#' field of 01, and the 'T=' tag whose value follows. The
            // record's own clerk is not written in this layout.
            bArrBuffer = Encoding.ASCII.GetBytes("C=00.#=01.T=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            // TailNumber is written as four hex digits and a '.', e.g. 255 as "00FF.", closing the
            // body.
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.TailNumber));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            // Backfills the placeholder with the body length in three uppercase hex digits. The
            // body here is 53 bytes (offsets 15 to 67), so "035" replaces the three spaces.
            strData = string.Format("{0:X3}", nBufferCount - nBeginCount);
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nLengthCount, nCount);
            #endregion

            // One byte longer than the built text, to make room for the check byte; the copy takes
            // everything before that slot.
            byte[] bArrRet = new byte[nBufferCount + 1];
            Buffer.BlockCopy(bArrSend, 0, bArrRet, 0, bArrRet.Length - 1);
            // The index 68 is fixed before nBufferCount is incremented, and the count is computed
            // afterwards. So GetBcc receives start 15 and count 54, covering offsets 15 through
            // 68.
            bArrRet[nBufferCount++] = Zaldetor.CHECKSUM.GetBcc(bArrRet, nBeginCount, nBufferCount - nBeginCount);
            // Success is reported only once the check byte is in place.
            nReturn = 1;

            return bArrRet;
        }

        /// <summary>
        /// Builds the header-only packet for a type 51 record. It follows the type 3 builder,
        /// except that the clerk value comes from the record and no '#' field is written. The body
        /// is therefore 48 bytes instead of 53.
        /// </summary>
        private static byte[] Make4TransactionV3(ref Zaldetor.Scale.Data.IData iData, out int nReturn)
        {
            nReturn = 0;
            // Requires a TransactionRecordV03, the class whose Clerk value is read below; any
            // other class makes the cast null.
            Zaldetor.Scale.Data.Structure.TransactionRecordV03 iTemp = iData as Zaldetor.Scale.Data.Structure.TransactionRecordV03;

            string strData = null;
            byte[] bArrSend = new byte[500];

            int nBufferCount = 0;
            int nLengthCount = 0;
            int nBeginCount = 0;
            int nCount = 0;

            byte[] bArrBuffer = new byte[500];

            #region  Head

            //전송 처리
            nCount = 11;
            bArrBuffer = Encoding.ASCII.GetBytes("i00F070,02L");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nLengthCount = nBufferCount;

            nCount = 3;
            bArrBuffer = Encoding.ASCII.GetBytes("   ");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 1;
            bArrSend[nBufferCount] = Convert.ToByte(':');
            nBufferCount += nCount;

            nBeginCount = nBufferCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("^=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.ScaleID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("*=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.DepartmentID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("$=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ScaleLock));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("&=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 9;
            IPHostEntry pIPHostEntry = Dns.Resolve(Dns.GetHostName());

            string strIP = pIPHostEntry.AddressList[0].ToString();

            string[] tokens = strIP.Split('.');

            string strIPAdrs = string.Empty;
            byte[] bIPAdrs;
            if (tokens.Length == 4)
            {
                bIPAdrs = new byte[4];
                bIPAdrs[0] = byte.Parse(tokens[0]);
                bIPAdrs[1] = byte.Parse(tokens[1]);
                bIPAdrs[2] = byte.Parse(tokens[2]);
                bIPAdrs[3] = byte.Parse(tokens[3]);

                strIPAdrs += string.Format("{0:X2}", bIPAdrs[0]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[1]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[2]);
                strIPAdrs += string.Format("{0:X2}.", bIPAdrs[3]);
            }

            bArrBuffer = Encoding.ASCII.GetBytes(strIPAdrs);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("@=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.Port));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("?=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ServiceType));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            // Writes the record's clerk as 'C=' plus two hex digits and a '.', the value the 51
            // head parser reads back into Clerk.
            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("C=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;
            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.Clerk));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            // 'T=' follows the clerk directly, without the '#=01.' field the other builders
            // insert.
            bArrBuffer = Encoding.ASCII.GetBytes("T=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;
            nCount = 5;
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.TailNumber));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;


            // For this layout the body spans offsets 15 to 62, so the length field reads "030"
            // (48).
            nCount = 3;
            strData = string.Format("{0:X3}", nBufferCount - nBeginCount);
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nLengthCount, nCount);
            #endregion

            byte[] bArrRet = new byte[nBufferCount + 1];
            Buffer.BlockCopy(bArrSend, 0, bArrRet, 0, bArrRet.Length - 1);
            // The check byte goes at offset 63, computed from start 15 with count 49, which makes
            // a 64-byte packet.
            bArrRet[nBufferCount++] = Zaldetor.CHECKSUM.GetBcc(bArrRet, nBeginCount, nBufferCount - nBeginCount);
            nReturn = 1;

            return bArrRet;
        }

        /// <summary>
        /// Builds the header-only packet for a type 64 record. Its bytes follow the same steps as
        /// the type 3 builder, with values read from a TransactionRecordV04.
        /// </summary>
        private static byte[] Make4TransactionV4(ref Zaldetor.Scale.Data.IData iData, out int nReturn)
        {
            nReturn = 0;
            // With a record of another class, the as-cast yields null and the first field read
            // throws.
            Zaldetor.Scale.Data.Structure.TransactionRecordV04 iTemp = iData as Zaldetor.Scale.Data.Structure.TransactionRecordV04;

            string strData = null;
            byte[] bArrSend = new byte[500];

            int nBufferCount = 0;
            int nLengthCount = 0;
            int nBeginCount = 0;
            int nCount = 0;

            byte[] bArrBuffer = new byte[500];

            #region  Head

            //전송 처리
            nCount = 11;
            bArrBuffer = Encoding.ASCII.GetBytes("i00F070,02L");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nLengthCount = nBufferCount;

            nCount = 3;
            bArrBuffer = Encoding.ASCII.GetBytes("   ");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 1;
            bArrSend[nBufferCount] = Convert.ToByte(':');
            nBufferCount += nCount;

            nBeginCount = nBufferCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("^=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.ScaleID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("*=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.DepartmentID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("$=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ScaleLock));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("&=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 9;
            IPHostEntry pIPHostEntry = Dns.Resolve(Dns.GetHostName());

            string strIP = pIPHostEntry.AddressList[0].ToString();

            string[] tokens = strIP.Split('.');

            string strIPAdrs = string.Empty;
            byte[] bIPAdrs;
            if (tokens.Length == 4)
            {
                bIPAdrs = new byte[4];
                bIPAdrs[0] = byte.Parse(tokens[0]);
                bIPAdrs[1] = byte.Parse(tokens[1]);
                bIPAdrs[2] = byte.Parse(tokens[2]);
                bIPAdrs[3] = byte.Parse(tokens[3]);

                strIPAdrs += string.Format("{0:X2}", bIPAdrs[0]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[1]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[2]);
                strIPAdrs += string.Format("{0:X2}.", bIPAdrs[3]);
            }

            bArrBuffer = Encoding.ASCII.GetBytes(strIPAdrs);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("@=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.Port));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("?=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ServiceType));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 12;
            // The clerk and '#' values are fixed here too, not taken from the record.
            bArrBuffer = Encoding.ASCII.GetBytes("C=00.#=01.T=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.TailNumber));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X3}", nBufferCount - nBeginCount);
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nLengthCount, nCount);
            #endregion

            byte[] bArrRet = new byte[nBufferCount + 1];
            Buffer.BlockCopy(bArrSend, 0, bArrRet, 0, bArrRet.Length - 1);
            // Same check-byte step as the type 3 builder: a 69-byte result whose last byte comes
            // from GetBcc starting at offset 15.
            bArrRet[nBufferCount++] = Zaldetor.CHECKSUM.GetBcc(bArrRet, nBeginCount, nBufferCount - nBeginCount);
            nReturn = 1;

            return bArrRet;
        }

        /// <summary>
        /// Builds the header-only packet for a type 9 record. It uses the same fixed layout as
        /// types 3 and 64, reading from a TransactionRecordV09.
        /// </summary>
        private static byte[] Make4TransactionV9(ref Zaldetor.Scale.Data.IData iData, out int nReturn)
        {
            nReturn = 0;
            Zaldetor.Scale.Data.Structure.TransactionRecordV09 iTemp = iData as Zaldetor.Scale.Data.Structure.TransactionRecordV09;

            string strData = null;
            byte[] bArrSend = new byte[500];

            int nBufferCount = 0;
            int nLengthCount = 0;
            int nBeginCount = 0;
            int nCount = 0;

            byte[] bArrBuffer = new byte[500];

            #region  Head

            //전송 처리
            nCount = 11;
            bArrBuffer = Encoding.ASCII.GetBytes("i00F070,02L");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nLengthCount = nBufferCount;

            nCount = 3;
            bArrBuffer = Encoding.ASCII.GetBytes("   ");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 1;
            bArrSend[nBufferCount] = Convert.ToByte(':');
            nBufferCount += nCount;

            nBeginCount = nBufferCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("^=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.ScaleID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("*=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            strData = string.Format("{0:X2}.", Convert.ToInt32(iTemp.DepartmentID));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("$=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ScaleLock));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("&=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 9;
            IPHostEntry pIPHostEntry = Dns.Resolve(Dns.GetHostName());

            string strIP = pIPHostEntry.AddressList[0].ToString();

            string[] tokens = strIP.Split('.');

            string strIPAdrs = string.Empty;
            byte[] bIPAdrs;
            if (tokens.Length == 4)
            {
                bIPAdrs = new byte[4];
                bIPAdrs[0] = byte.Parse(tokens[0]);
                bIPAdrs[1] = byte.Parse(tokens[1]);
                bIPAdrs[2] = byte.Parse(tokens[2]);
                bIPAdrs[3] = byte.Parse(tokens[3]);

                strIPAdrs += string.Format("{0:X2}", bIPAdrs[0]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[1]);
                strIPAdrs += string.Format("{0:X2}", bIPAdrs[2]);
                strIPAdrs += string.Format("{0:X2}.", bIPAdrs[3]);
            }

            bArrBuffer = Encoding.ASCII.GetBytes(strIPAdrs);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("@=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.Port));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            bArrBuffer = Encoding.ASCII.GetBytes("?=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 2;
            strData = string.Format("{0:X1}.", Convert.ToInt32(iTemp.ServiceType));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 12;
            bArrBuffer = Encoding.ASCII.GetBytes("C=00.#=01.T=");
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 5;
            strData = string.Format("{0:X4}.", Convert.ToInt32(iTemp.TailNumber));
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nBufferCount, nCount);
            nBufferCount += nCount;

            nCount = 3;
            // The length field is again "035", since every copy uses the same fixed counts as the
            // type 3 builder.
            strData = string.Format("{0:X3}", nBufferCount - nBeginCount);
            bArrBuffer = Encoding.ASCII.GetBytes(strData);
            Buffer.BlockCopy(bArrBuffer, 0, bArrSend, nLengthCount, nCount);
            #endregion

            byte[] bArrRet = new byte[nBufferCount + 1];
            Buffer.BlockCopy(bArrSend, 0, bArrRet, 0, bArrRet.Length - 1);
            // As in the other builders, the index is taken before the increment and the count
            // after, so the range starts at 15 with count 54.
            bArrRet[nBufferCount++] = Zaldetor.CHECKSUM.GetBcc(bArrRet, nBeginCount, nBufferCount - nBeginCount);
            nReturn = 1;

            return bArrRet;
        }
    }
}
