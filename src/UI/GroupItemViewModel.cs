using System.Collections.ObjectModel;

namespace Library.UI
{
    /// <summary>
    /// A node that holds other nodes.
    /// </summary>
    public abstract class GroupItemViewModel : CategoryItemViewModel
    {
        public ObservableCollection<CategoryItemViewModel> Children { get; } = new ObservableCollection<CategoryItemViewModel>();
    }
}
