/*
 * Gives the untyped NRecord base a typed face for element type T. The indexer, list members and
 * accessors cast or forward to the base, which calls back into the per-type overrides of derived
 * records such as GetItemValue and SetItems. The DM* methods forward their arguments to Dm* and
 * Operate* calls, and the operators hand both operands to SoldemexListExtension. The INList<T>
 * arithmetic here only throws. Derived records list INList<T> again in their base list, which
 * re-implements the interface so their own explicit members are used instead.
 */
using Soldemex;
using System;
using System.Collections;
using System.Collections.Generic;

using ILOG.J2CsMapping.Collections;
using ILOG.J2CsMapping.Collections.Generics;

using Soldemex.CollectionExtensions;
using Soldemex.Legacy.NativeAccess;

#pragma warning disable 660, 661

namespace Soldemex.Legacy {
  public abstract class NRecord<T> : NRecord, INList<T> {
    public NRecord(long soldemexPointer) : base(soldemexPointer) { }
  
    public NRecord(NDescription description, int recordNumber, int size,
      NRecordPosition position, NRecordType recordType)
    : base(description, recordNumber, size, position, recordType) { }

    public NRecord(NDescription description, int index, int size, NRecordType recordType)
      : base(description, index, size, recordType) { }

    public NRecord(NDescription description, int index, NRecordType recordType)
      : this(description, index, 0, recordType) { }

    public NRecord(NDescription description, NRecordType recordType)
      : this(description, -1, recordType) { }

    public NRecord(SoldemexPointer soldemexPointer) :this((long)soldemexPointer) { }
    #region Value accessors

    /// <summary>
    /// Hides the base indexer with a typed one; the setter passes the boxed value to the base
    /// unchanged.
    /// </summary>
    public new T this[int index] {
      get {
        // The base returns an object; the cast unboxes it and throws InvalidCastException if the
        // stored value is not a T.
        return (T)base[index];
      }
      set {
        base[index] = value;
      }
    }

    public T Value {
      get {
        // An empty record reads as default(T): 0 for int and double, null for string.
        if (this.Count > 0) {
          return this[0];
        }
        return default(T);
      }
      set {
        // On an empty record the setter appends instead of writing index 0, so the first
        // assignment creates the element.
        if (this.Count > 0) {
          this[0] = value;
        } else {
          this.Add(value);
        }
      }
    }

    public T[] Values {
      get {
        return Items.ToArray<T>();
      }
      set {
        Items = value;
      }
    }

    public new T[] DistinctValues {
      get {
        object[] values = base.DistinctValues;
        T[] res = new T[values.Length];
        // Array.CopyTo casts each object into T, so a value of another type makes the copy throw.
        values.CopyTo(res, 0);
        return res;
      }
    }
    #endregion

    #region Properties

    private bool isRubyCoercion;
    public bool IsRubyCoercion
    {
      get { return this.isRubyCoercion; }
      set { this.isRubyCoercion = value; }
    }

    #endregion Properties

    #region Methods

    #region Traditional style accessors

    public T Get(int index){
      // These accessors are one-based: Get(1) reads this[0] and Set(3, v) writes this[2].
      return this[index-1];
    }

    public void Set(int index, T value){
        this[index-1] = value;
    }
    #endregion

    /// <summary>
    /// Wraps this record in a typed enumerator; the explicit IEnumerable&lt;T&gt; member below
    /// returns the same.
    /// </summary>
    public new IEnumerator<T> GetEnumerator() {
      return new WrapEnumerator<T>(this);
    }

    public void Add(params T[] values) {
      base.Add(values);
    }

    public void Add(IList<T> values) {
      // Converts to an array to reach the params overload.
      Add(values.ToArray<T>());
    }

    public new IList<T> GetValues(int startIndex, int count) {
      // The cast throws InvalidCastException unless the base result implements IList<T>.
      return (IList<T>)base.GetValues(startIndex, count);
    }

    public IList<T> GetValues(int beginIndex) {
      // Counts from beginIndex to the end: with 5 elements, beginIndex 2 gives indexes 2, 3 and 4.
      return GetValues(beginIndex, this.Count - beginIndex);
    }

    public IList<T> GetValues() {
      return GetValues(0, this.Count);
    }

