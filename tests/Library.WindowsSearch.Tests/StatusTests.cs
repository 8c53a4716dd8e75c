/*
 * Tests three Windows Search components against a mocked ILibraryStore. The watcher test reads a
 * captured flag and a library path that it changes between Refresh calls, and checks which
 * ChangeStatus pair each combination produces. The notifier test writes a file into a new
 * temporary folder and waits for NotifyStoreChanged. The crawl scope test expects all three index
 * calls to return false.
 */
using Library.UI;
using Moq;
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Library.WindowsSearch.Tests
{
    public class StatusTests
    {
        [Fact]
        public void StatusWatcher_SetsStatusFromServiceAndFolder()
        {
            var store = new Mock<ILibraryStore>();
            store.Setup(s => s.LibraryDirectory).Returns(Path.GetTempPath());
            bool running = false;
            // The lambda captures the local running, so assigning it later changes what the
            // watcher reads on its next Refresh.
            using (var watcher = new WindowsSearchStatusWatcher(store.Object, () => running))
            {
                watcher.Start();
                // Verify counts every matching call made so far, so each status pair must be
                // issued exactly once up to this point, not once per Refresh.
                store.Verify(s => s.ChangeStatus(LibraryStoreStatus.Disabled, LibraryStoreStatusDetail.DisabledServiceNotRunning), Times.Once);

                running = true;
                watcher.Refresh();
                store.Verify(s => s.ChangeStatus(LibraryStoreStatus.EnabledFullFunctionality, LibraryStoreStatusDetail.EnabledFullFeatures), Times.Once);

                // This setup replaces the earlier return value, so the next Refresh sees a UNC
                // path while the service flag is still true.
                store.Setup(s => s.LibraryDirectory).Returns(@"\\server\share\Library");
                watcher.Refresh();
                store.Verify(s => s.ChangeStatus(LibraryStoreStatus.EnabledLimitedFunctionality, LibraryStoreStatusDetail.EnabledNetwork), Times.Once);
            }
        }

        [Fact]
        public void FallbackChangeNotifier_ReportsFileWrittenInLibrary()
        {
            // A GUID-named folder keeps runs from sharing a directory; the finally block removes
            // it even if the assertion fails.
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            var changed = new ManualResetEventSlim();
            var store = new Mock<ILibraryStore>();
            store.Setup(s => s.LibraryDirectory).Returns(directory);
            // The callback signals the event, so the test thread blocks on it instead of polling
            // the mock.
            store.Setup(s => s.NotifyStoreChanged()).Callback(changed.Set);
            try
            {
                using (var notifier = new LibraryStoreFallbackChangeNotifier(store.Object))
                {
                    // The file is written only after this call, so the test needs the notifier to
                    // be watching the directory once the call returns.
                    notifier.StoreDirectoryChanged();
                    File.WriteAllText(Path.Combine(directory, "capture.png"), "image");

                    // Wait returns false if no notification arrives within ten seconds, which
                    // fails the test.
                    Assert.True(changed.Wait(TimeSpan.FromSeconds(10)));
                }
            }
            finally
            {
                // The recursive delete also removes capture.png.
                Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void CrawlScopeManager_WithoutSearchService_ReportsFailure()
        {
            var manager = new WindowsSearchCrawlScopeManager();

            Assert.False(manager.IsFolderInIndex(Path.GetTempPath()));
            Assert.False(manager.AddFoldersToIndex(Path.GetTempPath()));
            Assert.False(manager.RemoveFoldersFromIndex(Path.GetTempPath()));
        }
    }
}
