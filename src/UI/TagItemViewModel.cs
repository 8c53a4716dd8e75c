namespace Library.UI
{
    /// <summary>
    /// One tag; its prefix says where its icon lies under .metadata.
    /// </summary>
    public class TagItemViewModel : CategoryItemViewModel
    {
        public virtual TagPrefix Prefix => TagPrefix.None;
    }
}
