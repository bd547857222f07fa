/*
 * A mutable set of inputs for a grain calculation: hull room, deck edge, flooding angle, heel
 * angles, trim values, openings, seawater density and heel direction. Setters store what they are
 * given. Getters for heel angles, trims and openings return an empty collection instead of null.
 */
using System;

using C5;
using GartaVia.Geometry;
using GartaVia.Loadingconditions;

namespace GartaVia.Grain.Legacy
{
	
	public class NCalculationArguments : ICalculationArguments
	{
		
		private IRoom _calculationHull;
		private ICurve _deckEdge;
		private double _floodingAngle;
		private double[] _heelAngles;
		private IList<double> _trimValues;
		private string _openingsArrangement;
		private IList<string> _relevantOpenings;
		/// <summary>
		/// Defaults to 1.025 until the setter replaces it.
		/// </summary>
		private double _rho = 1.025;
		/// <summary>
		/// Left unset, this holds default(Side).
		/// </summary>
		private Side _heelDirection;
		
		public virtual IRoom CalculationHull
		{
			get
			{
				return _calculationHull;
			}
			
			set
			{
				_calculationHull = value;
			}
			
		}
		public virtual ICurve DeckEdgeCurve
		{
			get
			{
				return _deckEdge;
			}
			
			set
			{
				_deckEdge = value;
			}
			
		}
		public virtual double FloodingAngle
		{
			get
			{
				return _floodingAngle;
			}
			
			set
			{
				_floodingAngle = value;
			}
			
		}
		public virtual double[] HeelAngles
		{
			get
			{
				// Never returns null; each read gives a new copy, so changes to the returned array
				// are not seen here.
				if (_heelAngles == null)
					return (new double[0]);
				double[] retval = new double[_heelAngles.Length];
				Array.Copy(_heelAngles, 0, retval, 0, _heelAngles.Length);
				return retval;
			}
			
			set
			{
				// The array is stored by reference, so a caller changing it afterwards changes
				// what later reads copy.
				_heelAngles = value;
			}
		}
		
		/// <summary> Getter and setter for property openingsArrangement.</summary>
		public virtual string OpeningsArrangement
		{
			get
			{
				return this._openingsArrangement;
			}
			
			set
			{
				this._openingsArrangement = value;
			}
			
		}
		
		public virtual IList<double> TrimValues
		{
			get
			{
				// When unset, a new empty list is returned on each read, so adding to it has no
				// effect. Once set, the stored list itself is returned.
				if (_trimValues == null)
					return (new ArrayList<double>(0));
				return _trimValues;
			}
			
			set
			{
				this._trimValues = value;
			}
		}
		
		public virtual IList<string> RelevantOpenings
		{
			get
			{
				// Same rule as TrimValues: a new empty list while unset, otherwise the stored list
				// itself.
				if (_relevantOpenings == null)
					return (new ArrayList<string>(0));
				return _relevantOpenings;
			}
			
			set
			{
				this._relevantOpenings = value;
			}
		}
		
		public virtual double SeawaterDensity
		{
			get
			{
				return _rho;
			}
			
			set
			{
				this._rho = value;
			}
			
		}
		
		public virtual Side HeelDirection
		{
			get
			{
				return _heelDirection;
			}
			
			set
			{
				this._heelDirection = value;
			}
			
		}
	}
}
