namespace Zaldetor.Interpreter
{
    /// <summary>
    /// The kind of an 'i' packet, the three hex digits after 'F'.
    /// </summary>
    public enum E_SYSTEM_KIND
    {
        TRANSACTION = 0x070,
        HARDWARE_INFO,
        NETWORK_INFO,
        HEART_BIT,
    }
}
