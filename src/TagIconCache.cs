/*
 * Loads tag icon PNGs from the library's metadata folder into a memory cache on a pool thread, so
 * the UI can fetch them later without touching the disk. CacheTagsAsync walks a category list and,
 * for each tag item not yet cached, reads a file named after the tag from the subfolder named by
 * its prefix. GetIconForTag only reads the cache and returns null for anything not loaded.
 */
using Library.UI;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Library.WindowsSearch
{
    public class TagIconCache : ITagIconCache
    {
        private readonly ILibraryStore _libraryStore;

        public TagIconCache(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        /// <summary>
        /// Filled on pool threads and read by GetIconForTag on the UI thread, so it is concurrent.
        /// </summary>
        private ConcurrentDictionary<(TagPrefix, string), BitmapSource> _cache = new ConcurrentDictionary<(TagPrefix, string), BitmapSource>();

        private string GetTagPath(TagPrefix prefix, string tag)
        {
            // Resolved from LibraryMetadataDirectory on every call, so a library folder change is
            // picked up by later loads.
            return Path.Combine(_libraryStore.LibraryMetadataDirectory, prefix.Prefix, tag + ".png");
        }

        public async Task CacheTagsAsync(ObservableCollection<CategoryItemViewModel> items, CancellationToken cancellationToken)
        {
            if (items != null)
            {
                await Task.Run(() => CacheTags(items, cancellationToken));
            }
        }

        private void CacheTags(ObservableCollection<CategoryItemViewModel> items, CancellationToken cancellationToken)
        {
            foreach (CategoryItemViewModel item in items)
            {
                // Cancellation is checked between items and throws OperationCanceledException out
                // of CacheTagsAsync.
                cancellationToken.ThrowIfCancellationRequested();
                if (item is TagItemViewModel tag)
                {
                    CacheTag(tag.Prefix, tag.Name);
                }
            }
        }

        private void CacheTag(TagPrefix prefix, string tag)
        {
            try
            {
                // A tag with no icon file is never stored, so each pass looks for it on disk
                // again.
                if (!_cache.ContainsKey((prefix, tag)))
                {
                    // Characters not allowed in file names are removed, so "a/b" becomes "ab"; the
                    // cache key keeps the original tag, which is what GetIconForTag receives.
                    string filename = string.Concat(tag.Split(Path.GetInvalidFileNameChars()));
                    string path = GetTagPath(prefix, filename);
                    if (File.Exists(path))
                    {
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        // OnLoad reads the whole file during EndInit, so the file is not held
                        // open; Freeze lets the bitmap created on a pool thread be used on the UI
                        // thread.
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.UriSource = new Uri(path);
                        bitmap.EndInit();
                        bitmap.Freeze();
                        _cache[(prefix, tag)] = bitmap;
                    }
                }
            }
            catch (Exception)
            {
                /* NOP */
            }
        }

        /// <summary>
        /// Returns null for tags that were never cached or failed to load.
        /// </summary>
        public BitmapSource GetIconForTag(TagPrefix tagPrefix, string tag)
        {
            _cache.TryGetValue((tagPrefix, tag), out BitmapSource item);
            return item;
        }
    }
}
