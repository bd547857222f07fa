using System;
using GartaVia.Geometry;
using GartaVia.Shipmodel;
using GartaVia.Topology;
using Soldemex.Util.Measure;
using C5;
using C5.Utils;
using GartaVia.Topology.Legacy;
using System.Text;
using NativeAccess = Soldemex.Legacy.NativeAccess;

namespace GartaVia.Steel.Legacy
{
	public abstract class NPanel : IPanel
	{
		/// <summary>
		/// Merge threshold in radians, 0.1047197551 rad = pi/30, which is 6 degrees. Neighbouring
		/// segments whose directions differ by no more than this are treated as one edge.
		/// </summary>
		private const double SEGMENTS_MERGE_ANGLE = 0.1047197551;

        protected internal readonly NElement _element;
		protected internal readonly NMainObject _mobject;

		private IList<ICompartment> _compartments;
		private IList<IEdge> _edges;
		private IMeasurable _area;
		private Vector3D _normal;
		private bool _normalComputed;
		private Box _boundingBox;
		private string _id;

		internal NPanel(IMainObject mo, IElement element)
		{
			if (element == null || mo == null)
				throw new ArgumentException("null not accepted as parameter");
			_element = (NElement) element;
			_mobject = (NMainObject) mo;
		}

		public NElement Element
		{
			get
			{
				return _element;
			}
		}

		/// <summary>
        /// Gets the area.
		/// </summary>
		/// <value>The area.</value>
		/// <exception cref="T:GartaVia.SoldemexRuntimeException">Thrown if area could not be computed</exception>
		public virtual IMeasurable Area
		{
			get
			{
				if (_area == null)
				{
					_area = new Measure(
						_element.Area,
						Unit.AREA);
				}
				return _area;
			}
		}
		/// <summary>
		/// Gets the edges of this object.
		/// </summary>
		/// <value>The edges of this object</value>
		public virtual IList<IEdge> Edges
		{
			get
			{
				if (_edges == null)
				{
					// Segment indices are 1-based, so the loop runs from 1 to Count inclusive.
					int actualSegmentsCount = _element.Count();
					IList<IEdge> newEdges = new ArrayList<IEdge>();
					int index = 1;
					do
					{
						// The next group starts at the first segment this one did not consume. An
						// empty group means the segment at index has zero length, so it is skipped
						// alone. The do-while always visits index 1, even when Count is 0.
						int next;
						IList<ISegment> segGroup = MergeSegments2(index, out next);
						if (segGroup.Count > 0)
						{
							newEdges.Add(new NEdge(segGroup));
						}
						index = next;
					} while (!(index > actualSegmentsCount));

					// The result is cached after the first call and returned read-only, so later
					// callers share the same list.
					_edges = Collections.UnmodifiableList(MergeEdges(newEdges));
				}
				return _edges;
			}
		}

		/// <summary>
		/// The boundary is closed, so the last edge may continue straight into the first. When the
		/// turn at that join is within 6 degrees, the two are fused into a single edge placed at
		/// the front of the list.
		/// </summary>
		private IList<IEdge> MergeEdges(IList<IEdge> edges)
		{
			if (edges.Count < 2)
				return edges;
			NEdge firstEdge = (NEdge)edges[0];
			NEdge lastEdge = (NEdge)edges[edges.Count - 1];

			ISegment firstSegment = firstEdge.GetSegments()[0];
			ISegment lastSegment = lastEdge.GetSegments()[lastEdge.GetSegments().Count - 1];

			Vector3D directionNearFirstSegmentStart = firstSegment.DirectionAtStart;
			Vector3D directionNearLastSegmentEnd = lastSegment.DirectionAtEnd;

			if (directionNearFirstSegmentStart == null || directionNearLastSegmentEnd == null)
                throw new SoldemexRuntimeException("Could not obtain direction at end of " + ((directionNearFirstSegmentStart == null) ? "first" : "last") + " segment");

			if (directionNearFirstSegmentStart.Angle(directionNearLastSegmentEnd) > SEGMENTS_MERGE_ANGLE)
				return edges;

			// make merge
			IList<IEdge> result = new ArrayList<IEdge>(edges.Count - 1);

            // Last comes before first so that the segments keep their order along the boundary
            // through the wrap-around point.
            result.Add(new NEdge(new NEdge[] { lastEdge, firstEdge }));

			for (int i = 1; i < edges.Count - 1; i++)
			{
				result.Add(edges[i]);
			}
			return result;
		}

