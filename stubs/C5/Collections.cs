// Replacement of helpers the project expects in namespace C5 (not part of the public C5
// library), written for this project from its callers: empty and read-only collections,
// minimum and maximum, and conversions to and from the .NET collections.
using System;
using SCG = System.Collections.Generic;

namespace C5
{
    public static class Collections
    {
        private static class Empty<T>
        {
            internal static readonly IList<T> List = new GuardedList<T>(new ArrayList<T>());
        }

        /// <summary>The shared empty read-only list of <typeparamref name="T"/>.</summary>
        public static IList<T> EmptyList<T>()
        {
            return Empty<T>.List;
        }

        /// <summary>A read-only live view of <paramref name="list"/>.</summary>
        public static IList<T> UnmodifiableList<T>(IList<T> list)
        {
            return new GuardedList<T>(list);
        }

        /// <summary>A read-only live view of <paramref name="dictionary"/>.</summary>
        public static IDictionary<K, V> UnmodifiableDictionary<K, V>(IDictionary<K, V> dictionary)
        {
            return new GuardedDictionary<K, V>(dictionary);
        }

        /// <summary>A read-only collection of the items of <paramref name="items"/>.</summary>
        public static ICollection<T> UnmodifiableCollection<T>(ICollectionValue<T> items)
        {
            return new GuardedList<T>(new ArrayList<T>(items));
        }

        public static T Min<T>(SCG.IEnumerable<T> items)
        {
            return Extreme(items, SCG.Comparer<T>.Default, -1);
        }

        public static T Max<T>(SCG.IEnumerable<T> items)
        {
            return Extreme(items, SCG.Comparer<T>.Default, 1);
        }

        public static T Max<T>(SCG.IEnumerable<T> items, SCG.IComparer<T> comparer)
        {
            return Extreme(items, comparer, 1);
        }

        private static T Extreme<T>(SCG.IEnumerable<T> items, SCG.IComparer<T> comparer, int sign)
        {
            using (SCG.IEnumerator<T> e = items.GetEnumerator())
            {
                if (!e.MoveNext())
                    throw new InvalidOperationException("The collection is empty");
                T best = e.Current;
                while (e.MoveNext())
                    if (sign * comparer.Compare(e.Current, best) > 0)
                        best = e.Current;
                return best;
            }
        }

        /// <summary>Read-only live view of a dictionary; every change throws.</summary>
        private sealed class GuardedDictionary<K, V> : IDictionary<K, V>
        {
            private readonly IDictionary<K, V> source;

            internal GuardedDictionary(IDictionary<K, V> source)
            {
                this.source = source;
            }

            public int Count { get { return source.Count; } }

            public ICollectionValue<K> Keys { get { return source.Keys; } }

            public ICollectionValue<V> Values { get { return source.Values; } }

            public ICollectionValue<KeyValuePair<K, V>> EntrySet { get { return source.EntrySet; } }

            public V this[K key]
            {
                set { throw ReadOnly(); }
            }

            public V Get(K key)
            {
                return source.Get(key);
            }

            public bool Contains(K key)
            {
                return source.Contains(key);
            }

            public V Add(K key, V value)
            {
                throw ReadOnly();
            }

            public bool Remove(K key)
            {
                throw ReadOnly();
            }

            public bool Remove(K key, out V value)
            {
                throw ReadOnly();
            }

            public void Clear()
            {
                throw ReadOnly();
            }

            public override string ToString()
            {
                return source.ToString();
            }

            private static Exception ReadOnly()
            {
                return new NotSupportedException("The dictionary is read-only");
            }
        }
    }

    public static class CollectionConvertor
    {
        /// <summary>A C5 copy of <paramref name="list"/>, in order; null gives null.</summary>
        public static IList<T> ToC5<T>(this SCG.IList<T> list)
        {
            return list == null ? null : new ArrayList<T>(list);
        }

        /// <summary>A C5 copy of <paramref name="dictionary"/>; null gives null.</summary>
        public static IDictionary<K, V> ToC5<K, V>(this SCG.IDictionary<K, V> dictionary)
        {
            if (dictionary == null)
                return null;
            HashDictionary<K, V> result = new HashDictionary<K, V>();
            foreach (SCG.KeyValuePair<K, V> entry in dictionary)
                result.Add(entry.Key, entry.Value);
            return result;
        }

        /// <summary>A non-generic copy of <paramref name="dictionary"/> with the same keys and values.</summary>
        public static System.Collections.IDictionary ToSystem<K, V>(this IDictionary<K, V> dictionary)
        {
            if (dictionary == null)
                return null;
            System.Collections.Hashtable result = new System.Collections.Hashtable();
            foreach (KeyValuePair<K, V> entry in dictionary.EntrySet)
                result[entry.Key] = entry.Value;
            return result;
        }
    }
}
