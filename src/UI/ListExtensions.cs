using System;
using System.Collections.Generic;

namespace Library.UI
{
    /// <summary>
    /// Extensions for lists kept in order.
    /// </summary>
    public static class ListExtensions
    {
        /// <summary>
        /// Inserts the item after every item that is not greater, keeping ascending order.
        /// </summary>
        public static void AddSorted<T>(this IList<T> list, T item) where T : IComparable<T>
        {
            int index = 0;
            while (index < list.Count && list[index].CompareTo(item) <= 0)
            {
                index++;
            }
            list.Insert(index, item);
        }
    }
}
