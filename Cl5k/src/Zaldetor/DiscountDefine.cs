using System.Collections.Generic;

namespace Zaldetor
{
    /// <summary>
    /// Which scale discount code stands for each PLU type and discount type.
    /// </summary>
    public static class DiscountDefine
    {
        public class DiscTypeInfo
        {
            public int DiscType;
            public int PluType;
            public int CL5xCode;
        }

        public static List<DiscTypeInfo> mapDiscTypeInfo = new List<DiscTypeInfo>();
    }
}
