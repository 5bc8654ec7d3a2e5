using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A sale the scale reports in protocol 33 (51): protocol 03's record with a clerk, the sale
    /// date, the overridden price and the first name line.
    /// </summary>
    public class TransactionRecordV03 : IData
    {
        #region Header

        public int ScaleID, DepartmentID, ScaleLock, Port, ServiceType, TailNumber;
        public byte[] EthernetIP;

        #endregion

        #region Sale

        public byte bTransactionType, bScaleID, bPLUType, bDept;
        public uint nPLU, nWeight, nUnitPrice, nVolume, nDiscountVolume, nTransactionCounter;
        public ushort nQty, nPCS;
        public int nStatusNegative, nStatusReturn, nStatusVoid, nStatusPrepack, nStatusLabel, nStatusOverride, nStatusAdd, nStatusNoVoid;

        public int Clerk, DataNumber, nCode;
        public byte bSerialNo, bGroup, bClerk, bTaxType, bTaxNumber, nStatus2, bIndividualNoIndex;
        public uint nTax, nTicketNumber, nOverriddenPrice;
        public ushort nWeightUnit, nCreditCustomerNo;

        // The reader copies as many bytes as each array holds.
        public byte[] bArrSaleDate = new byte[3];
        public byte[] bArrName1 = new byte[40];

        #endregion

        private int m_nSubData;

        /// <summary>
        /// Keeps the protocol the sale came in, which the answer is then written for.
        /// </summary>
        public void SetSubData(int nSubData)
        {
            m_nSubData = nSubData;
        }

        public int GetCode()
        {
            return (int)E_INTERFACE.SALE;
        }

        public int GetSubData()
        {
            return m_nSubData;
        }
    }
}
