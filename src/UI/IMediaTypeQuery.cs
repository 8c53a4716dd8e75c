using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Library.UI
{
    /// <summary>
    /// Counts the library's files by type and by date.
    /// </summary>
    public interface IMediaTypeQuery
    {
        Task<(AllFileTypeItemViewModel, ImageFileTypeItemViewModel, VideoFileTypeItemViewModel, IList<YearItemViewModel>)> GetTypesAsync(CancellationToken cancellationToken);
    }
}
