/*
 * Builds byte packets for a scale connection. MakePacket reads the connection's work type and, for
 * the upload-one case, passes the language, connection, data and result reference to
 * Make4UploadOne. A private helper maps the ready and continue communication states to their
 * upload counterparts.
 */
namespace Cl5k
{
    using Zaldetor;
    using Zaldetor.Elm;
    using Zaldetor.Scale;
    using Zaldetor.Scale.Data;
    using Zaldetor.Util;

    public static class Clerk
    {
        /// <summary>
        /// Any state other than the two matched ones is returned unchanged.
        /// </summary>
        private static int ChangeStateForUploadAll(int nCommState)
        {
            switch (nCommState)
            {
                case CommStateHandler.STATE_READY:
                    return CommStateHandler.STATE_UPLOAD;

                case CommStateHandler.STATE_CONTINUE:
                    return CommStateHandler.STATE_UPLOAD_EXIST_NEXT_SEND_DATA;
            }
            return nCommState;
        }

        public static byte[] Make4UploadOne(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] buffer = null;
            return buffer;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, IConnect scaleConnect, IData sendData, ref int nResult)
        {
            byte[] buffer = null;

            // The connection must be a ScaleDevice. Any other IConnect throws
            // InvalidCastException, and null throws NullReferenceException when WorkType is read.
            switch (((ScaleDevice)scaleConnect).WorkType)
            {
                case CommStateHandler.POPUP_UPLOAD:
                    // nResult goes by reference, so a result code the builder writes reaches
                    // MakePacket's caller.
                    buffer = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return buffer;
        }
    }
}
