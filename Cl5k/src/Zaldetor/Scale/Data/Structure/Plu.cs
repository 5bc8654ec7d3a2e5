/*
 * Holds one PLU record as public fields typed ushort, uint, byte or string, which the caller fills
 * and reads directly. As an IData it reports the LABEL_NO code of E_DATA_SCHEMA and a sub-code of
 * zero.
 */
using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A PLU record, with its fields in the widths the scale stores them.
    /// </summary>
    public class Plu : IData
    {
        public int nPLU;

        public ushort nDepart, nTaxNo, nGroup, nTareNo, nPieces, nSellTime, nPackDate, nPackTime, nProduceDate, nCookDate;
        public ushort nIngredient, nTraceability, nPicture, nBonus, nOrigin, nLinkPLUCount, nLinkPLUDept1, nLinkPLUDept2;
        public ushort nCouplePLUDept, nNutrifact, nRefPLUDept, nLabel1, nLabel2, nBarcode1, nBarcode2, nSaleMSG, nDirectSize;

        /// <summary>
        /// Prices, item codes, tares and linked PLU numbers take 32 bits, so they can pass the
        /// 65535 limit of the ushort fields above.
        /// </summary>
        public uint nUnitPrice, nItemCode, nTare, nSellDate, nTareLimit, nPerTare;
        public uint nLinkPLUNo1, nLinkPLUNo2, nCouplePLUNo, nRefPLUNo, nSpecialPrice, nFixWeight;

        /// <summary>
        /// Types, units, flags and font sizes are single bytes, so each holds 0 to 255.
        /// </summary>
        public byte nPLUType, nWeightUnit, nQuatSymbol, nPriceType;
        public byte nNameFontSize1, nNameFontSize2, nNameFontSize3, nNameFontSize4, nNameFontSize5, nNameFontSize6, nNameFontSize7, nNameFontSize8;
        public byte nTraceItemFlag, nSellByDateFlag, nSellByTimeFlag, nPackedDateFlag, nPackedTimeFlag;

        public string strPrefix, strName1, strName2, strName3, strName4, strName5, strName6, strName7, strName8;
        public string strBarcodeEx, strDirectIngredient, strPictureFile;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.LABEL_NO;
        }

        public int GetSubData()
        {
            // Zero, because this record sets no model or protocol variant.
            return 0;
        }
    }
}
