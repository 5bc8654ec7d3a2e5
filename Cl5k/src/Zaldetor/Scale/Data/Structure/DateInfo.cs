using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// The scale's date as its reply gives it: nNo 1 for a reply that was accepted, 0 otherwise.
    /// </summary>
    public class DateInfo : IData
    {
        public int nNo;
        public string strName;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.SCALEDATE;
        }

        public int GetSubData()
        {
            return 0;
        }
    }
}
