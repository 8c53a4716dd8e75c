namespace Library
{
    /// <summary>
    /// Keeps the library store's status in step with the search service.
    /// </summary>
    public interface ILibraryStoreStatusWatcher
    {
        void Start();

        void Refresh();
    }
}
