/*
 * Represents one plate of a main object. It reads scalar quantities through native calls keyed by
 * the main object's index and the plate's own index, and builds related objects from topology
 * element collections. Seam-bound panels, sub-plates, stiffener-bound panels and the bounding box
 * are built on first use and cached in fields. Stiffener-bound panels are derived from the
 * seam-bound panels, so they depend on that map. Stiffeners and neighbour plates instead query a
 * temporary element collection on every call and remove it in a finally block. The plane-based
 * getters accept only principal planes and keep items whose bounding-box limits on the plane's
 * axis include the plane point's coordinate on that axis.
 */
using System;
using C5;

namespace GartaVia.Steel.Legacy
{
	public class NPlate : NSteelObject, IPlate
	{
		/// <summary>
		/// Seam-bound elements smaller than PANEL_MIN_AREA are dropped. Those from PANEL_MIN_AREA
		/// up to below PANEL_LIM_AREA are kept only when they have a parent stiffener-bound
		/// element, and larger ones are always kept.
		/// </summary>
		private const double PANEL_MIN_AREA = 0.0002;
		private const double PANEL_LIM_AREA = 0.05;
		
		/// <summary>
		/// Must be positive, as the constructor enforces. It is paired with the main object's index
		/// in every native quantity read.
		/// </summary>
		private readonly int _index;
		private readonly NMainObject _mainObject;
		
		/// <summary>
		/// Lazy caches where null means not yet loaded; nothing in this class clears them once they
		/// are set.
		/// </summary>
		private IList<IStiffenerBoundPanel> _stiffenerBoundPanels = null;
		private IDictionary<string, ISeamBoundPanel> _seamboundPanels = null;
		private IDictionary<string, ISubPlate> _subplates = null;
		
		private Geometry.Box _box = null;
		
		public virtual IList<IStiffener> Stiffeners
		{
			get
			{
				IList<IStiffener> stiffeners = new ArrayList<IStiffener>();
				Topology.ITopology topology = (Topology.Legacy.NTopology) _mainObject.Topology;
				Topology.Filter filter = Topology.Filter.Create(Topology.Filter.ObjectType.BOUNDARY);
				filter.AddNameRule(Topology.Filter.ObjectType.SEAM, "*");
				
				// This collection is temporary. The finally block removes it on every exit,
				// including the early returns and the throw below.
				Topology.Legacy.NElementCollection elements = (Topology.Legacy.NElementCollection) topology.GetElements(filter, null, "PPG");
				try
				{
					int size = elements.Count();
					if (size == 0)
					{
						return Collections.EmptyList<IStiffener>();
					}
					
					// A null result means the plate is absent from the collection and yields an
					// empty list. An empty but non-null list is treated as an error.
					IList<Topology.IElement> elementsByPlate = elements.GetByPlate(ID);
					if (elementsByPlate == null)
					{
						return Collections.EmptyList<IStiffener>();
					}
					
					if (elementsByPlate.Count == 0)
					{
						throw new SoldemexRuntimeException("no element obtained for plate " + ID);
					}
					
					// Only the first element for the plate is inspected. Each feature name found
					// on its inner segments is looked up as a stiffener, and the Contains check
					// keeps a stiffener met on several segments from being added twice.
					IList<Topology.ISegment> seg = elementsByPlate[0].GetSegmentsInside("S:*", "M");
					
					foreach (Topology.ISegment s in seg)
					{
						string[] features = s.Features("S:*", "");
						
						foreach (string ft in features)
						{
							IStiffener stiffener = _mainObject.GetStiffener(ft);
							
							if (stiffener != null && !stiffeners.Contains(stiffener))
							{
								stiffeners.Add(stiffener);
							}
						}
					}
				}
				finally
				{
					if (elements != null)
					{
						elements.Remove();
					}
				}
				
				return stiffeners;
			}
		}
		
