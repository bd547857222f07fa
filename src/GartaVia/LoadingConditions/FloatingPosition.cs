/*
 * Immutable record of a draught, heel and trim, each set once in the constructor.
 */
using System;

namespace GartaVia.Loadingconditions
{
	public class FloatingPosition
	{
		#region Constructors

		public FloatingPosition (double draught, double heel, double trim)
		{
			_heel = heel;
			_trim = trim;
			_draught = draught;
		}
		#endregion Constructors

		#region Properties

		public double Heel
		{
			get
			{
				return _heel;
			}
		}

		public double Trim
		{
			get
			{
				return _trim;
			}
		}

		public double Draught
		{
			get
			{
				return _draught;
			}
		}

		#endregion Properties

		/// <summary>
		/// Heel and trim are kept in radians and shown in degrees here, so a heel of Math.PI / 36
		/// prints as 5 deg. The draught is printed unchanged with an m label.
		/// </summary>
		public override string ToString()
		{
			return "Draught: " + _draught + " m\n" +
				" Heel: " + _heel * 180.0 / Math.PI + " deg\n" +
				" Trim: " + _trim * 180.0 / Math.PI + " deg";
		}

		#region Implementation
		private readonly double _heel;
		private readonly double _trim;
		private readonly double _draught;

		#endregion Implementation
	}
}
