using System;

namespace Library.UI
{
    /// <summary>
    /// Tells whether the library folder itself changed or only the files in it.
    /// </summary>
    public class LibraryStoreChangedEventArgs : EventArgs
    {
        public bool DirectoryChanged { get; set; }
    }
}
