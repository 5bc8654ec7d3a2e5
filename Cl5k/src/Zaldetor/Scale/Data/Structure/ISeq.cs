namespace Zaldetor.Scale.Data.Structure
{
    /// <summary>
    /// Data that goes to or comes from the scale one item at a time: the transfer asks for the
    /// item at its count, and whether there is one.
    /// </summary>
    public interface ISeq
    {
        object GetSeqData(int nIndex);
        bool IsAvailable(int nIndex);
    }
}
