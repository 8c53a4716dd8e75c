/*
 * Produces a condition that matches items whose keyword array contains the prefixed tag; the tag
 * is escaped once in the constructor, and the prefix is added unescaped when the SQL is built.
 */
namespace Library.WindowsSearch
{
    internal sealed class TagSearchCriteria : ISearchCriteria
    {
        public TagSearchCriteria(TagPrefix tagPrefix, string tag)
        {
            _tagPrefix = tagPrefix;
            _tag = WindowsSearchSqlHelper.EscapeSqlToken(tag);
        }

        public string GetWhereSql()
        {
            string tag = _tagPrefix.PrefixWithColon + _tag;
            return $"{Properties.Keywords} = SOME ARRAY['{tag}']";
        }

        private TagPrefix _tagPrefix;
        private string _tag;
    }
}
