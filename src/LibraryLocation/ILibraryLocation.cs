namespace Library.LibraryLocation
{
    /// <summary>
    /// Knows the library folder the installer deployed and keeps track of the one in use.
    /// </summary>
    public interface ILibraryLocation
    {
        string GetDeployedLibraryLocation();

        void TrackCurrentLocation(string location);
    }
}
