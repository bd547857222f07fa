/*
 * Builds per-column transformations that read one source column from a row and turn its value into
 * a string, int or double. GetTransformation picks a subclass from the source and target types and
 * returns null for pairs it does not handle. WrapWithConverter returns a SimpleTransformation
 * unchanged. It wraps any other transformation in the converter for the target type, unless the
 * transformation already is a converter of that kind.
 */
using System;
using C5;
using Soldemex.Util;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
	public abstract class SimpleTransformation : ITransformation
	{
		private readonly string _sourceColName;

		public abstract object Transform(IDictionary<object, object> row);

		/// <summary>
		/// The checks run in order: a string target is handled first, whatever the source type.
		/// After that, string sources map to int or double, int sources to double or int, and
		/// double sources to double (passed through) or int. Example: from int to double gives
		/// IntToDoubleTransformation, and from long gives null because no branch matches.
		/// </summary>
		internal static ITransformation GetTransformation(Type from, Type to,
			string srcColName)
		{
			if (from == null || to == null || srcColName == null)
			{
				throw new ArgumentException("null not allowed");
			}
			if (typeof (string).Equals(to))
			{
				return new ToStringTransformation(srcColName);
			}
			if (typeof (string).Equals(from))
			{
				if (typeof (string).Equals(to))
				{
					return new NullTransformation(srcColName);
				}
				if (typeof (int).Equals(to))
				{
					return new StringToIntTransformation(srcColName);
				}
				if (typeof (double).Equals(to))
				{
					return new StringToDoubleTransformation(srcColName);
				}
			}
			else
			{
				if (typeof (int).Equals(from))
				{
					if (typeof (double).Equals(to))
					{
						return new IntToDoubleTransformation(srcColName);
					}
					if (typeof (int).Equals(to))
					{
						return new IntToIntTransformation(srcColName);
					}
				}
				else
				{
					if (typeof (double).Equals(from))
					{
						if (typeof (double).Equals(to))
						{
							return new NullTransformation(srcColName);
						}
						if (typeof (int).Equals(to))
						{
							return new DoubleToIntTransformation(srcColName);
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Example: with target int, a ToIntConverter is returned as the same object, while a
		/// ToStringConverter gets wrapped in a new ToIntConverter. A target type other than string,
		/// int or double throws.
		/// </summary>
		internal static ITransformation WrapWithConverter(Type targetType, 
			ITransformation wrappee)
		{
			if (targetType == null)
			{
				throw new ArgumentException("null is not a valid type");
			}
			if (wrappee == null)
			{
				throw new ArgumentException("null is not a valid transformation");
			}
			if (wrappee is SimpleTransformation)
			{
				return wrappee;
			}
			if (typeof (string).Equals(targetType))
			{
				if (wrappee is ToStringConverter)
				{
					return wrappee;
				}
				return new ToStringConverter(wrappee);
			}
			if (typeof (int).Equals(targetType))
			{
				if (wrappee is ToIntConverter)
				{
					return wrappee;
				}
				return new ToIntConverter(wrappee);
			}
			if (typeof (double).Equals(targetType))
			{
				if (wrappee is ToDoubleConverter)
				{
					return wrappee;
				}
				return new ToDoubleConverter(wrappee);
			}
			else
			{
				throw new SoldemexRuntimeException("Unsupported type " + targetType.FullName);
			}
		}

		internal SimpleTransformation(string sourceColName)
		{
			_sourceColName = sourceColName;
		}

        protected internal string SourceColName
		{
			get
			{
				return _sourceColName;
			}
		}
	}

	internal class NullTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal NullTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
		    // Returns the column value as stored, with no conversion.
		    return row.Get(SourceColName);
		}
	}

	internal class StringToIntTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal StringToIntTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			// Null is not passed through here. A null value makes int.Parse throw, a value that is
			// not a string fails the cast, and text such as "12a" throws FormatException.
			return int.Parse((string)row.Get(SourceColName));
		}
	}

	internal class StringToDoubleTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal StringToDoubleTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			// Parses with the format provider that NumberFormatProvider.NumberFormat supplies, not
			// the current culture. Null or non-string values throw, as in
			// StringToIntTransformation.
			return double.Parse((string)row.Get(SourceColName), ILOG.J2CsMapping.Util.NumberFormatProvider.NumberFormat);
		}
	}

	internal class IntToDoubleTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal IntToDoubleTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			var o = row.Get(SourceColName);
			if (o == null)
				return null;
			return Convert.ToDouble(o);
		}
	}

	internal class DoubleToIntTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal DoubleToIntTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			var o = row.Get(SourceColName);
			// Rounds to the nearest integer, with halves to even: 2.5 gives 2 and 2.6 gives 3.
			// Values outside the int range throw OverflowException.
			return o == null ? null : (object) Convert.ToInt32(o);
		}
	}

	internal class IntToIntTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal IntToIntTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			var o = row.Get(SourceColName);
			// An int comes back as the same object. Other numeric types such as long are converted
			// and throw OverflowException when out of range.
			if (o == null || o is int)
				return o;
			return Convert.ToInt32(o);
		}
	}

	internal class DoubleToDoubleTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal DoubleToDoubleTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			var o = row.Get(SourceColName);
			if (o == null || o is Double)
				return o;
			return Convert.ToDouble(o);
		}
	}

	internal class ToStringTransformation : GartaVia.Tableprocessing.Transfer.Mapping.SimpleTransformation
	{
		internal ToStringTransformation(string sourceColName) : base(sourceColName)
		{
		}

		public override object Transform(IDictionary<object, object> row)
		{
			var o = row.Get(SourceColName);
			// Uses the value's own ToString, so a double is formatted by the current culture; 1.5
			// can become "1,5".
			return o == null ? null : o.ToString();
		}
	}
}
