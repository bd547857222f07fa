/*
 * Represents one stiffener of a main object, addressed by the main object's index and the
 * stiffener's positive index. Scalar quantities come from STExt.GetStiffenerQuantity; when that
 * returns null, the value is taken from the stiffener's row in its definition table. Geometry
 * comes from the stiffener's trace, which is cut to a curve between the min and max point
 * parameters stored in the main object's description. Temporary traces and curves are removed in
 * finally blocks after each use. Plane queries use the first intersection of that curve with the
 * plane, and panel lookups choose among neighbour elements by their distance to the section point.
 */
using System;
using System.Collections.Generic;
using C5;

using Soldemex.Util;
using Soldemex.Util.Measure;
using GartaVia.Geometry;
using GartaVia.Topology;
using GartaVia.Topology.Legacy;
using GartaVia.Geometry.Legacy;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;


namespace GartaVia.Steel.Legacy
{
    public class NStiffener : NSteelObject, IStiffener
    {
        /// <summary>
        /// Record numbers in the main object's description that hold the per-stiffener max and min
        /// trace parameters, read through GetRecord.
        /// </summary>
        private const int POINT_PARAMETER_MAX_RECORD = 2149;
        private const int POINT_PARAMETER_MIN_RECORD = 1149;

        /// <summary>
        /// Positive position of this stiffener in its main object; it is paired with _mo.Index in
        /// every native query.
        /// </summary>
        private readonly int _index;
        /// <summary>
        /// Always an NMainObject, because the constructor casts the interface to that class.
        /// </summary>
        private NMainObject _mo;
        /// <summary>
        /// Filled by SegmentList on first access and never cleared in this class.
        /// </summary>
        private ISegmentList _segmentList;

        /**
         * Constructor used by NSteelModel
         */
        internal NStiffener(String stid, IMainObject mo, ISteelModel model)
            : this(stid, STExt.IndexFromStid(stid), mo, model)
        {
        }

        /**
         * Constructor used by NMainObject.
         * @param stid Stiffener ID e.g. ST-0032 or ST*1
         */
        internal NStiffener(String stid, int index, IMainObject mo, ISteelModel model)
            : base(stid, model)
        {
            // A null main object or an index below 1 is rejected before any field is set.
            if (mo == null)
                throw new NullReferenceException("MainObject is required");
            if (index <= 0)
                throw new SoldemexRuntimeException("Incorrect index of stiffener");
            // Throws InvalidCastException if the main object is not an NMainObject.
            _mo = (NMainObject)mo;
            _index = index;
        }

        #region IStiffener interface

        public virtual IMeasurable Length
        {
            get
            {
                return new Measure(Convert.ToDouble(GetQuantity("L")), Unit.METRE);
            }
        }

        public virtual IMaterial Material
        {
            get
            {
                String matid = (String)GetQuantity("MAT");
                return SteelModel.GetMaterial(matid);
            }
        }

        public virtual IMeasurable Weight
        {
            get
            {
                return new Measure(Convert.ToDouble(GetQuantity("W")), Unit.GrossTon);
            }
        }

        public virtual IProfile Profile
        {
            get
            {
                String p = (String)GetQuantity("PROFILE");
                if (StringUtils.IsEmpty(p))
                    return null;
                return SteelModel.GetStiffenerProfile(p);
            }
        }

        /**
         * Only the TD curve are associated with the Stiffener, the NT curves are only associated
         * with the MainObject which is needed since they are defined in the MainObject's SNT-table.
         */
        public virtual ITrace Trace
        {
            get
            {
                // Record 1699 of the main object's stiffener description is read at this
                // stiffener's index to get the trace number.
                NDescription stDef = ((NMainObject)MainObject).StiffenerDescription;
                NIntegerRecord rec = (NIntegerRecord)stDef.GetRecordByNumber(1699);
                int trace = rec.Get(_index); // index
                // A new NTrace is created on each call; the callers in this class remove it after
                // use.
                return new NTrace(trace, MainObject, false);
            }
        }

