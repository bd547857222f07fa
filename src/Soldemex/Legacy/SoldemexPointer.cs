/*
 * Wraps a Soldemex reference number as a value type that converts implicitly to and from long,
 * compares and hashes by that number, and treats 0 as None. The value is kept in an int field, so
 * the long constructor narrows its argument and Pointer widens it back.
 */
using System;

namespace Soldemex.Legacy {
    /// <summary>
    /// Representation of SOLDEMEX pointers. Immutable type
    /// </summary>
    public struct SoldemexPointer : IComparable {
        private readonly int _pointer;

        /// <summary>
        /// Constructing from an int always throws, so an int must be cast to long to reach the
        /// other constructor.
        /// </summary>
        internal SoldemexPointer(int cantRepresentSoldemexPointerAsAnInt)
        {
            throw new ArgumentException("BUG: soldemex reference numbers can't be stored in 32 bit integers due to them not being able to hold the entire value in 64 bit binary!");
        }
        internal SoldemexPointer(long napapointer)
        {
            _pointer = (int)napapointer;
        }
        internal static SoldemexPointer Create(long soldemexReferenceNumber) { 
            return new SoldemexPointer(soldemexReferenceNumber);
        }


        internal long Pointer
        {
            get { return _pointer; }
        }
        // comparison
        public int CompareTo(Object obj)
        {
			// A null argument fails the unbox with NullReferenceException, and other non-long
			// objects fail it with InvalidCastException. The difference is reduced to -1, 0 or 1,
			// so 5 compared with 9 gives -1.
			long i;
			if (obj is SoldemexPointer)
			{
				i = ((SoldemexPointer) obj).Pointer;
			}
			else
			{
				// Any object that is not an SoldemexPointer must be a boxed long, or the unbox
				// throws.
				i = ((long) obj);
            }

        	long compare = _pointer - i;
            if (compare == 0)
                return 0;
            return compare < 0 ? -1 : 1;
    	}

        // Conversion operators.
        public static implicit operator long(SoldemexPointer p)
        {
            return p._pointer;
        }
        public static implicit operator SoldemexPointer(long l)
        {
            // Zero maps to None. Since None also holds 0, the result is the same as new
            // SoldemexPointer(0L).
            return l != 0 ? new SoldemexPointer(l) : None;
        }

        // Comparison operators.
        public static bool operator==(SoldemexPointer np1, SoldemexPointer np2)
        {
            return np1._pointer == np2._pointer;
        }
        public static bool operator !=(SoldemexPointer np1, SoldemexPointer np2)
        {
            return !(np1 == np2);
        }
        public static readonly SoldemexPointer None = new SoldemexPointer(0L);

        public override String ToString() {
            return this._pointer.ToString();
        }
        public override bool Equals(Object obj)
        {
            // Equal to another pointer with the same number or to a boxed long with that value. A
            // boxed int is never equal.
            if (obj is SoldemexPointer)
            {
                return this._pointer == ((SoldemexPointer)obj)._pointer;
            }
			else if (obj is long)
			{
				return (long) this == (long) obj;
			}
            return false;
        }

        public override int GetHashCode()
        {
            return _pointer.GetHashCode();
        }
    }
}
