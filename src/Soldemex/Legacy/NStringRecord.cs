/*
 * Binds a record of strings to the native calls. The NRecord<string> base calls these overrides,
 * which add one to each zero-based index. Unlike the numeric records, both bulk reads and bulk
 * writes move one element at a time. A null value is written as an empty string, and only
 * concatenation and ordering work as INList<string> operations.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ILOG.J2CsMapping.Collections;
using ILOG.J2CsMapping.Collections.Generics;

using Soldemex.CollectionExtensions;
using Soldemex.Legacy.NativeAccess;
using Soldemex;

namespace Soldemex.Legacy {
  public class NStringRecord : NRecord<string>, INList<string> {
    #region Constructors

    public NStringRecord(long soldemexPointer) 
      : base(soldemexPointer) {
    }

    public NStringRecord(NDescription description, int recordNumber, int size,
      NRecordPosition position)
      : base(description, recordNumber, size, position, NRecordType.String) {
    }

    public NStringRecord(NDescription description, int index, int size)
      : base(description, index, size, NRecordType.String) {
    }

    public NStringRecord(NDescription description, int index)
      : this(description, index, 0) {
    }

    public NStringRecord(NDescription description)
      : this(description, -1, 0) {
    }

    public NStringRecord(SoldemexPointer soldemexPointer) : this((long)soldemexPointer) { }
    #endregion

    public new NStringRecord Next(int recordNumber, int index) {
      return ((NStringRecord)base.Next(recordNumber, index));
    }

    public new NStringRecord Next(int recordNumber) {
      return ((NStringRecord)base.Next(recordNumber));
    }

    protected override int IndexOfInternal(object item, int index) {
      // Convert.ToString maps null to an empty string and formats numbers, so searching for 7
      // looks for "7".
      return DMWrapper.FindStringInRecordStartAtIndex(this, Convert.ToString(item), index) - 1;
    }

    protected override object GetItemValue(int index) {
      return DMWrapper.GetStringRecElem(this, index + 1);
    }

    protected override void SetItemValue(int index, object value) {
      // null becomes an empty string and any other value its ToString text, e.g. 42 is stored as
      // "42".
      DMWrapper.SetStringRecElement(this, index + 1, (value??"").ToString());
    }

    protected override IList GetItems(int index, int count) {
      string[] res = new string[count];
      if (count > 0) {
        for (int i = 0; i < count; i++) {
          res[i] = (string)GetItemValue(i + index);
        }
      }
      return res;
    }

    protected override void SetItems(int index, IList list, int startIndex, int count) {
      if (index + count != this.Size)
        DMWrapper.SetRecordSize(this, index + count);
      string[] array = new string[count];
      list.CopyTo(startIndex, array, 0, count);
      for (int i = 0; i < count; i++) {
        // Both null and empty become "", which keeps the ToString call below from failing on null.
        if(string.IsNullOrEmpty(array[i])) {
          array[i] = "";
        }
        SetItemValue(i + index, array[i].ToString());
      }
    }

    public static implicit operator NStringRecord (SoldemexPointer soldemexPointer) {
      if (soldemexPointer == SoldemexPointer.None)
        return null;
      return NObject.GetSoldemexObject(soldemexPointer) as NStringRecord;
    }
    public static implicit operator SoldemexPointer(NStringRecord record) {
      if (record == null)
        return SoldemexPointer.None;
      return record.SoldemexPointer;
    }
    #region INList<string> methods implementation

    string INList<string>.GenericAdd(string firstOp, string secondOp) {
      // null operands act as empty strings: "a" + null gives "a".
      return firstOp + secondOp;
    }

    string INList<string>.GenericSubstract(string firstOp, string secondOp) {
      // Subtraction, multiplication and division have no string meaning and throw a plain
      // Exception.
      throw new Exception();
    }

    string INList<string>.GenericMultiply(string firstOp, string secondOp) {
      throw new Exception();
    }

    string INList<string>.GenericDivide(string firstOp, string secondOp) {
      throw new Exception();
    }

    int INList<string>.Compare(string x, string y) {
      // CompareTo orders by the current culture, and a null x throws NullReferenceException.
      return x.CompareTo(y);
    }
    #endregion
  }
}
