/*
 * Dispatches packet building for traceability data on the scale device's work type. The only
 * handled work type, single upload, leads to a builder that returns null. So the result is always
 * null, and nResult is never written.
 */
namespace Cl5k
{
    public static class KrTraceability
    {
        /// <summary>
        /// Moves UPLOADBASIC to UPLOADENDALL and UPLOADENDALL to UPLOADENDSALE; other states pass
        /// through unchanged.
        /// </summary>
        private static int ChangeStateForUploadAll(int nCommState)
        {
            int cChangeState = nCommState;

            switch (nCommState)
            {
                case Zaldetor.Scale.STATE.UPLOADBASIC:
                    cChangeState = Zaldetor.Scale.STATE.UPLOADENDALL;
                    break;

                case Zaldetor.Scale.STATE.UPLOADENDALL:
                    cChangeState = Zaldetor.Scale.STATE.UPLOADENDSALE;
                    break;
            }

            return cChangeState;
        }
        
        /// <summary>
        /// No frame is built; the method returns null without setting nResult.
        /// </summary>
        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            return btrst;
        }

        /// <summary>
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btrst = null;

            // Casting rather than using 'as' means a non-ScaleDevice connection throws here
            // instead of reaching the default.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btrst = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btrst;
        }
    }
}
