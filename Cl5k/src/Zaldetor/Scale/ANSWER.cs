namespace Zaldetor.Scale
{
    /// <summary>
    /// The letter after ':' in a reply: 'O' for accepted, 'E' for an error code.
    /// </summary>
    public enum ANSWER
    {
        ACK = 'O',
        NACK = 'E',
    }
}
