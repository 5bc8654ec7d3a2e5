using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A sale the scale reports in protocol 09, with a ticket number and clerk in place of protocol
    /// 40's prefix and slaughter house.
    /// </summary>
    public class TransactionRecordV09 : IData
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

        public uint nCode;
        public ushort nTicketNumber;
        public byte bTicketSaleOrder, bClerk;

        // The reader copies 3 and 20 bytes into the sale date and barcode, and as many bytes as
        // each of the others holds.
        public byte[] bArrSystemDate = new byte[6];
        public byte[] bArrSaleDate = new byte[3];
        public byte[] bArrBarCodeData = new byte[20];
        public byte[] bArrIndividualNo = new byte[20];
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
