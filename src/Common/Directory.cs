using System.IO;

namespace SnagitCommonDotNet.Utilities
{
    /// <summary>
    /// Folder helpers.
    /// </summary>
    public static class Directory
    {
        /// <summary>
        /// True for a UNC path or a path on a mapped network drive.
        /// </summary>
        public static bool PathIsNetworkPath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            if (path.StartsWith(@"\\"))
            {
                return true;
            }
            if (path.Length >= 2 && path[1] == ':' && char.IsLetter(path[0]))
            {
                return new DriveInfo(path.Substring(0, 1)).DriveType == DriveType.Network;
            }
            return false;
        }
    }
}
