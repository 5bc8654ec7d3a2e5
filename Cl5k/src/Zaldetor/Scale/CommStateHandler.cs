namespace Zaldetor.Scale
{
    /// <summary>
    /// Communication states, work types (ScaleDevice.WorkType) and the keypad control work.
    /// </summary>
    public static class CommStateHandler
    {
        public const int STATE_READY = 1;
        public const int STATE_UPLOAD = -101;
        public const int STATE_CONTINUE = -99;
        public const int STATE_UPLOAD_EXIST_NEXT_SEND_DATA = 1;

        public const int POPUP_DOWNLOAD = 1000;
        public const int POPUP_UPLOAD = 2000;
        public const int POPUP_ALLUPLOAD = 2001;
        public const int POPUP_DELETE = 5000;

        /// <summary>
        /// The WorkData under which the keypad's categories are read (the category data code).
        /// </summary>
        public const int CTRL_KEY_GET_KEYPAD_CTRL = 3003;
    }
}
