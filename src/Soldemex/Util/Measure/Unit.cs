namespace Soldemex.Util.Measure
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// A unit of measurement. Each unit knows its symbol (as the program writes it), its kind and
	/// its size in the base unit of that kind (m, kg, N, Pa, rad ...), so that values convert between
	/// units of one kind. Names that spell the same unit differently denote the same instance.
	/// </summary>
	public sealed class Unit
	{
		private static readonly List<Unit> _all = new List<Unit>();

		private readonly string _symbol;
		private readonly string _kind;
		private readonly double _factor;

		private Unit(string symbol, string kind, double factor)
		{
			_symbol = symbol;
			_kind = kind;
			_factor = factor;
			_all.Add(this);
		}

		public static readonly Unit NONE = new Unit("", "", 1.0);
		public static readonly Unit PERCENT = new Unit("%", "", 0.01);

		public static readonly Unit MILLIMETRE = new Unit("mm", "length", 0.001);
		public static readonly Unit CENTIMETRE = new Unit("cm", "length", 0.01);
		public static readonly Unit METRE = new Unit("m", "length", 1.0);
		public static readonly Unit KILOMETRE = new Unit("km", "length", 1000.0);

		public static readonly Unit SQUARE_MILLIMETRE = new Unit("mm2", "area", 1e-6);
		public static readonly Unit SQUARE_CENTIMETRE = new Unit("cm2", "area", 1e-4);
		public static readonly Unit SQUARE_METRE = new Unit("m2", "area", 1.0);

		public static readonly Unit CUBIC_CENTIMETRE = new Unit("cm3", "volume", 1e-6);
		public static readonly Unit CUBIC_METRE = new Unit("m3", "volume", 1.0);

		public static readonly Unit QUARTIC_CENTIMETRE = new Unit("cm4", "length4", 1e-8);
		public static readonly Unit QUARTIC_METRE = new Unit("m4", "length4", 1.0);

		public static readonly Unit KILOGRAM = new Unit("kg", "mass", 1.0);
		public static readonly Unit METRIC_TON = new Unit("t", "mass", 1000.0);
		/// <summary>The long (gross) ton, 2240 lb.</summary>
		public static readonly Unit GrossTon = new Unit("GT", "mass", 1016.0469088);

		public static readonly Unit TONMETRE = new Unit("tm", "moment", 1000.0);

		public static readonly Unit NEWTON = new Unit("N", "force", 1.0);
		public static readonly Unit KILONEWTON = new Unit("kN", "force", 1000.0);

		public static readonly Unit MEGANEWTON_PER_SQUARE_METRE = new Unit("N/mm2", "pressure", 1e6);
		/// <summary>The program's unit of the modulus of elasticity, kN/m2.</summary>
		public static readonly Unit MODULUS_OF_ELASTICITY = new Unit("kN/m2", "pressure", 1000.0);

		public static readonly Unit TONNE_PER_CUBIC_METRE = new Unit("t/m3", "density", 1000.0);

		public static readonly Unit DEGREE_ANGLE = new Unit("degree", "angle", Math.PI / 180.0);
		public static readonly Unit RADIAN = new Unit("rad", "angle", 1.0);

		// Other names of the same units.
		public static readonly Unit MILLIMETER = MILLIMETRE;
		public static readonly Unit CENTIMETER_4 = QUARTIC_CENTIMETRE;
		public static readonly Unit CentiMeter4 = QUARTIC_CENTIMETRE;
		public static readonly Unit MPa = MEGANEWTON_PER_SQUARE_METRE;
		public static readonly Unit Degree = DEGREE_ANGLE;

		// The program's units of its quantities.
		public static readonly Unit LENGTH = METRE;
		public static readonly Unit AREA = SQUARE_METRE;
		public static readonly Unit WEIGHT = METRIC_TON;
		public static readonly Unit DENSITY = TONNE_PER_CUBIC_METRE;

		/// <summary>The symbol as the program writes it, "" for NONE.</summary>
		public string Symbol
		{
			get { return _symbol; }
		}

		/// <summary>Converts a value in this unit to the other unit of the same kind.</summary>
		/// <exception cref="ArgumentException">If the units measure different kinds.</exception>
		public double Convert(double value, Unit to)
		{
			if (to._kind != _kind)
				throw new ArgumentException("Cannot convert " + _symbol + " to " + to._symbol);
			return value * _factor / to._factor;
		}

		internal static Unit Find(string symbol)
		{
			foreach (Unit unit in _all)
			{
				if (unit._symbol == symbol) return unit;
			}
			return null;
		}

		public override string ToString()
		{
			return _symbol;
		}
	}
}
