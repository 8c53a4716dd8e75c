using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace Library.UI
{
    /// <summary>
    /// Loads and hands out the icons of tags.
    /// </summary>
    public interface ITagIconCache
    {
        Task CacheTagsAsync(ObservableCollection<CategoryItemViewModel> items, CancellationToken cancellationToken);

        BitmapSource GetIconForTag(TagPrefix tagPrefix, string tag);
    }
}