		public virtual IList<IOpening> Openings
		{
			get
			{
				// The openings of the whole main object are fetched and filtered by whether their
				// location point lies in this plate's bounding box, not its exact outline.
				IList<IOpening> openings = MainObject.GetOpenings("");
				if (openings.Count == 0)
				{
					return Collections.EmptyList<IOpening>();
				}
				else
				{
					IList<IOpening> res = new ArrayList<IOpening>();
					
					Geometry.Box box = BoundingBox;
					Geometry.Point3D loc;
					
					foreach (IOpening openh in openings)
					{
						loc = openh.Location;
						if (box.IsIncluding(loc)) res.Add(openh);
					}
					
					return res;
				}
			}
		}
		
		public virtual IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Geometry.Plane plane)
		{
			if (!plane.PrincipalPlane)
			{
				throw new ArgumentException("only principal planes are supported");
			}
			
			Geometry.Point3D point = plane.Point;
			
			IList<IStiffenerBoundPanel> panels = new ArrayList<IStiffenerBoundPanel>();
			foreach (IStiffenerBoundPanel panel in StiffenerBoundPanels)
			{
				Geometry.Box box = panel.BoundingBox;
				// The X, Y and Z flags are tested in that order, so each panel is tested on one
				// axis and added at most once.
				if (plane.XPlane)
				{
					double x = point.X;
					if (box.XLimits.IsIncluding(x))
					{
						panels.Add(panel);
					}
				}
				else
				if (plane.YPlane)
				{
					double y = point.Y;
					if (box.YLimits.IsIncluding(y))
					{
						panels.Add(panel);
					}
				}
				else
				if (plane.ZPlane)
				{
					double z = point.Z;
					if (box.ZLimits.IsIncluding(z))
					{
						panels.Add(panel);
					}
				}
			}
			
			return panels;
		}
		
		public virtual IList<IPlate> NeighbourPlates
		{
			get
			{
				Topology.ITopology topology = _mainObject.Topology;
				Topology.Filter filter = Topology.Filter.Create(Topology.Filter.ObjectType.BOUNDARY);
				filter.AddNameRule(Topology.Filter.ObjectType.SEAM, "*");
				
				// As in Stiffeners, the collection is removed in the finally block whatever path
				// the getter leaves by.
				Topology.Legacy.NElementCollection elements = (Topology.Legacy.NElementCollection) topology.GetElements(filter, null, "PPG");
				
				IList<IPlate> plates;
				try
				{
					int size = elements.Count();
					if (size == 0)
					{
						return Collections.EmptyList<IPlate>();
					}
					
					IList<Topology.IElement> elementsByPlate = elements.GetByPlate(ID);
					if (elementsByPlate == null)
					{
						return Collections.EmptyList<IPlate>();
					}
					
					if (elementsByPlate.Count == 0)
					{
						throw new SoldemexRuntimeException("no elemenet obtained for plate " + ID);
					}
					
					plates = new ArrayList<IPlate>();
					
					IList<GartaVia.Topology.ISegment> segments = elementsByPlate[0].GetSegments();
					foreach (GartaVia.Topology.ISegment s in segments)
					{
						// Neighbours are searched within the same temporary collection. Elements
						// of this plate, elements with no plate id and plates already listed are
						// all skipped.
						IList<GartaVia.Topology.IElement> neighborElements = s.GetNeighborElements(elements);
						foreach (GartaVia.Topology.IElement ne in neighborElements)
						{
							Topology.Legacy.NElement tmp = (Topology.Legacy.NElement) ne;
							if (tmp.InPlate(this))
							{
								continue;
							}
							
							string plateId = tmp.PlateId;
							if (plateId == null)
							{
								continue;
							}
							IPlate plate = _mainObject.GetPlate(plateId);
							if (plate != null && !plates.Contains(plate))
							{
								plates.Add(plate);
							}
						}
					}
				}
				finally
				{
					if (elements != null)
					{
						elements.Remove();
					}
				}
				
				return plates;
			}
		}
		
