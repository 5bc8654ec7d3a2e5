using Zaldetor.Interpreter;

namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// The picture file the scale holds for one PLU.
    /// </summary>
    public class Plu_ImageName : IData
    {
        public ushort nDepart;
        public uint nPLU;
        public string strPictureFile;

        public int GetCode()
        {
            return (int)E_DATA_SCHEMA.IMAGE_NAME;
        }

        public int GetSubData()
        {
            return 0;
        }
    }
}
