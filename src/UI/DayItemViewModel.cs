using System;

namespace Library.UI
{
    /// <summary>
    /// One day of the date tree.
    /// </summary>
    public class DayItemViewModel : DateItemViewModel, IComparable<DayItemViewModel>
    {
        public DayItemViewModel(int year, int month, int day) : base(new DateTime(year, month, day))
        {
        }

        public int CompareTo(DayItemViewModel other) => Date.CompareTo(other.Date);
    }
}
