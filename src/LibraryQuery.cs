/*
 * Lists the full paths of library files by turning search criteria into a single Windows Search
 * SQL query that runs on the store's database. GetFilesAsync moves the work onto the thread pool.
 * GetFiles checks the store's status, runs the query and reads the path column. BuildSqlString
 * puts the fixed file type and folder conditions ahead of the caller's criteria.
 */
using Library.UI;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Library.WindowsSearch
{
    /// <summary>
    /// Lists the paths of the library files that match every given criterion.
    /// </summary>
    internal sealed class LibraryQuery : ILibraryQuery
    {
        private readonly ILibraryStore _libraryStore;

        public LibraryQuery(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        public IMediaTypeSearchCriteria CreateMediaTypeSearchCriteria(FileType[] fileTypes, bool filterOutProjects) => new MediaTypeSearchCriteria(fileTypes, filterOutProjects);

        public ISearchCriteria CreateTagSearchCriteria(TagPrefix tagPrefix, string tag) => new TagSearchCriteria(tagPrefix, tag);

        public async Task<IList<string>> GetFilesAsync(CancellationToken cancellationToken, params ISearchCriteria[] criteria)
        {
            // Task.Run unwraps a task returned by an async lambda, so awaiting it gives the list
            // itself rather than a nested task.
            return await Task.Run(() => GetFiles(cancellationToken, criteria));
        }

        private async Task<IList<string>> GetFiles(CancellationToken cancellationToken, ISearchCriteria[] criteria)
        {
            var files = new List<string>();
            // A disabled store yields no files rather than an error.
            if (_libraryStore.Status != LibraryStoreStatus.Disabled)
            {
                using (DbDataReader reader = await _libraryStore.Database.Query(BuildSqlString(criteria)).ExecuteReaderAsync(cancellationToken))
                {
                    // The path column is looked up by name once, before the loop. Rows with a null
                    // path are skipped, so the list can be shorter than the number of rows read.
                    int columnPath = reader.GetOrdinal(Properties.ItemPathDisplay);
                    while (await reader.ReadAsync(cancellationToken))
                    {
                        if (!reader.IsDBNull(columnPath))
                        {
                            files.Add(reader.GetString(columnPath));
                        }
                    }
                }
            }
            return files;
        }

        private string BuildSqlString(ISearchCriteria[] criteria)
        {
            // These two conditions come first in every query. They keep results to the four
            // library extensions and the library folder, so even a call with no criteria stays
            // inside the library.
            var conditions = new List<string>
            {
                WindowsSearchSqlHelper.BuildFileTypeString(FileType.All),
                WindowsSearchSqlHelper.BuildDirectoryString(_libraryStore.LibraryDirectory)
            };
            // Criteria keep the order they were passed in. BuildWhereClause joins everything with
            // AND, so a file must meet every condition to be returned.
            conditions.AddRange(criteria.Select(criterion => criterion.GetWhereSql()));

            return $"SELECT {Properties.ItemPathDisplay} FROM {QueryConstants.SystemIndex} {WindowsSearchSqlHelper.BuildWhereClause(conditions.ToArray())}";
        }
    }
}
