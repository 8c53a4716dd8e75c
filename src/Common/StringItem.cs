namespace SnagitCommonDotNet.Registry
{
    /// <summary>
    /// The registry's text values.
    /// </summary>
    public enum StringItem
    {
        SnagItLibraryLocation,
        LibraryLocation,
        IndexedLibraryLocation,
        LastRanVersion
    }
}
