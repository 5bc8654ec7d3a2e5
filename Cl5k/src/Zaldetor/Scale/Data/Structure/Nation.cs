using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A nation record: its number and name.
    /// </summary>
    public class Nation : IData
    {
        public int nNo;
        public string strName;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.NATION;
        }

        public int GetSubData()
        {
            return 0;
        }
    }
}
