/*
 * Three trace message classes share one shape. Each has a private helper that steps an upload-all
 * state, and a MakePacket that sends popup uploads to its Make4UploadOne, which returns null
 * without touching nResult. Any other work type yields null. The classes hold no state and do not
 * call one another.
 */
using CL5KLOG;

namespace Cl5k
{
    //D45F18
    public static class KTraceSlaught
    {
        /// <summary>
        /// Advances the upload-all state by one step: UPLOAD_ALL_RUNNING becomes
        /// UPLOAD_ALL_END_WAIT and UPLOAD_END becomes NORMAL. Any other value is returned
        /// unchanged.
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

        // 업로드만 있다 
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

            // The connection must be a ScaleDevice, or the cast throws InvalidCastException. A
            // null connection also throws before the switch.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }

    /// <summary>
    /// Same layout as KTraceSlaught. A popup upload is the only work type it handles.
    /// </summary>
    public static class Slaught
    {
        /// <summary>
        /// UPLOAD_ALL_RUNNING becomes UPLOAD_ALL_END_WAIT and UPLOAD_END becomes NORMAL. For
        /// example, passing NORMAL returns NORMAL.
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

        // 업로드만 있다 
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

            // Casting to ScaleDevice throws InvalidCastException for any other connection type,
            // and a null connection throws too.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }

    /// <summary>
    /// Same layout as the two classes above, handling only a popup upload.
    /// </summary>
    public static class KTraceHarmful
    {
        /// <summary>
        /// Steps UPLOAD_ALL_RUNNING to UPLOAD_ALL_END_WAIT and UPLOAD_END to NORMAL. Other states
        /// are returned as given.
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

        // 업로드만 있다 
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

            // The cast needs a ScaleDevice. Other connection types throw InvalidCastException, and
            // a null connection throws as well.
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
