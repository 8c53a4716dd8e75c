namespace SnagitCommonDotNet.Settings
{
    /// <summary>
    /// Holds the application's settings and saves them.
    /// </summary>
    public interface IAppSettingsProvider
    {
        AppSettings Settings { get; }

        void Save();
    }
}
