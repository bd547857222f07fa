using System;
using GartaVia.Geometry;
using GartaVia.Steel;
using GartaVia.Steel.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Legacy
{

	/// <summary>
	/// NHole handles the steel object which is created when there is 
	/// a hole in the steel structure.
	/// </summary>
	public class NHole : NSteelObject, IHole
	{	
		/// <summary>
		/// The main object is not stored; it is resolved again from the stid on each quantity
		/// request.
		/// </summary>
		public NHole(
			string stid,
			NSteelModel model) : base(stid, model)
		{
			_index = STExt.IndexFromStid(stid);
			// Index 0 marks an unknown stid, so construction fails right away.
			if(_index==0)
				throw new SoldemexRuntimeException("unknown object "+stid);
		}

		#region IHole Members

		/// <summary>
		/// Stiffener owning this opening.
		/// </summary>
		public virtual IStiffener Owner
		{
			get 
			{ 
				// The typed IHole members all throw NotSupportedException; only GetQuantity
				// reaches the native data.
				throw new NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// Angle between web and direction of flange in holes in girder webs.
		/// </summary>
		public virtual double Angle
		{
			get 
			{ 
				throw new NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// Area of this cutout
		/// </summary>
		public virtual double Area
		{
			get 
			{ 
				throw new NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// Axis position, e.g. the mid point of a circle or the lower left corner of a box.
		/// </summary>
		/// <geninclude />
		public virtual Point3D Location
		{
			get
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// Hole profile, e.g. a box or a circle with its profile parameters.
		/// </summary>
		public virtual IProfile Profile
		{
			get 
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// The normal direction of the edge conelement that this hole is placed at
		/// primarily intended for border holes
		/// </summary>
		public virtual Vector3D NormalVector
		{
			get 
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// Curve.
		/// </summary>
		public virtual ICurve Curve
		{
			get 
			{
				throw new NotSupportedException("Not implemented yet");
			}
		}

		#endregion

		#region SteelObject Members
		/// <summary>
		/// Returns the quantity of identifier <em>quantity</em>
		/// </summary>
		/// <param name="quantity">
		/// String identifier describing the quantity of interest</param>
		/// <returns>The requested quantity, or null if the identifier <em>quantity</em> is not known
		/// </returns>
		/// <geninclude />
		public override object GetQuantity(string quantity)
		{
			string stid= ID;
			// Each call looks up the main object again, so the hole follows the current model
			// state, at the cost of an extra lookup.
			NMainObject mo = (NMainObject)SteelModel.GetRelatedMainObject(stid);
			return STExt.GetHoleQuantity(mo.Index, _index, quantity);
		}
		#endregion

		#region Fields
		readonly int _index;
		#endregion
	}
}
