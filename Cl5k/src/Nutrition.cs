namespace Cl5k 
{
    using System;

    using Zaldetor;
    using Zaldetor.Scale;
    using Zaldetor.Scale.Parser;
    using Zaldetor.Scale.Data;
    using Zaldetor.Scale.Data.Structure;
    using Zaldetor.Scale.Data.Join;
    
    /// <summary>
    /// Holds the nutrition upload helpers that the dispatcher in LibCl5k calls through MakePacket.
    /// </summary>
    public static class Nutrition
    {
        #region Logic
        /// <summary>
        /// 전체 데이터 등록  상태머신을 계산한다.(UploadAll 관련)
        /// </summary>
        /// <param name="nCommState"></param>
        /// <returns></returns>
        private static int ChangeStateForUploadAll(int nCommState)
        {
            int nNewState = nCommState;

            switch (nCommState)
            {
                // A finished session is not treated as done here; it asks for the last exchange to
                // be repeated.
                case (int)E_STATE.STATE_TERM: // 전체 종료
                    nNewState = (int)E_STATE.STATE_RETRY_LAST_COMMU; // 전송 시작을 재요청
                    break;

                case (int)E_STATE.STATE_ACK:    // 긍정 응답 후
                // Unlike Origin and Store, STATE_END also continues sending here, so an end reply
                // does not stop the upload.
                case (int)E_STATE.STATE_END:
                    nNewState = (int)E_STATE.STATE_SEND; // 전송 계속
                    break;
            }

            return nNewState;
        }  
        #endregion

        /// <summary>
        /// 단축상품 하나 데이터 등록을 위한 패킷을 생성하여 준다.
        /// </summary>
        /// <param name="nLanguage"></param>
        /// <param name="scaleConnect"></param>
        /// <param name="sendData"></param>
        /// <param name="nResult"></param>
        /// <returns></returns>
        public static Byte[] Make4UploadOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            // Returns null and leaves nResult as it was, so callers must handle a null packet.
            Byte[] arrResult = null;

            return arrResult;
        }

        /// <summary>
        /// 전체 삭제를 수행한다.
        /// </summary>
        /// <param name="nLanguage"></param>
        /// <param name="scaleConnect"></param>
        /// <param name="sendData"></param>
        /// <param name="nResult"></param>
        /// <returns></returns>
        public static Byte[] Make4Delete(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            // Returns null without touching nResult.
            Byte[] arrResult = null;

            return arrResult;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static Byte[] MakePacket(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            Byte[] arrResult = null;

            switch (((ScaleDevice)scaleConnect).WorkType)
            {
                case CommStateHandler.POPUP_UPLOAD:
                    arrResult = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
                case 5001:
                    arrResult = Make4Delete(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return arrResult;
        }
    } 
}
