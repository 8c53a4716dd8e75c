namespace Library.UI
{
    /// <summary>
    /// All files of the library.
    /// </summary>
    public class AllFileTypeItemViewModel : CategoryItemViewModel
    {
    }
}
