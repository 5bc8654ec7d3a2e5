using Zaldetor.Scale.Data;

namespace Zaldetor
{
    /// <summary>
    /// The state of one scale connection: what is being moved (WorkType, WorkData), how far a
    /// transfer has got, and the buffer in which a reply that arrives in pieces is joined.
    /// </summary>
    public class ScaleDevice : IConnect
    {
        #region Public Members

        public int WorkType;
        public int WorkData;

        public int SendCountInOneStep;
        public int SendStep;
        public int TotalSendCount;
        public int SendKeyCategory;

        /// <summary>
        /// The keypad receive path copies this buffer into one of 10240 bytes, so it is no longer.
        /// </summary>
        public byte[] m_arrRecvBuffer = new byte[10240];
        public int m_nRecvCurSize;
        public int m_nRecvExpectSize;

        public ScaleInfo ScaleInfo;
        public TempData TempData = new TempData();

        #endregion

        private int m_nKind;

        public ScaleDevice(int nKind, int nModel)
        {
            m_nKind = nKind;
            ScaleInfo = new ScaleInfo(nModel);
        }

        public int GetKind()
        {
            return m_nKind;
        }
    }

    /// <summary>
    /// What the scale reported about itself.
    /// </summary>
    public class ScaleInfo
    {
        private int m_nModel;

        public ScaleInfo(int nModel)
        {
            m_nModel = nModel;
        }

        public int GetModel()
        {
            return m_nModel;
        }
    }

    /// <summary>
    /// The data that the transfer in progress is moving; the caller keeps arrData[0] on it.
    /// </summary>
    public class TempData
    {
        public IData[] arrData = new IData[1];
    }
}
