namespace Cl5k
{
    public static class Common
    {
        /// <summary>
        /// PLU field ids, as Plu.SetField numbers them.
        /// </summary>
        public enum ePLUHEADER
        {
            DEPARTMENTNO = 1,
            INGREDIENTDATATYPE = 101,
        }
    }
}
