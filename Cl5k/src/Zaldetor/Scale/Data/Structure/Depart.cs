using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// A department record; the department builders read its number.
    /// </summary>
    public class Depart : IData
    {
        public int nNo;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.DEPARTMENT;
        }

        public int GetSubData()
        {
            return 0;
        }
    }
}
