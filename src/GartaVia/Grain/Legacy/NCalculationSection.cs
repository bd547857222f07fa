using System;
using C5;
using GartaVia.Geometry;


namespace GartaVia.Grain.Legacy
{
	/// <summary>
	/// A calculation section that keeps the grain cargo space it belongs to, a native reference
	/// number and its index. Number returns that index.
	/// </summary>
	public class NCalculationSection : ICalculationSection
	{
		
		private IGrainCargoSpace _hold;
		private long _refnr;
		private int _index;
		
		public NCalculationSection(IGrainCargoSpace hold, long refnr, int index)
		{
			_hold = hold;
			_refnr = refnr;
			_index = index;
		}
		
		
		public virtual double Area
		{
			get
			{
				throw new System.NotSupportedException("Not implemented yet");
			}
			
		}
		
		public virtual ICurve Contour
		{
			get
			{
				throw new System.NotSupportedException("Not implemented yet");
			}
			
		}
		public virtual int Number
		{
			get
			{
				return (_index);
			}
			
		}
		
		public virtual IList<IPart> Parts
		{
			get
			{
				throw new System.NotSupportedException("Not implemented yet");
			}
			
		}
		
		public virtual double XCoordinate
		{
			get
			{
				throw new System.NotSupportedException("Not implemented yet");
			}
			
		}
		public virtual bool Discontinuity
		{
			get
			{
				throw new System.NotSupportedException("Not implemented yet");
			}
			
		}
		public virtual bool JumpDiscontinuity
		{
			get
			{
				throw new System.NotSupportedException("Not implemented yet");
			}
		}
	}
}