        public virtual Axis Axis
        {
            get
            {
                String a = (String)GetQuantity("AXIS");
                // Only the exact upper-case values "X", "Y" and "Z" map to an axis; null or any
                // other string gives NONE.
                if (a == null)
                    return Axis.NONE;
                else if (a.Equals("X"))
                    return Axis.X;
                else if (a.Equals("Y"))
                    return Axis.Y;
                else if (a.Equals("Z"))
                    return Axis.Z;
                return Axis.NONE;
            }
        }

        public virtual Point3D CG
        {
            get
            {
                double x = (double)GetQuantity("XCG");
                double y = (double)GetQuantity("YCG");
                double z = (double)GetQuantity("ZCG");
                Point3D p = new Point3D(x, y, z);
                return p;
            }
        }

        public virtual StiffenerISide ISide
        {
            get
            {
                // Any negative result means INSIDE; zero or a positive result means OUTSIDE.
                int i = ST.Pside(ID, "I");
                if (i < 0)
                    return StiffenerISide.INSIDE;
                return StiffenerISide.OUTSIDE;
            }
        }

        public virtual StiffenerASide ASide
        {
            get
            {
                int i = ST.Pside(ID, "A");
                // The sign selects the direction and the magnitude 1, 2 or 3 selects the axis;
                // e.g. -2 maps to MINUS_Y, and any other value maps to NONE.
                switch (i)
                {
                    case -1: return StiffenerASide.MINUS_X;
                    case -2: return StiffenerASide.MINUS_Y;
                    case -3: return StiffenerASide.MINUS_Z;
                    case 1: return StiffenerASide.X;
                    case 2: return StiffenerASide.Y;
                    case 3: return StiffenerASide.Z;
                    default: return StiffenerASide.NONE;
                }
            }
        }

        public virtual IMeasurable AngleAtMidpoint
        {
            get
            {
                // Takes the arithmetic mean of the two trace parameters, not a fraction along the
                // curve; e.g. min 1.0 and max 3.0 give 2.0.
                double parameter = (PointParameterMin.Value + PointParameterMax.Value) / 2.0;
                return new Measure(STExt.GetStiffenerAngle(_mo.Index, _index, parameter), Unit.Degree);
            }
        }

        public virtual IMeasurable GetAngle(Plane plane)
        {
            PointParameter[] parameters = GetPointParameter(plane);
            // Only the first intersection is used; if there is none, the exception message carries
            // the ID and the plane's normal and point.
            if (parameters.Length == 0) {
                throw new SoldemexRuntimeException("coordinate value out of range, " + ID + ", " + plane.NormalVector + " " + plane.Point);
            }
            return new Measure(STExt.GetStiffenerAngle(_mo.Index, _index, parameters[0].Value), Unit.Degree);
        }

        public virtual Vector3D GetDirectionOfFlange(Plane plane)
        {
            PointParameter[] parameters = GetPointParameter(plane);
            // Same rule as GetAngle: no intersection throws, otherwise the first parameter is
            // used.
            if (parameters.Length == 0)
                throw new SoldemexRuntimeException("coordinate value out of range");
            return STExt.DirectionOfFlange(_mo.Index, _index, parameters[0].Value);
        }

        public virtual Vector3D GetDirectionOfWeb(Plane plane)
        {
            PointParameter[] parameters = GetPointParameter(plane);
            if (parameters.Length == 0)
            {
                throw new SoldemexRuntimeException("no intersection obtained, " + ID + ", " + plane);
            }
            return STExt.DirectionOfWeb(_mo.Index, _index, parameters[0].Value);
        }

        public Vector3D DirectionOfWeb
        {
            get
            {
                // Works on the whole trace at fraction 0.5, not on the curve trimmed by
                // PointParameterMin and PointParameterMax.
                ITrace trace = Trace;
                try
                {
                    PointParameter param = trace.GetParameterByFraction(0.5);
                    return STExt.DirectionOfWeb(_mo.Index, _index, param.Value);
                }
                finally
                {
                    // The trace is removed even if the native call throws.
                    trace.Remove();
                }
            }
        }

        protected internal virtual PointParameter PointParameterMin
        {
            get
            {
                // Read from the per-stiffener double record at this stiffener's index and wrapped
                // with the same leading 1 that PointParameterMax uses.
                NDoubleRecord rec = (NDoubleRecord)GetRecord(POINT_PARAMETER_MIN_RECORD);
                return new PointParameter(1, rec.Get(_index));
            }
        }

