namespace Zaldetor
{
    /// <summary>
    /// A connection to a scale. The library opens none itself: the caller hands it one, and the
    /// keypad paths read GetKind to tell a ScaleDevice (kinds 1 and 2) from anything else.
    /// </summary>
    public interface IConnect
    {
        int GetKind();
    }
}
