using System.IO;
using C5;
using ILOG.J2CsMapping.Util;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Output service functions<br>
	/// Terminal id: AP<br>
	/// A 'pseudo' class mixin by hand code, complement to generated class APWrapper
	/// </summary>
	public class APExt
	{
		///<summary>
		///Error code in case of generic exception
		///</summary>
		public const int ID = 16;

		// Desciptive Constants
		// ------------------------------------------------------------------------
		// ---------------
		// List classes
		public const int LIST_CLASS_NORMAL_RESULT = 1;
		public const int LIST_CLASS_LONG_RESULT = 2;
		public const int LIST_CLASS_VARIOUS_SPECIAL_OUTPUT = 3;
		public const int LIST_CLASS_RUN_LOG = 4;
		public const int LIST_CLASS_INPUT_DATA_ECHO = 5;
		public const int LIST_CLASS_INTERNAL_ERROR_MSG = 6;

		//
		// Destinations
		public const int DESTINATION_NOWHERE = -1;

		public const int DESTINATION_KEEP_CURRENT = -2;
		public const int DESTINATION_JAVA_CONSOLE = 210;

		private const int MAX_CHARS_PRINTED_TO_MAIN_WINDOW = 255;

		private APExt()
		{
		}

		/// <summary>
		/// Print a string to the current output device. A NL pair is added at the end.
		/// </summary>
		/// <param name="str0">string to output</param>
		public static void PrintString(string str0, int pos, int listClass)
		{
			byte[] bytes;
			try
			{
				bytes = ILOG.J2CsMapping.Util.StringUtil.GetBytes(str0, "UTF-8");
			}
			catch (IOException e)
			{
				throw new SoldemexRuntimeException(e);
			}

			int nncp = bytes.Length;

			// Strings of up to 255 bytes go to the native printer in one call.
			if (nncp <= MAX_CHARS_PRINTED_TO_MAIN_WINDOW)
			{
				APWrapper.PrintString(str0, nncp, pos, listClass);
				return;
			}

			// Longer strings are cut and each part printed recursively, so each part prints on its
			// own line and is checked again.
			int cutSize = str0.Length > MAX_CHARS_PRINTED_TO_MAIN_WINDOW ? MAX_CHARS_PRINTED_TO_MAIN_WINDOW : (str0.Length + 1) / 2;
			string[] parts = StringUtils.Cut(str0, cutSize);
			foreach (string part in parts)
				PrintString(part, pos, listClass);
		}

		/// <summary>
		/// Print a string to the current output device. A NL pair is added at the end.
		/// </summary>
		/// <param name="strings">strings to output</param>
		public static void PrintString(IList<string> strings, int pos, int listClass)
		{
			foreach (string str0 in strings)
			{
				PrintString(str0, pos, listClass);
			}
		}

		public static void PrintString(string str0, int ncp, int pos, int lc)
		{
			APWrapper.PrintString(str0, ncp, pos, lc);
		}


		/// <summary>
		/// The native call fills one-element arrays as out values; the result holds the normal then
		/// the secondary destination.
		/// </summary>
		public static int[] GetListClassDestinations(int listClass)
		{
			int[] destination1 = new int[1];
			int[] destination2 = new int[1];
			APWrapper.GetListClassDestinations(listClass, destination1, destination2);
			return new int[]{destination1[0], destination2[0]};
		}

		/// <summary>
		/// SETLD set/list destination<br/>
		/// Set listing class destinations.
		/// </summary>
		/// <param name="listClass">Target list class</param>
		/// <param name="destination1">Normal destination</param>
		/// <param name="destination2">Secondary destination</param>
		public static void SetListClassDestinations(int listClass, int destination1, int destination2)
		{
			APWrapper.SetListClassDestinations(listClass, destination1, destination2);
		}
	}
}
