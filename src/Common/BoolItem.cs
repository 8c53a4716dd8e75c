namespace SnagitCommonDotNet.Registry
{
    /// <summary>
    /// The registry's flags.
    /// </summary>
    public enum BoolItem
    {
        SnagItLibraryLocationConfigured,
        SnagItLibraryLocationConfiguredByUser
    }
}