		public virtual IList<IEdge> GetEdges(Plane plane)
		{
			IList<IEdge> eds = Edges;
			IList<IEdge> result = new ArrayList<IEdge>();
			foreach (IEdge ed in eds)
			{
				ICurve cu = ed.Curve;
				PointParameter[] params_;
                try
                {
                    params_ = cu.GetParametersOfIntersections(plane);
                }
                finally
                {
                    // Each curve is released after its intersection test, even if the test throws.
                    if (cu != null) cu.Remove();
                }
                if (params_.Length > 0)
					result.Add(ed);
			}
			return result;
		}

        /// <summary>
        /// Gets the "Center of gravity" point of this object
        /// </summary>
        /// <value>The "CG" point of this object</value>
		public virtual Point3D CG
		{
			get
			{
				return _element.CenterOfGravity;
			}
		}

		/// <summary>
		/// Gets the direction (normal) of this object.
		/// </summary>
		/// <value>The normal vector of this object.<blockquote>
		/// Note!, this returned normal may be negative depending on the orientation of this object as defined in surface.</blockquote></value>
		/// <exception cref="T:GartaVia.SoldemexRuntimeException">Thrown if normal could not be computed.</exception><blockquote>
		/// Note!, this returned normal may be negative depending on the orientation of this object as defined in surface.</blockquote>
		public virtual Vector3D Normal
		{
			get
			{
				// A flag is used instead of a null check because the computed normal may itself be
				// null. The flag ensures the lookup runs only once either way.
				if (!_normalComputed)
				{
					_normal = _element.Normal;
					// When the element gives no usable normal, the main object's surface normal at
					// the bounding-box midpoint is used instead. Its sign follows the surface
					// orientation.
					if (_normal == null || _normal.ZeroVector)
					{
						// first try with element
						Point3D p = _element.BoundingBox.MidPoint;
						ISurface s = _mobject.Surface;

						_normal = s.GetNormal(p);
					}
					_normalComputed = true;
				}
				return _normal;
			}
		}

		/// <summary>
		/// Gets the default surface of this panel. The default surface for a panel is
		/// a surface that should cover entire panel. Surface can be used to determine
		/// direction of a panel. In addition information about panel plate thickness as well
		/// as orientation is only available through Surface object. If more than one surface
		/// exists for a panel then the surface with the temporary name is returned.
		/// <p />The returned surface can <i>not</i> modified.
		/// </summary>
		/// <returns>Default surface or<tt>null</tt> if panel does not have any surfaces.</returns>
		public virtual ISurface Surface
		{
			get
			{
				return GetSurface(NativeAccess.DMExt.TemporaryName);
			}
		}

		/// <summary>
		/// Gets the surface by specific name. Surface can be used to determine direction of a panel.
		/// In addition information about panel plate thickness as well as orientation is only available through Surface object.
		/// <p />The returned surface can <i>not</i> modified.
		/// </summary>
		/// <param name="name">Name of determined surface.</param>
		/// <returns>Surface with given name if exists,
        /// otherwise returns <tt>null</tt> in case no surface has given name or panel does not have any surfaces.</returns>
		public virtual ISurface GetSurface(string name)
		{
			// The lookup is tried with an empty qualifier first, then with "F".
			ISurface ss = _element.GetSurface(name, "");
			if (ss == null)
			{
				ss = _element.GetSurface(name, "F");
			}
			return ss;
		}

		/// <summary>
		/// Gets the bounding box of this object.
		/// <p />The returned instance can <i>not</i> be modified.
		/// </summary>
		/// <value>The bounding box of this object.</value>
		public virtual Box BoundingBox
		{
			get
			{
				if (_boundingBox == null)
				{
					// The native call returns six values, which are passed in order to the Box
					// constructor.
					double[] values =
						NativeAccess.TPLExt.BboxFromED((long) _element.ElementDescription.SoldemexPointer, _element.Index);
					_boundingBox = new Box(
						values[0], values[1], values[2],
						values[3], values[4], values[5]);
				}
				return _boundingBox;
			}
		}


		private IList<ISegment> EmptyList()
		{
			return Collections.EmptyList<ISegment>();
		}

