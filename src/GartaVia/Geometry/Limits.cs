/*
 * Holds a closed number range checked once at construction; Length, Middle and IsIncluding all
 * derive from its two ends.
 */
using System;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable closed range [Min, Max].
	/// </summary>
	public class Limits
	{
		private readonly double _min;
		private readonly double _max;
		
		public Limits(double min, double max)
		{
			// Equal ends are allowed and give a one-point range of Length 0: (2, 2) is accepted,
			// (2, 1) throws.
			if (min > max)
				throw new ArgumentException("Minimum " + min + " is greater than maximum " + max);
			_min = min;
			_max = max;
		}
		
		public double Min
		{
			get
			{
				return (_min);
			}
			
		}
		
		public double Max
		{
			get
			{
				return (_max);
			}
			
		}
		
		public double Length
		{
			get
			{
				return (_max - _min);
			}
			
		}
		
		public double Middle
		{
			get
			{
				// For example, the range (1, 4) has Middle 2.5.
				return ((_min + _max) / 2);
			}
			
		}
		
		/// <summary>
		/// Both ends are included.
		/// </summary>
		public bool IsIncluding(double value)
		{
			return _min <= value && value <= _max;
		}
		
		public override string ToString()
		{
			return "[" + _min + ", " + _max + "]";
		}
	}
}
