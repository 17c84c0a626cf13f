// Stand-in for MvvmCross 5 (MvvmCross.Binding.ExtensionMethods): counting a non-generic sequence.
using System.Collections;

namespace MvvmCross.Binding.ExtensionMethods
{
    public static class MvxEnumerableExtensions
    {
        public static int Count(this IEnumerable items)
        {
            if (items == null)
                return 0;
            if (items is ICollection collection)
                return collection.Count;

            var count = 0;
            var enumerator = items.GetEnumerator();
            while (enumerator.MoveNext())
                count++;
            return count;
        }
    }
}