		internal NPlate(string stid, int index, NMainObject mo, ISteelModel model) : base(stid, model)
		{
			// Rejects zero and negative indices before any native access can use them.
			if (!(index > 0)) throw new SoldemexRuntimeException("bad runtime index " + index);
			
			_index = index;
			_mainObject = mo;
		}
		
		public virtual IStructureType StructureType
		{
			get
			{
				// A new structure type is built on each call; its constructor throws when STYPE is
				// empty or not in the type table.
				string stype = (string) GetQuantity("STYPE");
				return new NStructureType(stype, SteelModel);
			}
		}
		
		public virtual double Thickness
		{
			get
			{
				return (double) GetQuantity("PLTH");
			}
		}
		
		public virtual Soldemex.Util.Measure.IMeasurable Area
		{
			get
			{
				return new Soldemex.Util.Measure.Measure(Convert.ToDouble(GetQuantity("AREA")), Soldemex.Util.Measure.Unit.AREA);
			}
		}
		
		public virtual IMaterial Material
		{
			get
			{
				string mat = (string) GetQuantity("MAT");
				// A plate with no material gives null instead of a failed model lookup.
				if (mat == null || Soldemex.Util.StringUtils.IsEmpty(mat)) return null;
				return SteelModel.GetMaterial(mat);
			}
		}
		
		public virtual Geometry.Point3D CG
		{
			get
			{
				double x = (double) GetQuantity("XCG");
				double y = (double) GetQuantity("YCG");
				double z = (double) GetQuantity("ZCG");
				return new Geometry.Point3D(x,y,z);
			}
		}
		
		public virtual Soldemex.Util.Measure.IMeasurable Weight
		{
			get
			{
				return new Soldemex.Util.Measure.Measure(Convert.ToDouble(GetQuantity("W/O")), Soldemex.Util.Measure.Unit.WEIGHT);
			}
		}
		
		public virtual IList<ISeamBoundPanel> SeamBoundPanels
		{
			get
			{
				// Only the first load throws on an empty result. LoadSeamBoundPanelMap has already
				// stored the empty map, so later calls skip loading and return an empty list.
				if (_seamboundPanels == null)
				{
					LoadSeamBoundPanelMap();
					if (_seamboundPanels.Count == 0) throw new SoldemexRuntimeException("no SeamBoundPanels obtained: " + this);
				}
				
				// Returns a new list built from the map values on each call, not the cached map
				// itself.
				return new ArrayList<ISeamBoundPanel>((ICollection<ISeamBoundPanel>) _seamboundPanels.Values);
			}
		}
		
		public virtual IList<ISeamBoundPanel> GetSeamBoundPanels(Geometry.Plane plane)
		{
			if (!plane.PrincipalPlane) throw new ArgumentException("only principal planes are supported");
			
			// Each IsNormal result is read through .Value below, so a null answer would throw
			// InvalidOperationException when it is reached.
			bool? isX = plane.IsNormal(Geometry.Line3D.X_AXIS);
			bool? isY = plane.IsNormal(Geometry.Line3D.Y_AXIS);
			bool? isZ = plane.IsNormal(Geometry.Line3D.Z_AXIS);
			
			IList<ISeamBoundPanel> ls = new ArrayList<ISeamBoundPanel>();
			
			IList<ISeamBoundPanel> seams = SeamBoundPanels;
			foreach (ISeamBoundPanel bp in seams)
			{
				Geometry.Box box = bp.BoundingBox;
				if (isX.Value)
				{
					Geometry.Limits limits = box.XLimits;
					if (limits.IsIncluding(plane.Point.X)) ls.Add(bp);
				}
				else
				if (isY.Value)
				{
					Geometry.Limits limits = box.YLimits;
					if (limits.IsIncluding(plane.Point.Y)) ls.Add(bp);
				}
				else
				if (isZ.Value)
				{
					Geometry.Limits limits = box.ZLimits;
					if (limits.IsIncluding(plane.Point.Z)) ls.Add(bp);
				}
			}
			
			return ls;
		}
		
