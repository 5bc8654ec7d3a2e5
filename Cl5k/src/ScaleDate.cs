/*
 * Builds request packets and reads replies for the scale's date data. MakePacket picks a builder
 * from the device's work type, and its three builders return null. Interprete4Download checks the
 * reply through CheckRecvPacket and uses RecvHandler to find the command text and the status byte
 * after ':'. It turns them into a DateInfo and writes a new communication state through
 * nCommState.
 */
namespace Cl5k 
{
    using System;

    using Zaldetor;
    using Zaldetor.Scale;
    using Zaldetor.Scale.Parser;
    using Zaldetor.Scale.Data;
    using Zaldetor.Scale.Data.Structure;
    using Zaldetor.Scale.Data.Join;
    
    public static partial class ScaleDate
    {
        /// <summary>
        /// Returns null and leaves nResult unchanged. Make4Delete and Make4DeleteOne below do the
        /// same.
        /// </summary>
        public static Byte[] Make4UploadOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            Byte[] arrResult = null;

            return arrResult;
        }

        public static Byte[] Make4Delete(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            Byte[] arrResult = null;

            return arrResult;
        }

        public static Byte[] Make4DeleteOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            Byte[] arrResult = null;

            return arrResult;
        }

        /// <summary>
        /// nResult and nCommState are written only when the buffer has data. The empty-buffer path
        /// returns before either is touched.
        /// </summary>
        public static IData Interprete4Download(int nLanguage, Byte[] btNowBuffer, int nNowSize, ref IConnect scaleConnect, ref int nResult, ref int nCommState)
        {
            Zaldetor.Scale.Data.Structure.DateInfo dateInfo = new Zaldetor.Scale.Data.Structure.DateInfo();

            if (btNowBuffer == null || nNowSize == 0)
            {
                // Math.Abs(-97) formatted with D2 gives "W45F01:E97", the same name the NACK
                // branch sets.
                dateInfo.strName = string.Format("W45F01:E{0:D2}", Math.Abs(-97));
                dateInfo.nNo = 0;

                return dateInfo;
            }

            // The status from the packet check is stored but does not stop the parsing below, so a
            // partial reply is still read.
            nResult = CheckRecvPacket(btNowBuffer, nNowSize, ref scaleConnect);
            
            string szData = "";
            byte[] bArrTemp;
            int nLength = 0, nData = 0; 

            // szData collects the reply from the command start up to the first LF or up to
            // nNowSize. The ACK branch keeps this text as the date name.
            int nTempPos = RecvHandler.GetStartPosition(btNowBuffer,nNowSize);

            for (int i = 0; nTempPos + i < nNowSize && btNowBuffer[nTempPos + i] != '\n'; i++)
			{
				szData += (char)btNowBuffer[nTempPos + i];
			}

            // When no ':' is found, nPos is 0, so the first byte of the buffer is the one tested
            // below.
            int nPos = RecvHandler.GetDataPosition(btNowBuffer, nNowSize);

            // A status byte at or past nNowSize leaves nCommState unchanged.
            if (nPos < nNowSize)
            {
                switch (btNowBuffer[nPos]) // ':' 다음 데이터
                {
                    case (byte)ANSWER.NACK:
                        dateInfo.strName = string.Format("W45F01:E{0:D2}", Math.Abs(-97));
                        dateInfo.nNo = 0;

                        nPos++;

                        nLength = 2;
                        bArrTemp = new Byte[nLength];

                        // Reads the two hex characters after the status byte. A reply that ends
                        // before them leaves nCommState as it is, and non-hex text throws.
                        if (nPos + nLength > nNowSize) break;
                        Buffer.BlockCopy(btNowBuffer, nPos, bArrTemp, 0, nLength); // 실 데이터의 길이

                        szData = Zaldetor.Scale.Language.GetStringOfBuffer(bArrTemp);

                        // The two characters are read as hex, so "96" gives 0x96 and
                        // STATE_NO_SEARCH. A code outside the table, such as "05", is stored as
                        // the raw number 5.
                        nData = Convert.ToInt32(szData, 16);

                        switch (nData)
                        {
                            case 0x01: // 통신 종료
                                nCommState = (int)E_STATE.STATE_TERM;
                                break;

                            case 0x96: // 검색 실패
                                nCommState = (int)E_STATE.STATE_NO_SEARCH;
                                break;

                            case 0x97: // 부분 받기 중지
                                nCommState = (int)E_STATE.STATE_NO_CONFIG;
                                break;

                            case 0x99: // 백업 오류
                                nCommState = (int)E_STATE.STATE_BACKUP_ERROR;
                                break;

                            default:
                                nCommState = nData;
                                break;
                        }
                        break;

                    case (byte)ANSWER.ACK:
                        // nNo 1 marks a positive reply, against 0 in the NACK and empty cases.
                        dateInfo.nNo = 1;
                        dateInfo.strName = szData;


                        nPos++;

                        nLength = 2;
                        bArrTemp = new Byte[nLength];

                        if (nPos + nLength > nNowSize) break;
                        Buffer.BlockCopy(btNowBuffer, nPos, bArrTemp, 0, nLength); // 실 데이터의 길이

                        szData = Zaldetor.Scale.Language.GetStringOfBuffer(bArrTemp);

                        // Here "FE" becomes STATE_DEBUG and "97" becomes STATE_NO_CONFIG. Other
                        // codes are passed through as numbers, as in the NACK branch.
                        nData = Convert.ToInt32(szData, 16);

                        switch (nData)
                        {
                            case 0x97: // 파라메터(길이 혹은 데이터 자체) 오류
                                nCommState = (int)E_STATE.STATE_NO_CONFIG;
                                break;

                            case 0xFE: // DEBUG Mode
                                nCommState = (int)E_STATE.STATE_DEBUG;
                                break;

                            default:
                                nCommState = nData;
                                break;
                        }
                        break;

                    default:
                        // Any status byte other than ACK or NACK gives STATE_NO_CONFIG, with nNo
                        // and strName left as the new DateInfo has them.
                        nCommState = (int)E_STATE.STATE_NO_CONFIG;
                        break;
                }
            }

            return dateInfo;
        }

        /// <summary>
        /// Joins the reply's pieces in the scale's buffer, as Key does for its replies: 1 once
        /// the ending LF is there, 8 before it, 0 on overflow.
        /// </summary>
        public static int CheckRecvPacket(Byte[] btRecvBuffer, int nRecvSize, ref IConnect scaleConnect)
        {
            // Key writes a data position into this local, but only Key's return value is passed
            // on.
            int nDataPosition = 0;

            return Key.CheckRecvPacket(btRecvBuffer, nRecvSize, ref nDataPosition, ref scaleConnect);
        }

        /// <summary>
        /// Returns a new Depart, not a DateInfo, with nothing read from the buffer and nResult
        /// unchanged.
        /// </summary>
        public static IData Interprete4Delete(int nLanguage, IConnect scaleConnect, Byte[] btRecvBuffer, int nRecvSize, ref int nResult)
        {
            Zaldetor.Scale.Data.Structure.Depart departInfo = new Zaldetor.Scale.Data.Structure.Depart();

            return departInfo;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static Byte[] MakePacket(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            Byte[] arrResult = null;

            // The cast throws InvalidCastException when scaleConnect is not a ScaleDevice.
            switch (((ScaleDevice)scaleConnect).WorkType)
            {
                case CommStateHandler.POPUP_UPLOAD:
                    arrResult = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case CommStateHandler.POPUP_DELETE:
                    arrResult = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case 5001:
                    arrResult = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return arrResult;
        }
    } 
}
