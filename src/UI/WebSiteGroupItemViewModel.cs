namespace Library.UI
{
    /// <summary>
    /// The group of the websites files were captured from.
    /// </summary>
    public class WebSiteGroupItemViewModel : GroupItemViewModel
    {
    }
}