		internal ISeamBoundPanel GetSeamBoundPanel(string elementId)
		{
			// Elements that the loader skipped under the area rules have no entry in the map.
			if (_seamboundPanels == null) LoadSeamBoundPanelMap();
			ISeamBoundPanel obj = _seamboundPanels.Get(elementId);
			return obj;
		}
		
		private void LoadSeamBoundPanelMap()
		{
			// The map is assigned before it is filled, so callers see a non-null map even when no
			// element qualifies.
			_seamboundPanels = new HashDictionary<string, ISeamBoundPanel>();
			
			Topology.IElementCollection collection = _mainObject.GetElementCollection(Topology.ElementCollectionType.SEAM_BOUNDPANEL);
			IList<Topology.IElement> elements = ((Topology.Legacy.NElementCollection) collection).GetByPlate(ID);
			
			foreach (Topology.IElement e in elements)
			{
				double ar = e.Area;
				
				if (ar < PANEL_MIN_AREA) continue;
				
				// For example, an area of 0.01 lies between 0.0002 and 0.05, so it is kept only if
				// it has a parent stiffener-bound element. An area of 0.0001 is dropped, and 0.08
				// is kept directly.
				if (ar < PANEL_LIM_AREA)
				{
					Topology.IElementCollection stiffenerCoolection = _mainObject.GetElementCollection(Topology.ElementCollectionType.STIFFENER_BOUNDPANEL);
					Topology.IElement stiffenerPanel = e.GetParentElement(stiffenerCoolection);
					if (stiffenerPanel == null)
					{
						continue;
					}
				}
				
				_seamboundPanels.Add(e.ID, new NSeamBoundPanel(_mainObject, e));
			}
		}
		
		public virtual IList<ISeamBoundPanel> GetSeamBoundPanels(Geometry.Box box)
		{
			IList<ISeamBoundPanel> ls = new ArrayList<ISeamBoundPanel>();
			
			Topology.IElementCollection elementCollection = _mainObject.GetElementCollection(Topology.ElementCollectionType.SEAM_BOUNDPANEL);
			// Finds the seam-bound elements of this plate within the box, then maps them to cached
			// panels by id. Ids that GetSeamBoundPanel returns null for are skipped.
			IList<Topology.IElement> collection = elementCollection.GetElements(this, box);
			foreach (Topology.IElement element in collection)
			{
				ISeamBoundPanel panel = GetSeamBoundPanel(element.ID);
				if (panel != null) ls.Add(panel);
			}
			
			return ls;
		}
		
		public virtual IList<ISubPlate> GetSubPlates(Geometry.Plane plane)
		{
			if (!plane.PrincipalPlane) throw new ArgumentException("only principal planes are supported");
			
			bool? isX = plane.IsNormal(Geometry.Line3D.X_AXIS);
			bool? isY = plane.IsNormal(Geometry.Line3D.Y_AXIS);
			bool? isZ = plane.IsNormal(Geometry.Line3D.Z_AXIS);
			
			IList<ISubPlate> ls = new ArrayList<ISubPlate>();
			
			IList<ISubPlate> sub = SubPlates;
			foreach (ISubPlate sp in sub)
			{
				Geometry.Box box = sp.BoundingBox;
				if (isX.Value)
				{
					Geometry.Limits limits = box.XLimits;
					if (limits.IsIncluding(plane.Point.X)) ls.Add(sp);
				}
				else
				if (isY.Value)
				{
					Geometry.Limits limits = box.YLimits;
					if (limits.IsIncluding(plane.Point.Y)) ls.Add(sp);
				}
				else
				if (isZ.Value)
				{
					Geometry.Limits limits = box.ZLimits;
					if (limits.IsIncluding(plane.Point.Z)) ls.Add(sp);
				}
			}
			
			return ls;
		}
		
		public virtual IList<ISubPlate> SubPlates
		{
			get
			{
				return new ArrayList<ISubPlate>((ICollection<ISubPlate>) MapSubPlates().Values);
			}
		}
		
