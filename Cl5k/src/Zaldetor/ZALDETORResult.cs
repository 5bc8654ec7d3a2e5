namespace Zaldetor
{
    /// <summary>
    /// Results that the builders and readers put in nResult.
    /// </summary>
    public static class ZALDETORResult
    {
        public const int OK = 1;
        public const int DATA_SENDING = 1;
        public const int TOTAL_DATA_SENDING_FAIL = 0;
        public const int SEND_DATA_ERROR = -1003;
        public const int MODEL_DATA_ERROR = -97;
    }
}
