using System.Data.Common;
using System.Data.OleDb;

namespace Library.WindowsSearch
{
    /// <summary>
    /// Runs queries against the Windows Search index through its OLE DB provider.
    /// </summary>
    public class WindowsSearchDatabase : IDatabase
    {
        private const string ConnectionString = "Provider=Search.CollatorDSO;Extended Properties=\"Application=Windows\"";

        /// <summary>
        /// The connection is opened only when a query is made, and belongs to the returned command.
        /// </summary>
        public DbCommand Query(string sql)
        {
            var connection = new OleDbConnection(ConnectionString);
            connection.Open();
            return new OleDbCommand(sql, connection);
        }
    }
}
