namespace Zaldetor.Scale
{
    /// <summary>
    /// The steps of an upload of every record of a table.
    /// </summary>
    public static class STATE
    {
        public const int UPLOADBASIC = 1;
        public const int UPLOADENDALL = 2;
        public const int UPLOADENDSALE = 3;
    }
}
