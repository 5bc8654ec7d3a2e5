using System.Collections.Generic;

using SerializeableKeyPad;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// The keys of a keypad, moved one page at a time (data code 3001).
    /// </summary>
    public class KeyV2KeyData : IData, ISeq
    {
        public SerializableKeypad KeyData;

        private List<SerializeablePageData> m_listPage = new List<SerializeablePageData>();

        /// <summary>
        /// Takes every page the keypad holds, category by category in code order.
        /// </summary>
        public KeyV2KeyData(SerializableKeypad keyData)
        {
            KeyData = keyData;

            foreach (SerializableCategoryData category in keyData.KeypadData.CategoryData)
            {
                if (category == null || category.PageData == null)
                {
                    continue;
                }

                foreach (SerializeablePageData page in category.PageData)
                {
                    if (page != null)
                    {
                        m_listPage.Add(page);
                    }
                }
            }
        }

        public int GetCode()
        {
            return 3001;
        }

        public int GetSubData()
        {
            return 0;
        }

        /// <summary>
        /// The page at nIndex, or null past the end.
        /// </summary>
        public object GetSeqData(int nIndex)
        {
            return IsAvailable(nIndex) ? m_listPage[nIndex] : null;
        }

        public bool IsAvailable(int nIndex)
        {
            return nIndex >= 0 && nIndex < m_listPage.Count;
        }
    }
}
