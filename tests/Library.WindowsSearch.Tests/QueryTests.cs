/*
 * Runs the media type, tag and path queries against a store built by the Store helper. That store
 * gets a status, a library folder and canned DataTable results, and it records each SQL string it
 * is asked to run. Grouped results are nested tables under the hierarchical rows column. The tests
 * check the counts and trees built from those tables, the SQL text, and that a disabled store runs
 * nothing.
 */
using Library.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;
using static Library.WindowsSearch.Tests.SearchResults;

namespace Library.WindowsSearch.Tests
{
    public class QueryTests
    {
        /// <summary>
        /// These are the columns of each nested per-extension table: encoded date, created date and
        /// keywords.
        /// </summary>
        private static readonly string[] FileColumns = { Properties.DateEncoded, Properties.DateCreated, Properties.Keywords };

        /// <summary>
        /// A fixed midday UTC time. Only the year, month and day are checked below.
        /// </summary>
        private static DateTime Noon(int year, int month, int day) => new DateTime(year, month, day, 12, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Builds a one-column table of made-up paths. For example, Paths(2) gives C:\Library\0.png
        /// and C:\Library\1.png. The tag test uses only its row count.
        /// </summary>
        private static DataTable Paths(int count) =>
            Table(new[] { Properties.ItemPathDisplay }, Enumerable.Range(0, count).Select(i => new object[] { $@"C:\Library\{i}.png" }).ToArray());

        [Fact]
        public async Task MediaTypeQuery_CountsTypesAndBuildsDateTree()
        {
            // The third snagx row has no date at all. It still counts toward all files but joins
            // no year, which is why the years below hold 4 files out of 5.
            var snagx = Table(FileColumns,
                new object[] { Noon(2024, 3, 5), null, new[] { "STEPCAPTURE:true" } },
                new object[] { null, Noon(2023, 1, 2), new[] { "app:Word" } },
                new object[] { null, null, null });
            // The encoded date wins over the created date, so no 2020 appears.
            var png = Table(FileColumns, new object[] { Noon(2024, 3, 1), Noon(2020, 1, 1), null });
            var mp4 = Table(FileColumns, new object[] { Noon(2024, 2, 10), null, null });
            // The outer table has one row per extension. All is 3 + 1 + 1 = 5, so the upper-case
            // .PNG row is still counted.
            var results = Table(new[] { Properties.FileExtension, QueryConstants.HierachicalRows },
                new object[] { ".snagx", snagx }, new object[] { ".PNG", png }, new object[] { ".mp4", mp4 });
            var queries = new List<string>();
            var store = Store(LibraryStoreStatus.EnabledFullFunctionality, @"C:\Library", results, queries);

            var (all, images, videos, years) = await new MediaTypeQuery(store.Object).GetTypesAsync(CancellationToken.None);

            Assert.Equal((5, 3, 1), (all.Count, images.Count, videos.Count));
            // Only one grouped query is run, and it is limited to the library folder.
            Assert.StartsWith("GROUP ON SYSTEM.FILEEXTENSION OVER( SELECT", Assert.Single(queries));
            Assert.Contains("DIRECTORY = 'file:C:\\Library'", queries[0]);
            // 2023 holds the created-only snagx file. 2024 holds March 5, March 1 and February 10.
            // In 2024, February has 1 file and March has 2, which are split across days 1 and 5.
            Assert.Equal(new[] { (2023, 1), (2024, 3) }, years.Select(y => (y.Date.Year, y.Count)));
            var months = years[1].Children;
            Assert.Equal(new[] { (2, 1), (3, 2) }, months.Select(m => (m.Date.Month, m.Count)));
            Assert.Equal(new[] { (1, 1), (5, 1) }, months[1].Children.Select(d => (d.Date.Day, d.Count)));
        }

        [Fact]
        public async Task TagsQuery_GroupsTagsByPrefix()
        {
            // Web: differs in case from the known prefix but is still expected as a website.
            // holiday has no colon, so it is a plain tag. The other:thing row and the null row are
            // expected in no group.
            var results = Table(new[] { Properties.Keywords, QueryConstants.HierachicalRows },
                new object[] { "app:Word", Paths(2) },
                new object[] { "Web:example.com", Paths(1) },
                new object[] { "holiday", Paths(3) },
                new object[] { "stepcapture:true", Paths(2) },
                new object[] { "stepcapture:false", Paths(1) },
                new object[] { "other:thing", Paths(4) },
                new object[] { null, Paths(5) });
            // Limited functionality still runs queries; only the Disabled status skips them.
            var store = Store(LibraryStoreStatus.EnabledLimitedFunctionality, @"C:\Library", results, new List<string>());

            var (apps, websites, stepCaptures, tags) = await new TagsQuery(store.Object).GetTagsAsync(CancellationToken.None);

            var app = Assert.IsType<ApplicationItemViewModel>(Assert.Single(apps.Children));
            Assert.Equal(("Word", 2, TagPrefix.App), (app.Name, app.Count, app.Prefix));
            var website = Assert.IsType<WebSiteItemViewModel>(Assert.Single(websites.Children));
            Assert.Equal(("example.com", 1, TagPrefix.Web), (website.Name, website.Count, website.Prefix));
            var tag = Assert.IsType<TagItemViewModel>(Assert.Single(tags.Children));
            Assert.Equal(("holiday", 3, TagPrefix.None), (tag.Name, tag.Count, tag.Prefix));
            // The step capture count of 3 is the sum of the stepcapture:true row (2) and the
            // stepcapture:false row (1).
            Assert.Equal(3, stepCaptures.Count);
        }

        [Fact]
        public async Task LibraryQuery_JoinsCriteriaAndReturnsPaths()
        {
            var queries = new List<string>();
            var store = Store(LibraryStoreStatus.EnabledFullFunctionality, @"C:\Library", Paths(2), queries);
            var query = new LibraryQuery(store.Object);

            // The apostrophe in Bob's checks that quotes inside a tag are escaped.
            IList<string> files = await query.GetFilesAsync(CancellationToken.None,
                query.CreateMediaTypeSearchCriteria(new[] { FileType.PNG, FileType.MP4 }, true),
                query.CreateTagSearchCriteria(TagPrefix.App, "Bob's"));

            Assert.Equal(new[] { @"C:\Library\0.png", @"C:\Library\1.png" }, files);
            // The expected SQL has the fixed type and folder conditions first, then the criteria
            // in order. filterOutProjects adds the NOT step capture keyword clause, the tag gets
            // its app: prefix, and the quote is doubled.
            Assert.Equal("SELECT SYSTEM.ITEMPATHDISPLAY FROM SYSTEMINDEX WHERE "
                + "(SYSTEM.FILEEXTENSION = '.snagx' OR SYSTEM.FILEEXTENSION = '.png' OR SYSTEM.FILEEXTENSION = '.jpg' OR SYSTEM.FILEEXTENSION = '.mp4')"
                + " AND DIRECTORY = 'file:C:\\Library'"
                + " AND ((SYSTEM.FILEEXTENSION = '.png' OR SYSTEM.FILEEXTENSION = '.mp4') AND NOT SYSTEM.KEYWORDS = SOME ARRAY['stepcapture:true'])"
                + " AND SYSTEM.KEYWORDS = SOME ARRAY['app:Bob''s']", Assert.Single(queries));
        }

        [Fact]
        public void MediaTypeCriteria_LeaveOutNullTypes()
        {
            // Paths(0) gives an empty table. This test only builds SQL fragments and never runs a
            // query.
            var query = new LibraryQuery(Store(LibraryStoreStatus.EnabledFullFunctionality, @"C:\Library", Paths(0), new List<string>()).Object);

            // A null type next to a real one is dropped. A null on its own becomes an IS NULL
            // test.
            Assert.Equal("(SYSTEM.FILEEXTENSION = '.png')", query.CreateMediaTypeSearchCriteria(new[] { FileType.PNG, null }, false).GetWhereSql());
            Assert.Equal("(SYSTEM.FILEEXTENSION IS NULL)", query.CreateMediaTypeSearchCriteria(new FileType[] { null }, false).GetWhereSql());
        }

        [Fact]
        public async Task Queries_OfDisabledStore_AreEmptyAndRunNothing()
        {
            var queries = new List<string>();
            // The store has one path to return, yet every query comes back empty and no SQL is
            // recorded. This shows the status is checked before any query is built.
            var store = Store(LibraryStoreStatus.Disabled, @"C:\Library", Paths(1), queries);

            var (all, images, videos, years) = await new MediaTypeQuery(store.Object).GetTypesAsync(CancellationToken.None);
            var (apps, websites, stepCaptures, tags) = await new TagsQuery(store.Object).GetTagsAsync(CancellationToken.None);
            var files = await new LibraryQuery(store.Object).GetFilesAsync(CancellationToken.None);

            Assert.Equal(0, all.Count + images.Count + videos.Count + years.Count);
            Assert.Equal(0, apps.Children.Count + websites.Children.Count + stepCaptures.Count + tags.Children.Count);
            Assert.Empty(files);
            Assert.Empty(queries);
        }
    }
}
