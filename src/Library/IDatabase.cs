using System.Data.Common;

namespace Library
{
    /// <summary>
    /// Gives a command for a query against the search index.
    /// </summary>
    public interface IDatabase
    {
        DbCommand Query(string sql);
    }
}
