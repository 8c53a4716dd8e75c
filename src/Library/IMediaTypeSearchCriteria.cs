namespace Library
{
    /// <summary>
    /// A search condition on the files' types.
    /// </summary>
    public interface IMediaTypeSearchCriteria : ISearchCriteria
    {
        FileType[] FileTypes { get; }
    }
}
