namespace Library.UI
{
    /// <summary>
    /// The tag of an application files were captured from.
    /// </summary>
    public class ApplicationItemViewModel : TagItemViewModel
    {
        public override TagPrefix Prefix => TagPrefix.App;
    }
}