        protected internal virtual PointParameter PointParameterMax
        {
            get
            {
                NDoubleRecord rec = (NDoubleRecord)GetRecord(POINT_PARAMETER_MAX_RECORD);
                return new PointParameter(1, rec.Get(_index));
            }
        }

        protected internal NRecord GetRecord(int recnr)
        {
            // Reads common-area variable STA900 as the address of an integer record, takes its
            // entry at the main object's index as that object's description address, and returns
            // the requested record from that description.
            long addr = Convert.ToInt64(STExt.VarFromCommonArea("STA900"));
            NIntegerRecord stdefs = new NIntegerRecord(addr);
            long descwadr = stdefs.Get(_mo.Index); // index
            NDescription desc = new NDescription(descwadr);
            return desc.GetRecordByNumber(recnr);
        }

        private PointParameter[] GetPointParameter(Plane plane)
        {
            // TraceCurve builds a new curve, so it is removed in finally after the parameters are
            // computed.
            ICurve temp = TraceCurve;
            try
            {
                // The cast requires the trace curve to be an NCurve.
                PointParameter[] parameters = ((NCurve)temp).GetParametersOfIntersections(plane);
                return parameters;
            }
            finally
            {
                ((NCurve)temp).Remove();
            }
        }

        public virtual Point3D StartPoint
        {
            get
            {
                // StartPoint, MiddlePoint and EndPoint each build their own trace curve and remove
                // it after reading one point, so every call rebuilds the curve.
                NCurve temp = (NCurve)TraceCurve;
                try
                {
                    Point3D p = temp.GetPoint(PointParameter.START);
                    return p;
                }
                finally
                {
                    temp.Remove();
                }
            }
        }

        public virtual Point3D MiddlePoint
        {
            get
            {
                NCurve temp = (NCurve)TraceCurve;
                try
                {
                    // Fraction 0.5 is taken on the trimmed curve, unlike the parameter mean in
                    // AngleAtMidpoint.
                    PointParameter param = temp.GetParameterByFraction(0.5);
                    Point3D p = temp.GetPoint(param);
                    return p;
                }
                finally
                {
                    temp.Remove();
                }
            }
        }

        public virtual Point3D EndPoint
        {
            get
            {
                NCurve temp = (NCurve)TraceCurve;
                try
                {
                    Point3D p = temp.GetPoint(PointParameter.END);
                    return p;
                }
                finally
                {
                    temp.Remove();
                }
            }
        }

        public virtual ICurve TraceCurve
        {
            get
            {
                ITrace trace = Trace;
                ICurve curve = null;
                try
                {
                    // Cuts the trace between the min and max parameters; the trace is removed in
                    // finally, while the returned curve is left for the caller to remove, as the
                    // callers in this class do.
                    curve = trace.GetCurvePart(
                            PointParameterMin,
                            PointParameterMax
                        );
                }
                finally
                {
                    trace.Remove();
                }
                return curve;
            }
        }

