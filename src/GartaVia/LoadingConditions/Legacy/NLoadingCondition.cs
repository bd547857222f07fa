using System;
using System.Collections.Generic;
using GartaVia.Geometry;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util.Measure;
using GartaVia.Loadingconditions;

namespace GartaVia.LoadingConditions.Legacy
{
	/// <summary>
	/// The properties read the native current loading condition, not this instance's data, so they
	/// are valid only while this condition is the one loaded.
	/// </summary>
	public class NLoadingCondition : ILoadingCondition
	{
		#region Constructors

		public NLoadingCondition (string name, long refnr)
		{
			_name = name;
			_refnr = refnr;
		}
		#endregion Constructors

		#region Properties

		public virtual Point3D CenterOfGravity
		{
			get
			{
				double x = LD.Qnt ("XCG");
				double y = LD.Qnt ("YCG");
				double z = LD.Qnt ("ZCG");
				return Point3D.GetInstance (x, y, z);
			}
		}

		public virtual Point3D CenterOfGravityOfLoads
		{
			get
			{
				double x = LD.Qnt ("XM");
				double y = LD.Qnt ("YM");
				double z = LD.Qnt ("ZM");
				return Point3D.GetInstance (x, y, z);
			}
		}

		public virtual IMeasurable GM
		{
			get
			{
				double gm = LD.Qnt ("GM");
				return new Measure (gm, Unit.METRE);
			}
		}

	
		public virtual IMeasurable GMCorrection
		{
			get
			{
				double correction = LD.Qnt ("GMCORR");
				return new Measure (correction, Unit.METRE);
			}
		}

		public virtual IMeasurable KM
		{
			get
			{
				double km = LD.Qnt ("KMT");
				return new Measure (km, Unit.METRE );
			}
		}

		public virtual C5.IList<CompartmentLoad> CompartmentLoads
		{
			get
			{
				throw new NotSupportedException ("Not implemented yet");
			}
		}

		/// <value>The list of mass loads active in the loading condition</value>
		public virtual C5.IList<IMassLoad> MassLoads
		{
			get
			{
				throw new NotSupportedException ("Not implemented yet");
			}
		}

		public virtual string Name
		{
			get
			{
				return _name;
			}
		}

		public virtual FloatingPosition FloatingPosition
		{
			get
			{
				// Floating position is computed for a seawater density of 1.025.
				return LD.Flpos( SEAWATER_DENSITY);
			}
		}

		/// <value>A moment in tonmeters. A positive value is used when the moment acts to 
		/// increase the heel angle, negative means that the moments acts to
		/// oppose a heel (resting) angle. 
		/// </value>
		public virtual IMeasurable GrainShiftMoment
		{
			get
			{
				double val = LD.Qnt("GRM");
				return new Measure (val, Unit.TONMETRE );
			}
		}

		/// <value>The vertical moment generated from the crowns of static (fixed) grain
		/// if there would be a shift.
		/// </value>
		public virtual IMeasurable VerticalGrainShiftMoment
		{
			get
			{
				double val = LD.Qnt ("VGRM");
				return new Measure (val, Unit.TONMETRE);
			}
		}
		#region Implementation
		public long SoldemexPointer
		{
			get
			{
				return _refnr;
			}
		}
		private string _name;
		private readonly long _refnr;

		/// <summary>
		/// Density in tonnes per cubic metre.
		/// </summary>
		private const double SEAWATER_DENSITY = 1.025;
		#endregion Implementation

		public override string ToString()
		{
			return _name;
		}
		#endregion Properties
	}
}
