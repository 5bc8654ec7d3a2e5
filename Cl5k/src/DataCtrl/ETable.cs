namespace DataCtrl
{
    /// <summary>
    /// Table numbers, as LibConfig.GetTableSchema takes them.
    /// </summary>
    public static class ETable
    {
        public const int Plu = 1;
    }
}