		/// <param name="startIndex">SoldemexEdge start index. Counting starts from 1</param>
        /// <returns>merged segments into one line</returns>
		private IList<ISegment> MergeSegments2(int startIndex, out int next)
		{
			// merging neighbour segments, which do not differ angle more that 6 degrees.
			int allIndices = _element.Count();
			int segmentIndex = startIndex;

            // Get segment from edge
			ISegment currSegment = _element.Get(segmentIndex);

			// cut out too short segments
			if (currSegment.Length <= 0)
			{
				next = startIndex + 1;
				return EmptyList();
			}

			IList<ISegment> processedSegments = new ArrayList<ISegment>();
			processedSegments.Add(currSegment);

            // Get direction of first segments end point
			Vector3D vectorBetweenSegments = currSegment.DirectionAtEnd;

			Vector3D vectorAtNextSegementStart = null;

			if (vectorBetweenSegments == null)
				throw new SoldemexRuntimeException("Could not obtain direction at end of first segment of Edge.");

            // loop through subsequent segments of edge until stop condition is met
			while (segmentIndex < allIndices)
			{
			    // A zero-length segment inside the run is skipped without breaking it. The
			    // direction comparison keeps using the end direction of the first segment.
			    segmentIndex++;
			    ISegment nextSegment = _element.Get(segmentIndex); 

                // Skip too short segments.
				if (nextSegment.Length <= 0)
				{
					continue;
				}

                // Direction of subsequent segments start point
				vectorAtNextSegementStart = nextSegment.DirectionAtStart;

				if (vectorAtNextSegementStart == null)
                    throw new SoldemexRuntimeException(
                        "Could not obtain direction at end of " + (1 + segmentIndex - startIndex) + ". segment of Edge.");

                // Calculate angle between segments and check if it is less than SEGMENTS_MERGE_ANGLE
			    double actualAngle = vectorBetweenSegments.Angle(vectorAtNextSegementStart);
				if (actualAngle > SEGMENTS_MERGE_ANGLE)
				{
					next = segmentIndex;
					return processedSegments;
				}
                // If it is, then add the segment and continue with next one
				processedSegments.Add(nextSegment);
			}

			next = allIndices + 1;
			return processedSegments;
		}

		/// <summary>
		/// Returns calculated the radius of this panel based on section at <tt>pla</tt> plane.
		/// Circle is fitted to the section containing the mid point and three points of the section.
		/// </summary>
		/// <param name="pla">defines the plane where panel is cut. Usually this is Voit-Mises</param>
		/// <returns>Returns calculated the radius of this panel based on section at <tt>pla</tt> plane.</returns>
		public virtual IMeasurable GetRadius(Plane pla)
		{
			ICurve section = GetSection(pla);
			if (section == null)
			{
				throw new SoldemexRuntimeException(
                    "Failed to obtain section at " + pla + " of the panel " + this.ID + "\n" + this.BoundingBox);
			}
            try
            {
                // Take first, mid and last points of the curve.
                Point3D[] points = new Point3D[3];
                points[0] = section.GetPoint(section.GetParameterByFraction(0.0));
                points[1] = section.GetPoint(section.GetParameterByFraction(0.5));
                points[2] = section.GetPoint(section.GetParameterByFraction(1.0));
                // Builds a local 2D frame in the cutting plane. X runs from the first point to the
                // mid point, and Y is perpendicular to X within the plane.
                Vector3D dirX = new Vector3D(points[0], points[1]);
                Vector3D unitDirX = dirX.UnitVector;
                Vector3D unitDirY = unitDirX.CrossProduct(pla.NormalVector);
                IList<Point2D> flatPoints = NativeAccess.GBExt.GetPlaneCoordinates(points, pla, points[0], unitDirX,
                    unitDirY);
                Point2D[] darrp2Ds = new Point2D[3];
                darrp2Ds = flatPoints.ToArray();
                double radius = NativeAccess.GBExt.GetRadius(darrp2Ds);

                // An infinite three-point radius means the points are collinear, so the panel is
                // flat along this section and no fit is attempted.
                if (Double.IsInfinity(radius))
                    return new Measure(radius, Unit.LENGTH);

                double halfLength = section.Length()*0.5;
                try
                {
                    // If panel's curves are tight or can't be fitted to circle, make the radius inifinite
                    Circle circle = section.FitCircle(points[1], halfLength);
                    if (circle != null)
                        return new Measure(circle.Radius, Unit.LENGTH);
                }
                catch (Exception)
                {
                    // Exception may occur if curve points are far from the fitted circle
                }

                return new Measure(radius, Unit.LENGTH);

            }
            finally
            {
                // The section curve is released on every exit path, including the early infinite
                // return.
                section.Remove();
			}
		}

