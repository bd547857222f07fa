using System;
using GartaVia.Geometry;
using Soldemex.Legacy;
using ISurface = GartaVia.Geometry.ISurface;

namespace GartaVia.Grain.Legacy
{
	/// <summary>
	/// A side girder reads and writes slots 10 and 11 of its hatch's record; its position comes
	/// from the hatch bounding box.
	/// </summary>
	public class NHatchSideGirder : IHatchSideGirder, IGirder
	{
		private NHatch _hatch;
		// Either in the baseline or deck direction 
		private double _height;
		private double _zCoordinate;
		private bool _isLeft;
		/// <summary>
		/// Created by NHatch for the left or the right side girder of the hatch
		/// </summary>
		public NHatchSideGirder(IHatch hatch, bool isLeft)
		{
			_hatch = (NHatch)hatch;
			_isLeft = isLeft;

		}

		public virtual IHatch Hatch
		{
			get
			{
				return _hatch;
			}
		}

		public virtual C5.IList<Limits> XLimits
		{
			get
			{
				C5.IList<Limits> retVal = new C5.ArrayList<Limits> (1);
				retVal.Add(_hatch.BoundingBox.XLimits);
				return retVal;
			}
			set
			{
				/// The hatch girders get their location from the hatch dimensions, 
				/// hence cannot be set explicitly
				throw new NotSupportedException ("Hatch girders get their limits from the hatch dimensions, " +
					"cannot be set explicitly");
			}
		}

		/// <summary>
		/// A hatch side girder has no symmetric pair
		/// </summary>
		public virtual bool HasSymmetricPair()
		{
			return false;
		}

		/// <value>Gets / sets whether or not this girder has grain feeding holes</value>
		public virtual object GrainFeedingHoles
		{
			get
			{
				throw new NotSupportedException ("Not implemented yet");
			}
			set
			{
				throw new NotSupportedException ("Not implemented yet");
			}
		}

		public virtual bool HasGrainFeedingHoles()
		{
			// This always throws, because the GrainFeedingHoles getter throws.
			return GrainFeedingHoles != null;
		}

		/// <summary>
		/// The height of the girder, measured from the deck, negative height indicates
		/// that the height is measured from the baseline.
		/// </summary>
		public virtual HeightMeasure Height
		{
			get
			{
				double retVal = _hatch.Record.Get(Index);
				if (retVal < 0.0)
				{
					retVal *= -1.0;
					return new HeightMeasure (retVal, MeasuredFrom.BASELINE);
				} 
				else 
					return new HeightMeasure (retVal, MeasuredFrom.DECK);
			}
			set
			{
				double height = value.Value;
				// Negative input is rejected because the sign in the record encodes whether the
				// height is measured from the baseline.
				if (height < 0.0)
					throw new ArgumentException ("Negative girder height is not allowed");
				if (value.MeasuredFrom == MeasuredFrom.BASELINE)
				{
					height *= -1.0;
				}
				_hatch.Record.Set(Index, height);
			}
		}

		/// <value>Gets / sets the y coordinate of this girder</value>
		public virtual double YCoordinate
		{
			get
			{
				Box box = _hatch.BoundingBox;
				// The left girder lies at the minimum y and the right girder at the maximum y.
				return _isLeft ? box.YMin : box.YMax;
			}
			set
			{
				/// The hatch girders get their location from the hatch dimensions, 
				/// hence cannot be set explicitly
				throw new NotSupportedException ("Hatch girders get their location from the hatch dimensions, " +
					"cannot be set explicitly");
			}
		}

		private int Index
		{
			get
			{
				return _isLeft ? 10 : 11;
			}
		}

		public virtual ISurface Geometry
		{
			get
			{
				throw new NotSupportedException ("Not implemented yet");
			}
		}

		public virtual Limits ZLimits
		{
			get
			{
				throw new NotSupportedException ("Not applicable");
			}
			set
			{
				throw new NotSupportedException ("Not applicable");
			}
		}
	}
}
