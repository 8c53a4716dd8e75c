using System;
using System.Linq;

namespace Library
{
    /// <summary>
    /// A file type the library holds, known by its extension.
    /// </summary>
    public sealed class FileType
    {
        public static readonly FileType SNAGX = new FileType(".snagx");
        public static readonly FileType PNG = new FileType(".png");
        public static readonly FileType JPG = new FileType(".jpg");
        public static readonly FileType MP4 = new FileType(".mp4");

        public static readonly FileType[] All = { SNAGX, PNG, JPG, MP4 };

        private FileType(string extension)
        {
            Extension = extension;
        }

        public string Extension { get; }

        /// <summary>
        /// The type whose extension matches, ignoring case; null for any other extension.
        /// </summary>
        public static FileType FromString(string extension) =>
            All.FirstOrDefault(fileType => string.Equals(fileType.Extension, extension, StringComparison.OrdinalIgnoreCase));

        public static implicit operator string(FileType fileType) => fileType?.Extension;
    }
}
