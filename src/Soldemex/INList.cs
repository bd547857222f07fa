namespace Soldemex
{
	using System.Collections.Generic;

	/// <summary>
	/// The list surface shared by the script lists (NList&lt;T&gt; and its typed descendants) and the
	/// typed records: the element arithmetic the list operators use, and the range members of
	/// List&lt;T&gt;. Resize is left to SoldemexListExtension.Resize (records call it through this
	/// interface).
	/// </summary>
	public interface INList<T> : IList<T>
	{
		bool IsRubyCoercion { get; set; }

		T GenericAdd(T firstOp, T secondOp);
		T GenericSubstract(T firstOp, T secondOp);
		T GenericMultiply(T firstOp, T secondOp);
		T GenericDivide(T firstOp, T secondOp);
		int Compare(T x, T y);

		void InsertRange(int index, IEnumerable<T> collection);
		void AddRange(IEnumerable<T> collection);
		/// <summary>Reverses the list in place.</summary>
		void Reverse();
		INList<T> RemoveRange(int index, int count);
		INList<T> GetRange(int index, int count);

		int DMInsert(int index, int count = 1);
		int DMRemoveDupl(double floatTolerance = 1e-05);
	}
}
