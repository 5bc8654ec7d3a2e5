using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// Which sale totals to clear: the period type and the part of the report.
    /// </summary>
    public class Report_delete : IData
    {
        public int nPeriodType;
        public int nPart;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.SALETOTAL;
        }

        public int GetSubData()
        {
            return 0;
        }
    }
}
