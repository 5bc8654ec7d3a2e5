namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A keypad download of the older kind (data code 3): which parts are still to be sent, and
    /// which of the five PLU categories are used. The sub-data is the key type.
    /// </summary>
    public class Key : IData
    {
        public class PLUCategory
        {
            public bool blUseCategory;
        }

        public int nNo;
        public int nSelfMetrixType;

        public bool m_blSendFunction;
        public bool m_blSendPlu;
        public bool m_blSendClerk;
        public bool m_blSendDesign;
        public bool m_blSendProduct;

        public PLUCategory[] arrPLUCategory = new PLUCategory[5];

        private int m_nSubData;

        public Key()
        {
            for (int i = 0; i < arrPLUCategory.Length; i++)
            {
                arrPLUCategory[i] = new PLUCategory();
            }
        }

        public void SetSubData(int nSubData)
        {
            m_nSubData = nSubData;
        }

        public int GetCode()
        {
            return 3;
        }

        public int GetSubData()
        {
            return m_nSubData;
        }
    }
}
