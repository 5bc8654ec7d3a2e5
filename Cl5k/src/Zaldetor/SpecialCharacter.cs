namespace Zaldetor
{
    public static class SpecialCharacter
    {
        /// <summary>
        /// Ends every command line sent to the scale and every reply line it sends back.
        /// </summary>
        public const byte LF = 0x0A;
    }
}
