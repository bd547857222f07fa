/*
 * Wraps List<T> in NList<T>, a list that grows when written past its end and hands most of its
 * work to SoldemexListExtension. The indexer setter pads the list through DmInsert before storing,
 * and it is re-exposed through IList<T> so interface callers get the same growth. Every DM method
 * and operator passes this list, along with its arguments, to a static helper and returns that
 * helper's result unchanged. The element hooks GenericAdd, GenericSubstract, GenericMultiply,
 * GenericDivide and Compare throw in NList<T>; NDoubleList and NIntegerList re-declare INList<T>
 * so their own versions of these hooks replace the throwing ones for interface calls.
 */
namespace Soldemex
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  public class NList<T> : System.Collections.Generic.List<T>, INList<T>
  {
    /// <summary>
    /// Backing field for IsRubyCoercion. It starts false and is only read and written through that
    /// property here.
    /// </summary>
    private bool bv;
    public NList()
      : base()
    {
    }
    
    public NList(int capacity)
      : base(capacity)
    {
    }
    
    public NList(IEnumerable<T> collection)
      : base(collection)
    {
    }
    /// <summary>
    /// Hides List&lt;T&gt;'s indexer rather than overriding it, so code holding this object as a
    /// List&lt;T&gt; uses the plain indexer, which throws past Count. Code holding it as
    /// NList&lt;T&gt; or IList&lt;T&gt; gets the growing setter.
    /// </summary>
    public new T this[int index] 
    {
      get
      {
        return base[index];
      }
      set
      {
        // The count passed covers the slots from Count through index inclusive: with Count 3 and
        // index 5, DmInsert gets position 3 and count 3. A negative index skips this branch and
        // fails on the base setter.
        if(index >= this.Count)
        {
          SoldemexListExtension.DmInsert(this, this.Count, index - this.Count + 1, default(T));
        }
        // Runs after any padding. If the list is still not longer than index, List<T> throws
        // ArgumentOutOfRangeException here.
        base[index] = value;
      }
    }
    public bool IsRubyCoercion
    {
      get
      {
        return bv;
      }
      set
      {
        bv = value;
      }
    }
    /// <summary>
    /// Routes IList&lt;T&gt; indexing to the hiding indexer above, so writes made through the
    /// interface also take the padding branch.
    /// </summary>
    T System.Collections.Generic.IList<T>.this[int index] 
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index]= value;
      }
    }
    /// <summary>
    /// Removes from this same instance and returns it so calls can be chained. Bad arguments throw
    /// from List&lt;T&gt;.RemoveRange.
    /// </summary>
    public INList<T> RemoveRange(int index, int count)
    {
      base.RemoveRange(index, count);
      return this;
    }
    
    /// <summary>
    /// Wraps List&lt;T&gt;.GetRange's result in a new list, so changes to the result leave this
    /// list alone. The result is a plain NList&lt;T&gt; even when this is an NDoubleList or
    /// NIntegerList, so its element hooks are the throwing ones.
    /// </summary>
    public INList<T> GetRange(int index, int count)
    {
      return new NList<T>(base.GetRange(index, count));
    }
    // Soldemex specific methods.
    public int Resize(int newSize)
    {
      return SoldemexListExtension.Resize(this, newSize);
    }
    /// <summary>
    /// With no count, one default(T) element is inserted at index, for example 0 for numeric types
    /// or null for reference types.
    /// </summary>
    public int DMInsert(int index, int count = 1)
    {
      return SoldemexListExtension.DmInsert(this, index, count, default(T));
    }
    public int DMInsert(int index, int count, T value)
    {
      return SoldemexListExtension.DmInsert(this, index, count, value);
    }
    public int DMMove(int oldIndex, int newIndex)
    {
      return SoldemexListExtension.DmMove(this, oldIndex, newIndex);
    }
    public int DMRemoveDupl(double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmRemoveDupl(this, floatTolerance);
    }
    public int DMRemoveDupl(INList<T> containerList, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmRemoveDupl(this, containerList, floatTolerance);
    }
    public int DMRemoveDupl(INList<int> containerList, string option)
    {
      return SoldemexListExtension.DmRemoveDupl(this, containerList, option);
    }
    public int DMRemoveDupl(INList<int> containerList, double floatTolerance, string option)
    {
      return SoldemexListExtension.DmRemoveDupl(this, containerList, floatTolerance, option);
    }
    public int DMSort()
    {
      return SoldemexListExtension.DmSort(this);
    }
    public int DMSort(params object[] iListsToSortAndOrOption)
    {
      return SoldemexListExtension.DmSort(this, iListsToSortAndOrOption);
    }
    public int DMConcat(INList<string> listToBeAdded, int offset = 0, INList<string> containerList=null)
    {
      return SoldemexListExtension.DmConcat(this, listToBeAdded, offset, containerList);
    }
    public int DMCopy(INList<T> iListToCopyFrom)
    {
      return SoldemexListExtension.DmCopy(this, iListToCopyFrom);
    }
    public int DMAppend(INList<T> iListToAppendFrom, bool ignoreDuplicates = false)
    {
      return SoldemexListExtension.DmAppend(this, iListToAppendFrom, ignoreDuplicates);
    }
    /// <summary>
    /// The int? return lets the helper report no result as null. The six overloads differ only in
    /// which start positions and count they forward, and they share the default tolerance of 1e-05.
    /// </summary>
    public int? DMDiff(INList<T> iList2, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmDiff(this, iList2, floatTolerance);
    }
    public int? DMDiff(INList<T> iList2, int startIndex2, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmDiff(this, iList2, startIndex2, floatTolerance);
    }
    public int? DMDiff(INList<T> iList2, int startIndex2, int count, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmDiff(this, iList2, startIndex2, count, floatTolerance);
    }
    public int? DMDiff(int startIndex1, INList<T> iList2, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmDiff(this, startIndex1, iList2, floatTolerance);
    }
    public int? DMDiff(int startIndex1, INList<T> iList2, int startIndex2, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmDiff(this, startIndex1, iList2, startIndex2, floatTolerance);
    }
    public int? DMDiff(int startIndex1, INList<T> iList2, int startIndex2, int count, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmDiff(this, startIndex1, iList2, startIndex2, count, floatTolerance);
    }
    public int? DMLocate(int value, int index = 0)
    {
      return SoldemexListExtension.DmLocate(this, value, index);
    }
    public int? DMLocate(string value, int index = 0, DMLocateStrOption option = DMLocateStrOption.Contains)
    {
      return SoldemexListExtension.DmLocate(this, value, index, option);
    }
    /// <summary>
    /// Unlike the int and string overloads, this one and the next return double?, the type of
    /// whatever DmLocate reports for a double search.
    /// </summary>
    public double? DMLocate(double value, int index = 0, double floatTolerance = 1e-05)
    {
      return SoldemexListExtension.DmLocate(this, value, index, floatTolerance);
    }
    public double? DMLocate(double value, int index, DMLocateStrOption option)
    {
      return SoldemexListExtension.DmLocate(this, value, index, option);
    }
    /// <summary>
    /// Start and end are passed as doubles, exactly as received.
    /// </summary>
    public int DMRpart(INList<T> iListToCopyTo, double startIndex, double endIndex)
    {
      return SoldemexListExtension.DmRpart(this, iListToCopyTo, startIndex, endIndex);
    }
    public int  DMSubsel(string value, INList<int> resultList, int index = 0, DMLocateStrOption option = DMLocateStrOption.Contains)
    {
      return SoldemexListExtension.DmSubsel(this, value, resultList, index, option);
    }
    public int  DMSubsel(int value, INList<int> resultList, int index = 0, DMLocateNumOption option = DMLocateNumOption.Equals)
    {
      return SoldemexListExtension.DmSubsel(this, value, resultList, index, option);
    }
    public int  DMSubsel(double value, INList<int> resultList, int index = 0, DMLocateNumOption option = DMLocateNumOption.Equals, double floatTolerance=1e-05)
    {
      return SoldemexListExtension.DmSubsel(this, value, resultList, index, option, floatTolerance);
    }
    public int DMSubset(Object subsetList, INList<T> resultList, bool removeDupl=false)
    {
      return SoldemexListExtension.DmSubset(this, subsetList, resultList, removeDupl);
    }
    /// <summary>
    /// The four set-operation methods take the second list and an output list separately. They
    /// return the helper's int result and do not return a list.
    /// </summary>
    public int DMUnion(INList<T> iList2, INList<T> resultList)
    {
      return SoldemexListExtension.OperateUnion(this, iList2, resultList);
    }
     
    public int DMIntersect(INList<T> iList2, INList<T> resultList)
    {
      return SoldemexListExtension.OperateIntersection(this, iList2, resultList);
    }
    
    public int DMDifference(INList<T> iList2, INList<T> resultList)
    {
      return SoldemexListExtension.OperateDifference(this, iList2, resultList);
    }
    
    public int DMSymmetricDifference(INList<T> iList2, INList<T> resultList)
    {
      return SoldemexListExtension.OperateSymmetricDifference(this, iList2, resultList);
    }
    
    /// <summary>
    /// Each operator comes in element-on-left, element-on-right, NRecord and list-on-list forms.
    /// All of them return the helper's INList&lt;T&gt;.
    /// </summary>
    public static INList<T> operator +(T firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateAddition(firstOp, secondOp);
    }
    public static INList<T> operator +(NList<T> firstOp,  T secondOp)
    {
      return SoldemexListExtension.OperateAddition(firstOp, secondOp);
    }
    public static INList<T> operator +(NList<T> firstOp, Legacy.NRecord<T> secondOp)
    {
        return SoldemexListExtension.OperateAddition(firstOp, secondOp);
    }
    public static INList<T> operator +(NList<T> firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateAddition(firstOp, secondOp);
    }
    
    public static INList<T> operator -(T firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateSubstraction(firstOp, secondOp);
    }
    public static INList<T> operator -(NList<T> firstOp,  T secondOp)
    {
      return SoldemexListExtension.OperateSubstraction(firstOp, secondOp);
    }
    public static INList<T> operator -(NList<T> firstOp, Legacy.NRecord<T> secondOp)
    {
        return SoldemexListExtension.OperateSubstraction(firstOp, secondOp);
    }
    public static INList<T> operator -(NList<T> firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateSubstraction(firstOp, secondOp);
    }
    
    public static INList<T> operator *(T firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateMultiplication(firstOp, secondOp);
    }
    public static INList<T> operator *(NList<T> firstOp,  T secondOp)
    {
      return SoldemexListExtension.OperateMultiplication(firstOp, secondOp);
    }
    public static INList<T> operator *(NList<T> firstOp, Legacy.NRecord<T> secondOp)
    {
        return SoldemexListExtension.OperateMultiplication(firstOp, secondOp);
    }
    public static INList<T> operator *(NList<T> firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateMultiplication(firstOp, secondOp);
    }
    
    public static INList<T> operator /(T firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateDivision(firstOp, secondOp);
    }
    public static INList<T> operator /(NList<T> firstOp,  T secondOp)
    {
      return SoldemexListExtension.OperateDivision(firstOp, secondOp);
    }
    /// <summary>
    /// Division has the same four forms as the other operators, but the NRecord form is declared
    /// after the list-on-list form.
    /// </summary>
    public static INList<T> operator /(NList<T> firstOp, NList<T> secondOp)
    {
      return SoldemexListExtension.OperateDivision(firstOp, secondOp);
    }
    public static INList<T> operator /(NList<T> firstOp, Legacy.NRecord<T> secondOp)
    {
        return SoldemexListExtension.OperateDivision(firstOp, secondOp);
    }
    
    /// <summary>
    /// Element arithmetic has no meaning for an arbitrary T, so NList&lt;T&gt; itself throws. Only
    /// a subclass that re-implements INList&lt;T&gt; with a concrete element type supplies real
    /// behaviour.
    /// </summary>
    T INList<T>.GenericAdd(T firstOp, T secondOp)
    {
      throw new NotImplementedException("Operator '+' cannot be applied to operands of type SoldemexList<T>. Use SoldemexList<T> descendants instead.");
    }
     
    T INList<T>.GenericSubstract(T firstOp, T secondOp)
    {
      throw new NotImplementedException("Operator '-' cannot be applied to operands of type SoldemexList<T>. Use SoldemexList<T> descendants instead.");
    }
    
    T INList<T>.GenericMultiply(T firstOp, T secondOp)
    {
      throw new NotImplementedException("Operator '*' cannot be applied to operands of type SoldemexList<T>. Use SoldemexList<T> descendants instead.");
    }
    
    T INList<T>.GenericDivide(T firstOp, T secondOp)
    {
      throw new NotImplementedException("Operator '/' cannot be applied to operands of type SoldemexList<T>. Use SoldemexList<T> descendants instead.");
    }
    
    /// <summary>
    /// Comparing elements also throws at this level. Any path that compares elements through
    /// INList&lt;T&gt; needs a descendant such as NDoubleList or NIntegerList.
    /// </summary>
    int  INList<T>.Compare(T x, T y)
    {
      throw new NotImplementedException("Comparision cannot be applied to operands of type SoldemexList<T>. Use SoldemexList<T> descendants instead.");
    }
    
    /// <summary>
    /// InsertRange and AddRange are mapped straight onto the List&lt;T&gt; methods, so adding
    /// through the interface does not go through the padding indexer.
    /// </summary>
    void INList<T>.InsertRange(int a, IEnumerable<T> b)
    {
      base.InsertRange(a,b);
    }
    void INList<T>.AddRange(IEnumerable<T> a)
    {
      base.AddRange(a);
    }
    void INList<T>.Reverse()
    {
      // A bare name cannot reach an explicit interface member, so this call resolves to the public
      // List<T>.Reverse() and does not recurse.
      Reverse();
    }
  }

  /// <summary>
  /// Re-listing INList&lt;double&gt; makes the explicit methods below replace NList&lt;T&gt;'s
  /// throwing hooks for calls made through that interface.
  /// </summary>
  public class NDoubleList : NList<double>, INList<double>
  {
    public NDoubleList()
      : base()
    {
    }
    
    public NDoubleList(int capacity)
      : base(capacity)
    {
    }
    
    public NDoubleList(IEnumerable<double> collection)
      : base(collection)
    {
    }
    /// <summary>
    /// Builds a new list from the record's elements through the IEnumerable&lt;double&gt;
    /// constructor, so later changes to either side are not shared.
    /// </summary>
    public static implicit operator NDoubleList(Legacy.NRecord<double> conv)
    {
      return new NDoubleList(conv);
    }
    
    double INList<double>.GenericAdd(double firstOp, double secondOp)
    {
      return firstOp+secondOp; 
    }
     
    double INList<double>.GenericSubstract(double firstOp, double secondOp)
    {
      return firstOp-secondOp; 
    }
    
    double INList<double>.GenericMultiply(double firstOp, double secondOp)
    {
      return firstOp*secondOp; 
    }
    
    /// <summary>
    /// Rejects only a divisor equal to zero, and -0.0 counts as equal. A very small divisor such as
    /// 1e-300 still divides and can give Infinity or very large results.
    /// </summary>
    double INList<double>.GenericDivide(double firstOp, double secondOp)
    {
      if(secondOp != 0) return firstOp/secondOp; else throw new ArgumentException("Attempt to divide by zero!", "secondOp");
    }
    
    int INList<double>.Compare(double x, double y)
    {
      // Uses double.CompareTo, which treats NaN as smaller than every number and equal to another
      // NaN, so sorting lists that contain NaN stays consistent.
      return x.CompareTo(y);
    }
  }

  /// <summary>
  /// Integer counterpart of NDoubleList. It re-lists INList&lt;int&gt; so these hooks, rather than
  /// the throwing base ones, answer interface calls.
  /// </summary>
  public class NIntegerList : NList<int>, INList<int>
  {
    public NIntegerList()
      : base()
    {
    }
    
    public NIntegerList(int capacity)
      : base(capacity)
    {
    }
    
    public NIntegerList(IEnumerable<int> collection)
      : base(collection)
    {
    }
    /// <summary>
    /// Copies the record's ints into a new NIntegerList through the collection constructor.
    /// </summary>
    public static implicit operator NIntegerList(Legacy.NRecord<int> conv)
    {
      return new NIntegerList(conv);
    }
    
    /// <summary>
    /// Add, subtract and multiply use C#'s default unchecked arithmetic, so a result past int's
    /// range wraps around: for example, int.MaxValue + 1 gives int.MinValue.
    /// </summary>
    int INList<int>.GenericAdd(int firstOp, int secondOp)
    {
      return firstOp+secondOp; 
    }
     
    int INList<int>.GenericSubstract(int firstOp, int secondOp)
    {
      return firstOp-secondOp; 
    }
    
    int INList<int>.GenericMultiply(int firstOp, int secondOp)
    {
      return firstOp*secondOp; 
    }
    
    int INList<int>.GenericDivide(int firstOp, int secondOp)
    {
      // Integer division truncates toward zero: 7/2 gives 3 and -7/2 gives -3. A zero divisor
      // raises ArgumentException here before any DivideByZeroException can occur, but int.MinValue
      // / -1 still overflows.
      if(secondOp != 0) return firstOp/secondOp; else throw new ArgumentException("Attempt to divide by zero!", "secondOp");
    }
    
    /// <summary>
    /// Returns int.CompareTo's sign-style result: negative when x &lt; y, zero when equal, positive
    /// when x &gt; y.
    /// </summary>
    int INList<int>.Compare(int x, int y)
    {
      return x.CompareTo(y);
    }
  }
}
