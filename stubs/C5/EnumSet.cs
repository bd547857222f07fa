// Replacement of a set type the project expects in namespace C5 (not part of the public C5
// library), written for this project from its callers: a set of enum values.
using System;
using SCG = System.Collections.Generic;

namespace C5
{
    /// <summary>A set of values of the enum <typeparamref name="E"/>, enumerated in ascending value order.</summary>
    public class EnumSet<E> : SCG.IEnumerable<E> where E : struct
    {
        private readonly SCG.SortedSet<E> set = new SCG.SortedSet<E>();

        private EnumSet()
        {
        }

        public static EnumSet<E> Of(E first, params E[] rest)
        {
            EnumSet<E> result = new EnumSet<E>();
            result.Add(first);
            foreach (E e in rest)
                result.Add(e);
            return result;
        }

        public static EnumSet<E> NoneOf(Type enumType)
        {
            return new EnumSet<E>();
        }

        public static EnumSet<E> AllOf(Type enumType)
        {
            EnumSet<E> result = new EnumSet<E>();
            foreach (E e in Enum.GetValues(typeof(E)))
                result.Add(e);
            return result;
        }

        public static EnumSet<E> AllOf<X>(Type enumType)
        {
            return AllOf(enumType);
        }

        public int Count { get { return set.Count; } }

        public bool Add(E item)
        {
            return set.Add(item);
        }

        public bool Contains(E item)
        {
            return set.Contains(item);
        }

        public SCG.IEnumerator<E> GetEnumerator()
        {
            return set.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
