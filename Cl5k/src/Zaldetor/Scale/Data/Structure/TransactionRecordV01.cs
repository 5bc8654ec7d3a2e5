using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A sale the scale reports in protocol 03.
    /// </summary>
    public class TransactionRecordV01 : IData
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

        public byte bSerialNo, bGroup, bClerk, bTaxType, bTaxNumber;
        public uint nCode, nTax, nTicketNumber;
        public ushort nWeightUnit, nStatus2, nCreditCustomerNo;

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
