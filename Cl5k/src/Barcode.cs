namespace Cl5k
{
    using Zaldetor;
    using Zaldetor.Elm;
    using Zaldetor.Scale.Data;
    using Zaldetor.Util;

    public static class Barcode
    {
        /// <summary>
        /// Maps a scale communication state for bulk upload. Success (1) becomes -101, -99 becomes
        /// success (1), and every other state passes through unchanged.
        /// </summary>
        private static int ChangeStateForUploadAll(int nCommState)
        {
            int num = nCommState;
            switch (nCommState)
            {
                case 1:
                    return -101;

                case -99:
                    return 1;
            }
            return num;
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

            switch (((ScaleDevice)scaleConnect).WorkType)
            {
                case 2000:
                    buffer = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return buffer;
        }
    }
}
