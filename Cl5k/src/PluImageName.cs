/*
 * Builds the request that asks the scale for a PLU's picture file name, as ASCII text plus a line
 * feed, and reports DATA_SENDING. MakePacket routes only the single-upload work type there.
 * SetField fills a Plu_ImageName from individual header fields, keeping the department number and
 * the picture file text and ignoring every other field.
 */
using System;
using System.Collections.Generic;

namespace Cl5k
{
    public static class PluImageName
    {
        /// <summary>
        /// Read through the LibConfig singleton on every access, so it always reflects the current
        /// configuration.
        /// </summary>
        private static int UserLevel { get { return Zaldetor.LibConfig.Instance.UserLevel; } }

        /// <summary>
        /// Calls GetTableSchema on each access instead of keeping a copy.
        /// </summary>
        private static Dictionary<int, Zaldetor.FieldInfo> PluSchema { get { return Zaldetor.LibConfig.Instance.GetTableSchema(DataCtrl.ETable.Plu); } }
        
        /// <summary>
        /// Asks for the picture file of one PLU: "R02A" with the PLU in 6 hex digits and the
        /// department in 2, then LF. The scale answers with "W02A".
        /// </summary>
        public static byte[] Make4UploadOne(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btCommand = null;
            byte[] btTemp = null;

            // Direct cast: send data of any other type throws InvalidCastException.
            Zaldetor.Scale.Data.Structure.Plu_ImageName csImageName = (Zaldetor.Scale.Data.Structure.Plu_ImageName)sendData;

            // PLU 255 in department 3 gives "R02A0000FF,03". X6 and X2 set minimum widths only, so
            // larger numbers produce more digits.
            string strSend = string.Format("R02A{0:X6},{1:X2}", csImageName.nPLU, csImageName.nDepart);
            btTemp = Zaldetor.Scale.Language.GetBufferAsCodePage(strSend, nLanguage);
            // One extra byte is allocated for the LF terminator that follows the encoded text.
            btCommand = new byte[btTemp.Length + 1];
            Buffer.BlockCopy(btTemp, 0, btCommand, 0, btTemp.Length);
            btCommand[btTemp.Length] = Zaldetor.SpecialCharacter.LF;

            nResult = Zaldetor.ZALDETORResult.DATA_SENDING;

            return btCommand;
        }

        /// <summary>
        /// Returns 1 for every ID, including ones it does not handle.
        /// </summary>
        private static int SetField(int nCountry, int nLanguage, int nId, int nType, int nSize, byte[] btValue, ref Zaldetor.Scale.Data.Structure.Plu_ImageName clResult)
        {
            int nRst = 1;

            switch (nId)
            {
                case (int)Cl5k.Common.ePLUHEADER.DEPARTMENTNO:
                    // The parsed integer is cast to ushort, so only its low 16 bits are kept.
                    clResult.nDepart = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;

                case (int)Cl5k.Common.ePLUHEADER.INGREDIENTDATATYPE:
                    // The NUL padding of the fixed-size buffer is removed, so the name ends at its
                    // last real character.
                    clResult.strPictureFile = Zaldetor.Scale.Language.GetStringOfBuffer(btValue, nLanguage).Replace("\0", string.Empty);
                    break;
                
                default:
                  break;
            }

            return nRst;
        }
        
        /// <summary>
        /// Moves UPLOADBASIC to UPLOADENDALL and UPLOADENDALL to UPLOADENDSALE; other states come
        /// back unchanged.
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
        /// Picks the builder from the scale's work type; any other work type gives null.
        /// </summary>
        public static byte[] MakePacket(int nLanguage, Zaldetor.IConnect scaleConnect, Zaldetor.Scale.Data.IData sendData, ref int nResult)
        {
            byte[] btCommand = null;

            // A connection that is not a ScaleDevice throws at the cast; any work type other than
            // single upload returns null.
            switch (((Zaldetor.ScaleDevice)scaleConnect).WorkType)
            {
                case Zaldetor.Scale.CommStateHandler.POPUP_UPLOAD:
                    btCommand = Make4UploadOne(nLanguage, scaleConnect, sendData, ref nResult);
                    break;
            }

            return btCommand;
        }
    }
}
