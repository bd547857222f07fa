/*
 * Coerces the result of another transformation to string, int or double. Transform runs the
 * wrapped transformation on the row and passes its result to DoConvert, which each subclass
 * overrides. Null always passes through unchanged. A value already of the target type is returned
 * as it is, and any other value goes through ToString or System.Convert.
 */
using C5;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
	internal abstract class AbstractConverter : ITransformation
	{
		private ITransformation _delegate;

		internal AbstractConverter(ITransformation delegat0)
		{
			_delegate = delegat0;
		}

		public virtual object Transform(IDictionary<object, object> row)
		{
			return DoConvert(_delegate.Transform(row));
		}

        protected internal abstract object DoConvert(object value_ren);
	}

	internal class ToStringConverter : GartaVia.Tableprocessing.Transfer.Mapping.AbstractConverter
	{
		internal ToStringConverter(ITransformation delegat0) : base(delegat0)
		{
		}

		protected internal override object DoConvert(object value_ren)
		{
			return value_ren == null ? null : value_ren.ToString();
		}
	}

	internal class ToIntConverter : GartaVia.Tableprocessing.Transfer.Mapping.AbstractConverter
	{
		internal ToIntConverter(ITransformation delegat0) : base(delegat0)
		{
		}

		protected internal override object DoConvert(object value_ren)
		{
			var o = value_ren;
			if (o == null || o is int)
				return o;
			// Convert.ToInt32 rounds a double to the nearest integer, with halves going to the
			// even neighbour (2.5 gives 2, 3.5 gives 4). It parses strings using the current
			// culture and throws OverflowException outside the int range.
			return System.Convert.ToInt32(o);
		}
	}

	internal class ToDoubleConverter : GartaVia.Tableprocessing.Transfer.Mapping.AbstractConverter
	{
		internal ToDoubleConverter(ITransformation delegat0) : base(delegat0)
		{
		}

		protected internal override object DoConvert(object value_ren)
		{
			var o = value_ren;
			if (o == null || o is double)
				return o;
			return System.Convert.ToDouble(o);
		}
	}
}
