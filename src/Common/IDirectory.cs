using System.IO;

namespace SnagitCommonDotNet.Utilities.Wrappers
{
    /// <summary>
    /// The folder calls of System.IO.Directory, behind an interface.
    /// </summary>
    public interface IDirectory
    {
        bool Exists(string path);

        string[] GetFiles(string path, string searchPattern, SearchOption searchOption);
    }
}
