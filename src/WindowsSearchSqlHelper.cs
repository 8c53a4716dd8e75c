namespace Library.WindowsSearch
{
    /// <summary>
    /// Builds the pieces of Windows Search SQL that the queries share.
    /// </summary>
    internal static class WindowsSearchSqlHelper
    {
        /// <summary>
        /// Doubles single quotes so the value can stand inside a quoted literal.
        /// </summary>
        public static string EscapeSqlToken(string token) => token.Replace("'", "''");

        public static string QuoteAndEscapedSqlString(string value) => "'" + EscapeSqlToken(value) + "'";

        public static string BuildFileTypeString(FileType[] fileTypes) => new MediaTypeSearchCriteria(fileTypes).GetWhereSql();

        /// <summary>
        /// Example: C:\Library gives DIRECTORY = 'file:C:\Library'.
        /// </summary>
        public static string BuildDirectoryString(string directory) => $"{QueryConstants.Directory} = " + QuoteAndEscapedSqlString("file:" + directory);

        public static string BuildWhereClause(params string[] conditions) => "WHERE " + string.Join(" AND ", conditions);
    }
}
