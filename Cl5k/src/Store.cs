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
    /// Holds the store upload helpers. Only ACK continues, and END is kept as it is.
    /// </summary>
    public static class Store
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
                case (int)E_STATE.STATE_TERM: // 전체 종료
                    nNewState = (int)E_STATE.STATE_RETRY_LAST_COMMU; // 전송 시작을 재요청
                    break;

                case (int)E_STATE.STATE_ACK:    // 긍정 응답 후
                    nNewState = (int)E_STATE.STATE_SEND; // 전송 계속
                    break;
            }

            return nNewState;
        }  
        #endregion

        /// <summary>
        /// Returns null and leaves nResult unchanged.
        /// </summary>
        public static Byte[] Make4UploadOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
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
            }

            return arrResult;
        }
    } 
}
