// Replacement of the C5 collection library, written for this project from its callers:
// only the interfaces and members the project calls.
using SCG = System.Collections.Generic;

namespace C5
{
    /// <summary>A readable collection: count, emptiness, copy and enumeration.</summary>
    public interface ICollectionValue<T> : SCG.IEnumerable<T>
    {
        int Count { get; }
        bool IsEmpty { get; }
        T[] ToArray();
    }

    /// <summary>A changeable collection.</summary>
    public interface ICollection<T> : ICollectionValue<T>
    {
        bool Add(T item);
        bool Contains(T item);
        bool Remove(T item);
    }

    /// <summary>A collection with a fixed enumeration order.</summary>
    public interface IIndexed<T> : ICollection<T>
    {
    }

    /// <summary>An indexed collection kept in sorted order.</summary>
    public interface IIndexedSorted<T> : IIndexed<T>
    {
    }

    /// <summary>
    /// A list, also usable as a generic and a non-generic .NET list. The members shared with those
    /// interfaces are declared again here so calls on a C5 list are not ambiguous.
    /// </summary>
    public interface IList<T> : IIndexed<T>, SCG.IList<T>, System.Collections.IList
    {
        new T this[int index] { get; set; }
        new int Count { get; }
        new bool IsReadOnly { get; }
        new bool Add(T item);
        new bool Contains(T item);
        new bool Remove(T item);
        new void Clear();
        new SCG.IEnumerator<T> GetEnumerator();
        void AddAll(SCG.IEnumerable<T> items);
        bool ContainsAll(SCG.IEnumerable<T> items);
        void Sort(SCG.IComparer<T> comparer);
    }

    /// <summary>A key and its value, as given out by <see cref="IDictionary{K,V}.EntrySet"/>.</summary>
    public struct KeyValuePair<K, V>
    {
        private readonly K key;
        private readonly V value;

        public KeyValuePair(K key, V value)
        {
            this.key = key;
            this.value = value;
        }

        public K Key { get { return key; } }

        public V Value { get { return value; } }

        public override string ToString()
        {
            return "(" + key + ", " + value + ")";
        }
    }

    /// <summary>
    /// A map. <c>Get</c> of a missing key gives the default value; <c>Add</c> on a present key
    /// replaces the value and returns the previous one.
    /// </summary>
    public interface IDictionary<K, V>
    {
        int Count { get; }
        ICollectionValue<K> Keys { get; }
        ICollectionValue<V> Values { get; }
        ICollectionValue<KeyValuePair<K, V>> EntrySet { get; }
        V this[K key] { set; }
        V Get(K key);
        V Add(K key, V value);
        bool Contains(K key);
        bool Remove(K key);
        bool Remove(K key, out V value);
        void Clear();
    }
}
