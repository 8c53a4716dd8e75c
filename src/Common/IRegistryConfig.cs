namespace SnagitCommonDotNet.Registry
{
    /// <summary>
    /// Reads and writes the application's registry values.
    /// </summary>
    public interface IRegistryConfig
    {
        string GetValue(StringItem item);

        bool GetValue(BoolItem item);

        void SetValue(StringItem item, string value);
    }
}
