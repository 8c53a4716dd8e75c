using System;
using System.Collections.ObjectModel;

namespace Library.UI
{
    /// <summary>
    /// One year of the date tree, with its months.
    /// </summary>
    public class YearItemViewModel : DateItemViewModel, IComparable<YearItemViewModel>
    {
        public YearItemViewModel(int year) : base(new DateTime(year, 1, 1))
        {
        }

        public ObservableCollection<MonthItemViewModel> Children { get; } = new ObservableCollection<MonthItemViewModel>();

        public int CompareTo(YearItemViewModel other) => Date.CompareTo(other.Date);
    }
}
