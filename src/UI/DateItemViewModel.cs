using System;

namespace Library.UI
{
    /// <summary>
    /// A node of the date tree; its date is the first day it covers.
    /// </summary>
    public abstract class DateItemViewModel : CategoryItemViewModel
    {
        protected DateItemViewModel(DateTime date)
        {
            Date = date;
        }

        public DateTime Date { get; }
    }
}
