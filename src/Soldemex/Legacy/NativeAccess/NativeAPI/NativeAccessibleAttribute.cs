using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess.NativeAPI
{
	/// <summary>
	/// The attribute itself carries only the SetFortranError flag; what reads it lies elsewhere.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Struct | AttributeTargets.Enum |AttributeTargets.Method)]
	public class NativeAccessibleAttribute : Attribute
	{
		/// <summary>
		/// Marks the given method as traceable by soldemex exception handler.
		/// Has no effect when attached to an enum or a struct.
		/// Defaults to true.
		/// </summary>
		public bool SetFortranError { get; set; }

		public NativeAccessibleAttribute()
		{
			this.SetFortranError = true;
		}
	} // NativeAccessibleAttribute

	public static class Helpers
	{
		public static T Target<T>(this IntPtr id)
		{
			// The handle must come from GCHandle.ToIntPtr of a live handle and T must match the
			// target type, or the cast throws.
			return (T) GCHandle.FromIntPtr(id).Target;
		}

		[NativeAccessible]
		internal static void Free(IntPtr objectHandle)
		{
			// After this the handle is invalid; any later Target call on the same pointer is not
			// allowed.
			GCHandle.FromIntPtr(objectHandle).Free();
		}

		[NativeAccessible]
		internal static void HandleToString(IntPtr objectHandle, out string text)
		{
			// The handle is widened to long, so it is written as a 64-bit decimal number;
			// StringToHandle reverses it.
			text = objectHandle.ToInt64().ToString();
		}

		[NativeAccessible]
		internal static IntPtr StringToHandle(string text)
		{
			// Throws FormatException or OverflowException if the text is not a 64-bit integer.
			return new IntPtr(long.Parse(text));
		}

		/// <summary>
		/// Helper method for copying data from float[] (.NET) to a soldemex record.
		/// Both arrays must be of equal length. Destination buffer needs to be allocated using
		/// the appropriate DM- method.
		/// </summary>
		/// <param name="destination">Destination pointer in soldemex memory space.</param>
		/// <param name="source">Input array data.</param>
		public static unsafe void CopyArray(IntPtr destination, float[] source)
		{
			float* dest = (float*) destination;
			// Copies exactly source.Length items with no bounds check, so the native buffer must
			// hold at least that many floats.
			for (int i = 0; i < source.Length; i++)
			{
				dest[i] = source[i];
			}
		}

		/// <summary>
		/// Helper method for copying data from a soldemex record to a float[] (.NET).
		/// Both arrays must be of equal length. Source buffer needs to be allocated using the appropriate DM- method.
		/// </summary>
		/// <param name="destination">Destination array (.NET)</param>
		/// <param name="source">Source buffer from a soldemex record.</param>
		public static unsafe void CopyArray(float[] destination, IntPtr source)
		{
			float* src = (float*) source;
			// Reads destination.Length items from native memory with no check; the caller sets the
			// count by sizing the array.
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = src[i];
			}
		}

		/// <summary>
		/// Helper method for copying data from int[] (.NET) to a soldemex record.
		/// Both arrays must be of equal length. Destination buffer needs to be allocated using
		/// the appropriate DM- method.
		/// </summary>
		/// <param name="destination">Destination pointer in soldemex memory space.</param>
		/// <param name="source">Input array data.</param>
		public static unsafe void CopyArray(IntPtr destination, int[] source)
		{
			int* dest = (int*) destination;
			for (int i = 0; i < source.Length; i++)
			{
				dest[i] = source[i];
			}
		}

		/// <summary>
		/// Helper method for copying data from a soldemex record to a int[] (.NET).
		/// Both arrays must be of equal length. Source buffer needs to be allocated using the appropriate DM- method.
		/// </summary>
		/// <param name="destination">Destination array (.NET)</param>
		/// <param name="source">Source buffer from a soldemex record.</param>
		public static unsafe void CopyArray(int[] destination, IntPtr source)
		{
			int* src = (int*) source;
			for (int i = 0; i < destination.Length; i++)
			{
				destination[i] = src[i];
			}
		}
	} // Helpers
}
