/*
 * Binds a record of double values to the native list calls. The NRecord<double> base drives the
 * list behaviour and calls back into the overrides here. Those overrides add one to each
 * zero-based index and move values singly or in bulk through DMWrapper. The implicit conversions
 * map a pointer to its existing wrapper object and back, and the INList<double> members supply the
 * arithmetic and ordering used by list operators.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ILOG.J2CsMapping.Collections.Generics;

using Soldemex.CollectionExtensions;
using Soldemex.Legacy.NativeAccess;
using Soldemex;

namespace Soldemex.Legacy {
  public class NDoubleRecord : NRecord<double>, INList<double> {
    #region Constructors

    public NDoubleRecord(long soldemexPointer) : base(soldemexPointer) {
    }

    public NDoubleRecord(NDescription description, int recordNumber, int size,
      NRecordPosition position)
      : base(description, recordNumber, size, position, NRecordType.Double) {
    }

    public NDoubleRecord(NDescription description, int index, int size)
      : base(description, index, size, NRecordType.Double) {
    }

    public NDoubleRecord(NDescription description, int index)
      : this(description, index, 0) {
    }

    public NDoubleRecord(NDescription description)
      : this(description, -1, 0) {
    }

    public NDoubleRecord(SoldemexPointer soldemexPointer) : this((long)soldemexPointer) {}
    #endregion

    public new NDoubleRecord Next(int recordNumber, int index) {
      // Hides the base Next with the typed record. The cast throws InvalidCastException if the
      // base returns another record type, while null passes through.
      return ((NDoubleRecord)base.Next(recordNumber, index));
    }

    public new NDoubleRecord Next(int recordNumber) {
      return ((NDoubleRecord)base.Next(recordNumber));
    }

    protected override int IndexOfInternal(object item, int index) {
      return DMWrapper.FindRealInRecordStartAtIndex(this, Convert.ToDouble(item),
        INExt.CurrentRelativeTolerance, index) - 1;
    }

    protected override object GetItemValue(int index) {
      return DMWrapper.GetReal(this, index + 1);
    }

    protected override void SetItemValue(int index, object value) {
      DMWrapper.SetRealRecElement(this, index + 1, (double)value);
    }

    protected override IList GetItems(int index, int count) {
      double[] res = new double[count];
      // A zero count returns an empty array without calling the wrapper.
      if (count > 0) {
        DMWrapper.GetReals(this, 1 + index, count, res);
      }
      return res;
    }

    protected override void SetItems(int index, IList list, int startIndex, int count) {
      // The record is resized to exactly index + count, so writing 2 values at index 3 of a
      // 10-element record leaves 5 elements.
      if (index + count != this.Size)
        DMWrapper.SetRecordSize(this, index + count);
      double[] realArray = new double[count];
      list.CopyTo(startIndex, realArray, 0, count);
      DMWrapper.PutRealArray(this, index + 1, count, realArray);
    }

    public static implicit operator NDoubleRecord (SoldemexPointer soldemexPointer) {
      if (soldemexPointer == SoldemexPointer.None)
        return null;
      // as yields null when the pointer belongs to a wrapper of another type.
      return NObject.GetSoldemexObject(soldemexPointer) as NDoubleRecord;
    }
    public static implicit operator SoldemexPointer(NDoubleRecord record) {
      if (record == null)
        return SoldemexPointer.None;
      return record.SoldemexPointer;
    }

    #region INList<double> methods implementation

    double INList<double>.GenericAdd(double firstOp, double secondOp) {
      return firstOp + secondOp;
    }

    double INList<double>.GenericSubstract(double firstOp, double secondOp) {
      return firstOp - secondOp;
    }

    double INList<double>.GenericMultiply(double firstOp, double secondOp) {
      return firstOp * secondOp;
    }

    double INList<double>.GenericDivide(double firstOp, double secondOp) {
      // -0.0 also compares equal to 0 and throws, while NaN passes and yields NaN.
      if (secondOp != 0)
        return firstOp / secondOp;
      else
        throw new ArgumentException("Attempt to divide by zero!", "secondOp");
    }

    int INList<double>.Compare(double x, double y) {
      return x.CompareTo(y);
    }
    #endregion
  }
}
