/*
 * Reads every keyword in the library from one Windows Search query grouped on keywords and sorts
 * the groups by tag prefix into app, website, plain tag and step-capture results. Each group row
 * carries one keyword and a nested Chapter reader whose row count is the number of files with that
 * keyword. Keywords with a prefix outside these four are ignored. A Disabled store yields empty
 * groups without querying.
 */
using Library.UI;
using System.Data.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Library.WindowsSearch
{
    internal sealed class TagsQuery : ITagsQuery
    {
        private readonly ILibraryStore _libraryStore;

        public TagsQuery(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        public async Task<(ApplicationGroupItemViewModel, WebSiteGroupItemViewModel, StepCaptureFileTypeItemViewModel, TagGroupItemViewModel)> GetTagsAsync(CancellationToken cancellationToken)
        {
            // Task.Run runs the whole read off the calling thread and unwraps the inner Task.
            return await Task.Run(() => GetTags(cancellationToken));
        }

        private async Task<(ApplicationGroupItemViewModel, WebSiteGroupItemViewModel, StepCaptureFileTypeItemViewModel, TagGroupItemViewModel)> GetTags(CancellationToken cancellationToken)
        {
            var appGroup = new ApplicationGroupItemViewModel();
            var websiteGroup = new WebSiteGroupItemViewModel();
            var stepCaptureGroup = new StepCaptureFileTypeItemViewModel();
            var tagGroup = new TagGroupItemViewModel();

            if (_libraryStore.Status != LibraryStoreStatus.Disabled)
            {
                using (DbDataReader reader = await _libraryStore.Database.Query(BuildSqlString()).ExecuteReaderAsync(cancellationToken))
                {
                    // Ordinals are looked up once, before the first row.
                    int columnKeywords = reader.GetOrdinal(Properties.Keywords);
                    int columnSubRows = reader.GetOrdinal(QueryConstants.HierachicalRows);
                    while (await reader.ReadAsync(cancellationToken))
                    {
                        string tag = "";
                        bool validTag = false;
                        if (!reader.IsDBNull(columnKeywords))
                        {
                            tag = reader.GetString(columnKeywords);
                            validTag = true;
                        }

                        int count = 0;
                        if (!reader.IsDBNull(columnSubRows))
                        {
                            using (DbDataReader subRowReader = reader.GetData(columnSubRows))
                            {
                                // Only rows are counted; no column of the nested rows is read.
                                while (await subRowReader.ReadAsync(cancellationToken))
                                {
                                    count += 1;
                                }
                            }
                        }

                        if (validTag)
                        {
                            // The prefix is returned and the rest of the keyword comes back
                            // through tagName.
                            TagPrefix tagPrefix = TagPrefix.FromString(tag, out string tagName);
                            if (tagPrefix == TagPrefix.App)
                            {
                                appGroup.Children.Add(new ApplicationItemViewModel() { Count = count, Name = tagName });
                            }
                            else if (tagPrefix == TagPrefix.Web)
                            {
                                websiteGroup.Children.Add(new WebSiteItemViewModel() { Count = count, Name = tagName });
                            }
                            else if (tagPrefix == TagPrefix.None)
                            {
                                tagGroup.Children.Add(new TagItemViewModel() { Count = count, Name = tagName });
                            }
                            else if (tagPrefix == TagPrefix.StepCapture)
                            {
                                // Step-capture keywords create no child items; only their file
                                // counts are summed.
                                stepCaptureGroup.Count += count;
                            }
                        }
                    }
                }
            }
            return (appGroup, websiteGroup, stepCaptureGroup, tagGroup);
        }

        public string BuildSqlString()
        {
            string FileTypeString = WindowsSearchSqlHelper.BuildFileTypeString(FileType.All);
            string DirString = WindowsSearchSqlHelper.BuildDirectoryString(_libraryStore.LibraryDirectory);
            string WhereClause = WindowsSearchSqlHelper.BuildWhereClause(FileTypeString, DirString);

            // The inner SELECT lists only the display path, since each group's files are only
            // counted.
            return $"GROUP ON {Properties.Keywords} OVER( SELECT {Properties.ItemPathDisplay} FROM {QueryConstants.SystemIndex} {WhereClause} )";
        }
    }
}
