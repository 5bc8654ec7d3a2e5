namespace Zaldetor.Scale.Data
{
    /// <summary>
    /// A record moved to or from the scale: its data code, and a sub-code such as the model or
    /// protocol it is written for.
    /// </summary>
    public interface IData
    {
        int GetCode();
        int GetSubData();
    }
}
