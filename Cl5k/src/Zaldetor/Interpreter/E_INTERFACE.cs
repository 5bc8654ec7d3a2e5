namespace Zaldetor.Interpreter
{
    /// <summary>
    /// The command of an 'i' packet, the two hex digits after 'i'. A sale record answers SALE
    /// from its GetCode.
    /// </summary>
    public enum E_INTERFACE
    {
        BASE = 0x00,
        BACKUP = 0x10,
        UPDATE = 0x20,
        SYSTEM = 0x30,
        SALE = 52,
    }
}
