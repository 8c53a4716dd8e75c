/*
 * Declares factories for type and tag search conditions and an asynchronous listing of the library
 * files those conditions match.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Library.UI
{
    /// <summary>
    /// Lists the library's files that match search criteria.
    /// </summary>
    public interface ILibraryQuery
    {
        IMediaTypeSearchCriteria CreateMediaTypeSearchCriteria(FileType[] fileTypes, bool filterOutProjects);

        ISearchCriteria CreateTagSearchCriteria(TagPrefix tagPrefix, string tag);

        /// <summary>
        /// Conditions follow the cancellation token as a params array.
        /// </summary>
        Task<IList<string>> GetFilesAsync(CancellationToken cancellationToken, params ISearchCriteria[] criteria);
    }
}
