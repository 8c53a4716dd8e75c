/*
 * Keeps a media library folder in the Windows Search index and serves the query objects that read
 * that index through Database. The constructor builds the fallback notifier, the status watcher
 * and the crawl scope manager through virtual factory methods, and then starts the watcher.
 * LibraryDirectory stays empty until LoadSettings resolves the folder from registry and app
 * settings in priority order. Setting LibraryDirectory saves the path, adds the folder to the
 * index scope, and then raises change notifications on the UI dispatcher, with status watching
 * turned off until that dispatcher work runs. ChangeStatus stores a new status and notifies the
 * same listeners only when the status or its detail differs.
 */
using Library.LibraryLocation;
using Library.UI;
using SnagitCommonDotNet;
using SnagitCommonDotNet.Registry;
using SnagitCommonDotNet.Settings;
using SnagitCommonDotNet.Utilities;
using SnagitCommonDotNet.Utilities.Wrappers;
using System;
using System.IO;
using System.Linq;
using System.Windows;

namespace Library.WindowsSearch
{
    public class LibraryStore : ILibraryStore
    {
        /// <summary>
        /// Win32 attribute bit that excludes a file from content indexing; EnsureLibraryIndexed
        /// toggles it on each library file to produce attribute changes.
        /// </summary>
        private const uint FileAttributeNotContentIndexed = 0x2000;

        /// <summary>
        /// The LibraryDirectory setter turns this off while the folder changes and restores the
        /// previous value inside its dispatcher callback.
        /// </summary>
        public bool EnableStatusWatching { get; set; } = true;

        /// <summary>
        /// When false, a folder change skips the per-file attribute toggling, but the folder is
        /// still added to the crawl scope and recorded in the registry.
        /// </summary>
        public bool EnableReindexingOnFolderChange { get; set; } = true;

        public event EventHandler<LibraryStoreChangedEventArgs> LibraryStoreChanged;

        public event EventHandler LibraryStoreStatusChanged;

        /// <summary>
        /// Setting this directly raises nothing; ChangeStatus is the path that also notifies
        /// listeners.
        /// </summary>
        public virtual LibraryStoreStatus Status { get; set; } = LibraryStoreStatus.EnabledFullFunctionality;

        public virtual LibraryStoreStatusDetail StatusDetail { get; set; } = LibraryStoreStatusDetail.EnabledFullFeatures;

        /// <summary>
        /// The three factory methods are virtual and run inside this constructor, so an override
        /// executes before a derived constructor body has set its own fields. The watcher is
        /// started only after every field has been assigned.
        /// </summary>
        public LibraryStore(
            IRegistryConfig registryConfig,
            IDirectory directory,
            IFileAccessor fileAccessor,
            ILibraryStoreChangeNotifier libraryStoreChangeNotifier,
            ILibraryLocation libraryLocation,
            IAppSettingsProvider appSettingsProvider)
        {
            _registryConfig = registryConfig;
            _directory = directory;
            _fileAccessor = fileAccessor;
            // Unlike the other collaborators, the database is created here rather than passed in.
            Database = new WindowsSearchDatabase();
            _libraryStoreChangeNotifier = libraryStoreChangeNotifier;
            _libraryLocation = libraryLocation;
            _appSettingsProvider = appSettingsProvider;

            _fallbackLibraryStoreChangeNotifier = CreateFallbackChangeNotifier();

            _statusWatcher = CreateLibraryStoreStatusWatcher();
            _crawlScopeManager = CreateLibraryStoreCrawlScopeManager();
            _statusWatcher.Start();
        }

        /// <summary>
        /// Raises LibraryStoreChanged synchronously on the WPF dispatcher so handlers run on the UI
        /// thread; with no Application the event is not raised at all.
        /// </summary>
        private void InvokeChangeEvent(LibraryStoreChangedEventArgs eventArgs)
        {
            Application.Current?.Dispatcher.Invoke(() =>
            {
                LibraryStoreChanged?.Invoke(this, eventArgs);
            });
        }

