using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A sale the scale reports in protocol 40 (64), with its dates, barcode and individual
    /// number.
    /// </summary>
    public class TransactionRecordV04 : IData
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
        public byte bSlaughterHouseNo, bReserved;

        // The reader copies 2, 3 and 20 bytes into the prefix, sale date and barcode, and as many
        // bytes as each of the others holds.
        public byte[] bArrPrefix = new byte[2];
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
