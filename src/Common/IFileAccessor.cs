namespace SnagitCommonDotNet.Utilities
{
    /// <summary>
    /// Changes files on disk.
    /// </summary>
    public interface IFileAccessor
    {
        void EditAttributesOfFile(string path, uint attributesToAdd, uint attributesToRemove);
    }
}
