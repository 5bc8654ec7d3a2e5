/*
 * Builds department commands for the scale. MakePacket picks a builder from the connection's work
 * type: popup upload goes to Make4UploadOne, which returns null; popup delete goes to
 * Make4DeleteOne for a single department number; work type 5001 goes to Make4DeleteAll. Both
 * delete builders encode a fixed command text with the code page nLanguage into a scratch buffer,
 * append a newline, and return a trimmed copy with nResult set to 1.
 */
using System;

using CL5KLOG;


namespace Cl5k
{
    // C41F17 부서리스트요구기록 이후(CL5 -> Scale)
    class Depart
    {
        /// <summary>
        /// Maps UPLOAD_ALL_RUNNING to UPLOAD_ALL_END_WAIT and UPLOAD_END to NORMAL. Any other
        /// state, for example NORMAL itself, is returned as is.
        /// </summary>
        private static int ChangeStateForUploadAll(int nCommState)
        {
            int nResult = nCommState;
            switch (nCommState)
            {
                case (int)COMM_STATE.UPLOAD_ALL_RUNNING:
                    nResult = (int)COMM_STATE.UPLOAD_ALL_END_WAIT;
                    break;

                case (int)COMM_STATE.UPLOAD_END:
                    nResult = (int)COMM_STATE.NORMAL;
                    break;
            }
            return nResult;
        }

        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }

        //D41F11 서버를 통해서 요청 삭제시에 처리되는 부분.
        public static byte[] Make4DeleteAll(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            byte[] btHeader = null;
            // The scratch buffer is 4096 bytes. The encoded command plus its newline must fit in
            // it, or Buffer.BlockCopy throws.
            byte[] btMakedData = new byte[1024 * 4];
            int nPosition = 0;

            string strData = "";
            
            // The cast throws InvalidCastException if sendData is not a Depart.
            Zaldetor.Scale.Data.Structure.Depart structureDepart = (Zaldetor.Scale.Data.Structure.Depart)sendData;

            //메시지 문구  전체삭제의 경우
            strData = string.Format("C41F20,001");
            btHeader = Zaldetor.Scale.Language.GetBufferAsCodePage(strData, nLanguage);
            Buffer.BlockCopy(btHeader, 0, btMakedData, nPosition, btHeader.Length);
            nPosition = nPosition + btHeader.Length;

            btMakedData[nPosition++] = (byte)'\n';

            // Only the nPosition bytes actually written are copied out, so the result is the
            // encoded command followed by exactly one newline.
            btData = new byte[nPosition];
            Buffer.BlockCopy(btMakedData, 0, btData, 0, nPosition);

            if (btData.Length > 0)
            {
                nResult = 1;
            }
            else
            {
                nResult = 0;
            }

            return btData;
        }


        //D41F11 서버를 통해서 요청 삭제시에 처리되는 부분.사용자환경-삭제버튼 삭제하기위해서는 이 방식으로 할 수밖에 없다.
        public static byte[] Make4DeleteOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            byte[] btHeader = null;
            byte[] btMakedData = new byte[1024 * 4];
            int nPosition = 0;

            string strData = "";
            Zaldetor.Scale.Data.Structure.Depart structureDepart = (Zaldetor.Scale.Data.Structure.Depart)sendData;

            // Department numbers below 1, including 0 and negative values, are rejected before any
            // bytes are built. nResult gets SEND_DATA_ERROR and null is returned.
            if (structureDepart.nNo < 1)
            {
                nResult = Zaldetor.ZALDETORResult.SEND_DATA_ERROR;
                return btData;
            }

            //메시지 문구  하나만 삭제의 경우
            strData = string.Format("C41F21,01{0:X4}", structureDepart.nNo);
            btHeader = Zaldetor.Scale.Language.GetBufferAsCodePage(strData, nLanguage);
            Buffer.BlockCopy(btHeader, 0, btMakedData, nPosition, btHeader.Length);
            nPosition = nPosition + btHeader.Length;

            btMakedData[nPosition++] = (byte)'\n';

            btData = new byte[nPosition];
            Buffer.BlockCopy(btMakedData, 0, btData, 0, nPosition);

            if (btData.Length > 0)
            {
                nResult = 1;
            }
            else
            {
                nResult = 0;
            }

            return btData;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            // The cast needs a ScaleDevice connection. Any other IConnect throws
            // InvalidCastException, and a null connection throws as well.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case Zaldetor.Scale.CommStateHandler.POPUP_DELETE:
                    btData = Make4DeleteOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case 5001:
                    btData = Make4DeleteAll(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }
}
