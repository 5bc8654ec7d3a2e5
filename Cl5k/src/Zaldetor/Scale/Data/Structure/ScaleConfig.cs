using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// The scale's model text as its reply gives it.
    /// </summary>
    public class ScaleConfig : IData
    {
        public int nNo;
        public string strName;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.SCALE_SETUP;
        }

        public int GetSubData()
        {
            return 0;
        }
    }
}
