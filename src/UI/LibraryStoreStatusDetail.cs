namespace Library.UI
{
    /// <summary>
    /// Why the library store has its status.
    /// </summary>
    public enum LibraryStoreStatusDetail
    {
        DisabledServiceNotRunning,
        EnabledNetwork,
        EnabledFullFeatures
    }
}
