/*
 * Binds a record of int values to the native list calls. As with the double record, the
 * NRecord<int> base calls the overrides here, which add one to each index before reaching
 * DMWrapper. The record can also be read as 64-bit values, and a pointer can be stored in one of
 * its slots. The implicit conversions and the INList<int> arithmetic complete the typed wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ILOG.J2CsMapping.Collections;
using ILOG.J2CsMapping.Collections.Generics;

using Soldemex.CollectionExtensions;
using Soldemex.Legacy.NativeAccess;

namespace Soldemex.Legacy {
  public class NIntegerRecord : NRecord<int>, INList<int> {
    #region Constructors

    public NIntegerRecord(long soldemexPointer) 
    : base(soldemexPointer) {}
  
    public NIntegerRecord(NDescription description, int recordNumber, int size,
      NRecordPosition position)
      : base(description, recordNumber, size, position, NRecordType.Integer) {
    }

    public NIntegerRecord(NDescription description, int index, int size)
      : base(description, index, size, NRecordType.Integer) {
    }

    public NIntegerRecord(NDescription description, int index)
      : this(description, index, 0) {
    }

    public NIntegerRecord(NDescription description)
      : this(description, -1, 0)
    {
    }
    public NIntegerRecord(SoldemexPointer soldemexPointer) : this((long)soldemexPointer) { }
    #endregion

    public new NIntegerRecord Next(int recordNumber, int index) {
      return ((NIntegerRecord)base.Next(recordNumber, index));
    }

    public new NIntegerRecord Next(int recordNumber) {
      return ((NIntegerRecord)base.Next(recordNumber));
    }

    public long GetValueAsLong(int index) {
      // Reads a one-element range and returns its only entry; index is zero-based like the
      // indexer.
      long[] valuesAsLong = GetValuesAsLong(index, 1);
      return valuesAsLong[0];
    }

    public long[] GetValuesAsLong() {
      int count = Size;
      // An empty record returns an empty array without a wrapper call.
      if (count == 0)
        return new long[]{};
      return GetValuesAsLong(0, count);
    }

    public long[] GetValuesAsLong(int startIndex, int count) {
      long[] res = new long[count];
      // startIndex is zero-based here and is shifted to the wrapper's one-based position.
      DMWrapper.GetIntRecContentsAsLongs(this, startIndex + 1, count, res);
      return res;
    }

    protected override int IndexOfInternal(object item, int index) {
      // Convert.ToInt32 rounds a double to the nearest even int (2.5 to 2, 3.5 to 4) and maps null
      // to 0 before the search. The result is lowered by one to a zero-based index.
      return DMWrapper.FindIntegerInRecordStartAtIndex(
        this, Convert.ToInt32(item), index) - 1;
    }

    protected override object GetItemValue(int index) {
      return DMWrapper.GetInteger(this, index + 1);
    }

    /// <summary>
    /// A long or an SoldemexPointer is stored as a pointer in the integer record. Any other value is
    /// unboxed as int, and that throws for a boxed type other than int.
    /// </summary>
    protected override void SetItemValue(int index, object value) {
      if (value is SoldemexPointer || value is long) {
        // A boxed long must be unboxed as long before its conversion to SoldemexPointer, because
        // unboxing it straight to another type throws.
        DMWrapper.SetSoldemexPointerInIntRec(this, index + 1, 
          value is long? (SoldemexPointer)(long)value :(SoldemexPointer)value);
      } else {
        DMWrapper.SetIntRecElement(this, index + 1, (int)value);
      }
    }

    protected override IList GetItems(int index, int count) {
      int[] res = new int[count];
      if (count > 0) {
        DMWrapper.GetIntegers(this, 1 + index, count, res);
      }
      return res;
    }

    protected override void SetItems(int index, IList list, int startIndex, int count) {
      // Resizing to index + count first makes the written block the end of the record, e.g. 4
      // values at index 0 of a 6-element record leave 4 elements.
      if (index + count != this.Size)
        DMWrapper.SetRecordSize(this, index + count);
      int[] intArray = new int[count];
      list.CopyTo(startIndex, intArray, 0, count);
      DMWrapper.PutIntArray(this, index + 1, count, intArray);
    }
    public static implicit operator NIntegerRecord (SoldemexPointer soldemexPointer) {
      if (soldemexPointer == SoldemexPointer.None)
        return null;
      return NObject.GetSoldemexObject(soldemexPointer) as NIntegerRecord;
    }
    public static implicit operator SoldemexPointer(NIntegerRecord record) {
      if (record == null)
        return SoldemexPointer.None;
      return record.SoldemexPointer;
    }

    #region INList<int> methods implementation

    int INList<int>.GenericAdd(int firstOp, int secondOp) {
      // Overflow wraps unless the build checks arithmetic, e.g. int.MaxValue + 1 gives
      // int.MinValue.
      return firstOp + secondOp;
    }

    int INList<int>.GenericSubstract(int firstOp, int secondOp) {
      return firstOp - secondOp;
    }

    int INList<int>.GenericMultiply(int firstOp, int secondOp) {
      return firstOp * secondOp;
    }

    int INList<int>.GenericDivide(int firstOp, int secondOp) {
      // Integer division truncates toward zero: 7 / 2 is 3 and -7 / 2 is -3. A zero divisor raises
      // ArgumentException instead of DivideByZeroException.
      if (secondOp != 0)
        return firstOp / secondOp;
      else
        throw new ArgumentException("Attempt to divide by zero!", "secondOp");
    }

    int INList<int>.Compare(int x, int y) {
      return x.CompareTo(y);
    }
      #endregion
  }
}
