namespace Cl5k
{
    /// <summary>
    /// Builds symbol messages; the upload and delete builders return null.
    /// </summary>
    public static class Symbol
    {
        /// <summary>
        /// Upload-all running becomes end-wait, upload end becomes normal, and other states are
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

        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }

        public static byte[] Make4Delete(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btData = null;
            return btData;
        }
    }
    //D45F19 심볼
}
