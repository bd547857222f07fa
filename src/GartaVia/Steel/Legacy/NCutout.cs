using System;
using GartaVia.Geometry;

using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Legacy
{
	/// <summary>
	/// NCutout represents a cutout (Scallop or Hull pass through) of a aligned beams.
	/// </summary>
    public class NCutout : NSteelObject, ICutout
	{
		/// <summary>
		/// Indices of zero or below are rejected, a stricter check than the == 0 test used by
		/// brackets and holes.
		/// </summary>
		internal NCutout(
			string stid, 
			IMainObject mo,
			ISteelModel model) : base(stid, (NSteelModel)model)
		{
			_index = STExt.IndexFromStid(stid);
			if(_index<=0)
				throw new SystemException("Cutout " +stid + " not obtained");

			_mainObject = (NMainObject)mo;
		}

		#region ICutout Members
		/// <summary>
		/// Angle between girder web and cutout in degrees.
		/// </summary>
		/// <geninclude />
		public virtual double Angle
		{
			get 
			{ 
				return (double)STExt.GetCutoutQuantity(
					_mainObject.Index, _index, "ANG"); 
			}
		}

		/// <summary>
		/// Stiffener that was used generate the cutout.
		/// </summary>
		public virtual IStiffener GenStiffener
		{
			get 
			{
				// The stid of the generating stiffener is stored under the "STID/P" quantity;
				// without it no stiffener can be resolved, so an exception is thrown.
				string stid = (string)GetQuantity("STID/P");
				if(stid==null)
					throw new SoldemexRuntimeException("generating stiffener no obtained for cutout "+ID);
				IMainObject mo = SteelModel.GetRelatedMainObject(stid);
				return mo.GetStiffener(stid);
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
			return STExt.GetCutoutQuantity(_mainObject.Index, _index, quantity);
		}

		/// <summary>
		/// Axis position, e.g. the mid point of a circle or the lower left corner of a box.
		/// </summary>
		/// <geninclude />
		public virtual Point3D Location
		{
			get
			{
				double x = (double)STExt.GetCutoutQuantity(_mainObject.Index, _index, "X");
				double y = (double)STExt.GetCutoutQuantity(_mainObject.Index, _index, "Y");
				double z = (double)STExt.GetCutoutQuantity(_mainObject.Index, _index, "Z");
				return new Point3D(x, y, z);
			}
		}

		/// <summary>
		/// Cutout profile, e.g. a box or a circle with its profile parameters.
		/// </summary>
		public virtual IProfile Profile
		{
			get 
			{
				string profid = (string)STExt.GetCutoutQuantity(
					_mainObject.Index, _index, "PROFID");
				
				// A cutout without a profile id has no profile, and null is returned instead of
				// throwing.
				if (profid == null)
					return null;

				return new NCutoutProfile(profid);
			}
		}


		/// <summary>
		/// Returns the axed bounding box
		/// </summary>
		/// <geninclude />
		public override Box BoundingBox
		{
			get 
			{
				int mo = _mainObject.Index;
				double [] val = new double[6];
				// The order min/max per axis must match what GeomConverter.GetBox expects.
				string [] QS = { "XMIN", "XMAX", 
								 "YMIN", "YMAX", 
								 "ZMIN", "ZMAX" };

				for(int i=0; i < 6; i++)
				{
					val[i] = (double) STExt.GetCutoutQuantity(mo, _index, QS[i]);
				}

				return Geometry.Legacy.GeomConverter.GetBox(val);
			}
		}	
		#endregion

		#region Fields
		readonly NMainObject _mainObject;
		readonly int _index;	
		#endregion
	}
}
