using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Steel.Legacy
{
	/// <summary>
	/// NGeneralBracket represents a general bracket, ie any bracket used to form 
	/// connection between steel object not defined by other bracket classes. Hence
	/// the bracket normally will have three neighbours.
	/// </summary>
	public class NGeneralBracket : NBracketBase, IGeneralBracket
	{
		internal NGeneralBracket(
			int index, 
			string stid, 
			NMainObject mo,
			ISteelModel model) 
			: base(index, stid, mo, model)
		{ }
	
		#region IGeneralBracket Members
		/// <summary>
		/// Returns the bracket limiting stiffener one
		/// </summary>
		public virtual IStiffener LimitingStiffener1
		{
			get 
			{ 
				string stid = (string)GetQuantity("STID/L1");
				IMainObject mo = SteelModel.GetRelatedMainObject(stid);
				return mo.GetStiffener(stid);
			}
		}

		/// <summary>
		/// Returns the bracket limiting stiffener two
		/// </summary>
		public virtual IStiffener LimitingStiffener2
		{
			get 
			{ 
				string stid = (string)GetQuantity("STID/L2");
				IMainObject mo = SteelModel.GetRelatedMainObject(stid);
				return mo.GetStiffener(stid);
			}
		}

		/// <summary>
		/// Returns neighbour on the second edge
		/// </summary>
		public virtual IMainObject Neighbour
		{
			// Only the NODE2 neighbour is exposed; NODE1 is not read here.
			get 
			{
				string node2 = (string)GetQuantity("NODE2");
				return SteelModel.GetMainObjectByName(node2);
			}
		}

		/// <summary>
		/// Start point of this bracket
		/// </summary>
		public virtual Point3D CornerPoint
		{
			// The position comes from the X, Y and Z quantities; an unknown quantity makes the
			// casts throw.
			get
			{
				double x = (double)GetQuantity("X");
				double y = (double)GetQuantity("Y");
				double z = (double)GetQuantity("Z");
				return new Point3D(x, y, z);
			}
		}

		#endregion
	}
}
