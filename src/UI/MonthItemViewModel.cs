using System;
using System.Collections.ObjectModel;

namespace Library.UI
{
    /// <summary>
    /// One month of the date tree, with its days.
    /// </summary>
    public class MonthItemViewModel : DateItemViewModel, IComparable<MonthItemViewModel>
    {
        public MonthItemViewModel(int year, int month) : base(new DateTime(year, month, 1))
        {
        }

        public ObservableCollection<DayItemViewModel> Children { get; } = new ObservableCollection<DayItemViewModel>();

        public int CompareTo(MonthItemViewModel other) => Date.CompareTo(other.Date);
    }
}
