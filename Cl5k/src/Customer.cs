/*
 * Builds send packets for customer data. MakePacket reads the work type from the scale connection
 * and, for a popup upload, calls Make4UploadOne, which returns null and leaves nResult as passed.
 * ChangeStateForUploadAll is a private helper that moves an upload-all communication state forward
 * by one step.
 */
using Zaldetor.Scale.Data.Structure;

namespace Cl5k
{
    public static class Customer
    {
        /// <summary>
        /// Maps UPLOAD_ALL_RUNNING to UPLOAD_ALL_END_WAIT and UPLOAD_END to NORMAL. Every other
        /// state comes back unchanged.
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

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;

            // The cast needs the connection to be a ScaleDevice. Any other IConnect throws
            // InvalidCastException, and a null connection also throws.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }
    //D41F19
}
