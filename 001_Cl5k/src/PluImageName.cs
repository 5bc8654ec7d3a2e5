using System;
using System.Collections.Generic;

namespace Cl5k
{
    public static class PluImageName
    {
        private static int UserLevel { get { return Zaldetor.LibConfig.Instance.UserLevel; } }

        private static Dictionary<int, Zaldetor.FieldInfo> PluSchema { get { return Zaldetor.LibConfig.Instance.GetTableSchema((int)Cl5k.Language.DataType.PLU); } }
        
        /// <summary>
        /// Copies one PLU field into clResult. It always returns 1, and ids not handled below are
        /// ignored.
        /// </summary>
        private static int SetField(int nCountry, int nLanguage, int nId, int nType, int nSize, byte[] btValue, ref Zaldetor.Scale.Data.Structure.Plu_ImageName clResult)
        {
            int nRst = 1;

            switch (nId)
            {
                case (int)Cl5k.Common.ePLUHEADER.DEPARTMENTNO:
                    // The integer is cast to ushort, so bits above 16 are lost.
                    clResult.nDepart = (ushort)Zaldetor.LibConfig.GetInteager(nType, nSize, btValue);
                    break;

                case (int)Cl5k.Common.ePLUHEADER.INGREDIENTDATATYPE:
                    // Strips NUL padding from the fixed-size buffer so that only the file name
                    // remains.
                    clResult.strPictureFile = Zaldetor.Scale.Language.GetStringOfBuffer(btValue, nLanguage).Replace("\0", string.Empty);
                    break;
                
                default:
                  break;
            }

            return nRst;
        }
        
        /// <summary>
        /// UPLOADBASIC goes to UPLOADENDALL, UPLOADENDALL goes to UPLOADENDSALE, and other states
        /// stay as they are.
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
    }
}
