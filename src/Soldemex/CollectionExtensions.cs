namespace Soldemex.CollectionExtensions
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Text;

	/// <summary>
	/// Helpers for the non-generic and generic lists used by the records and the native layer.
	/// </summary>
	public static class CollectionExtensions
	{
		/// <summary>
		/// True if some element equals the item by object.Equals, so a null item matches a null
		/// element.
		/// </summary>
		public static bool Contains(IList list, object item)
		{
			foreach (object element in list)
			{
				if (object.Equals(element, item)) return true;
			}
			return false;
		}

		public static object[] ToArray(this IList list)
		{
			object[] array = new object[list.Count];
			list.CopyTo(array, 0);
			return array;
		}

		/// <summary>Copies the elements in order, each cast to T.</summary>
		public static T[] ToArray<T>(this IList list)
		{
			T[] array = new T[list.Count];
			for (int i = 0; i < array.Length; i++) array[i] = (T)list[i];
			return array;
		}

		public static T[] ToArray<T>(this IList<T> list)
		{
			T[] array = new T[list.Count];
			list.CopyTo(array, 0);
			return array;
		}

		/// <summary>
		/// Copies count elements of the list, starting at srcIndex, into the array from dstIndex on.
		/// </summary>
		public static void CopyTo(this IList list, int srcIndex, Array dst, int dstIndex, int count)
		{
			for (int i = 0; i < count; i++) dst.SetValue(list[srcIndex + i], dstIndex + i);
		}

		/// <summary>The items as one text, e.g. "a, 1, 2.5".</summary>
		public static string ToStringItems(this IList list)
		{
			StringBuilder text = new StringBuilder();
			foreach (object item in list)
			{
				if (text.Length > 0) text.Append(", ");
				text.Append(item);
			}
			return text.ToString();
		}
	}
}