		public virtual ICurve GetSection(Plane pla)
		{
            // Sections at principal planes are taken from a section cached on the main object,
            // then limited to this element.
            if (pla.PrincipalPlane)
                return GetSectionAtPrincipalPlane(pla);
			return _element.GetSectionCurve(pla);
		}

		public virtual ICurve GetSection(Plane pla, string sectionName)
		{
            if (pla.PrincipalPlane)
				return GetNamedSectionAtPrincipalPlane(pla, sectionName);
			return _element.GetSectionCurve(pla, sectionName);
		}

		private ICurve GetSectionAtPrincipalPlane(Plane plane)
		{
			ICurve curve = _mobject.GetPrincipalPlaneSectionCached(plane);
			ICurve result = _element.GetLimitedSection(curve);
			return result;
		}

		private ICurve GetNamedSectionAtPrincipalPlane(Plane plane, string sectionName)
		{
			ICurve curve = _mobject.GetPrincipalPlaneSectionCached(plane);
			ICurve cachedCurve = _element.GetLimitedSection(curve, sectionName);
			return cachedCurve;
		}

		/// <summary>
		/// Gets the adjacent compartments of this plate.
		/// </summary>
		/// <value>The adjacent compartments.</value>
	    public virtual IList<ICompartment> AdjacentCompartments
		{
			get
			{
				if (_compartments == null)
				{
					Box bb = BoundingBox;
					double xl = bb.XLength;
					double yl = bb.YLength;
					double zl = bb.ZLength;
					Plane pla;
					// Cuts across the longest bounding-box dimension through its midpoint. Ties go
					// to X, then to Y.
					if (xl >= yl && xl >= zl)
						pla = Plane.GetXNormalInstance(bb.XMid);
					else if (yl >= xl && yl >= zl)
						pla = Plane.GetYNormalInstance(bb.YMid);
					else
						pla = Plane.GetZNormalInstance(bb.ZMid);

					Point3D mid;
					ICurve section = GetSection(pla);
				    try
				    {
				        if (section == null)
				        {
				            // If no section exists, the bounding-box centre is used as the probe
				            // origin.
				            mid = bb.Center;
				        }
				        else
				        {
				            PointParameter par = section.GetParameterByFraction(0.5);
				            mid = section.GetPoint(par);
				        }
				    }
				    finally
				    {
				        if (section != null) section.Remove();
				    }
				    // Probes 0.05 along the normal on each side, assuming a unit normal. The
				    // result is always two entries: the compartment on the normal side, then the
				    // opposite side. Either entry may be whatever GetCompartment returns for a
				    // point outside every compartment.
				    Vector3D v = Normal.Scale(0.05);
					Point3D p1 = mid.GetTranslatedPoint(v);
					Point3D p2 = mid.GetTranslatedPoint(v.Turn());
					IArrangement arrangement = _mobject.ProjectVersion.DefaultArrangement;
					ICompartment c1 = arrangement.GetCompartment(p1);
					ICompartment c2 = arrangement.GetCompartment(p2);
				    _compartments = Arrays.AsList(new ICompartment[] { c1, c2 });
				}
				return _compartments;
			}
		}

		/// <summary>
		/// Gets the main object, object where is element belongs
		/// </summary>
		/// <value>Returns main object.</value>
		public virtual IMainObject MainObject
		{
			get
			{
				return _mobject;
			}
		}

	    public virtual string ID
	    {
	        get
	        {
	            if (_id == null)
	            {
	                // The ID is built once as "mainObjectName/elementID" and then cached.
	                _id = _mobject.Name + "/" + _element.ID;
	            }
	            return _id;
	        }
	    }


		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(_mobject.Name);
			sb.Append("\n");
			IList<IEdge> edges = Edges;
			foreach (IEdge e in edges)
			{
				sb.Append(e.ToString());
				sb.Append("\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Gets the outer/boundary curve of this panel
		///  <p />The returned instance can <i>not</i> be modified.
		/// </summary>
		public virtual ICurve BoundaryCurve
		{
			get
			{
				return _element.Curve;
			}
		}

		/// <summary>
		/// Gets the named outer curve of this panel.
		/// </summary>
		public virtual ICurve GetBoundaryCurve(string name)
		{
			return _element.GetNamedCurve(name);
		}

		public int Index
		{
			get
			{
				return _element.Index;
			}
		}
	}
}
