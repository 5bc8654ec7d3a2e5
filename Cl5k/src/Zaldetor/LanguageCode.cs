namespace Zaldetor
{
    /// <summary>
    /// Country codes that change how a field is read.
    /// </summary>
    public static class LanguageCode
    {
        public const int KOREA = 82;
    }
}
