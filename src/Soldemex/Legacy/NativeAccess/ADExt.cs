/*
 * Static wrappers over the native engine for dates, subsystem and note lookups, interpolation,
 * quantity types, frame systems and reference system variables. Most methods forward directly to
 * ADWrapper or REFWrapper, and the rest call named script functions through
 * ServiceFunctionUtil.InvokePlain with AD.ID. Engine dates are counts of seconds from
 * SOLDEMEX_DATE_TIME_START. The one-argument and UTC date conversions both go through the
 * two-argument SoldemexDateTime2DateTime. Reference system lookups load the whole reference value
 * table into a temporary description, read its parallel records and remove the description before
 * returning.
 */
using System;
using System.Globalization;
using Soldemex.Util;
using GartaVia.Referencesystem;
using GartaVia.Referencesystem.Legacy;
using C5;

namespace Soldemex.Legacy.NativeAccess
{
	public static class ADExt
	{
		public const int INTEGER = 1;
		public const int DOUBLE = 2;
		public const int STRING = 3;


		public static long ParseDate(string date, int format)
		{
			return ADWrapper.ParseDate(date, format);
		}

		public static string ConvertDateToString(int datetime, int format) 
		{
			string s;
			ADWrapper.ConvertDateToString(datetime, out s, format);
			return s;
		}

		public static string ConvertTimeToString(int datetime, int format)
		{
			string s;
			ADWrapper.ConvertTimeToString(datetime, out s, format);
			return s;
		}

		/// <summary>
		/// Smallest nonzero engine date that SoldemexDateTime2DateTime accepts; smaller values
		/// raise ArgumentException.
		/// </summary>
		internal const int SOLDEMEX_DATE_OFFSET = 189388800;

		internal static readonly DateTime SOLDEMEX_DATE_TIME_START = new DateTime(1964, 1, 1);

		public static DateTime SoldemexDateTime2DateTime(long soldemexDate, bool applyTimeZoneCorrection)
		{
			// Zero is checked before the lower bound, so it maps to DateTime.MinValue instead of
			// throwing.
			if (soldemexDate == 0)
				return DateTime.MinValue;
			if (soldemexDate < SOLDEMEX_DATE_OFFSET)
				throw new ArgumentException("Currently dates prior to 1.1.1970 are not supported by jnapa");
			
			DateTime dateTime = SOLDEMEX_DATE_TIME_START;
			// The correction from ADWrapper is added to the second count before it is applied to
			// the start date, so the same stored value converts differently with and without the
			// correction.
			dateTime = dateTime.AddSeconds(soldemexDate + (applyTimeZoneCorrection ? ADWrapper.SoldemexCurrentTimeCorrection() : 0));
			return dateTime;
		}

		public static long DateTime2SoldemexDateTime(DateTime dateTime)
		{
			// This inverse applies no time correction: it gives the whole seconds since
			// SOLDEMEX_DATE_TIME_START, and Convert.ToInt64 rounds a fraction to the nearest even
			// value, e.g. 1964-01-02 00:00:00 gives 86400.
			return Convert.ToInt64((dateTime - SOLDEMEX_DATE_TIME_START).TotalSeconds);
		}



		public static string SoldemexDynamicTextValue(string id)
		{
			string result = "";
			ADWrapper.SoldemexDynamicTextValue(id, out result);
			return result;
		}

		public static double[] FunctionValuesAtNewArgument(double[] x, double[] y, double[] args)
		{
			// The result array is sized by args and filled in place by the native call; x.Length
			// is passed as the point count, so y needs at least that many values.
			double[] results = new double[args.Length];
			ADWrapper.GetValuesAtArgument(x, y, x.Length, args, results, args.Length);
			return results;
		}

		#region WarningLessons api functions for NeuLasku

		public static int GetSubsysID(string subsysName)
		{
			return ADWrapper.GetSubsysID(subsysName);
		}

		public static string GetSubsysName(int id)
		{
			return ADWrapper.GetSubsysName(id);
		}

		/// <summary>
		/// Applies the engine's current time correction; use SoldemexUTCDate2DateTime for values
		/// already stored in UTC.
		/// </summary>
		public static DateTime SoldemexDateTime2DateTime(long napadate)
		{
			return SoldemexDateTime2DateTime(napadate, true);
		}

		public static DateTime SoldemexUTCDate2DateTime(long napadateInUTC)
		{
			return SoldemexDateTime2DateTime(napadateInUTC, false);
		}

		public static string GetDescriptionPrefixExplanation(string prefix)
		{
			return ADWrapper.GetDescriptionPrefixExplanation(prefix);
		}

