// Replacement of the C5 collection library, written for this project from its callers:
// the hash dictionary.
using SCG = System.Collections.Generic;

namespace C5
{
    /// <summary>
    /// A map on the keys' own <c>Equals</c>/<c>GetHashCode</c>; a null key is allowed.
    /// <c>Get</c> of a missing key gives the default value, <c>Add</c> replaces and returns the old
    /// value. <c>Keys</c>, <c>Values</c> and <c>EntrySet</c> are copies, so the map may change while
    /// they are enumerated.
    /// </summary>
    public class HashDictionary<K, V> : IDictionary<K, V>
    {
        private readonly SCG.Dictionary<K, V> map = new SCG.Dictionary<K, V>();
        private bool hasNullKey;
        private V nullKeyValue;

        public HashDictionary()
        {
        }

        public HashDictionary(IDictionary<K, V> source)
        {
            foreach (KeyValuePair<K, V> entry in source.EntrySet)
                Add(entry.Key, entry.Value);
        }

        public int Count { get { return map.Count + (hasNullKey ? 1 : 0); } }

        public ICollectionValue<K> Keys
        {
            get
            {
                ArrayList<K> keys = new ArrayList<K>(Count);
                if (hasNullKey)
                    keys.Add(default(K));
                keys.AddAll(map.Keys);
                return keys;
            }
        }

        public ICollectionValue<V> Values
        {
            get
            {
                ArrayList<V> values = new ArrayList<V>(Count);
                if (hasNullKey)
                    values.Add(nullKeyValue);
                values.AddAll(map.Values);
                return values;
            }
        }

        public ICollectionValue<KeyValuePair<K, V>> EntrySet
        {
            get
            {
                ArrayList<KeyValuePair<K, V>> entries = new ArrayList<KeyValuePair<K, V>>(Count);
                if (hasNullKey)
                    entries.Add(new KeyValuePair<K, V>(default(K), nullKeyValue));
                foreach (SCG.KeyValuePair<K, V> entry in map)
                    entries.Add(new KeyValuePair<K, V>(entry.Key, entry.Value));
                return entries;
            }
        }

        public V this[K key]
        {
            set { Add(key, value); }
        }

        public V Get(K key)
        {
            V value;
            if (key == null)
                return hasNullKey ? nullKeyValue : default(V);
            return map.TryGetValue(key, out value) ? value : default(V);
        }

        /// <summary>
        /// Adding a key that is already present replaces its value and returns the old one in this
        /// stub, unlike C5's HashDictionary, which throws DuplicateNotAllowedException.
        /// </summary>
        public V Add(K key, V value)
        {
            V old = default(V);
            if (key == null)
            {
                if (hasNullKey)
                    old = nullKeyValue;
                hasNullKey = true;
                nullKeyValue = value;
                return old;
            }
            map.TryGetValue(key, out old);
            map[key] = value;
            return old;
        }

        public bool Contains(K key)
        {
            return key == null ? hasNullKey : map.ContainsKey(key);
        }

        public bool Remove(K key)
        {
            V value;
            return Remove(key, out value);
        }

        public bool Remove(K key, out V value)
        {
            if (key == null)
            {
                value = hasNullKey ? nullKeyValue : default(V);
                bool had = hasNullKey;
                hasNullKey = false;
                nullKeyValue = default(V);
                return had;
            }
            if (!map.TryGetValue(key, out value))
                return false;
            map.Remove(key);
            return true;
        }

        public void Clear()
        {
            map.Clear();
            hasNullKey = false;
            nullKeyValue = default(V);
        }

        public override string ToString()
        {
            return EntrySet.ToString();
        }
    }
}
