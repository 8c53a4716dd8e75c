using Library.UI;
using System;
using System.Threading;

namespace Library.WindowsSearch
{
    /// <summary>
    /// Sets the store's status from the search service and the kind of library folder, at start and
    /// then every few seconds while status watching is enabled.
    /// </summary>
    internal sealed class WindowsSearchStatusWatcher : ILibraryStoreStatusWatcher, IDisposable
    {
        private const int RefreshIntervalMilliseconds = 5000;

        private readonly ILibraryStore _libraryStore;
        private readonly Func<bool> _isSearchServiceRunning;
        private Timer _timer;

        /// <summary>
        /// A null check of the service means the real Windows Search service.
        /// </summary>
        public WindowsSearchStatusWatcher(ILibraryStore libraryStore, Func<bool> isSearchServiceRunning)
        {
            _libraryStore = libraryStore;
            _isSearchServiceRunning = isSearchServiceRunning ?? WindowsSearchService.IsRunning;
        }

        public void Start()
        {
            Refresh();
            _timer = new Timer(_ =>
            {
                if (_libraryStore.EnableStatusWatching)
                {
                    Refresh();
                }
            }, null, RefreshIntervalMilliseconds, RefreshIntervalMilliseconds);
        }

        public void Refresh()
        {
            if (!_isSearchServiceRunning())
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.Disabled, LibraryStoreStatusDetail.DisabledServiceNotRunning);
            }
            else if (SnagitCommonDotNet.Utilities.Directory.PathIsNetworkPath(_libraryStore.LibraryDirectory))
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.EnabledLimitedFunctionality, LibraryStoreStatusDetail.EnabledNetwork);
            }
            else
            {
                _libraryStore.ChangeStatus(LibraryStoreStatus.EnabledFullFunctionality, LibraryStoreStatusDetail.EnabledFullFeatures);
            }
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }
    }
}
