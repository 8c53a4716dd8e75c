namespace Library.UI
{
    /// <summary>
    /// The group of the applications files were captured from.
    /// </summary>
    public class ApplicationGroupItemViewModel : GroupItemViewModel
    {
    }
}