		/// <summary>
		/// Unlike the seam-bound map, the field is set only after the emptiness check, so an empty
		/// result throws on every call until sub-plates exist.
		/// </summary>
		private IDictionary<string, ISubPlate> MapSubPlates()
		{
			if (_subplates == null)
			{
				IDictionary<string, ISubPlate> map = new HashDictionary<string, ISubPlate>();
				Topology.Legacy.NElementCollection col = (Topology.Legacy.NElementCollection) _mainObject.GetElementCollection(Topology.ElementCollectionType.SUBPLATE);
				IList<Topology.IElement> collection = col.GetByPlate(ID);
				
				foreach (Topology.IElement element in collection)
				{
					map.Add(element.ID, new NSubPlate(this, element));
				}
				
				if (map.Count == 0) throw new SoldemexRuntimeException("No SubPlates obtained from Plate: " + this);
				
				_subplates = map;
			}

			return _subplates;
		}
		
		internal ISubPlate GetSubPlate(Topology.IElement e)
		{
			return MapSubPlates().Get(e.ID);
		}
		
		public virtual Geometry.ICurve GetSectionCurve(Geometry.Plane plane)
		{
			// The plane is reduced to an axis and a coordinate on it before the native call builds
			// the section curve.
			Geometry.Axis axis = Geometry.Legacy.GeomConverter.GetAxis(plane);
			double coord = Geometry.Legacy.GeomConverter.GetCoordinate(plane);
			
			return Soldemex.Legacy.NativeAccess.STExt.GetGeometryAsCurve(ID, Geometry.AxisExtension.AxisToInteger(axis), coord, "SC");
		}
		
		public virtual IList<IStiffenerBoundPanel> StiffenerBoundPanels
		{
			get
			{
				if (_stiffenerBoundPanels == null)
				{
					IList<IStiffenerBoundPanel> panels = new ArrayList<IStiffenerBoundPanel>();
					// Several seam-bound panels can share one stiffener-bound parent, so
					// duplicates are dropped. An empty result throws and is not cached.
					foreach (ISeamBoundPanel s in SeamBoundPanels)
					{
						IStiffenerBoundPanel panel = s.GetStiffenerBoundPanel();
						if (!panels.Contains(panel)) panels.Add(panel);
					}
					
					if (panels.Count == 0) throw new SoldemexRuntimeException("no StiffenerBoundPanels obtained: " + this);
					
					_stiffenerBoundPanels = panels;
				}
				
				// Callers get a read-only view of the cached list.
				return Collections.UnmodifiableList(_stiffenerBoundPanels);
			}
		}
		
		public override object GetQuantity(string quantity)
		{
			int index = _mainObject.Index;
			return Soldemex.Legacy.NativeAccess.STExt.GetPlateQuantity(index, _index, quantity);
		}
		
		public override Geometry.Box BoundingBox
		{
			get
			{
				if (_box == null)
				{
					// The six values are passed to GetBox in the order XMIN, XMAX, YMIN, YMAX,
					// ZMIN, ZMAX.
					double[] values = new double[6];
					
					string[] reqKeys = new string[]{"XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX"};
					
					int moIndex = _mainObject.Index;
					
					for (int i = 0; i < 6; i++)
					{
						object obj = Soldemex.Legacy.NativeAccess.STExt.GetPlateQuantity(moIndex, _index, reqKeys[i]);
						// A missing bound throws with the plate id, the key and both indices in
						// the message, and the box stays uncached.
						if (obj == null) throw new NullReferenceException(ID + ", " + reqKeys[i] + ", " + moIndex + ", " + _index);
						values[i] = (double) obj;
					}
					_box = Geometry.Legacy.GeomConverter.GetBox(values);
				}
				
				return _box;
			}
		}
		
		public override IMainObject MainObject
		{
			get
			{
				return _mainObject;
			}
		}
	}
}
