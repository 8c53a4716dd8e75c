namespace Library.UI
{
    /// <summary>
    /// What the queries, watchers and notifiers need of the library store.
    /// </summary>
    public interface ILibraryStore
    {
        LibraryStoreStatus Status { get; }

        IDatabase Database { get; }

        string LibraryDirectory { get; }

        string LibraryMetadataDirectory { get; }

        bool EnableStatusWatching { get; }

        void ChangeStatus(LibraryStoreStatus newStatus, LibraryStoreStatusDetail newStatusDetail);

        void NotifyStoreChanged();
    }
}
