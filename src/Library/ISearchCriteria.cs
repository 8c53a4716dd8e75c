namespace Library
{
    /// <summary>
    /// One condition of a library search, as a Windows Search SQL fragment.
    /// </summary>
    public interface ISearchCriteria
    {
        string GetWhereSql();
    }
}
