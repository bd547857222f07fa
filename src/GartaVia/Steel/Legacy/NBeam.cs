using System;
using C5;
using GartaVia;
using GartaVia.Geometry;
using GartaVia.Topology;
using Soldemex.Util.Measure;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

using ICurve = GartaVia.Geometry.ICurve;
using Point3D = GartaVia.Geometry.Point3D;


namespace GartaVia.Steel.Legacy
{
	/// <summary>
	/// Beam view of a main object that adds steel-level queries (connections, stiffeners, attached
	/// panels) on top of the geometric beam.
	/// </summary>
	public class NBeam : Geometry.Legacy.NBeam, ISteelBeam, Geometry.IBeam
	{
		/// <summary>
		/// Creates a new NBeam object
		/// </summary>
		/// <param name="mo">The mainobject the representation belongs to</param>
		/// <param name="desc">The description of the object</param>
		/// <param name="index">The geometric index of the object</param>
        public NBeam(IMainObject mo, NDescription desc, int index)
			: base(mo.Surface, desc, index)
		{
			// The cast requires the main object to be an NMainObject; any other IMainObject
			// implementation throws InvalidCastException here.
			_mo = (NMainObject)mo;
		}
		
		#region ISteelBeam Members
		
		
		/// <summary>
		/// Gets connection lines
		/// </summary> 
		/// <geninclude />
		public virtual IList<IMainObject> Connections
		{
			get
			{
  				IList<IMainObject> coll= new ArrayList<IMainObject>();
				string [] keys = NamesOfConnections;
		
				foreach(string key in keys)
				{
					// Names that no longer resolve to a main object are skipped, so the list can
					// be shorter than NamesOfConnections.
					IMainObject connectionLine = _mo.SteelModel.GetMainObjectByName(key);
					if (connectionLine != null)
						coll.Add(connectionLine);
				}

				return coll;
			}
		}


		/// <summary>
		/// Gets inner connection lines
		/// </summary> 
		/// <geninclude />
		public IList<IMainObject> ConnectionsInner
		{
			get
			{
  				IList<IMainObject> coll= new ArrayList<IMainObject>();
				string [] keys = NamesOfInnerConnections;
		
				foreach(string key in keys)
				{
					IMainObject connectionLine = _mo.SteelModel.GetMainObjectByName(key);
					if (connectionLine != null)
						coll.Add(connectionLine);
				}

				return coll;
			}
		}


		/// <summary>
		/// Gets the stiffeners of the main object limited to the beam contour
		/// </summary> 
		/// <geninclude />
		public virtual IList<IStiffener> Stiffeners
		{
			get
			{
				ICurve beamContour = null;
				
				IList<IStiffener> coll = new ArrayList<IStiffener>();
				try
				{
				    // The contour is scaled by 0.02 before it limits the stiffeners, and it is a
				    // temporary curve that the finally block removes.
				    beamContour = GetScaledContour(0.02);
					// The curve limitation is set on the native side, so GetStiffeners below only
					// sees stiffeners within this contour until it is reset.
					STExt.CurveLimitation(_mo.Index, (Geometry.Legacy.NCurve)beamContour);
					IList<IStiffener> stiffeners = _mo.GetStiffeners("");

					foreach(IStiffener stiffener in stiffeners)
					{
						coll.Add(
							new NPartialStiffener(
							(NStiffener)stiffener, beamContour
							)
							);
					}

					return coll;
				}
				finally
				{
					// Resetting the limitation to index 0 must run even when the lookup throws;
					// otherwise later stiffener queries on the model stay limited.
					Soldemex.Legacy.NativeAccess.STExt.CurveLimitation(0, (Geometry.Legacy.NCurve)beamContour);
					 
					// The contour is removed here even though each NPartialStiffener was built
					// with it, so callers get partial stiffeners whose contour has already been
					// removed.
					if (beamContour != null)
						beamContour.Remove();
				}
			}
		}
	
