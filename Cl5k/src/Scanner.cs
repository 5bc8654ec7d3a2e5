/*
 * Builds scanner packets through an instance. MakePacket reads the connection's work type and, for
 * a popup upload, returns what Make4UploadOne returns, which is null with nResult untouched. A
 * private helper steps an upload-all communication state.
 */
using Zaldetor.Scale.Data.Structure;
using CL5KLOG;

namespace Cl5k
{
    /// <summary>
    /// Builds scanner messages. The user level is stored but not used.
    /// </summary>
    class Scanner
    {
        int UserLevel;
        public Scanner(int nUserLevel)
        {
            UserLevel = nUserLevel;
        }
        /// <summary>
        /// Maps UPLOAD_ALL_RUNNING to UPLOAD_ALL_END_WAIT and UPLOAD_END to NORMAL. Every other
        /// state comes back unchanged. The helper reads no instance data.
        /// </summary>
        private int ChangeStateForUploadAll(int nCommState)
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


        //업로드(C45F28)
        public byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
           
            return btData;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            // An IConnect that is not a ScaleDevice throws InvalidCastException, and a null
            // connection throws as well.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }
}