		public static int GetNotesRecNr4DescNamePrefix(string prefix)
		{
			return ADWrapper.GetNotesRecNr4DescNamePrefix(prefix);
		}

		#endregion WarningLessons api functions for NeuLasku


		#region "Soldemex functions"





		/// <summary>
		/// returns the type of the quantity (INTEGER or STRING or DOUBLE)
		/// </summary>
		/// <param name="qnt">name of the quantity</param>
		public static int QntType(string qnt)
		{
			// The FORMAT script function reports the quantity's storage type; case-insensitive INT
			// maps to INTEGER, CHAR to STRING and any other answer to DOUBLE.
			string ct = (string)ServiceFunctionUtil.InvokePlain(AD.ID, "FORMAT", qnt, "U");

			if (ct.Equals("INT", StringComparison.InvariantCultureIgnoreCase))
				return INTEGER;
			else if (ct.Equals("CHAR", StringComparison.InvariantCultureIgnoreCase))
				return STRING;
			else
				return DOUBLE;
		}

		#endregion


		#region ReferenceSystems

		/// <summary>
		/// Returns a frame system of the given type.
		/// </summary>
		/// <param name="type">Type of the reference system</param>
		/// <returns>An ISimpleFrameSystem instance</returns>
		public static ISimpleFrameSystem GetFrameSystem(FrameSystemType type)
		{
			long pointer = (long)ServiceFunctionUtil.InvokePlain(AD.ID, "FRAMESYSTEMS");
			ISimpleFrameSystem system = new NSimpleFrameSystem(type);
			return system;
		}

		#endregion

		#region Frames / Coordinates
		public static double GetCoordinate(double frame, FrameSystemType type)
		{
			return ADWrapper.GetCoordinateOfFrame(frame, type.GetTypeNum());
		}

		public static double GetFrame(double coordinate, FrameSystemType type)
		{
			return ADWrapper.GetFrameNumberFromCoord(coordinate, type.GetTypeNum());
		}

		public static bool IsFrameSystemDefined(FrameSystemType type)
		{
			return ADWrapper.FrameSystemDefined(type.GetTypeNum());
		}

		public static double GetFrameSpacing(FrameSystemType type, int frame)
		{
			// The native call fills at most 30 change entries and reports how many it filled in
			// count[0].
			int maxArrayLength = 30;
			double[] frameSpacings = new double[maxArrayLength];
			int[] changeFrames = new int[maxArrayLength];
			int[] count = new int[1];
			ADWrapper.GetFrameSpacingChanges(type.GetTypeNum(), changeFrames, frameSpacings, count, maxArrayLength);

			// Walks the change frames in order and keeps the spacing of the last change at or
			// below frame. Example: changes at 0, 10 and 20 with spacings 0.6, 0.7 and 0.8 and
			// frame 15 give 0.7, because 20 is the first change above 15. With no entries, the
			// freshly allocated array yields 0.
			double curFrameSpacing = frameSpacings[0];

			for (int i = 1; i < count[0] && i < changeFrames.Length; i++)
			{
				if (changeFrames[i] > frame)
					return curFrameSpacing;
				curFrameSpacing = frameSpacings[i];
			}
			return curFrameSpacing;
		}

		public static int[] GetFrameSpacingChanges(FrameSystemType type)
		{
			int maxArrayLength = 30;
			double[] frameSpacings = new double[maxArrayLength];
			int[] changeFrames = new int[maxArrayLength];
			int[] i = new int[1];
			ADWrapper.GetFrameSpacingChanges(type.GetTypeNum(), changeFrames, frameSpacings, i, maxArrayLength);
			// Only the first count entries are filled, so the result is trimmed to that length.
			int[] result = new int[i[0]];

			System.Array.Copy(changeFrames, 0, result, 0, i[0]);
			return result;
		}

		#endregion

		#region DefVars

		public enum RefVarInfo
		{
			TYPE = 0,
			VALUE = 1,
			DESCRIPTION = 2,
			GROUP = 3
		}

