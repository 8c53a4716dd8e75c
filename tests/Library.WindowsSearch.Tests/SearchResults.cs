/*
 * Supplies test fixtures: a result table built from column names and rows, and a mocked library
 * store whose database records each query's SQL and answers with a command that reads that table.
 */
using Library.UI;
using Moq;
using Moq.Protected;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Library.WindowsSearch.Tests
{
    /// <summary>
    /// Builds result tables and a mocked store whose database answers every query with them.
    /// </summary>
    internal static class SearchResults
    {
        public static DataTable Table(string[] columns, params object[][] rows)
        {
            var table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(object));
            }
            foreach (object[] row in rows)
            {
                // Null cells become DBNull.Value, which is how a DataTable row holds a missing
                // value.
                table.Rows.Add(row.Select(value => value ?? DBNull.Value).ToArray());
            }
            return table;
        }

        /// <summary>
        /// A store in the given status and folder; each query's SQL is added to the list.
        /// </summary>
        public static Mock<ILibraryStore> Store(LibraryStoreStatus status, string directory, DataTable results, List<string> queries)
        {
            // CallBase keeps DbCommand's own behaviour for every member not set up, so
            // ExecuteReaderAsync reaches the protected method below and gets a new TableReader
            // over the results on each call.
            var command = new Mock<DbCommand> { CallBase = true };
            command.Protected()
                .Setup<Task<DbDataReader>>("ExecuteDbDataReaderAsync", ItExpr.IsAny<CommandBehavior>(), ItExpr.IsAny<CancellationToken>())
                .ReturnsAsync(() => new TableReader(results));
            var database = new Mock<IDatabase>();
            // Every query gets the same command object, whatever its SQL, after that SQL is
            // appended to the list.
            database.Setup(d => d.Query(It.IsAny<string>())).Callback<string>(queries.Add).Returns(command.Object);

            var store = new Mock<ILibraryStore>();
            store.Setup(s => s.Status).Returns(status);
            store.Setup(s => s.LibraryDirectory).Returns(directory);
            store.Setup(s => s.Database).Returns(database.Object);
            return store;
        }
    }
}
