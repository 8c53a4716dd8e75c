namespace Library.UI
{
    /// <summary>
    /// Told when the library folder or the store's status changes.
    /// </summary>
    public interface ILibraryStoreChangeNotifier
    {
        void StoreDirectoryChanged();
    }
}
