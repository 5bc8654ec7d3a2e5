namespace Zaldetor.Scale.Data.Structure
{
    public static class PluRecord
    {
        /// <summary>
        /// The scale models and record kinds a frame is written for.
        /// </summary>
        public enum DataType
        {
            POSCALE = 1,
            CL5K = 5,
            LP17 = 17,
            CL5000 = 5000,
            CL5000J = 5001,
            CL5200 = 5200,
            CL5210 = 5210,
            CL5500 = 5500,
            CL7200 = 7200,
            HOTKEY = 9001,
            TARE = 9002,
            TIMESERVER = 9003,
        }
    }
}
