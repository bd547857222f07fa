/*
 * Reads a docking bracket's data through the base class's GetQuantity: limiting stiffeners, the
 * corner point and the two neighbouring main objects. CornerPoints uses Neighbours and the base
 * BracketContour to intersect the bracket contour with each neighbour's connection line. It
 * removes every temporary curve it creates in finally blocks.
 */
using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Steel.Legacy
{
	/// <summary>
	/// NDockingBracket represents a Docking Bracket, e.g. G2X2.
	/// </summary>
	public class NDockingBracket : NBracketBase, IDockingBracket
	{
		public NDockingBracket(
			int index, 
			string stid, 
			NMainObject mo,
			ISteelModel model) 
			: base(index, stid, mo, model)
		{ }
	
		#region IDockingBracket Members

		/// <summary>
		/// Returns the bracket limiting stiffener one
		/// </summary>
		public virtual IStiffener LimitingStiffener1
		{
			get 
			{ 
				// The stid from "STID/L1" serves twice: once to find the owning main object, then
				// to get the stiffener from that object.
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
				// Same two-step lookup as LimitingStiffener1, using "STID/L2".
				string stid = (string)GetQuantity("STID/L2");
				IMainObject mo = SteelModel.GetRelatedMainObject(stid);
				return mo.GetStiffener(stid);
			}
		}

		/// <summary>
		/// Corner point of the bracket
		/// </summary>
		public Point3D CornerPoint
		{
			get
			{
				double x = (double)GetQuantity("X");
				double y = (double)GetQuantity("Y");
				double z = (double)GetQuantity("Z");
				return new Point3D(x, y, z);
			}
		}

		/// <summary>
		/// Gets the coordinates of the corner points of the bracket.
		/// </summary>
		public virtual Point3D[] CornerPoints
		{
			get
			{
				// The contour is created on each call, so the outer finally removes it even when
				// an intersection throws.
				ICurve bracketPath = BracketContour;
				try 
				{ 
					IMainObject thisObject = MainObject;
					IMainObject[] neighbours = Neighbours;
					ICurve neighbourPath1 = null; ICurve neighbourPath2 = null;
					try 
					{ 
						// neighbours[0] gives the start corner and neighbours[1] the end corner.
						neighbourPath1 = thisObject.GetConnectionLine(neighbours[0]);
						neighbourPath2 = thisObject.GetConnectionLine(neighbours[1]);
						// The tolerance is 5e-3 and only the first point is kept. An empty result
						// throws instead of returning a partial array.
						Point3D[] startpointPositions = 
							bracketPath.Intersection(neighbourPath1, 5e-3);
						if (startpointPositions.Length == 0)
							throw new System.SystemException(
								"Failed to get cornerpoints for bracket "+ID);

						Point3D[] endpointPositions =
						    bracketPath.Intersection(neighbourPath2, 5e-3);
						if (endpointPositions.Length == 0)
							throw new System.SystemException(
								"Failed to get cornerpoints for bracket "+ID);

						return new Point3D[] 
						{ 
							startpointPositions[0],
							endpointPositions[0] 
						};
					}
					finally
					{
						if (neighbourPath1 != null)
							neighbourPath1.Remove();
						if (neighbourPath2 != null)
							neighbourPath2.Remove();
					}
				}
				finally
				{
					if (bracketPath != null)
						bracketPath.Remove();
				}
			}
		}

		/// <summary>
		/// Gets the neighbouring mainobjects.
		/// </summary>
		public virtual IMainObject[] Neighbours
		{
			get
			{
				// Always two slots, in the order NODE1 then NODE2, which CornerPoints relies on.
				IMainObject[] neighbours = new IMainObject[2];
				
				string node1 = (string)GetQuantity("NODE1");
				string node2 = (string)GetQuantity("NODE2");
				
				ISteelModel model = SteelModel;
				
				neighbours[0] = model.GetMainObjectByName(node1);
				neighbours[1] = model.GetMainObjectByName(node2);

				return neighbours;
			}
		}

		#endregion
	}
}
