namespace Soldemex.Util
{
	using System;
	using SCG = System.Collections.Generic;

	/// <summary>
	/// Orders maps (rows, C5 <c>IDictionary&lt;object, object&gt;</c>) by the values of the given keys,
	/// the first key first. Nulls come first, strings compare ordinally, numbers by value.
	/// </summary>
	public class MapComparator<T> : SCG.IComparer<T>
	{
		private readonly object[] _keyNames;

		public MapComparator(SCG.IList<object> keyNames)
		{
			_keyNames = new object[keyNames.Count];
			keyNames.CopyTo(_keyNames, 0);
		}

		public int Compare(T x, T y)
		{
			C5.IDictionary<object, object> a = (C5.IDictionary<object, object>)x;
			C5.IDictionary<object, object> b = (C5.IDictionary<object, object>)y;
			foreach (object key in _keyNames)
			{
				int result = CompareValues(a.Get(key), b.Get(key));
				if (result != 0) return result;
			}
			return 0;
		}

		private static int CompareValues(object a, object b)
		{
			if (a == null || b == null) return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			if (a is string || b is string) return string.CompareOrdinal(a.ToString(), b.ToString());
			if (a.GetType() == b.GetType() && a is IComparable) return ((IComparable)a).CompareTo(b);
			if (a is IConvertible && b is IConvertible)
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			return string.CompareOrdinal(a.ToString(), b.ToString());
		}
	}
}
