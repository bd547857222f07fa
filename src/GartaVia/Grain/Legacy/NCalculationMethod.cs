/*
 * An immutable calculation method made only through Create, combining a grain moment coefficient,
 * a centre-of-gravity choice and a vertical grain shift flag. Equality compares the
 * centre-of-gravity choice and the flag exactly, and the coefficient within 0.000001. The hash
 * leaves the coefficient out, so methods that are equal within that tolerance still hash alike.
 */
using System;
using System.Text;

namespace GartaVia.Grain.Legacy
{
	public class NCalculationMethod : ICalculationMethod
	{
		private readonly double _grmCoefficient;
		private readonly CenterOfGravity _cg;
		private readonly bool _useVerticalGrainShiftCorrection;
		
		public static NCalculationMethod Create(double grmCoefficient, CenterOfGravity cg, bool useVerticalShift)
		{
			return (new NCalculationMethod(grmCoefficient, cg, useVerticalShift));
		}
		/// <summary>
		/// Private, so Create is the only way to build an instance.
		/// </summary>
		private NCalculationMethod(double grmCoefficient, CenterOfGravity cg, bool useVerticalShift)
		{
			_grmCoefficient = grmCoefficient;
			_cg = cg;
			_useVerticalGrainShiftCorrection = useVerticalShift;
		}
		
		public virtual double GrainMomentCoefficient
		{
			get
			{
				return _grmCoefficient;
			}
			
		}
		
		public virtual bool UseVerticalGrainShiftCorrection
		{
			get
			{
				return _useVerticalGrainShiftCorrection;
			}
			
		}
		
		public virtual CenterOfGravity VerticalCenterOfGravity
		{
			get
			{
				return _cg;
			}
			
		}
		
		public override System.String ToString()
		{
			// Produces three lines: the centre of gravity, the moment coefficient and yes or no
			// for vertical shift.
			System.Text.StringBuilder retval = new System.Text.StringBuilder();
			retval.Append("Center of gravity: ");
			retval.Append(System.Convert.ToString(_cg));
			retval.Append("\nGrain moment multiplied by: ");
			retval.Append(_grmCoefficient);
			if (_useVerticalGrainShiftCorrection)
			{
				retval.Append("\nVertical grain shift moment: yes");
			}
			else
			{
				retval.Append("\nVertical grain shift moment: no");
			}
			return retval.ToString();
		}
		
		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			// Only the centre-of-gravity choice and the flag are mixed into the hash, which keeps
			// it consistent with the tolerant comparison in Equals.
			result = prime * result + _cg.GetHashCode();
			result = prime * result + (_useVerticalGrainShiftCorrection?1231:1237);
			return result;
		}
		
		public override bool Equals(object obj)
		{
			if (this == obj)
				return true;
			if (obj == null)
				return false;
			// An exact type match is required, so an instance of a subclass never equals an
			// instance of this class.
			if (GetType() != obj.GetType())
				return false;
			NCalculationMethod other = (NCalculationMethod) obj;
			double epsilon = 0.000001;
			if (!_cg.Equals(other._cg))
				return false;
			if (_useVerticalGrainShiftCorrection != other._useVerticalGrainShiftCorrection)
				return false;
			// Coefficients count as equal when they differ by at most 0.000001; for example, 1.06
			// and 1.0600005 match.
			if (System.Math.Abs(_grmCoefficient - other.GrainMomentCoefficient) > epsilon)
				return false;
			return true;
		}
	}
}
