/*
 * Carries a string to native code in a fixed 1025-byte inline buffer of UTF-8 bytes and reads it
 * back with the trailing padding trimmed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;

namespace Soldemex.Legacy.NativeAccess
{
	internal struct StringTransporter
	{
		private const int DATA_SIZE = 1025;

		/// <summary>
		/// Size gives the struct 1025 bytes of inline storage; firstChar only supplies the address
		/// of its start.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Size = DATA_SIZE)]
		[UnsafeValueType]
		public unsafe struct data
		{
			public byte firstChar;
		};

		internal static readonly UTF8Encoding UTF8 = new UTF8Encoding();

		public StringTransporter(string input)
		{
			_data = new data();
			if (input != null && input.Length > 0)
			{
				unsafe
				{
					fixed(byte* buffer = &_data.firstChar)
					{
						byte[] bytes = UTF8.GetBytes(input);
						// Input longer than 1025 bytes is cut at that length.
						Marshal.Copy(bytes, 0, (System.IntPtr)buffer, Math.Min(bytes.Length, DATA_SIZE));
					}
				}
			}
			_ncharsWritten = 0;
		}

		private readonly int _ncharsWritten;

		private data _data;

		public override unsafe string ToString()
		{
			fixed (byte* buffer = &_data.firstChar)
			{
				int lastCharIndex;

				if (_ncharsWritten == 0 && (*buffer) != '\0')
				{
					lastCharIndex = DATA_SIZE - 1;
					// Scans back from the last byte past spaces and NULs, so "ab" followed by
					// padding gives lastCharIndex 1 and reads back as "ab".
					while (lastCharIndex >= 0 && (buffer[lastCharIndex] == ' ' || buffer[lastCharIndex] == '\0'))
						lastCharIndex--;

					if (lastCharIndex < 0) return "";
				}
				else
				{
					// With _ncharsWritten at 0, a buffer that starts with a NUL reads back as
					// empty.
					if (_ncharsWritten <= 0) return "";
					lastCharIndex = _ncharsWritten - 1;
				}

				return new string((sbyte*)buffer, 0, lastCharIndex+1, UTF8);
			}
		}
	}
}
