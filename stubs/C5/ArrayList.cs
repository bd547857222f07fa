// Replacement of the C5 collection library, written for this project from its callers:
// the array list, the hashed array list and the read-only guarded list.
using System;
using SCG = System.Collections.Generic;

namespace C5
{
    /// <summary>
    /// A list kept in an array. Lists compare and hash by their content, in order, so a list can
    /// key a dictionary.
    /// </summary>
    public class ArrayList<T> : IList<T>
    {
        private readonly SCG.IList<T> items;
        private readonly bool readOnly;

        public ArrayList()
        {
            items = new SCG.List<T>();
        }

        public ArrayList(int capacity)
        {
            items = new SCG.List<T>(capacity);
        }

        public ArrayList(SCG.IEnumerable<T> items)
            : this()
        {
            AddAll(items);
        }

        /// <summary>A read-only live view of <paramref name="source"/>.</summary>
        internal ArrayList(SCG.IList<T> source, bool readOnly)
        {
            items = source;
            this.readOnly = readOnly;
        }

        public T this[int index]
        {
            get { return items[index]; }
            set
            {
                CheckWritable();
                SetAt(index, value);
            }
        }

        public int Count { get { return items.Count; } }

        public bool IsEmpty { get { return items.Count == 0; } }

        public bool IsReadOnly { get { return readOnly; } }

        public bool Add(T item)
        {
            CheckWritable();
            return InsertAt(items.Count, item);
        }

        public void AddAll(SCG.IEnumerable<T> items)
        {
            CheckWritable();
            foreach (T item in items)
                InsertAt(this.items.Count, item);
        }

        public virtual bool Contains(T item)
        {
            return items.Contains(item);
        }

        public bool ContainsAll(SCG.IEnumerable<T> items)
        {
            foreach (T item in items)
                if (!Contains(item))
                    return false;
            return true;
        }

        public bool Remove(T item)
        {
            CheckWritable();
            int index = items.IndexOf(item);
            if (index < 0)
                return false;
            RemoveItemAt(index);
            return true;
        }

        public void Clear()
        {
            CheckWritable();
            ClearItems();
        }

        public T[] ToArray()
        {
            T[] array = new T[items.Count];
            items.CopyTo(array, 0);
            return array;
        }

        public void Sort(SCG.IComparer<T> comparer)
        {
            CheckWritable();
            T[] array = ToArray();
            Array.Sort(array, comparer);
            for (int i = 0; i < array.Length; i++)
                items[i] = array[i];
        }

        public SCG.IEnumerator<T> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public override bool Equals(object obj)
        {
            IList<T> other = obj as IList<T>;
            if (other == null || other.Count != Count)
                return false;
            SCG.EqualityComparer<T> eq = SCG.EqualityComparer<T>.Default;
            for (int i = 0; i < Count; i++)
                if (!eq.Equals(items[i], other[i]))
                    return false;
            return true;
        }

        public override int GetHashCode()
        {
            SCG.EqualityComparer<T> eq = SCG.EqualityComparer<T>.Default;
            int hash = 17;
            foreach (T item in items)
                hash = unchecked(hash * 31 + (item == null ? 0 : eq.GetHashCode(item)));
            return hash;
        }

        public override string ToString()
        {
            return "[" + string.Join(", ", items) + "]";
        }

        // The changes all go through these, so the hashed list can keep its set in step.
        internal virtual bool InsertAt(int index, T item)
        {
            items.Insert(index, item);
            return true;
        }

        internal virtual void SetAt(int index, T item)
        {
            items[index] = item;
        }

        internal virtual void RemoveItemAt(int index)
        {
            items.RemoveAt(index);
        }

        internal virtual void ClearItems()
        {
            items.Clear();
        }

        private void CheckWritable()
        {
            // A change to a read-only list throws NotSupportedException in this stub, whereas C5's
            // guarded collections throw ReadOnlyCollectionException.
            if (readOnly)
                throw new NotSupportedException("The list is read-only");
        }

        #region SCG.IList<T> and System.Collections.IList

        int SCG.IList<T>.IndexOf(T item)
        {
            return items.IndexOf(item);
        }

        void SCG.IList<T>.Insert(int index, T item)
        {
            CheckWritable();
            if (index < 0 || index > items.Count)
                throw new ArgumentOutOfRangeException("index");
            InsertAt(index, item);
        }

        void SCG.IList<T>.RemoveAt(int index)
        {
            CheckWritable();
            RemoveItemAt(index);
        }

        void SCG.ICollection<T>.Add(T item)
        {
            Add(item);
        }

        void SCG.ICollection<T>.CopyTo(T[] array, int arrayIndex)
        {
            items.CopyTo(array, arrayIndex);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            set { this[index] = (T)value; }
        }

        bool System.Collections.IList.IsFixedSize { get { return readOnly; } }

        int System.Collections.IList.Add(object value)
        {
            Add((T)value);
            return items.Count - 1;
        }

        bool System.Collections.IList.Contains(object value)
        {
            return (value == null || value is T) && Contains((T)value);
        }

        int System.Collections.IList.IndexOf(object value)
        {
            return (value == null || value is T) ? items.IndexOf((T)value) : -1;
        }

        void System.Collections.IList.Insert(int index, object value)
        {
            ((SCG.IList<T>)this).Insert(index, (T)value);
        }

        void System.Collections.IList.Remove(object value)
        {
            if (value == null || value is T)
                Remove((T)value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            ((SCG.IList<T>)this).RemoveAt(index);
        }

        void System.Collections.ICollection.CopyTo(Array array, int index)
        {
            foreach (T item in items)
                array.SetValue(item, index++);
        }

        bool System.Collections.ICollection.IsSynchronized { get { return false; } }

        object System.Collections.ICollection.SyncRoot { get { return this; } }

        #endregion
    }

    /// <summary>
    /// An array list without duplicates: <c>Add</c> of an item already held gives false. Keeps the
    /// order of first appearance; <c>Contains</c> is a hash lookup.
    /// </summary>
    public class HashedArrayList<T> : ArrayList<T>
    {
        private readonly SCG.HashSet<T> set = new SCG.HashSet<T>();

        public HashedArrayList()
        {
        }

        public HashedArrayList(int capacity)
            : base(capacity)
        {
        }

        public HashedArrayList(SCG.IEnumerable<T> items)
        {
            AddAll(items);
        }

        public override bool Contains(T item)
        {
            return set.Contains(item);
        }

        internal override bool InsertAt(int index, T item)
        {
            if (!set.Add(item))
                return false;
            return base.InsertAt(index, item);
        }

        internal override void SetAt(int index, T item)
        {
            T old = this[index];
            // Setting an item already held elsewhere in the list throws ArgumentException here,
            // whereas C5's HashedArrayList throws DuplicateNotAllowedException.
            if (set.Contains(item) && !SCG.EqualityComparer<T>.Default.Equals(old, item))
                throw new ArgumentException("Item already in the list");
            set.Remove(old);
            set.Add(item);
            base.SetAt(index, item);
        }

        internal override void RemoveItemAt(int index)
        {
            set.Remove(this[index]);
            base.RemoveItemAt(index);
        }

        internal override void ClearItems()
        {
            set.Clear();
            base.ClearItems();
        }
    }

    /// <summary>A read-only live view of another list; every change throws.</summary>
    public class GuardedList<T> : ArrayList<T>
    {
        public GuardedList(IList<T> list)
            : base(list, true)
        {
        }
    }
}
