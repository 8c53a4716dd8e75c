namespace Library
{
    /// <summary>
    /// Adds folders to and removes them from the search index's crawl scope.
    /// </summary>
    public interface ILibraryStoreCrawlScopeManager
    {
        bool IsFolderInIndex(string folder);

        bool AddFoldersToIndex(params string[] folders);

        bool RemoveFoldersFromIndex(params string[] folders);
    }
}
