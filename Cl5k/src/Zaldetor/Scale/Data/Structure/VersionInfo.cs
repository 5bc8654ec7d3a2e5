using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A request for the scale's version; the sub-data is the model (PluRecord.DataType) whose
    /// frame is sent.
    /// </summary>
    public class VersionInfo : IData
    {
        private int m_nSubData;

        public void SetSubData(int nSubData)
        {
            m_nSubData = nSubData;
        }

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.VER_SERIAL;
        }

        public int GetSubData()
        {
            return m_nSubData;
        }
    }
}
