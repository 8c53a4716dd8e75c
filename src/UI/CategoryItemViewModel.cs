namespace Library.UI
{
    /// <summary>
    /// A node of the library's navigation tree: a name and how many files it holds.
    /// </summary>
    public class CategoryItemViewModel
    {
        public string Name { get; set; }

        public int Count { get; set; }
    }
}
