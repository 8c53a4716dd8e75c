namespace Library.UI
{
    /// <summary>
    /// How much of the library works with the search service as it is now.
    /// </summary>
    public enum LibraryStoreStatus
    {
        Disabled,
        EnabledLimitedFunctionality,
        EnabledFullFunctionality
    }
}
