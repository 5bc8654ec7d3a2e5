/*
 * Holds the discount lookups and the packet entry point for discounts. Two private helpers
 * translate between a (PLU type, discount type) pair and its code by scanning the shared
 * DiscountDefine.mapDiscTypeInfo table. MakePacket sends popup uploads to Make4UploadOne, which
 * returns null with nResult untouched.
 */
using Zaldetor.Scale.Data.Structure;

using CL5KLOG;

namespace  Cl5k
{

    public static class Discount
    {
        /// <summary>
        /// Numbering starts at 1, so Weight is 1, Count is 2 and Pcs is 3.
        /// </summary>
        public enum PluType
        {
            Weight = 1,
            Count,
            Pcs,
        }
        /// <summary>
        /// Advances UPLOAD_ALL_RUNNING to UPLOAD_ALL_END_WAIT and UPLOAD_END to NORMAL. Other
        /// states pass through.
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

        /// <summary>
        /// The loop never breaks, so when several entries match the pair, the last one's code is
        /// returned. With no match the result is 0.
        /// </summary>
        private static int Get5xCodeFormDiscType(ushort nPluType, ushort nDiscType)
        {
            int nResult = 0;
            foreach (Zaldetor.DiscountDefine.DiscTypeInfo ditem in Zaldetor.DiscountDefine.mapDiscTypeInfo)
            {
                if ((ditem.DiscType == nDiscType) && (ditem.PluType == nPluType))
                {
                    nResult = ditem.CL5xCode;
                }
            }
            return nResult;
        }

        /// <summary>
        /// Reverse lookup by code alone. As above, the last matching entry wins and 0 means no
        /// match. The PLU type of the matching entry is not returned.
        /// </summary>
        private static int GetDiscTypeForm5xCode(ushort n5xCode)
        {
            int nResult = 0;
            foreach (Zaldetor.DiscountDefine.DiscTypeInfo ditem in Zaldetor.DiscountDefine.mapDiscTypeInfo)
            {
                if ( ditem.CL5xCode == n5xCode)
                {
                    nResult = ditem.DiscType;
                  
                }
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

            // An IConnect that is not a ScaleDevice throws InvalidCastException here. A null
            // connection throws too.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btData = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btData;
        }
    }
    //D45F14 할인
}
