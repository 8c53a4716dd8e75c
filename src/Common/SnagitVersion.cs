using System;

namespace SnagitCommonDotNet
{
    /// <summary>
    /// The application's version, read from this assembly's version.
    /// </summary>
    public static class SnagitVersion
    {
        private static readonly Version _version = typeof(SnagitVersion).Assembly.GetName().Version;

        public static int Major => _version.Major;

        public static int Minor => _version.Minor;

        public static int Maintenance => _version.Build;

        public static int Hotfix => _version.Revision;
    }
}
