// Replacement of the C5 collection library, written for this project from its callers:
// the sorted set.
using SCG = System.Collections.Generic;

namespace C5
{
    /// <summary>
    /// A set kept sorted by the natural order or a given comparer. Items the comparer finds equal
    /// are held once; <c>Remove</c> matches by the comparer.
    /// </summary>
    public class TreeSet<T> : IIndexedSorted<T>
    {
        private readonly SCG.SortedSet<T> set;

        public TreeSet()
        {
            set = new SCG.SortedSet<T>();
        }

        public TreeSet(SCG.IComparer<T> comparer)
        {
            set = new SCG.SortedSet<T>(comparer);
        }

        public int Count { get { return set.Count; } }

        public bool IsEmpty { get { return set.Count == 0; } }

        public bool Add(T item)
        {
            return set.Add(item);
        }

        public bool Contains(T item)
        {
            return set.Contains(item);
        }

        public bool Remove(T item)
        {
            return set.Remove(item);
        }

        public T[] ToArray()
        {
            T[] array = new T[set.Count];
            set.CopyTo(array);
            return array;
        }

        public SCG.IEnumerator<T> GetEnumerator()
        {
            return set.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
