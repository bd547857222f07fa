/*
 * Gives a string list built on NList<string> the element operations INList<string> asks for:
 * addition joins two strings, subtraction, multiplication and division throw
 * NotSupportedException, and comparison uses string.CompareTo.
 */
using System;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
namespace Soldemex
{
	public class NStringList : NList<string>, INList<string>
	{
		public NStringList()
		{
		}
		public NStringList(int capacity) : base(capacity)
		{
		}
		public NStringList(System.Collections.Generic.IEnumerable<string> collection) : base(collection)
		{
		}
		/// <summary>
		/// Lets an NRecord&lt;string&gt; be used wherever an NStringList is expected, by
		/// constructing a new list from it.
		/// </summary>
		public static implicit operator NStringList(NRecord<string> conv)
		{
			return new NStringList(conv);
		}
		#region INList<string> Membres
		string INList<string>.GenericAdd(string firstOp, string secondOp)
		{
			// For example, "ab" and "cd" give "abcd"; a null operand counts as an empty string.
			return firstOp + secondOp;
		}
		string INList<string>.GenericSubstract(string firstOp, string secondOp)
		{
			throw new NotSupportedException("Operator '-' cannot be applied to operands of type string.");
		}
		string INList<string>.GenericMultiply(string firstOp, string secondOp)
		{
			throw new NotSupportedException("Operator '*' cannot be applied to operands of type string.");
		}
		string INList<string>.GenericDivide(string firstOp, string secondOp)
		{
			throw new NotSupportedException("Operator '/' cannot be applied to operands of type string.");
		}
		int INList<string>.Compare(string x, string y)
		{
			// A null x throws NullReferenceException, while a null y sorts before any non-null x.
			return x.CompareTo(y);
		}
		#endregion
	}
}