        public void ChangeStatus(
            LibraryStoreStatus newStatus,
            LibraryStoreStatusDetail newStatusDetail)
        {
            // Computed before the assignments so it compares against the old values; the new
            // values are stored even when nothing changed.
            bool changed = Status != newStatus || StatusDetail != newStatusDetail;

            Status = newStatus;
            StatusDetail = newStatusDetail;

            if (changed)
            {
                // Notifiers and the status event run synchronously on the UI thread; with no
                // Application the new values are kept but no one is told.
                Application.Current?.Dispatcher.Invoke(() =>
                {
                    _libraryStoreChangeNotifier.StoreDirectoryChanged();
                    _fallbackLibraryStoreChangeNotifier?.StoreDirectoryChanged();
                    LibraryStoreStatusChanged?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        public ITagIconCache CreateTagIconCache() => new TagIconCache(this);

        public ILibraryQuery CreateLibraryQuery() => new LibraryQuery(this);

        public IMediaTypeQuery CreateMediaTypeQuery() => new MediaTypeQuery(this);

        public ITagsQuery CreateTagsQuery() => new TagsQuery(this);

        /// <summary>
        /// An override may return null; every use of the fallback notifier guards with a
        /// null-conditional call.
        /// </summary>
        public virtual ILibraryStoreChangeNotifier CreateFallbackChangeNotifier() => new LibraryStoreFallbackChangeNotifier(this);

        /// <summary>
        /// Goes through the LibraryDirectory setter, so a resolved path that differs from the
        /// current one triggers saving, indexing and notifications, while an equal path does
        /// nothing.
        /// </summary>
        public void LoadSettings()
        {
            LibraryDirectory = GetLibraryDirectoryFromPriorityOrder();
        }

        /// <summary>
        /// Priority: on the first run of a new version with a user-configured registry location,
        /// the deployed location; otherwise the app settings value, then the registry
        /// LibraryLocation, then the deployed location. For example, empty app settings and a set
        /// registry LibraryLocation return that registry value.
        /// </summary>
        private string GetLibraryDirectoryFromPriorityOrder()
        {
            string userDefinedLocation = _registryConfig.GetValue(StringItem.SnagItLibraryLocation);
            bool isUserDefined = _registryConfig.GetValue(BoolItem.SnagItLibraryLocationConfigured)
                || _registryConfig.GetValue(BoolItem.SnagItLibraryLocationConfiguredByUser);

            // IsFirstRunOfCurrentVersion is the first operand, so it runs on every call and writes
            // the current version to the registry whenever it differs; this branch can therefore
            // match at most once per version.
            if (IsFirstRunOfCurrentVersion() &&
                !string.IsNullOrEmpty(userDefinedLocation) && isUserDefined)
            {
                return _libraryLocation.GetDeployedLibraryLocation();
            }

            string location = _appSettingsProvider.Settings.LibraryDirectory;
            if (!String.IsNullOrEmpty(location))
            {
                return location;
            }

            location = _registryConfig.GetValue(StringItem.LibraryLocation);
            if (!String.IsNullOrEmpty(location))
            {
                return location;
            }

            return _libraryLocation.GetDeployedLibraryLocation();
        }

        public void SaveSettings()
        {
            _appSettingsProvider.Save();
        }

        /// <summary>
        /// DirectoryChanged false marks this event as not a folder switch, unlike the event raised
        /// by the LibraryDirectory setter.
        /// </summary>
        public void NotifyStoreChanged()
        {
            InvokeChangeEvent(new LibraryStoreChangedEventArgs { DirectoryChanged = false });
        }

        /// <summary>
        /// Called only from the LibraryDirectory setter, after _libraryDirectory already holds the
        /// new value.
        /// </summary>
        private void EnsureLibraryIndexed()
        {
            // A network folder is detected from the current status detail or from the path itself;
            // either one skips both the scope rule and the reindexing.
            if (StatusDetail == LibraryStoreStatusDetail.EnabledNetwork || SnagitCommonDotNet.Utilities.Directory.PathIsNetworkPath(_libraryDirectory))
            {
                return; // Cannot index network shares
            }

            // Explicitly add the location to the index as opposed to having it there by default
            _crawlScopeManager.AddFoldersToIndex(_libraryDirectory);

            // The registry remembers the last folder whose files were reindexed; a
            // case-insensitive match means that work has already been done.
            string originalLocation = _registryConfig.GetValue(StringItem.IndexedLibraryLocation);
            if (string.IsNullOrEmpty(_libraryDirectory) || _libraryDirectory.Equals(originalLocation, StringComparison.InvariantCultureIgnoreCase))
            {
                return;
            }

            // Changing the file attributes of a file will reindex it in windows search.
            // So when the backing library changes make the system re-index the relevant files to pick up the new location right away.
            if (EnableReindexingOnFolderChange)
            {
                // Only top-level files accepted by LibraryUtils.IsLibraryFile are touched;
                // subfolders are not walked.
                foreach (string path in _directory.GetFiles(_libraryDirectory, "*", SearchOption.TopDirectoryOnly).Where(LibraryUtils.IsLibraryFile))
                {
                    // The same bit is passed first in one mask argument and then in the other,
                    // producing two attribute changes per file.
                    _fileAccessor.EditAttributesOfFile(path, FileAttributeNotContentIndexed, 0);
                    _fileAccessor.EditAttributesOfFile(path, 0, FileAttributeNotContentIndexed);
                }
            }

            // Written only after the reindexing loop, so an exception above leaves the old value
            // and a later call for this folder repeats the work.
            _registryConfig.SetValue(StringItem.IndexedLibraryLocation, _libraryDirectory);
        }

        /// <summary>
        /// Virtual so a derived class can supply another watcher; it runs during construction.
        /// </summary>
        public virtual ILibraryStoreStatusWatcher CreateLibraryStoreStatusWatcher() => new WindowsSearchStatusWatcher(this, null);

        public virtual ILibraryStoreCrawlScopeManager CreateLibraryStoreCrawlScopeManager() => new WindowsSearchCrawlScopeManager();

        public void RunTroubleshooter()
        {
            WindowsSearchService.RunTroubleshooter();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes only the fallback notifier and the status watcher, and each only if it
        /// implements IDisposable; the injected collaborators are not disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                (_fallbackLibraryStoreChangeNotifier as IDisposable)?.Dispose();
                (_statusWatcher as IDisposable)?.Dispose();
            }
        }

        private readonly IRegistryConfig _registryConfig;
        private readonly IDirectory _directory;
        private readonly IFileAccessor _fileAccessor;
        private readonly ILibraryStoreChangeNotifier _libraryStoreChangeNotifier;
        private readonly ILibraryLocation _libraryLocation;
        private readonly ILibraryStoreStatusWatcher _statusWatcher;
        private readonly ILibraryStoreCrawlScopeManager _crawlScopeManager;
        private readonly IAppSettingsProvider _appSettingsProvider;
        private readonly ILibraryStoreChangeNotifier _fallbackLibraryStoreChangeNotifier;

        /// <summary>
        /// Created in the constructor and shared by every query object the Create methods return.
        /// </summary>
        public IDatabase Database { get; }

        public string LibraryDirectory
        {
            get { return _libraryDirectory; }
            set
            {
                // Ordinal comparison, so a path that differs only in letter case still counts as a
                // new folder and runs the whole sequence.
                if (_libraryDirectory != value)
                {
                    // The previous value is saved so the dispatcher callback below can restore it;
                    // watching stays off from here until that callback runs.
                    bool lastEnableStatusWatching = EnableStatusWatching;
                    EnableStatusWatching = false;

                    _libraryDirectory = value;
                    // Saved before indexing, so the new path persists even if EnsureLibraryIndexed
                    // throws.
                    _appSettingsProvider.Settings.LibraryDirectory = value;
                    SaveSettings();

                    try
                    {
                        EnsureLibraryIndexed();
                    }
                    finally
                    {
                        // The new folder is already kept, so listeners, notifiers and status
                        // watching follow it even when indexing throws.
                        InvokeChangeEvent(new LibraryStoreChangedEventArgs { DirectoryChanged = true });
                        // With no Application this callback never runs, so EnableStatusWatching
                        // stays false and the watcher is not refreshed.
                        Application.Current?.Dispatcher.Invoke(() =>
                        {
                            _libraryStoreChangeNotifier.StoreDirectoryChanged();
                            _fallbackLibraryStoreChangeNotifier?.StoreDirectoryChanged();
                            EnableStatusWatching = lastEnableStatusWatching;
                            // Refresh runs after the flag is restored.
                            _statusWatcher.Refresh();
                        });

                        // Runs on the setter's own thread, outside the dispatcher callback.
                        _libraryLocation.TrackCurrentLocation(_libraryDirectory);
                    }
                }
            }
        }
        private string _libraryDirectory = "";
        /// <summary>
        /// With an empty LibraryDirectory, Path.Combine returns the relative path ".metadata".
        /// </summary>
        public string LibraryMetadataDirectory => Path.Combine(LibraryDirectory, ".metadata");
        public string LibraryTempRestoreDirectory { get; set; }

        public bool IsMoving { get; set; } = false;

        /// <summary>
        /// True only when a folder is configured, no move is in progress and the folder does not
        /// exist on disk; during a move it is always false.
        /// </summary>
        public bool IsMissing => IsInitialized && !IsMoving && !_directory.Exists(LibraryDirectory);

        /// <summary>
        /// A move in progress counts as initialized even when the path is empty.
        /// </summary>
        public bool IsInitialized => !string.IsNullOrEmpty(LibraryDirectory) || IsMoving;

        /// <summary>
        /// Registry based settings that allow an app upgrade to appropriately update/relocate some user settings.
        /// </summary>
        private bool IsFirstRunOfCurrentVersion()
        {
            /*
             * Check the value stored in the registry against the current
             * version. Return true if they don't match. 
             * Update the value to match the current app version.
             */
            string currentVersion = GetCurrentVersion();
            var lastRanVersion = GetLastRanVersion();
            var result = (string.IsNullOrEmpty(lastRanVersion) || string.Compare(
                               lastRanVersion,
                               currentVersion,
                               StringComparison.Ordinal) != 0);
            if (result)
            {
                SetLastRanVersion(currentVersion);
            }

            return result;
        }

        private static string GetCurrentVersion() => SnagitVersion.Major + "." + SnagitVersion.Minor + "." + SnagitVersion.Maintenance + "." + SnagitVersion.Hotfix;

        private string GetLastRanVersion() => _registryConfig.GetValue(StringItem.LastRanVersion);

        private void SetLastRanVersion(string version) => _registryConfig.SetValue(StringItem.LastRanVersion, version);
    }
}