        public virtual bool FacePlate
        {
            get
            {
                string trace = (string)GetQuantity("TRACE");

                // True when TRACE starts with "B" in either case; an empty value makes Substring
                // throw ArgumentOutOfRangeException.
                return trace.Substring(0, 1).Equals("B", StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public virtual ICurve GetSectionCurve(Plane plane)
        {
            // The plane is reduced to an axis and a coordinate on that axis before the native
            // call.
            Axis a = GeomConverter.GetAxis(plane);
            double coord = GeomConverter.GetCoordinate(plane);
            return STExt.GetGeometryAsCurve(ID, a.AxisToInteger(), coord, "SCT");
        }

        public Point3D TopPoint
        {
            get
            {
                // Takes the point and tangent at the middle of the trace curve and builds a plane
                // normal to the curve there, so the web direction is measured across the
                // stiffener.
                ICurve tc = TraceCurve;
                PointParameter pp = tc.GetParameterByFraction(0.5);
                Point3D p = tc.GetPoint(pp);
                Vector3D tangent = tc.DirectionAtPoint(pp);
                // Removed before GetDirectionOfWeb, which builds and removes its own copy of the
                // curve.
                tc.Remove();
                Plane tp = Plane.GetInstance(p, tangent);
                Vector3D normalWeb = GetDirectionOfWeb(tp);
                // The point is shifted by the web direction's components, so the offset equals
                // that vector's length.
                return p.GetTranslatedPoint(normalWeb.Nx, normalWeb.Ny, normalWeb.Nz);

            }
        }

        /// <summary>
        /// GetPanelLeft and GetPanelRight differ only in the right flag passed to GetPanelElement.
        /// </summary>
        private IElement GetPanelLeft(Plane plane, bool seams)
        {
            return GetPanelElement(plane, seams, false);
        }

        private IElement GetPanelRight(Plane plane, bool seams)
        {
            return GetPanelElement(plane, seams, true);
        }

        /// <summary>
        /// Cuts the segment list by the plane, takes the first segment, and asks for its neighbours
        /// on the requested side within the seam- or stiffener-bound collection; it returns null
        /// whenever a step finds nothing.
        /// </summary>
        private IElement GetPanelElement(Plane plane, bool seams, bool right)
        {
            ISegmentList temp = SegmentList;
            if (temp == null)
                return null;

            C5.IList<ISegment> segmentList = temp.GetSegments(plane);
            int sc = segmentList.Count;
            if (sc == 0)
                return null;
            ISegment s = segmentList[0];
            // seams selects the seam-bound panel collection, otherwise the stiffener-bound one.
            ElementCollectionType t = seams ? ElementCollectionType.SEAM_BOUNDPANEL : ElementCollectionType.STIFFENER_BOUNDPANEL;
            IElementCollection c = _mo.GetElementCollection(t);
            C5.IList<IElement> els = right ?
                s.GetNeighborElementsRight(c) : s.GetNeighborElementsLeft(c);
            int neighbourCount = els.Count;
            if (neighbourCount == 0)
            {
                return null;
            }
            else if (neighbourCount == 1)
            {
                return els[0];
            }
            else
            {

                // neighbourCount > 1, must choose one neighbour
                C5.IList<ElementCurveCache> neighCurveCache =
                    new ArrayList<ElementCurveCache>(neighbourCount);
                ICurve sectionCurve = null;
                try
                {
                    // Elements without a section curve at the plane are skipped; if only one
                    // element remains, it is returned without measuring distances.
                    foreach (IElement e in els)
                    {
                        ICurve c2 = e.GetSectionCurve(plane);
                        if (c2 == null)
                        {
                            continue;
                        }
                        neighCurveCache.Add(new ElementCurveCache(e, c2));
                    }
                    if (neighCurveCache.Count == 0)
                    {
                        return null;
                    }
                    else if (neighCurveCache.Count == 1)
                    {
                        return neighCurveCache[0].Element;
                    }
                    sectionCurve = s.GetCurve();


                    // The segment's own curve must cross the plane exactly once, and that crossing
                    // point is the reference for choosing a neighbour.
                    C5.IList<Point3D> curveIntersections = sectionCurve.GetIntersections(plane);
                    if (curveIntersections.Count != 1)
                    {
                        throw new SoldemexRuntimeException("More that one intersection points found from segment curve "
                            + sectionCurve + " at plane " + plane);
                    }

                    // the comparator sorts ElementCurveCache objects by
                    // the distance of certain point along the curve
                    Point3D p = curveIntersections[0];
                    // After the sort, the element whose section-curve midpoint lies nearest the
                    // crossing point comes first; e.g. distances 1.2 and 0.4 put the second
                    // element first.
                    IComparer<ElementCurveCache> ccComp = new MidPointDistanceComparer(p);
                    neighCurveCache.Sort(ccComp);
                    IElement closestE = neighCurveCache[0].Element;
                    return closestE;
                }
                finally
                {
                    // The segment curve and every cached section curve are removed on every path,
                    // including the early returns inside try.
                    if (sectionCurve != null)
                        sectionCurve.Remove();
                    foreach (ElementCurveCache ecCache in neighCurveCache)
                    {
                        ecCache.Remove();
                    }
                }
            }

        }

        /**
         * A segment list representing the possible split which occur where stiffener cross seams
         * or hits boundpanels.
         */
        public ISegmentList SegmentList
        {
            get
            {
                if (_segmentList != null)
                    return _segmentList;
                // Selection from the main object's topology filtered to this stiffener, computed
                // once and then kept in _segmentList.
                return _segmentList = ((NTopology)_mo.Topology).Select(Filter.Create(this), "G(N:*|B:*|BR:*)");
            }
        }

        public virtual IStiffenerBoundPanel GetStiffenerBoundPanelLeft(Plane plane)
        {
            IElement element = GetPanelLeft(plane, false);
            if (element == null)
                return null;
            // The chosen element is turned into a panel by the main object; a missing element
            // gives null instead.
            return _mo.GetStiffenerBoundPanel(element);
        }

        public virtual ISeamBoundPanel GetSeamBoundPanelRight(Plane plane)
        {
            IElement element = GetPanelRight(plane, true);
            if (element == null)
                return null;
            return _mo.GetSeamBoundPanel(element);
        }

        public virtual ISeamBoundPanel GetSeamBoundPanelLeft(Plane plane)
        {
            IElement element = GetPanelLeft(plane, true);
            if (element == null)
                return null;
            return _mo.GetSeamBoundPanel(element);
        }

        public virtual IStiffenerBoundPanel GetStiffenerBoundPanelRight(Plane plane)
        {
            IElement element = GetPanelRight(plane, false);
            if (element == null)
                return null;
            return _mo.GetStiffenerBoundPanel(element);
        }

        #endregion

        override public Object GetQuantity(String quantity)
        {
            // The native stiffener quantity is tried first; a null result falls through to the
            // definition table.
            Object o = STExt.GetStiffenerQuantity(_mo.Index, _index, quantity);
            if (o != null)
                return o;
            // Not in stiffener collection table, now look in stiffener data definition table
            NTable t = DefinitionTable;
            // The stiffener's ID, also read natively, selects the row of the definition table.
            String id = (String)STExt.GetStiffenerQuantity(_mo.Index, _index, "ID");
            C5.IDictionary<string, object> rows = t.GetRow(id);
            return rows.Get(quantity);
        }

        public NTable DefinitionTable
        {
            get
            {
                // The table name is "STDEF*" plus the main object's trimmed STDEF value; e.g. " A1
                // " gives "STDEF*A1".
                string sdef = (string)_mo.GetQuantity("STDEF");
                return ProjectVersion.GetTable("STDEF*" + sdef.Trim());
            }
        }

        public virtual Point3D GetAttachedPoint(Plane plane)
        {
            ICurve temp = TraceCurve;
            // Uses the first intersection of the trace curve with the plane; with none, the curve
            // is removed and null is returned.
            PointParameter[] parameters = temp.GetParametersOfIntersections(plane);
            if (parameters.Length < 1)
            {
                temp.Remove();
                return null;
            }
            Point3D screenPoint = temp.GetPoint(parameters[0]);
            temp.Remove();
            return screenPoint;
        }

        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            else if (obj is NStiffener)
            {
                NStiffener s = (NStiffener)obj;
                // Two stiffeners are equal when both ID and steel model match, the same two values
                // GetHashCode combines.
                return s.ID.Equals(ID) &&
                        SteelModel.Equals(s.SteelModel);
            }
            return false;
        }

        public override int GetHashCode()
        {
            int result = 23;
            // Combines the ID and model hashes with seed 23 and multiplier 37, so equal objects
            // get equal codes.
            result = 37 * result + ID.GetHashCode();
            result = 37 * result + SteelModel.GetHashCode();
            return result;
        }

        public virtual ISteelObject ConnectionsLower
        {
            get
            {
                ISteelObject so = null;
                string node = (string)GetQuantity("NODE1");
                // An empty NODE1 leaves the result null instead of asking the model for an object;
                // ConnectionsUpper does the same with NODE2.
                if (!StringUtils.IsEmpty(node))
                    so = SteelModel.GetSteelObject(node);
                return so;
            }
        }

        public virtual ISteelObject ConnectionsUpper
        {
            get
            {
                ISteelObject so = null;
                string node = (string)GetQuantity("NODE2");
                if (!StringUtils.IsEmpty(node))
                    so = SteelModel.GetSteelObject(node);
                return so;
            }
        }

        /**
         * The parameters are OPTIONAL!
         */
        public virtual CrossSectionProperties GetCrossSectionProperties(Plane plane, double corrosion, double plateCorrosion)
        {
            // Corrosion below 0.0001 is treated as zero; plateCorrosion is passed on unchanged.
            if (corrosion < 0.0001)
                corrosion = 0;
            int iPlane;
            double coord;

            // Without a plane, the section is taken on the stiffener's own Axis at MiddlePoint's
            // coordinate on that axis; otherwise the plane supplies both.
            if (plane == null)
            {
                Axis a = this.Axis;
                iPlane = a.AxisToInteger();
                coord = MiddlePoint.GetCoordinate(a);
            }
            else
            {
                Axis a = GeomConverter.GetAxis(plane);
                iPlane = a.AxisToInteger();
                coord = GeomConverter.GetCoordinate(plane);
            }

            // The six slots are filled natively: slots 0 and 1 become the centre of gravity, slot
            // 2 and slots 3 to 5 become the other constructor arguments, in the order shown.
            double[] prop = new double[6];
            ST.Csprop(this._mo.Index, this._index, corrosion, plateCorrosion, prop, iPlane, coord);
            if (prop.Length == 0)
                return null;
            Point2D cg = new Point2D(prop[0], prop[1]);
            CrossSectionProperties csp = new CrossSectionProperties(prop[2], cg, prop[3], prop[4], prop[5], Unit.CentiMeter4);
            return csp;
        }

        public virtual CrossSectionProperties GetCrossSectionProperties(double corrosion, double plateCorrosion)
        {
            return GetCrossSectionProperties(null, corrosion, plateCorrosion);
        }

        /**
         * This uses our horizontal axis definition.
         */
        public virtual CrossSectionProperties CrossSectionProperties
        {
            get
            {
                return GetCrossSectionProperties(null, 0.0, 0.0);
            }
        }

        /// <summary>
        /// Pairs a neighbour element with its section curve, so the curve can be measured while
        /// sorting and removed afterwards.
        /// </summary>
        public class ElementCurveCache
        {

            private readonly ICurve _c;
            private readonly IElement _e;

            public ElementCurveCache(IElement e, ICurve c)
            {
                _e = e;
                _c = c;
            }

            public IElement Element
            {
                get
                {
                    return _e;
                }
            }

            public void Remove()
            {
                if (_c != null)
                    _c.Remove();
            }

            public Point3D CurveMidPoint
            {
                get
                {
                    // Recomputed on every access, so each comparison during a sort evaluates the
                    // midpoint again.
                    PointParameter p = _c.GetParameterByFraction(0.5);
                    return _c.GetPoint(p);
                }
            }
        }

        /**
         * Orders cached element curves by the distance of their midpoint from a given point.
         */
        public sealed class MidPointDistanceComparer : IComparer<ElementCurveCache>
        {
            private readonly Point3D _point;

            public MidPointDistanceComparer(Point3D point)
            {
                _point = point;
            }

            /// <summary>
            /// Returns -1 only when the first midpoint is strictly closer; equal distances return
            /// 1.
            /// </summary>
            public int Compare(ElementCurveCache first, ElementCurveCache second)
            {
                double firstDistance = first.CurveMidPoint.GetDistance(_point);
                double secondDistance = second.CurveMidPoint.GetDistance(_point);
                if (firstDistance < secondDistance)
                    return -1;
                return 1;
            }
        }

        /**
         * retrieve the stiffener index
         */
        public int Index
        {
            get
            {
                return _index;
            }
        }

        public override Box BoundingBox
        {
            get
            {
                double[] sb = new double[6];
                // The six extremes are read in the order XMIN, XMAX, YMIN, YMAX, ZMIN, ZMAX and
                // passed to GeomConverter.GetBox in that order.
                String[] q = new String[] { "XMIN", "XMAX", "YMIN", "YMAX", "ZMIN", "ZMAX" };
                int mo = _mo.Index;
                for (int i = 0; i < 6; ++i)
                {
                    // Each value must come back as a boxed double, or the cast throws.
                    sb[i] = (double)STExt.GetStiffenerQuantity(mo, _index, q[i]);
                }
                return GeomConverter.GetBox(sb);
            }
        }
    }
}
