using Library.UI;
using System;
using System.IO;

namespace Library.WindowsSearch
{
    /// <summary>
    /// Watches the library folder itself and tells the store when a file in it is created, changed,
    /// deleted or renamed.
    /// </summary>
    internal sealed class LibraryStoreFallbackChangeNotifier : ILibraryStoreChangeNotifier, IDisposable
    {
        private readonly ILibraryStore _libraryStore;
        private FileSystemWatcher _watcher;

        public LibraryStoreFallbackChangeNotifier(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        /// <summary>
        /// Drops the old watcher and watches the current folder, when it exists.
        /// </summary>
        public void StoreDirectoryChanged()
        {
            Dispose();
            string directory = _libraryStore.LibraryDirectory;
            if (Directory.Exists(directory))
            {
                _watcher = new FileSystemWatcher(directory);
                _watcher.Created += OnFileChanged;
                _watcher.Changed += OnFileChanged;
                _watcher.Deleted += OnFileChanged;
                _watcher.Renamed += OnFileChanged;
                _watcher.EnableRaisingEvents = true;
            }
        }

        private void OnFileChanged(object sender, FileSystemEventArgs e)
        {
            _libraryStore.NotifyStoreChanged();
        }

        public void Dispose()
        {
            _watcher?.Dispose();
            _watcher = null;
        }
    }
}
