namespace Zaldetor.Scale
{
    /// <summary>
    /// Communication states. They share nCommState with the raw codes of the scale's replies
    /// (0 to 255), so they are numbered apart from them.
    /// </summary>
    public enum E_STATE
    {
        STATE_TERM = -300,
        STATE_RETRY_LAST_COMMU,
        STATE_ACK,
        STATE_SEND,
        STATE_END,
        STATE_NO_SEARCH,
        STATE_NO_CONFIG,
        STATE_BACKUP_ERROR,
        STATE_DEBUG,
    }
}
