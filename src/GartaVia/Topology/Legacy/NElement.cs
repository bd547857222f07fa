using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Project;
using GartaVia.Steel;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace GartaVia.Topology.Legacy
{
	///<summary>NElement</summary>
    ///<remarks>
    /// Elements are polygons constructed from certain segments in certain
    /// segment list by applying some pre-determined set of relations
    /// according to the definition of the element collection.
    /// Elements are defined as a (circular) list of segments so that going
    /// through the list segment by segment an element is traversed randomly
    /// clockwise or counter-clockwise.
    /// The polygon is formed by connecting the start- and end-points of
    /// consecutive segments.
    /// An element segment (NSegment) is a part of element (NElement) which is connected
    /// to another element or to an empty space. Usually element segments have the same
    /// relational properties as the original segment from which they are formed.
    /// However there are exceptions. If segment as InnerBoundary relation an element
    /// segment might have FreeBoundary or BlockInside relation depending on the location
    /// of the element as the inner boundary segment is between two empty spaces or not.
    /// Usually element segment is identical to the segment forming part of the boundaries
    /// of the element especially when the element collection does not contain openings.
    /// </remarks>
    public class NElement : NSegmentList, IElement
	{
        #region Attributes
        private readonly NTopology _top;
        private readonly NElementCollection _ec;
        private readonly int _index; // Index of this element in element collection _lrec
        private readonly long _ptr;
		protected internal double _area = double.NaN;
		protected internal Point3D _cg = null;
		private string _id;
        #endregion

        #region Constructors
		///<summary>Create a new element.</summary>
		///<param name="top">topology description</param>
		///<param name="ec">element collection containing this element</param>
		///<param name="index">Index of element in the element record</param>
		internal NElement(NTopology top, NElementCollection ec, NIntegerRecord elements, int index) : base(top, new NDoubleRecord((long)elements.Get(index)))
		{
			// The arguments are checked after the base constructor call, so a null elements record
			// or an index outside 1..Size fails earlier, in elements.Get, before these messages
			// can be raised.
			if (top == null || ec == null) throw new ArgumentException("null not accepted");
			// Element indexes are one-based: valid values run from 1 to elements.Size inclusive.
			if (index < 1 || index > elements.Size) throw new SoldemexRuntimeException("index of element out of bounds");
			if (top.GetSoldemexPointer() == 0L) throw new SoldemexRuntimeException("related topology description missing");

			_top = top;
			_ec = ec;
			_index = index;
			// The native element pointer is read from the record once and kept, so later edits to
			// the record do not move this element.
			_ptr = elements.Get(index);
		}
        #endregion

        #region Implements IElement
		public virtual double Area
		{
			get
			{
				// _cg doubles as the "computed" flag; _area starts as NaN and is only valid once
				// _cg is set, so both are always filled together.
				if (_cg == null)
				{ //Always set both _cg and area
					SetAreaAndCg();
				}

				return _area;
			}
		}

		public virtual Point3D CenterOfGravity
		{
			get
			{
				if (_cg == null)
				{ //Always set both _cg and area
					SetAreaAndCg();
				}
				return _cg;
			}
		}

		protected internal virtual void SetAreaAndCg()
		{
			double[] aresult = TPLExt.Area(_top.GetSoldemexPointer(), _ptr, "");
			// The native result is laid out as x, y, z of the centre of gravity followed by the
			// area at position 3.
			_area = aresult[3];
			_cg = new Point3D(aresult[0], aresult[1], aresult[2]);
		}

		public virtual Vector3D Normal
		{
			get
			{
				double[] result = new double[4];
				int rc = TPLExt.Normal(_top.GetSoldemexPointer(), _ptr, "A", result);
				// A positive return code means no normal could be computed; callers such as
				// DirectionOfBoundary must expect null.
				if (rc > 0) return null;
				Vector3D normal = new Vector3D(result[0], result[1], result[2]);
                return normal;
			}
		}

		public virtual IList<IElement> GetElementsInside(IElementCollection elements)
		{
			IList<IElement> resultList = new ArrayList<IElement>();
			NDescription desc = NDescription.Create();
			try
			{
				NIntegerRecord rec = desc.CreateInt32Record();
				// The native call fills rec with one-based indexes into the given collection, and
				// the collection must be an NElementCollection or the cast throws.
				int count = TPL.InclElement(_top.GetSoldemexPointer(), ((NElementCollection)elements).GetSoldemexPointer(), _ptr, 0, rec.SoldemexPointer, "GIE");
				if (count > 0)
				{
					int[] elementIndexes = rec.Values;
                    for (int i = 0; i < elementIndexes.Length; ++i)
                    {
                        IElement element = elements.Get(elementIndexes[i]);
                        resultList.Add(element);
					}
				}

				return resultList;
			}
			finally
			{
				// The temporary description is removed on every path, so it does not stay
				// allocated in native memory.
				desc.Remove();
			}
		}

		public virtual IList<IElement> GetElementsInside(IElementCollection ec, Plane plane)
		{
			IList<IElement> list = GetElementsInside(ec);
            IList<IElement> resultList = new ArrayList<IElement>();
            foreach (IElement e in list) {
				if (e.Intersects(plane)) resultList.Add(e);
			}
			return resultList;
		}

		public virtual IList<ISegment> GetSegmentsInside(string filter, string opt)
		{
			IList<ISegment> resultlist = new ArrayList<ISegment>();

			// The record is created in the shared working description and is not removed here; it
			// lives as long as the topology.
			NDescription work = _top.WorkingDescription();
			NDoubleRecord rec = work.CreateDoubleRecord();
			int count = TPL.Selecte(_top.GetSoldemexPointer(), _ptr, filter, rec.SoldemexPointer, opt);
			if (count > 0)
			{
				NSegmentList nsl = new NSegmentList(_top, rec);
				resultlist = nsl.GetSegments();
			}

			return resultlist;
		}

		public virtual IElement GetParentElement(IElementCollection elements)
		{
			IElement parent = null;
			NDescription desc = NDescription.Create();
			try
			{
				NIntegerRecord rec = desc.CreateInt32Record();
				int rc = TPL.InclElement(_top.GetSoldemexPointer(), ((NElementCollection) elements).GetSoldemexPointer(), this._ptr, 0, rec.SoldemexPointer, "GE");
				if (rc > 0) {
					// Only the first entry is used; if the native call reports several containing
					// elements, the rest are ignored.
					int parentIdx = rec.Get(1);
					parent = elements.Get(parentIdx);
				}

				return parent;
			}
			finally
			{
				desc.Remove();
			}
		}

		public virtual ISurface GetSurface(string name, string opt)
		{
			if (StringUtils.IsEmpty(name)) throw new ArgumentException("name required");

			int nrec = TPL.Surface(_top.GetSoldemexPointer(), _ptr, name, opt);

			//return null if not found
			if (nrec == 0)
            {
                return null;
            }

            IProjectVersion pv = _top.GetProjectVersion();
            IGeometryManager gm = GeometryManagerFromProjectVersion(pv);
		    return gm.GetSurface(name);
		}

        private static IGeometryManager GeometryManagerFromProjectVersion(IProjectVersion pv)
        {
            IGeometryManager gm = pv.GeometryManager;
            return gm;
        }

		public virtual ISurface Surface
		{
			get
			{
				// Every call reuses the same temporary surface name, so each call replaces the
				// surface from the previous one.
				ISurface result = this.GetSurface(DMExt.TemporaryName, "");
				return result;
			}
		}

		public virtual ICurve Curve
		{
			get
			{
				// The caller owns the returned curve and must remove it; its description is only
				// freed here when no curve is produced.
				NDescription nd = NDescription.Create();
				return GetCurve(nd);
			}
		}

        public ICurve GetNamedCurve(string name)//Remember to remove the curve
        {
            NDescription nd = NDescription.CreateCurveDescription(name);
            return GetCurve(nd);
        }

		private ICurve GetCurve(NDescription descr) 
		{
			//returns null if not found ... throws NSE from input too many points curves
			try 
			{
				// GET_CURVE converts boundary element geometry to curve
				long crv = descr.SoldemexPointer;
				int rc = TPL.Curve(_top.GetSoldemexPointer(), _ptr, 0, crv, "");
				// A zero return code means no curve was produced; the description is removed so
				// that it is not left allocated.
				if (rc == 0) {
					descr.Remove();
					return null;
				}
				return new NCurve(crv);
			}
			catch(SystemException se) 
			{
				descr.Remove();
				// Rethrowing with "throw se" resets the stack trace to this point.
				throw se;
			}
		}

		public virtual ICurve GetSectionCurve(Plane plane)
		{
			return TPLExt.GetSectionByPlane(_top.GetSoldemexPointer(), _ptr, plane); 
		}

        public ICurve GetSectionCurve(Plane plane, string curveName)
        {
            return TPLExt.GetNamedSectionByPlane(_top.GetSoldemexPointer(), _ptr, plane, curveName);
        }

        public ICurve GetLimitedSection(ICurve section)
        {
            return TPLExt.GetSectionByLimitingMainObjectSection(_top.GetSoldemexPointer(), _ptr, section);
        }

        public ICurve GetLimitedSection(ICurve section, string resultName)
        {
            return TPLExt.GetNamedSectionLimitingMainSection(_top.GetSoldemexPointer(), _ptr, section, resultName);
        }

		public virtual int DirectionOfBoundary
		{
			get
			{
				// Normal returns null when the native call fails, so this line then throws a
				// NullReferenceException.
				Vector3D normall = this.Normal.MainVector;
				// X is the fallback when the normal is parallel to neither Y nor Z, and also
				// covers tilted boundaries.
				string plane = "X";
				if (normall.IsParallel(Vector3D.Y_UNIT_VECTOR))
				{
					plane = "Y";
				}
				else if (normall.IsParallel(Vector3D.Z_UNIT_VECTOR))
				{
					plane = "Z";
				}
				return TPL.DirectionOfBoundary(_top.GetSoldemexPointer(), _ptr, plane); 
			}
		}

		public NDescription ElementDescription
		{
			get { return _ec.ElementDescription; }
		}

		/// <summary>Element index as referenced in element collection.</summary>
		public virtual int Index
		{
			get { return _index; }
		}
        #endregion

        public virtual bool Intersects(Plane plane)
	    {
			/* This algorithm is not fail save. It does not work for ?SEC element with 
			 * arbitary split of boundary at the same surface
			 */

			double checkValue = double.NaN;
			Axis plate = Axis.NONE;
			// For main planes, the test only asks whether the plane coordinate lies inside the
			// bounding box limits along the plane's normal axis.
			if (plane.IsParallel(Plane.YOZ_PLANE)) { 
				plate = Axis.X;
				checkValue = plane.Point.X;
			} else if (plane.IsParallel(Plane.XOY_PLANE)) {
				plate = Axis.Z;
				checkValue = plane.Point.Z;
			} else if (plane.IsParallel(Plane.ZOX_PLANE)) {
				plate = Axis.Y;
				checkValue = plane.Point.Y;
			} else {

				// Since non-main Planes are only used in *SEC create operations, it doesn not really matter.
				foreach (ISegment seg in GetSegments()) {
					if (seg.IsIntesectedBy(plane)) return true;
				}
				return false;
			}

			Box b = this.BoundingBox;
			switch (plate) {
				case Axis.X: return b.XLimits.IsIncluding(checkValue);
				case Axis.Y: return b.YLimits.IsIncluding(checkValue);
				case Axis.Z: return b.ZLimits.IsIncluding(checkValue);
                default: throw new ArgumentException("Plane is not a main plane");
			}
		}

		public bool InPlate(IPlate p)
		{
			NStringRecord rec = _ec.GetPlateRecord();
			if (rec == null) return false;
			// The plate record is indexed by the element index, so it must hold one entry per
			// element; a null entry here throws.
			string plateId = rec.Get(_index);
			return plateId.Equals(p.ID, StringComparison.InvariantCultureIgnoreCase);
		}

        public string PlateId
		{
			get 
			{
				NStringRecord rec = _ec.GetPlateRecord();
				if (rec == null) return null;
				else return rec.Get(_index);
			}
		}

		///<summary>Override standard equals method.</summary>
		///<remarks>
		/// Two elements are equal if their element collections are equal and they have
		/// the same index in the element collection.
		/// </remarks>
		public override bool Equals(object obj)
		{
			if (obj is NElement) 
			{
				NElement other = (NElement) obj;
				// Equality relies on the element collection and the index, not on the native
				// pointer.
				if (!_ec.Equals(other.GetElementCollection())) return false;
				if (this._index == other.Index) return true;
			}

			return false;
		}
		
		///<summary>
		/// Calculate has code for element omitting the portion indication the 
		/// identification number of the topology.</summary>
		/// <remarks>
        /// Hashcode is calculated based on description's pointer.
        /// (This makes completelly new topologies with the hascode ids as the previous element collections.)
		/// </remarks>
		public override int GetHashCode()
		{
			// Only the low 32 bits of the pointer are kept, and multiplying by 1000000 can
			// overflow, which wraps silently in unchecked code; distinct elements may share a hash
			// code.
			return (int)_ptr*(1000000) + _index;
		}

		public override string ToString()
		{
			return _top.GetNameOfObject() + "_" + ID;
		}

		internal NElementCollection GetElementCollection() { return _ec; }
		public virtual string ID
		{
			get
			{
                if (_id == null)
				{
					// The ID is built once and cached, from the collection ID and the one-based
					// index, for example "coll_3".
					_id = _ec.GetID() + "_" + _index;
				}
				return _id;
			}
		}

		public long Ptr //Only for ?Names and interface to legacy code
		{
			get { return _ptr; }
        }
    }//End NElement
}//End Namespace
