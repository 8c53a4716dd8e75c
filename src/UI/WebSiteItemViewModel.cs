namespace Library.UI
{
    /// <summary>
    /// The tag of a website files were captured from.
    /// </summary>
    public class WebSiteItemViewModel : TagItemViewModel
    {
        public override TagPrefix Prefix => TagPrefix.Web;
    }
}
