namespace Library.UI
{
    /// <summary>
    /// The group of the plain tags.
    /// </summary>
    public class TagGroupItemViewModel : GroupItemViewModel
    {
    }
}
