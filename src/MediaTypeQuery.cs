/*
 * Counts library files per media kind and builds a year, month and day tree of their dates from
 * one grouped Windows Search query. Each outer row is one file extension, and its nested Chapter
 * reader yields that extension's files; every file adds to the group count and, if it has a date,
 * to the tree. Extension totals then go to the all, image and video items, with step-capture SNAGX
 * files left out of the image total. When the store is Disabled no query runs, and every item
 * comes back with zero counts and no years.
 */
using Library.UI;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Library.WindowsSearch
{
    internal sealed class MediaTypeQuery : IMediaTypeQuery
    {
        private readonly ILibraryStore _libraryStore;

        public MediaTypeQuery(ILibraryStore libraryStore)
        {
            _libraryStore = libraryStore;
        }

        /// <summary>
        /// Task.Run runs the whole read off the calling thread, including the synchronous part
        /// before the first await, and unwraps the inner Task it is given.
        /// </summary>
        public async Task<(AllFileTypeItemViewModel, ImageFileTypeItemViewModel, VideoFileTypeItemViewModel, IList<YearItemViewModel>)> GetTypesAsync(CancellationToken cancellationToken)
        {
            return await Task.Run(() => GetTypes(cancellationToken));
        }

        private async Task<(AllFileTypeItemViewModel, ImageFileTypeItemViewModel, VideoFileTypeItemViewModel, IList<YearItemViewModel>)> GetTypes(CancellationToken cancellationToken)
        {
            AllFileTypeItemViewModel allItem = new AllFileTypeItemViewModel();
            ImageFileTypeItemViewModel imageItem = new ImageFileTypeItemViewModel();
            VideoFileTypeItemViewModel videoItem = new VideoFileTypeItemViewModel();
            var years = new System.Collections.ObjectModel.ObservableCollection<YearItemViewModel>();
            // The dictionaries find existing nodes by their full date key, while AddSorted keeps
            // each collection of nodes ordered.
            var yearsDict = new Dictionary<int, YearItemViewModel>();
            var monthsDict = new Dictionary<(int, int), MonthItemViewModel>();
            var daysDict = new Dictionary<(int, int, int), DayItemViewModel>();

            if (_libraryStore.Status != LibraryStoreStatus.Disabled)
            {
                using (DbDataReader reader = await _libraryStore.Database.Query(BuildSqlString()).ExecuteReaderAsync(cancellationToken))
                {
                    while (await reader.ReadAsync(cancellationToken))
                    {
                        // Ordinals are looked up again on every group row.
                        int columnFileExt = reader.GetOrdinal(Properties.FileExtension);
                        int columnSubRows = reader.GetOrdinal(QueryConstants.HierachicalRows);
                        // A DBNull extension leaves validExt false, so that group's files still
                        // enter the date tree but add to no total.
                        string fileExt = "";
                        bool validExt = false;
                        if (!reader.IsDBNull(columnFileExt))
                        {
                            fileExt = reader.GetString(columnFileExt);
                            validExt = true;
                        }

                        int count = 0;
                        int stepCaptureCount = 0;
                        if (!reader.IsDBNull(columnSubRows))
                        {
                            using (DbDataReader subRowReader = reader.GetData(columnSubRows))
                            {
                                // These are the columns listed in the inner SELECT of
                                // BuildSqlString.
                                var columnDateEncoded = subRowReader.GetOrdinal(Properties.DateEncoded);
                                var columnDateCreated = subRowReader.GetOrdinal(Properties.DateCreated);
                                var ordinalKeywords = subRowReader.GetOrdinal(Properties.Keywords);

                                while (await subRowReader.ReadAsync(cancellationToken))
                                {
                                    count += 1;
                                    DateTime? time = null;
                                    DateTime local = DateTime.MinValue;
                                    // An exception on one row is swallowed, so a bad date or
                                    // keyword value drops only that row from the tree and the
                                    // step-capture count; count has already been incremented for
                                    // it.
                                    try
                                    {
                                        // Only SNAGX groups are checked; the keywords column comes
                                        // back as an array, and a case-insensitive match of the
                                        // step-capture prefix followed by "true" marks the file.
                                        if (!subRowReader.IsDBNull(ordinalKeywords) && fileExt == FileType.SNAGX)
                                        {
                                            var values = subRowReader.GetValue(ordinalKeywords) as Array;
                                            if (values != null)
                                            {
                                                if (values.OfType<string>().Any(keywordStr => keywordStr.Equals(TagPrefix.StepCapture.PrefixWithColon + "true", StringComparison.OrdinalIgnoreCase)))
                                                {
                                                    stepCaptureCount++;
                                                }
                                            }
                                        }

                                        // DateEncoded takes precedence and DateCreated is the
                                        // fallback; a file with neither is counted but placed in
                                        // no year.
                                        if (!subRowReader.IsDBNull(columnDateEncoded))
                                        {
                                            time = subRowReader.GetDateTime(columnDateEncoded);
                                        }
                                        else if (!subRowReader.IsDBNull(columnDateCreated))
                                        {
                                            time = subRowReader.GetDateTime(columnDateCreated);
                                        }

                                        if (time.HasValue)
                                        {
                                            // Converted to local time before splitting, so 00:30
                                            // UTC on 1 March lands on the last day of February in
                                            // a time zone west of UTC.
                                            local = time.Value.ToLocalTime();
                                            int year = local.Year;
                                            int month = local.Month;
                                            int day = local.Day;

                                            YearItemViewModel yearItem = null;
                                            // Each level is keyed by the full date prefix, so
                                            // month 3 of two different years gets two nodes, and
                                            // each level's Count rises by one per file, making a
                                            // year's count the sum of its months.
                                            if (!yearsDict.TryGetValue(year, out yearItem))
                                            {
                                                yearItem = new YearItemViewModel(year);
                                                years.AddSorted(yearItem);
                                                yearsDict[year] = yearItem;
                                            }
                                            yearItem.Count += 1;

                                            MonthItemViewModel monthItem = null;
                                            if (!monthsDict.TryGetValue((year, month), out monthItem))
                                            {
                                                monthItem = new MonthItemViewModel(year, month);
                                                yearItem.Children.AddSorted(monthItem);
                                                monthsDict[(year, month)] = monthItem;
                                            }
                                            monthItem.Count += 1;

                                            DayItemViewModel dayItem = null;
                                            if (!daysDict.TryGetValue((year, month, day), out dayItem))
                                            {
                                                dayItem = new DayItemViewModel(year, month, day);
                                                monthItem.Children.AddSorted(dayItem);
                                                daysDict[(year, month, day)] = dayItem;
                                            }
                                            dayItem.Count += 1;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        /* NOP */
                                    }
                                }
                            }
                        }

                        if (validExt)
                        {
                            // The null check below allows for an extension that FromString does
                            // not recognise; such a group adds to no total.
                            FileType fileType = FileType.FromString(fileExt);
                            if (fileType == FileType.MP4)
                            {
                                videoItem.Count += count;
                            }
                            else if (fileType == FileType.SNAGX || fileType == FileType.PNG || fileType == FileType.JPG)
                            {
                                // For example, a SNAGX group of 10 files with 3 step captures adds
                                // 7 to images and 10 to all.
                                imageItem.Count += count - stepCaptureCount;
                            }
                            if (fileType != null)
                            {
                                allItem.Count += count;
                            }
                        }
                    }
                }
            }

            return (allItem, imageItem, videoItem, years);
        }

        /// <summary>
        /// Uses the Windows Search GROUP ON ... OVER form, so each result row is one extension with
        /// its files nested in the Chapter column, filtered by the helper-built file type and
        /// directory conditions.
        /// </summary>
        private string BuildSqlString()
        {
            string FileTypeString = WindowsSearchSqlHelper.BuildFileTypeString(FileType.All);
            string DirString = WindowsSearchSqlHelper.BuildDirectoryString(_libraryStore.LibraryDirectory);
            string WhereClause = WindowsSearchSqlHelper.BuildWhereClause(FileTypeString, DirString);

            return $"GROUP ON {Properties.FileExtension} OVER( SELECT {Properties.ItemUrl}, {Properties.FileExtension}, {Properties.DateEncoded}, {Properties.DateCreated}, {Properties.Keywords} FROM {QueryConstants.SystemIndex} {WhereClause} )";
        }
    }
}
