using System.IO;

namespace Library
{
    /// <summary>
    /// Helpers for paths in the library folder.
    /// </summary>
    public static class LibraryUtils
    {
        public static bool IsLibraryFile(string path) => FileType.FromString(Path.GetExtension(path)) != null;
    }
}