		/// <summary>
		/// Gets the face plate stiffener limited to the beam contour
		/// </summary> 
		/// <geninclude />
		public virtual IStiffener FacePlate
		{
			get
			{
				ICurve beamContour = null;
				IStiffener facePlate = null;
				try
				{
					// Same limitation and cleanup sequence as Stiffeners; only the first stiffener
					// flagged as face plate is wrapped, and null is returned if none is flagged.
					beamContour = GetScaledContour(0.02);
					STExt.CurveLimitation(_mo.Index, (Geometry.Legacy.NCurve)beamContour);

					IList<IStiffener> stiffeners = _mo.GetStiffeners("");
					foreach (IStiffener stiffener in stiffeners)
					{
						if (stiffener.FacePlate)
						{
							facePlate = new 
								NPartialStiffener(
								(NStiffener)stiffener, beamContour
								);
							break;
						}
					}					
					return facePlate;
				}
				finally
				{
					Soldemex.Legacy.NativeAccess.STExt.CurveLimitation(0, (Geometry.Legacy.NCurve)beamContour);
					 
					if (beamContour != null)
						beamContour.Remove();
				}
			}
		}

		/// <summary>
		/// Returns the parent mainobject of this beam
		/// </summary>
		public virtual IMainObject MainObject
		{
			get{
				return _mo;
			}
		}
		
        /// <summary>
        /// Returns any stiffener bound panel that is in direct intersecion with this
        /// beam
        /// <geninclude />
        /// </summary>

		public virtual IList<IStiffenerBoundPanel> AttachedPanels
		{
			get
			{
				IList<IStiffenerBoundPanel> l = new ArrayList<IStiffenerBoundPanel>();
				GartaVia.Geometry.Box box = BoundingBox;
				// The bounding box is widened by 1e-3 so panels that only touch the beam are not
				// dropped as outside.
				box = new GartaVia.Geometry.Box(box, 1e-3);
				
				IList<IMainObject> conns = Connections;
				foreach(IMainObject obj in conns)
				{
					// Only connections whose side is INTERSECTS count; connections of other types
					// contribute no panels.
					if (_mo.GetConnectionType(obj).GetSide() != ConnectionType.Side.INTERSECTS)
					{
				        continue;
					}

					NMainObject relatedMO = (NMainObject)obj;
					ITopology topo = relatedMO.Topology;						
					// Selects the topology segments of the related object that belong to this
					// beam; with none, the connection is skipped.
					ISegmentList sl = topo.Select(Filter.Create(Filter.ObjectType.MAIN_OBJECT,_mo.Name),"G()");
					if (sl.Count() == 0)
						continue;
					// Only the first selected segment is used, and Get is 1-based here, so
					// neighbours of any further segments are not examined.
					ISegment seg = sl.Get(1);
					IList<IElement> stEls = seg.GetNeighborElements(relatedMO.GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL));

					foreach(IElement el in stEls)
					{
						if (box.IsOutside(el.BoundingBox))
						   continue;
						
						l.Add(relatedMO.GetStiffenerBoundPanel(el));
					}
				}
				return l;
			}
		}
		
		/// <summary>
		/// Returns any stiffener bound panel that is in direct intersecion with this
		/// beam on any of its "inner" filaments, i.e. which have shared endpoints.
		/// <geninclude />
		/// </summary>
		public virtual IList<IStiffenerBoundPanel> AttachedPanelsInner
		{
			get
			{
				IList<IStiffenerBoundPanel> l = new ArrayList<IStiffenerBoundPanel>();
				// Unlike AttachedPanels, this box is not widened, so panels that only touch the
				// beam may be excluded.
				GartaVia.Geometry.Box box = BoundingBox;
				
				IList<IMainObject> conns = ConnectionsInner;
				foreach(IMainObject obj in conns)
				{
					if (_mo.GetConnectionType(obj).GetSide() != ConnectionType.Side.INTERSECTS)
					{
						continue;
					}

					NMainObject relatedMO = (NMainObject)obj;
					ITopology topo = relatedMO.Topology;						
					ISegmentList sl = topo.Select(Filter.Create(Filter.ObjectType.MAIN_OBJECT,_mo.Name),"G()");
					if (sl.Count() == 0)
						continue;
					
					ISegment seg = sl.Get(1);
					IList<IElement> stEls = seg.GetNeighborElements(relatedMO.GetElementCollection(ElementCollectionType.STIFFENER_BOUNDPANEL));

					foreach(IElement el in stEls)
					{
						if (box.IsOutside(el.BoundingBox))
						{
							continue;
						}

						l.Add(relatedMO.GetStiffenerBoundPanel(el));
					}
				}
				return l;
			}
		}
		#endregion


		#region Fields

		private readonly NMainObject _mo;

		#endregion
	}
}
