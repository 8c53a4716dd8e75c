using System.Threading;
using System.Threading.Tasks;

namespace Library.UI
{
    /// <summary>
    /// Counts the library's files by tag.
    /// </summary>
    public interface ITagsQuery
    {
        Task<(ApplicationGroupItemViewModel, WebSiteGroupItemViewModel, StepCaptureFileTypeItemViewModel, TagGroupItemViewModel)> GetTagsAsync(CancellationToken cancellationToken);
    }
}