    public int IndexOf(T item){
      return base.IndexOf(item);
    }

    public void Insert(int index, T item) {
      base.Insert(index, item);
    }

    T IList<T>.this[int index] {
      get {
        return this[index];
      }
      set {
        // Through IList<T>, an index at or past the end first inserts one default element with
        // DMInsert, so index == Count appends. The public indexer above does no such growth.
        if (index >= this.Count)
          this.DMInsert(index, 1);
        this[index] = value;
      }
    }

    public new void Add(T item) {
      base.Add(item);
    }

    public bool Contains(T item) {
      return base.Contains(item);
    }

    public void CopyTo(T[] array, int arrayIndex) {
      base.CopyTo(array, arrayIndex);
    }

    public new bool Remove(T item)
    {
      // Removes the element at the index IndexOf returns. When that index is negative, nothing
      // changes and false is returned.
      int index = this.IndexOf(item);
      if (index < 0)
        return false;
      this.RemoveAt(index);
      return true;
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator() {
      return GetEnumerator();
    }
    #endregion

    #region Non interface methods

    protected override Type GetElementType() {
      // Tells the base which element type T the record holds.
      return typeof(T);
    }

    /// <summary>
    /// Maps SoldemexPointer.None to null. Any other pointer is looked up among the existing
    /// wrappers, and the result is null when that object is not an NRecord&lt;T&gt;.
    /// </summary>
    public static implicit operator NRecord<T> (SoldemexPointer soldemexPointer) {
      if (soldemexPointer == SoldemexPointer.None) {
        return null;
      }
      return NObject.GetSoldemexObject(soldemexPointer) as NRecord<T>;
    }
    /// <summary>
    /// A null record converts to SoldemexPointer.None, so the round trip through the pointer keeps
    /// null as null.
    /// </summary>
    public static implicit operator SoldemexPointer(NRecord<T> record) {
      if (record == null) {
        return SoldemexPointer.None;
      }
      return record.SoldemexPointer;
    }

    #endregion

    #region INList<T> operations

    public void InsertRange(int index, IEnumerable<T> range) {
      // Because index moves past each inserted item, the range keeps its order: inserting a, b at
      // 1 into x, y gives x, a, b, y.
      foreach (T item in range) {
        Insert(index, item);
        index++;
      }
    }

    public INList<T> RemoveRange(int index, int count) {
      RemoveElements(index, count);
      // Returns this record itself so calls can be chained.
      return this;
    }

    public void AddRange(IEnumerable<T> range) {
      // range must be an IList<T>; any other enumerable, such as a lazy query, fails the cast with
      // InvalidCastException.
      this.Add((IList<T>)range);
    }

    public new INList<T> GetRange(int index, int count) {
      // Returns a new NList<T> built from the values rather than this record.
      return new NList<T>(GetValues(index, count));
    }

    public int Resize(int newSize) {
      return ((INList<T>)this).Resize(newSize);
    }

    public void Reverse() {
      // Reads all items into an ArrayList, reverses it in memory and writes the whole list back
      // through SetItems.
      ArrayList items = new ArrayList(GetItems());
      items.Reverse();
      SetItems(items);
    }

    #region Soldemex API

    public int DMInsert(int index, int count = 1) {
       // The inserted elements take default(T).
       return this.DmInsert(index, count, default(T));
    }

    public int DMInsert(int index, int count, T value) {
       return this.DmInsert(index, count, value);
    }

    public int DMMove(int oldIndex, int newIndex) {
      return this.DmMove(oldIndex, newIndex);
   }

    /// <summary>
    /// Every overload here that takes a float tolerance defaults it to 1e-5.
    /// </summary>
    public int DMRemoveDupl(double floatTolerance = 1e-5) {
        return this.DmRemoveDupl(floatTolerance);
    }

    public int DMRemoveDupl(INList<T> containerList, double floatTolerance = 1e-5) {
        return this.DmRemoveDupl(containerList, floatTolerance);
    }

    public int DMRemoveDupl(INList<int> containerList, string option) {
        return this.DmRemoveDupl(containerList, option);
    }

    public int DMRemoveDupl(
        INList<int> containerList, double floatTolerance, string option) {
        return this.DmRemoveDupl(containerList, floatTolerance, option);
    }

    public int DMSort() {
      return this.DmSort();
    }

    public int DMSort(params object[] iListsToSortAndOrOption) {
      return this.DmSort(iListsToSortAndOrOption);
    }

    public int DMConcat(INList<string> listToBeAdded, int offset = 0,
      INList<string> containerList = null) {
      // DMConcat takes string lists whatever T is; offset defaults to 0 and containerList to null.
      return this.DmConcat(listToBeAdded, offset, containerList);
    }

    public int DMCopy(INList<T> iListToCopyFrom) {
      return this.DmCopy(iListToCopyFrom);
    }

    public int DMAppend(INList<T> iListToAppendFrom, bool ignoreDuplicates = false) {
      return this.DmAppend(iListToAppendFrom, ignoreDuplicates);
    }

    public int? DMDiff(INList<T> iList2, double floatTolerance = 1e-5) {
      return this.DmDiff(iList2, floatTolerance);
    }

    public int? DMDiff(INList<T> iList2, int startIndex2, double floatTolerance = 1e-5) {
      return this.DmDiff(iList2, startIndex2, floatTolerance);
    }

    public int? DMDiff(INList<T> iList2, int startIndex2, int count,
      double floatTolerance = 1e-5) {
      return this.DmDiff(iList2, startIndex2, count, floatTolerance);
    }

    public int? DMDiff(int startIndex1, INList<T> iList2, double floatTolerance = 1e-5) {
      return this.DmDiff(startIndex1, iList2, floatTolerance);
    }

    public int? DMDiff(int startIndex1, INList<T> iList2, int startIndex2,
      double floatTolerance = 1e-5) {
      return this.DmDiff(startIndex1, iList2, startIndex2, floatTolerance);
    }

    public int? DMDiff(int startIndex1, INList<T> iList2, int startIndex2, int count,
      double floatTolerance = 1e-5) {
      return this.DmDiff(startIndex1, iList2, startIndex2, count,
        floatTolerance);
    }

    public int? DMLocate(int value, int index = 0) {
      return this.DmLocate(value, index);
    }

    public int? DMLocate(string value, int index = 0,
      DMLocateStrOption option = DMLocateStrOption.Contains) {
      return this.DmLocate(value, index, option);
    }

    public double? DMLocate(double value, int index = 0, double floatTolerance = 1e-5) {
      return this.DmLocate(value, index, floatTolerance);
    }

    public double? DMLocate(double value, int index, DMLocateStrOption option) {
      return this.DmLocate(value, index, option);
    }

    public int DMRpart(INList<T> iListToCopyTo, double startIndex, double endIndex) {
      // startIndex and endIndex are doubles here and are passed on without conversion.
      return this.DmRpart(iListToCopyTo, startIndex, endIndex);
    }

    public int DMSubsel(string value, INList<int> resultList, int index = 0,
      DMLocateStrOption option = DMLocateStrOption.Contains) {
      return this.DmSubsel(value, resultList, index, option);
    }

    public int DMSubsel(int value, INList<int> resultList, int index = 0,
      DMLocateNumOption option = DMLocateNumOption.Equals) {
      return this.DmSubsel(value, resultList, index, option);
    }

    public int DMSubsel(double value, INList<int> resultList, int index = 0,
      DMLocateNumOption option = DMLocateNumOption.Equals, double floatTolerance = 1e-5) {
      return this.DmSubsel(value, resultList, index, option,
        floatTolerance);
    }

    public int DMSubset(object subsetList, INList<T> resultList,
      bool removeDupl = false) {
      // subsetList is typed object, so it is handed to DmSubset unchanged; removeDupl defaults to
      // false.
      return this.DmSubset(subsetList, resultList, removeDupl);
    }

    public int DMUnion(INList<T> iList2, INList<T> resultList) {
      // The set operations write into resultList and return the int from the matching Operate*
      // call.
      return this.OperateUnion(iList2, resultList);
      }

    public int DMIntersect(INList<T> iList2, INList<T> resultList) {
      return this.OperateIntersection(iList2, resultList);
   }

    public int DMDifference(INList<T> iList2, INList<T> resultList) {
      return this.OperateDifference(iList2, resultList);
    }

    public int DMSymmetricDifference(INList<T> iList2, INList<T> resultList) {
      return this.OperateSymmetricDifference(iList2, resultList);
    }

    #endregion

    #region Operators

    #region + operator

    public static INList<T> operator +(T firstOp, NRecord<T> secondOp) {
      // Each operator overload passes its scalar or list operands, in order, to the matching
      // generic SoldemexListExtension method, which decides how elements are combined.
      return SoldemexListExtension.OperateAddition<T>(firstOp, secondOp);
    }

    public static INList<T> operator +(NRecord<T> firstOp, T secondOp) {
      return SoldemexListExtension.OperateAddition<T>(firstOp, secondOp);
    }

    public static INList<T> operator +(NRecord<T> firstOp, NList<T> secondOp) {
      return SoldemexListExtension.OperateAddition<T>(firstOp, secondOp);
    }

    public static INList<T> operator +(NRecord<T> firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateAddition<T>(firstOp, secondOp);
    }

    #endregion

    #region - operator

    public static INList<T> operator -(T firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateSubstraction<T>(firstOp, secondOp);
    }

    public static INList<T> operator -(NRecord<T> firstOp, T secondOp) {
      return SoldemexListExtension.OperateSubstraction<T>(firstOp, secondOp);
    }

    public static INList<T> operator -(NRecord<T> firstOp, NList<T> secondOp) {
      return SoldemexListExtension.OperateSubstraction<T>(firstOp, secondOp);
    }

    public static INList<T> operator -(NRecord<T> firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateSubstraction<T>(firstOp, secondOp);
    }

    #endregion

    #region "*"-operator

    public static INList<T> operator *(T firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateMultiplication<T>(firstOp, secondOp);
      }

    public static INList<T> operator *(NRecord<T> firstOp, T secondOp) {
      return SoldemexListExtension.OperateMultiplication<T>(firstOp, secondOp);
    }

    public static INList<T> operator *(NRecord<T> firstOp, NList<T> secondOp) {
      return SoldemexListExtension.OperateMultiplication<T>(firstOp, secondOp);
    }

    public static INList<T> operator *(NRecord<T> firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateMultiplication<T>(firstOp, secondOp);
   }

    #endregion

    #region / operator

    public static INList<T> operator /(T firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateDivision<T>(firstOp, secondOp);
    }

    public static INList<T> operator /(NRecord<T> firstOp, T secondOp) {
      return SoldemexListExtension.OperateDivision<T>(firstOp, secondOp);
    }

    public static INList<T> operator /(NRecord<T> firstOp, NRecord<T> secondOp) {
      return SoldemexListExtension.OperateDivision<T>(firstOp, secondOp);
    }

    public static INList<T> operator /(NRecord<T> firstOp, NList<T> secondOp) {
      return SoldemexListExtension.OperateDivision<T>(firstOp, secondOp);
    }

    #endregion

    #region INList<T> methods implementation

    T INList<T>.GenericAdd(T firstOp, T secondOp) {
      // Reached when the runtime type does not re-implement INList<T>. NDoubleRecord,
      // NIntegerRecord and NStringRecord re-list the interface, so their explicit members replace
      // these.
      throw new NotImplementedException("Operator '+' cannot be applied to operands of type NRecord<T>. Use NRecord<T> descendants instead.");
    }

    T INList<T>.GenericSubstract(T firstOp, T secondOp) {
      throw new NotImplementedException("Operator '-' cannot be applied to operands of type NRecord<T>. Use NRecord<T> descendants instead.");
    }
    
    T INList<T>.GenericMultiply(T firstOp, T secondOp){
      throw new NotImplementedException("Operator '*' cannot be applied to operands of type NRecord<T>. Use NRecord<T> descendants instead.");
    }

    T INList<T>.GenericDivide(T firstOp, T secondOp) {
      throw new NotImplementedException("Operator '/' cannot be applied to operands of type NRecord<T>. Use NRecord<T> descendants instead.");
    }

    int INList<T>.Compare(T x, T y){
      throw new NotImplementedException("Comparision cannot be applied to operands of type NRecord<T>. Use NRecord<T> descendants instead.");
    }
    #endregion
    #endregion

    #endregion
  }
}
