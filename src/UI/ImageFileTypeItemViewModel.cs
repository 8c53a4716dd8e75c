namespace Library.UI
{
    /// <summary>
    /// Image files of the library.
    /// </summary>
    public class ImageFileTypeItemViewModel : CategoryItemViewModel
    {
    }
}
