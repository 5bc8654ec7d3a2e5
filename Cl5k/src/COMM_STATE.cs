namespace Cl5k
{
    /// <summary>
    /// The states of an upload of every record, as the ChangeStateForUploadAll helpers step them.
    /// </summary>
    public enum COMM_STATE
    {
        NORMAL,
        UPLOAD_ALL_RUNNING,
        UPLOAD_ALL_END_WAIT,
        UPLOAD_END,
    }
}
