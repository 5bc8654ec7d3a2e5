namespace Zaldetor.Interpreter
{
    /// <summary>
    /// The kind of packet the scale sent, from its first byte.
    /// </summary>
    public enum INTERKIND
    {
        NONE,
        READ,
        WRITE,
        INTERN,
        QUESTION,
        INTERFACE,
        NORMAL,
    }
}
