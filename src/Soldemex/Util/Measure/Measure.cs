namespace Soldemex.Util.Measure
{
	using System.Globalization;

	/// <summary>A value together with its unit.</summary>
	public class Measure : IMeasurable
	{
		private readonly double _value;
		private readonly Unit _unit;

		public Measure(double value, Unit unit)
		{
			_value = value;
			_unit = unit;
		}

		public double Value
		{
			get { return _value; }
		}

		public Unit Unit
		{
			get { return _unit; }
		}

		/// <summary>
		/// The same amount in another unit of the same kind, e.g. 1500 mm To(METRE) = 1.5 m.
		/// </summary>
		/// <exception cref="System.ArgumentException">If the units measure different kinds.</exception>
		public IMeasurable To(Unit unit)
		{
			return new Measure(_unit.Convert(_value, unit), unit);
		}

		public override string ToString()
		{
			return _value.ToString(CultureInfo.InvariantCulture) + (_unit.Symbol.Length == 0 ? "" : " " + _unit.Symbol);
		}
	}
}