		private static object GetReferenceSystemInfo(string id, RefVarInfo info, NReferenceParameterGroup group)
		{
			// The temporary description receives the whole reference value table; the finally
			// block removes it on every exit, including the early null returns.
			NDescription descr = NDescription.Create();
			try
			{
				long pointer = descr.SoldemexPointer;
				ServiceFunctionUtil.InvokePlain(AD.ID, "REFVALUE", "ALL", pointer);

				// Records 1 to 5 are parallel columns indexed by the same position: names, types,
				// descriptions, values and groups.
				NStringRecord variables = (NStringRecord)descr.GetRecordByNumber(1);
				NIntegerRecord type = (NIntegerRecord)descr.GetRecordByNumber(2);
				NStringRecord values = (NStringRecord)descr.GetRecordByNumber(4);
				NStringRecord descriptions = (NStringRecord)descr.GetRecordByNumber(3);
				NIntegerRecord groups = (NIntegerRecord)descr.GetRecordByNumber(5);

				// Find gives a 1-based position, and anything below 1 means the name is absent,
				// which yields null.
				int index = variables.Find(id);
				if (index < 1)
				{
					return null;
				}

				// Group number 999 turns off the group filter; otherwise a variable from another
				// group is treated as absent.
				if (group.GetGroupNumber() != 999)
				{
					if (groups.Get(index) != group.GetGroupNumber())
					{
						return null;
					}
				}
				int typeNum = type.Get(index);
				object result = null;
				switch (info)
				{
					case RefVarInfo.VALUE:
						// Type 2 values are stored as text and parsed to double with the invariant
						// culture; every other type is returned as the raw string.
						if (typeNum == 2)
						{
							result = double.Parse(values.Get(index), CultureInfo.InvariantCulture);
						}
						else
						{
							result = values.Get(index);
						}
						break;
					case RefVarInfo.DESCRIPTION:
						result = descriptions.Get(index);
						break;
					case RefVarInfo.TYPE:
						result = typeNum;
						break;

					case RefVarInfo.GROUP:
						result = groups.Get(index);
						break;
				}

				return result;
			}
			finally
			{
				descr.Remove();
			}
		}

		public static object GetReferenceDimension(string id)
		{
			return GetReferenceSystemVariable(id);
		}        

		private static readonly int VARIABLE_NOT_FOUND = -9;
		private static readonly int RETURN_TYPE_DOUBLE = -1;

		public static object GetReferenceSystemVariable(string id)
		{
			double[] outDouble;
			int[] outType;
			JStringTransporter s;

			double[] d = new double[1];
			outDouble = d;

			int[] type = new int[1];
			outType = type;

			// Buffer of 257 characters for a string result.
			s = JStringTransporter.GetStringTransporter(257);

			try
			{
				// Native errors are swallowed, and the result is chosen from outType[0] alone: -9
				// gives null, -1 the double in outDouble, zero or more the transported string, and
				// any other negative null.
				REFWrapper.GetRefSysValue(id, outDouble, s, outType);
			}
			catch (SoldemexNativeException)
			{
			}
			if (outType[0] == VARIABLE_NOT_FOUND)
				return null;
			else if (outType[0] == RETURN_TYPE_DOUBLE)
				return outDouble[0];
			else if (outType[0] >= 0)
				return s.OutString;
			else
				return null;
		}

		public static int GetReferenceSystemVariableType(string id)
		{
			// -1 stands for a missing variable, in place of a type number from the table.
			object type = GetReferenceSystemInfo(id, RefVarInfo.TYPE, NReferenceParameterGroup.VARIOUS);
			if (type == null) return -1;
			else return (int)type;

		}

		public static string GetReferenceSystemVariableDescription(string id)
		{
			return (string)GetReferenceSystemInfo(id, RefVarInfo.DESCRIPTION, NReferenceParameterGroup.VARIOUS);
		}

		public static int GetReferenceSystemVariableGroup(string id)
		{
			// -1 signals that the variable is absent, as in GetReferenceSystemVariableType.
			return (int?)GetReferenceSystemInfo(id, RefVarInfo.GROUP, NReferenceParameterGroup.ANY) ?? -1;
		}

		/// <summary>
		/// Returns the value of a references system variable stored to the section
		/// "dynamic text" using its key   
		/// </summary>
		/// <param name="key">
		/// </param>
		/// <returns> 
		/// <see cref="string"/> that represents the value of the currently active
		/// reference system variable
		/// </returns>
		public static string GetBackGroundInfo(string key)
		{
			return (string)GetReferenceSystemInfo(key, RefVarInfo.VALUE, NReferenceParameterGroup.IDENTIFICATION_AND_BACKGROUND);
		}

		#endregion DefVars

		#region Quantities
		public static int GetRecordNumberOfQuantity(string quantity)
		{
			return ADWrapper.GetRecordNumberOfQuantity(quantity);
		}

		public static IQuantity GetQuantity(string symbol)
		{
			// Unknown or empty symbols give null rather than an NQuantity.
			if (!IsQuantity(symbol))
				return null;
			return new NQuantity(symbol);

		}

		public static bool IsQuantity(string symbol)
		{
			if (StringUtils.IsEmpty(symbol))
				return false;

			// A negative record number means the quantity does not exist.
			int recordnro = GetRecordNumberOfQuantity(symbol);
			return recordnro >= 0;
		}

		#endregion
	}
}
