namespace SnagitCommonDotNet.Settings
{
    /// <summary>
    /// The application's saved settings.
    /// </summary>
    public class AppSettings
    {
        public string LibraryDirectory { get; set; }
    }
}
