/*
 * An ObservableCollection that can reorder its items in place by a key. Sorting uses Move, so a
 * bound view receives one move notification for each item rather than a full reset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRIRIBEX.WEEDastic.ImageMgmt.UI.ViewModels
{
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection(List<T> list) : base(list)
        {
        }

        public SortableObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void Sort<TKey>(Func<T, TKey> keySelector, SortDirection direction)
        {
            // A direction value other than Ascending or Descending leaves the order unchanged.
            switch (direction)
            {
                case SortDirection.Ascending:
                    ApplySort(Items.OrderBy(keySelector));
                    break;
                case SortDirection.Descending:
                    ApplySort(Items.OrderByDescending(keySelector));
                    break;
            }
        }

        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            ApplySort(Items.OrderBy(keySelector, comparer));
        }

        /// <summary>
        /// Allow sorting
        /// </summary>
        private void ApplySort(IEnumerable<T> sortedItems)
        {
            // Moves each item, in sorted order, to its target index. Example: [C,A,B] sorted to
            // [A,B,C]: A moves from 1 to 0 giving [A,C,B], then B moves from 2 to 1 giving
            // [A,B,C], and C stays at 2.
            var sortedItemsList =  sortedItems.ToList();

            foreach (var item in sortedItemsList)
            {
                Move(IndexOf(item), sortedItemsList.IndexOf(item));
            }
        } 
    }
}
