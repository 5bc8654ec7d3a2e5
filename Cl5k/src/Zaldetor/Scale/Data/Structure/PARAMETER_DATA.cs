using System.Collections.Generic;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// The scale's setting parameters: the ids read in a special way, and where a parameter that
    /// is a bit field sits inside its value.
    /// </summary>
    public static class PARAMETER_DATA
    {
        public enum SPECIALCASE4INT
        {
            ZERODIVIER = 1000,
        }

        public enum FLAGTYPE
        {
            BIT8 = 8,
            BIT32 = 32,
        }

        public class ParameterInfo
        {
            public byte bBitFlag;
            public byte bStartBit;
            public byte bCountBit;
        }

        /// <summary>
        /// The bit-field parameters by id; none is listed yet.
        /// </summary>
        public static Dictionary<ushort, ParameterInfo> dicParameterList = new Dictionary<ushort, ParameterInfo>();
    }
}
