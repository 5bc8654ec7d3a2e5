using SerializeableKeyPad;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// Keypad data moved one item at a time under its data code: 3002 pages, 3003 categories,
    /// 3004 category codes, 3005 page codes (each an int), 3006 the delete of every category, and,
    /// when the keypad is read back, 1003 the PLUs whose image names are asked for.
    /// </summary>
    public class KeyV2SendData : IData, ISeq
    {
        private int m_nCode;
        private object[] m_arrData;

        public KeyV2SendData(int nCode, params object[] arrData)
        {
            m_nCode = nCode;
            m_arrData = arrData;
        }

        public int GetCode()
        {
            return m_nCode;
        }

        public int GetSubData()
        {
            return 0;
        }

        /// <summary>
        /// The item at nIndex, or null past the end.
        /// </summary>
        public object GetSeqData(int nIndex)
        {
            return IsAvailable(nIndex) ? m_arrData[nIndex] : null;
        }

        public bool IsAvailable(int nIndex)
        {
            return nIndex >= 0 && nIndex < m_arrData.Length;
        }

        /// <summary>
        /// A keypad of type 8 has 128-key pages, which only scale type 4 sends in 64-key steps;
        /// every other keypad goes out as scale type 2.
        /// </summary>
        public static int GetScaleType(SerializableKeypadData keypad)
        {
            return keypad.Type == 8 ? 4 : 2;
        }

        public static byte GetKeyLayout(SerializableKeypadData keypad)
        {
            return (byte)keypad.Type;
        }
    }
}
