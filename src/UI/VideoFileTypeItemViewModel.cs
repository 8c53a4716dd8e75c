namespace Library.UI
{
    /// <summary>
    /// Video files of the library.
    /// </summary>
    public class VideoFileTypeItemViewModel : CategoryItemViewModel
    {
    }
}
