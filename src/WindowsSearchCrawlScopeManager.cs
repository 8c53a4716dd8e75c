/*
 * Wraps the Windows Search crawl scope manager of the system catalog to test, add and remove
 * folders in the index's scope. Each public method first fetches the manager again through
 * RefreshCrawlScopeManager, which fails when the search service is not running, and then handles
 * the folders one at a time, swallowing errors for each folder. Changes are saved with SaveAll
 * only when a pass marks one, and failures come back as false rather than as exceptions.
 */
using System;
using Microsoft.Search.Interop;
using SnagitCommonDotNet.Registry;

namespace Library.WindowsSearch
{
    internal class WindowsSearchCrawlScopeManager : ILibraryStoreCrawlScopeManager
    {
        private Microsoft.Search.Interop.ISearchCrawlScopeManager _crawlScopeManager;

        /// <summary>
        /// A fresh search manager and catalog are obtained on every call, replacing the stored
        /// manager; a false result means _crawlScopeManager must not be used.
        /// </summary>
        private bool RefreshCrawlScopeManager()
        {
            if (WindowsSearchService.IsRunning())
            {
                var searchManager = new CSearchManagerClass();
                try
                {
                    var catalog = searchManager.GetCatalog("SystemIndex");
                    _crawlScopeManager = catalog.GetCrawlScopeManager();
                    return _crawlScopeManager != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        public bool IsFolderInIndex(string folder)
        {
            try
            {
                if (RefreshCrawlScopeManager())
                {
                    // A nonzero result means the folder is inside the crawl scope.
                    return _crawlScopeManager.IncludedInCrawlScope(folder) != 0;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        public bool AddFoldersToIndex(params string[] folders)
        {
            try
            {
                if (RefreshCrawlScopeManager())
                {
                    bool commit = false;
                    foreach (var folder in folders)
                    {
                        try
                        {
                            // Folders already in scope are skipped, so repeated calls add no
                            // duplicate rule and do not trigger SaveAll.
                            if (_crawlScopeManager.IncludedInCrawlScope(folder) == 0)
                            {
                                // An include rule that overrides the rules of the folder's children.
                                _crawlScopeManager.AddUserScopeRule(folder, 1, 1, (uint)_FOLLOW_FLAGS.FF_INDEXCOMPLEXURLS);
                                commit = true;
                            }
                        }
                        catch (Exception)
                        {
                            /* ignore */
                        }
                    }

                    // call saveall if adding a scope rule. Adding scope rules checks for both uniqueness and overlap
                    // FF_INDEXCOMPLEXURLS, FF_SUPPRESSINDEXING
                    if (commit)
                    {
                        _crawlScopeManager.SaveAll();
                    }
                    // True once the manager is available, even if every folder failed or was
                    // already included.
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Reached when the search service is not running or the manager could not be obtained.
            return false;
        }

        public bool RemoveFoldersFromIndex(params string[] folders)
        {
            try
            {
                if (RefreshCrawlScopeManager())
                {
                    bool commit = false;
                    foreach (var folder in folders)
                    {
                        try
                        {
                            if (_crawlScopeManager.IncludedInCrawlScope(folder) != 0)
                            {
                                _crawlScopeManager.RemoveScopeRule(folder);
                            }
                            // Set even when the folder was not in scope, so any folder handled
                            // without an exception leads to SaveAll and a true return; if every
                            // folder throws, the method returns false.
                            commit = true;
                        }
                        catch (Exception)
                        {
                            /* ignore */
                        }
                    }
                    if (commit)
                    {
                        _crawlScopeManager.SaveAll();
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Values passed as the follow flags of a scope rule; only FF_INDEXCOMPLEXURLS is used
        /// here.
        /// </summary>
        private enum _FOLLOW_FLAGS
        {
            FF_INDEXCOMPLEXURLS = 0x00000001,
            FF_SUPPRESSINDEXING = 0x00000002
        };
    }
}
