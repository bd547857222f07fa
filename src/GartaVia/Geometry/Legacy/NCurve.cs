using System;
using System.Collections.Generic;
using Soldemex.Legacy;
using Soldemex.Util;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Mathematical;
using C5;

namespace GartaVia.Geometry.Legacy
{
	/// <summary>
	/// NURBS curve, boundary for a surface
	/// </summary>
	public class NCurve : ICurve
    {

        /// <summary>
        /// These record numbers hold the x, y and z coordinates. A record with the same number
        /// repeats once for each branch.
        /// </summary>
        private const int Z_COORDINATES_RECORD = 1003;
        private const int Y_COORDINATES_RECORD = 1002;
        private const int X_COORDINATES_RECORD = 1001;

        /// <summary>
        /// This constant is not referenced anywhere in this class.
        /// </summary>
        private const double TOO_SMALL_POINT_PARAMETER_LIMIT = 0.999;

        private long _handle;
        private string _name;


		#region Constructors

		/// <summary>
		/// Constructs an NCurve from handle
		/// </summary>
		/// <param name="handle"></param>
		public NCurve(long handle)
        {
            // A handle of zero or less is rejected. Remove() sets the handle to zero, so a removed
            // curve's handle cannot be used to build a new one.
            if (handle <= 0)
                throw new SoldemexRuntimeException("Incorrect reference number");

            this._handle = handle;
        }

		/// <summary>
		/// Constructs a new NCurve when an array of Point3D's is given
		/// </summary>
		/// <param name="points">the points that will
		/// define the whole curve</param>
		public NCurve(Point3D[] points) : this(points, "")
        {
        }

		/// <summary>
		/// Constructs a new NCurve when an array of Point3D's
		/// and a name string is given
		/// </summary>
		/// <param name="points">the points that will
		/// define the whole curve</param>
		/// <param name="name">name of the curve (external identifier)</param>
		/// <exception cref="Soldemex.SoldemexBaseException"> if anything goes wrong with Soldemex data structures
		///			or npdef.soldemex can not be found. </exception>
		public NCurve(Point3D[] points, string name)
		{
			this._name = name;

			// This header goes into record 1000, ahead of the coordinate records.
			int[] arr = new int[]{1, 0, 0, 0};

			NDescription desc;
			if (name.Length == 0) {
				desc = NDescription.Create();
			} else {
				desc = NDescription.Create(name);
			}

			// If anything fails while records are being written, the partly filled description is
			// deleted before the exception is rethrown. The rethrow resets the stack trace.
			try {
				NIntegerRecord r = desc.CreateInt32Record(1000);
				r.Add(arr);

				NDoubleRecord xr = desc.CreateDoubleRecord(X_COORDINATES_RECORD, 0, NRecordPosition.Last);
				NDoubleRecord yr = desc.CreateDoubleRecord(Y_COORDINATES_RECORD, 0, NRecordPosition.Last);
				NDoubleRecord zr = desc.CreateDoubleRecord(Z_COORDINATES_RECORD, 0, NRecordPosition.Last);

				// Appending coordinates in matching order keeps the x, y and z records the same
				// length.
				foreach (Point3D p in points) {
					xr.Add(p.X);
					yr.Add(p.Y);
					zr.Add(p.Z);
				}

				this._handle = (long)desc.SoldemexPointer;
			} catch (System.SystemException e) {
				desc.Remove();
				throw e;
			}
		}

		#endregion
		#region properties

		/// <summary>
		/// Returns name of this curve
		/// </summary>
		public virtual string Name
        {
			get
            {
				// Only a curve built from a handle has a null name. Curves built from points cache
				// the name they were given, including an empty one.
				if (this._name == null) {
					this._name = (string) DM.GetInfo(this._handle, "NAME");
				}
				return this._name;
			}
		}
		
		/// <summary>
		/// Returns a curvature of this curve with no knuckles.
		/// NOTE: This method is superfluous!! see also GetPoints(knuckle tolerance).
		/// </summary>
		public virtual ICurve CurveWithOutKnuckles
        {
			get
            {
				// Consecutive points closer than 0.001 are merged.
				return new NCurve(this.GetPoints(0.001));
			}
		}

		/// <summary>
		/// Returns a bounding box of this curve
		/// </summary>
		public virtual Box BoundingBox
        {
			get
            {
				double[] d = GBExt.ExtremeCoordinates(this._handle);
				// The six values are passed to Box in the order the native call returns them.
				return new Box(d[0], d[1], d[2], d[3], d[4], d[5]);
			}
		}

		/// <summary>
		/// Returns direction of curve at the given point. On an open curve
		/// the direction can be obtained at the start or end point by
		/// passing -1.0 or 1.0 as tangentLength parameter.
		/// </summary>
		/// <param name="p">represents the point parameter
		/// of the point, where direction is evaluated. 50.0 for example
		/// would stand for a point in the middle of the curve.</param>
		public virtual Vector3D DirectionAtPoint(PointParameter p)
        {
			return GBExt.DirectionOfCurve(this._handle, p.Value);
		}

		/// <summary>
		/// Returns the direction of at start (in the direction of 
		/// increasing parameter (point index)).
		/// </summary>
		public virtual Vector3D DirectionAtStart()
		{
			// A parameter of 1.0 selects the first point. Negative parameters count from the end,
			// so -1.0 is the last point.
			return GBExt.DirectionOfCurve(this._handle, 1.0);
		}

		/// <summary>
		/// Returns the direction of at end (in the direction of
		/// decreasing parameter (point index)).
		/// </summary>
		public virtual Vector3D DirectionAtEnd()
		{
			return GBExt.DirectionOfCurve(this._handle, - 1.0);
		}

		/// <summary>
		/// Returns an algoritmically calculated general direction of the curve, from a perspective
		/// of the given plane. NOTE: This is a quick estimation and to be used in cases where more
		/// accurate methods are not necessary.
		/// </summary>
		/// <returns></returns>
		public virtual Axis GeneralDirection()
        {
			Box b = BoundingBox;
			Axis axis = Axis.X;
			double length = b.XLength;

			// Ties favour the earlier axis. For example, extents of X=5, Y=5, Z=3 give Axis.X.
			if (b.YLength > length)
            {
				axis = Axis.Y;
				length = b.YLength;
			}

			if (b.ZLength > length)
				axis = Axis.Z;

			return axis;
		}

		/// <summary>
		/// Returns a list of curves that are branches in this curve (if any)
		/// </summary>
		public virtual C5.IList<ICurve> Branches
        {
			get
            {
				int i = this.NumberOfBranches();

				// Each branch is copied into its own new description. The caller owns those curves
				// and must Remove them.
				C5.IList<ICurve> list = new ArrayList<ICurve>(i);
				for (int j = 0; j < i; j++) {
					NDescription desc = NDescription.Create();
					// Branches are numbered from 1 in the native call.
					GBExt.CopyBranch(this._handle, j + 1, (long)desc.SoldemexPointer);
					list.Add(new NCurve((long)desc.SoldemexPointer));
				}
				return list;
			}
		}

		/// <summary>
		/// Extracts the point that has the given index from this curve.
		/// </summary>
		/// <param name="p">index of the point to be extracted.</param>
		public virtual Point3D GetPoint(PointParameter p)
		{
			int i = p.Branch;
			// For branch 2 and above, the point is read from that branch's coordinate record. The
			// negated record handle is what this call is given in that case.
			if (i > 1) {
				long r = DM.Rec(this._handle, NCurve.X_COORDINATES_RECORD, i);
				return GBExt.PointFromParameter(- r, p.Value);
			} else
				return GBExt.PointFromParameter(this._handle, p.Value);
		}

		/// <summary>
		/// Returns the point at the given point parameter.
		/// </summary>
		/// <param name="pointParameter"></param>
		/// <returns></returns>
		private Point3D GetPoint2(double pointParameter)
        {
			return GBExt.PointFromParameter(this._handle, pointParameter);
		}

		/// <summary>
		/// Returns the end point of the curve
		/// </summary>
		public virtual Point3D EndPoint
        {
			get
            {
				return GetPoint2(-1.0);
			}
		}

		/// <summary>
		/// Returns the start point of the curve
		/// </summary>
		public virtual Point3D StartPoint
        {
			get
            {
				return GetPoint2(1.0);
			}
		}

		/// <summary>
		/// Returns the points of this curve
		/// </summary>
		public virtual Point3D[] Points
        {
			get
            {
				Point3D[] p = null;
				// The y and z records are looked up starting from the x record rather than from
				// the curve handle.
				long r =  DM.Rec(_handle, NCurve.X_COORDINATES_RECORD);
				long r2 = DM.Rec(r, NCurve.Y_COORDINATES_RECORD);
				long r3 = DM.Rec(r, NCurve.Z_COORDINATES_RECORD);
				double[] xs = DMExt.GetDoubles(r);
				double[] ys = DMExt.GetDoubles(r2);
				double[] zs = DMExt.GetDoubles(r3);

				int n = xs.Length;
				int n2 = ys.Length;
				int n3 = zs.Length;

				// check that the coordinate arrays are of same lengths
				int maxLength = MathUtils.Max(n, n2, n3);

				// A coordinate array shorter than the longest one is treated as constant and
				// filled with its first value. For example, a single z value on a planar curve is
				// repeated for every point. An empty array makes xs[0] throw.
				if (n != maxLength) {
					double d = xs[0];
					xs = new double[maxLength];
					C5.Utils.Arrays.Fill(xs, d);
				}

				if (n2 != maxLength) {
					double d = ys[0];
					ys = new double[maxLength];
					C5.Utils.Arrays.Fill(ys, d);
				}

				if (n3 != maxLength) {
					double d = zs[0];
					zs = new double[maxLength];
					C5.Utils.Arrays.Fill(zs, d);
				}

				p = new Point3D[maxLength];
				for (int i = 0; i < maxLength; i++) {
					p[i] = new Point3D(xs[i], ys[i], zs[i]);
				}

				return p;
			}
		}

		/// <summary>
		/// Removes the 'knuckles' of this curve
		/// </summary>
		/// <param name="mergeTolerance">used to determine if point p1 
		/// is a knuckle or not by comparing the distance between two successive points to this value.</param>
		/// <returns>new array of points without any knuckles</returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual Point3D[] GetPoints(double mergeTolerance)
        {
            Point3D[] p = Points;
            ArrayList<Point3D> tmp = new ArrayList<Point3D>();
            // Throws on a curve with no points. The first point is always kept.
            tmp.Add(p[0]);
            for (int i = 1; i < p.Length; i++)
            {
                // Each point is compared with its immediate predecessor, not with the last point
                // kept, so a run of small steps can all be dropped.
                if (p[i - 1].GetDistance(p[i]) > mergeTolerance)
                {
                    tmp.Add(p[i]);
                }
            }

			return tmp.ToArray();
		}

		/// <summary>
		/// Tests if the curve is closed.
		/// </summary>
		public virtual bool Closed
        {
			get
            {
				Point3D p1 = GetPoint2(1.0);
				Point3D p2 = GetPoint2(-1.0);

                // The start and end are compared with a tolerance of 0.0001, so a curve that
                // closes only approximately still counts as closed.
                return p1.Equals(p2, 0.0001);
			}
		}

		#endregion
		#region methods

		/// <summary>
		/// Returns length of this curve.
		/// </summary>
		public virtual double Length()
        {
			// Passing 0.0 for both parameters measures the whole curve.
			return GBExt.SpaceCurveLength(this._handle, 0.0, 0.0);
		}

		/// <summary>
		/// Returns length of the part of this curve between the two points.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual double Length(PointParameter p1, PointParameter p2)
        {
			return GBExt.SpaceCurveLength(this._handle, p1.Value, p2.Value);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual int NumberOfBranches()
        {
			// One x record exists per branch, so counting x records counts branches.
			return DM.Records(this._handle, NCurve.X_COORDINATES_RECORD);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual int NumberOfPoints()
        {
			return GBExt.NumberOfPoints(this._handle);
		}

		/// <summary>
		/// Returns area of the closed curve (only planar).
		/// Note that this is the unsigned area of the curve
		/// since the result doesn't depend on the circulation.
		/// The effect of branches is ignored.
		/// </summary>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual double Area
        {
			get
            {
				throw new System.NotSupportedException("Not implemented yet");
			}
		}

		/// <summary>
		/// Returns the signed area of the planar curve projected to surface normal to given axis. 
		/// </summary>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual double GetSignedArea(Axis axis)
        {
			if (axis == Axis.NONE)
				throw new SoldemexRuntimeException("bad axis");

			// Only branch-1 points are used, projected by dropping the coordinate along the given
			// axis. Any axis other than X or Y is treated as Z.
			Point3D[] points = Points;

			int n = points.Length;
			double[] xx = new double[n],
					 yy = new double[n];

			for (int i = 0; i < n; i++)
            {
				if (axis == Axis.X)
                {
					xx[i] = points[i].Y;
					yy[i] = points[i].Z;
				}
				else if (axis == Axis.Y)
                {
					xx[i] = points[i].X;
					yy[i] = points[i].Z;
				}
				else
                {
					xx[i] = points[i].X;
					yy[i] = points[i].Y;
				}
			}

			return GBExt.SignedAreaOfCurve(xx, yy);
		}

		/// <summary>
		/// The "center of gravity" of this curve.
		/// </summary>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual Point3D CenterOfGravity
        {
			get
            {
				return GBExt.SpaceCurveCG(this._handle);
			}
		}

		/// <summary>
		/// Min. distance between this and given NCurve .
		/// </summary>
		/// <param name="cur">to measure the distance to</param>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual double Distance(ICurve cur)
        {
			// Only NCurve instances are accepted. Any other ICurve causes an invalid cast.
			return GBExt.DistanceToCurve(this._handle, ((NCurve) cur).Handle);
		}

		/// <summary>
		/// Returns distance from point p to this curve.
		/// </summary>
		/// <param name="p"></param>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual double Distance(Point3D p)
        {
			return GBExt.DistanceToPoint(this._handle, p.X, p.Y, p.Z);
		}

		/// <summary>
		/// Returns the intersection points of this curve and the given curve.
		/// </summary>
		/// <param name="cur">curve to intersect with</param>
		/// <param name="tol">tolerance of the intersection</param>
		/// <returns></returns>
		public virtual Point3D[] Intersection(ICurve cur, double tol)
        {
			PointParameter[] parameters = IntersectionAsParameter(cur, tol);
			Point3D[] points = new Point3D[parameters.Length];
			for (int i = 0; i < parameters.Length; i++) {
				points[i] = GetPoint(parameters[i]);
			}

			return points;
		}

		/// <summary>
		/// Returns the point parameters of the intersections of this curve and the given curve.
		/// </summary>
		/// <param name="cur">curve to intersect with</param>
		/// <param name="tol">tolerance of the intersection</param>
		/// <returns></returns>
		public virtual PointParameter[] IntersectionAsParameter(ICurve cur, double tol)
        {
			return GBExt.CurveIntersection(this._handle, ((NCurve) cur).Handle, tol);
		}

		/// <summary>
		/// Returns the point parameter at the given fraction of the curve.
		/// </summary>
		/// <param name="fraction"></param>
		/// <returns></returns>
		public virtual PointParameter GetParameterByFraction(double fraction)
        {
			double d = GBExt.PointByFraction(this._handle, fraction);
			// The returned parameter always refers to branch 1.
			return new PointParameter(1, d);
		}

		/// <summary>
		/// Calculates the point parameters of the intersections between
		/// this NCurve and a plane given as parameter
		/// </summary>
		/// <param name="plane">of intersection to be inspected</param>
		/// <returns></returns>
		public virtual PointParameter[] GetParametersOfIntersections(Plane plane)
        {
			// For planes normal to a main axis, a faster call along that axis is used (1 = X, 2 =
			// Y, 3 = Z). Any other plane falls back to the general intersection call with the
			// value 100.
			if (plane.IsNormal(Line3D.X_AXIS))
				return GBExt.GetPoints(this._handle, plane.Point.X, 1);
			else if (plane.IsNormal(Line3D.Y_AXIS))
				return GBExt.GetPoints(this._handle, plane.Point.Y, 2);
			else if (plane.IsNormal(Line3D.Z_AXIS))
				return GBExt.GetPoints(this._handle, plane.Point.Z, 3);
			else
				return GBExt.GetCurveIntersections(this._handle, plane, 100);
		}

		/// <summary>
		/// Calculates possible points of intersection between
		/// this NCurve and a plane given as parameter
		/// </summary>
		/// <param name="plane">of intersection to be inspected</param>
		/// 
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual C5.IList<Point3D> GetIntersections(Plane plane)
        {
			C5.IList<Point3D> l = new ArrayList<Point3D>();
			PointParameter[] plp = this.GetParametersOfIntersections(plane);
			for (int i = 0; i < plp.Length; i++) {
				Point3D p = this.GetPoint(plp[i]);
				if (p == null)
					throw new System.SystemException("Point not obtained: "
						+ this + " (" + C5.Utils.Arrays.ToString(this.Points)
						+ ") with point parameter " + plp[i]
						);

				l.Add(p);
			}

			return l;
		}

		/// <summary>
		/// Returns the point parameter at the given length along the curve.
		/// </summary>
		/// <param name="length"></param>
		/// <returns></returns>
		public virtual PointParameter GetParameterByLength(double length)
        {
			double d = GBExt.GetParameterByLength(this._handle, length);
			return new PointParameter(1, d);
		}

		/// <summary>
		/// Returns the part of this curve between the two coordinates along the given axis.
		/// </summary>
		/// <param name="axis"></param>
		/// <param name="c1"></param>
		/// <param name="c2"></param>
		/// <returns>the part of the curve, or null if there is none</returns>
		public virtual ICurve GetCurvePart(Axis axis, double c1, double c2)
        {
			int axisNumber;
			switch (axis)
			{
				case Axis.X:
					axisNumber = 1;
					break;
				case Axis.Y:
					axisNumber = 2;
					break;
				case Axis.Z:
					axisNumber = 3;
					break;
				default:
					throw new System.ArgumentException("The axis must be given");
			}

			NDescription desc = NDescription.Create();
			try {
				long pointer = (long)desc.SoldemexPointer;
				// A result of 0 means this part of the curve is empty. The empty description is
				// then removed and null is returned.
				int result = GBExt.GetCurvePart(this._handle, pointer, axisNumber, c1, c2);
				if (result == 0) {
					desc.Remove();
					return null;
				}

				return new NCurve(pointer);
			} catch (System.SystemException e) {
				desc.Remove();
				throw e;
			}
		}

		/// <summary>
		/// Returns the part of this curve between the two point parameters.
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns>the part of the curve, or null if there is none</returns>
		public virtual ICurve GetCurvePart(PointParameter p1, PointParameter p2)
        {
			NDescription desc = NDescription.Create();
			try {
				long pointer = (long)desc.SoldemexPointer;
				GBExt.GetCurvePart(this._handle, pointer, p1.Value, p2.Value);
				// When the part is empty, the native call writes no x record. That missing record
				// is how this method detects an empty part.
				if (desc.GetRecordByNumber(NCurve.X_COORDINATES_RECORD) == null) {
					desc.Remove();
					return null;
				}

				return new NCurve(pointer);
			} catch (System.SystemException e) {
				desc.Remove();
				throw e;
			}
		}

		/// <summary>
		/// Handle of the curve in the data model
		/// </summary>
		public long Handle
        {
			get
            {
				return this._handle;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
        {
			NDescription desc = new NDescription(this._handle);
			return desc.ToString();
		}

		/// <summary>
		/// Distance between the start and end point of this curve.
		/// </summary>
		public virtual double ChordLength
        {
			get
            {
				Point3D p1 = GetPoint2(1.0);
				Point3D p2 = GetPoint2(-1.0);

				return p1.GetDistance(p2);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public double[] Angles()
        {
			// One entry is made per point, using 1-based parameters. The end points and knuckle
			// points get -1.
			int n = NumberOfPoints();

			double [] angles = new double[n];

			for (int i = 0; i < n; i++) {
				angles[i] = AngleBetweenSegments(i + 1);
			}

			return angles;
		}

		/// <summary>
		/// Calculates the angle between two segments from this curve which share the paramPoint as their end and start point.
		/// </summary>
		/// <param name="pointParameter">Point where curve is to be inspected in.</param>
		/// <returns>The angle between the segments when the tangent line is assumed."</returns>
		public double AngleBetweenSegments(int pointParameter)
        {
			if (IsKnuckle(pointParameter)) return -1.0;

			double angle;

			// The angle is measured between the incoming segment (previous point to this one) and
			// the outgoing segment (this point to the next).
			Point3D p_b = GetPoint2(pointParameter - 1);
			Point3D p_o = GetPoint2(pointParameter);

			Vector3D bo = new Vector3D(p_b, p_o);

			p_o = GetPoint2(pointParameter);
			Point3D p_a = GetPoint2(pointParameter + 1);

			Vector3D oa = new Vector3D(p_o, p_a);

			angle = bo.Angle(oa); // Angle between these two segments.

			return angle;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pointNumber"></param>
		/// <returns></returns>
		public bool IsKnuckle(int pointNumber)
        {
			int numPoints = NumberOfPoints();

			// Point numbers are 1-based and must lie between 1 and NumberOfPoints().
			if (pointNumber < 1 || pointNumber > numPoints)
				throw new System.IndexOutOfRangeException("point parameter in Curve.isKnuckle".ToString());

			// The end points are always reported as knuckles. Interior points count as knuckles
			// when they lie within 0.0002 of a neighbour.
			if (pointNumber == 1 || pointNumber == numPoints)
				return true;
			else if (this.GetPoint2(pointNumber).GetDistance(GetPoint2(pointNumber + 1)) < 0.0002)
				return true;
			else if (this.GetPoint2(pointNumber).GetDistance(GetPoint2(pointNumber - 1)) < 0.0002)
				return true;
			else
				return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual void Remove()
        {
			// After deletion, the handle is set to zero so the removed curve is recognisable. Any
			// later native call on this instance uses handle 0.
			DM.Delete(this._handle);
			this._handle = 0L;
			this._name = "";
		}

		/// <summary>
		/// Reverses the direction of this curve.
		/// </summary>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual void TurnCurve()
        {
			GBExt.TurnSpaceCurve(this._handle);
		}

		/// <summary>
		/// Checks if a curve is curved or not (for example, a curve with one segment is curved).
		/// </summary>
		/// <param name="tol"></param>
		/// <returns>true if curved, false otherwise.</returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual bool IsCurved(double tol)
        {
			double d = GBExt.GetCurvatureIndex(this._handle);
			if (d > tol) return true;
			else return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="axis"></param>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual PointParameter GetExtremePointMax(Axis axis)
        {
			double point = 0.0;
			double coordinate = System.Double.NegativeInfinity;

			Point3D[] points = Points;
			for (int i = 0; i < points.Length; i++)
            {
				if (GetAxisCoordinate(points[i], axis) > coordinate)
                {
					coordinate = GetAxisCoordinate(points[i], axis);
					// Parameters are 1-based. Ties keep the first point, and an empty curve
					// returns parameter 0.
					point = i + 1;
				}
			}

			return new PointParameter(1, point);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="axis"></param>
		/// <returns></returns>
		/// <exception cref="Soldemex.SoldemexRuntimeException" />
		public virtual PointParameter GetExtremePointMin(Axis axis)
		{
			double point = 0.0;
			double coordinate = System.Double.PositiveInfinity;

			Point3D[] points = Points;
			for (int i = 0; i < points.Length; i++)
			{
				if (GetAxisCoordinate(points[i], axis) < coordinate)
				{
					coordinate = GetAxisCoordinate(points[i], axis);
					point = i+1;
				}
			}

			return new PointParameter(1, point);
		}

		/// <summary>
		/// Fetches points from curve by given selector.
		/// </summary>
		/// <param name="selector">Selector to be used in point fetching.</param>
		public virtual Point3D[] GetPoints(ICurvePointSelector selector)
        {
			return selector.GetPoints(this);
		}

		/// <summary>
		/// Helper method for GetExtremePointMax
		/// </summary>
		/// <param name="p"></param>
		/// <param name="axis"></param>
		/// <returns></returns>
		private double GetAxisCoordinate(Point3D p, Axis axis)
        {
			if (axis == Axis.X)
				return p.X;
			else if (axis == Axis.Y)
				return p.Y;
			else
				return p.Z;
		}
        /// <summary>
        /// Returns tangents of this curve at a certain point.
        /// If point is given as N.00 or N.99, where N is a natural number,
        /// then two tangents can be returned.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public virtual Vector3D[] GetTangents(PointParameter p)
        {
            Point3D[] points = Points;
            double kx = p.Value;

            double rounded = System.Math.Round(kx, MidpointRounding.AwayFromZero);
            // A value within 0.001 of an integer N greater than 1 counts as a vertex. It returns
            // the segment before it (N-1 to N) and the segment after it (N to N+1). At the last
            // point, only the segment before it is returned.
            if (System.Math.Abs(kx - rounded) < 0.001 && rounded > 1)
            {
                // if the point is integer
                if ((int)rounded == points.Length)
                    return new Vector3D[] { new Vector3D(points[(int)rounded-2], points[(int)rounded-1]) };
                return new Vector3D[]
                {
                    new Vector3D(points[(int)rounded-2], points[(int)rounded-1]),
                    new Vector3D(points[(int)rounded-1], points[(int)rounded])
                };
            }
            else
            {
                Vector3D[] tangents = new Vector3D[1];
                int upperInt = (int)System.Math.Ceiling(kx), lowerInt = (int)System.Math.Floor(kx);
                if (upperInt == lowerInt) upperInt++;
                // A fractional parameter is given the chord of its segment. For example, 2.4 gives
                // the vector from point 2 to point 3.
                tangents[0] = new Vector3D(points[lowerInt-1], points[upperInt-1]);
                return tangents;
            }

        }
		
		/// <summary>
		/// Returns a closest point on this curve. <br/>
		/// NOTE: There has been unknown
		/// problems regarding these functions. Usage of these is not recommended.
		/// </summary>
		/// <param name="givenPoint">Any point in space. NOTE: Should be given as
		/// arbitrary value as possible, since points very close to origo (0,0,0)
		/// might/have lead to error. </param>
		/// <returns></returns>
		public virtual Point3D GetClosestPoint(Point3D givenPoint)
		{
			return GMExt.GetClosestPointOnCurve(Handle, givenPoint);
		}
		

		/// <summary>
		/// Returns a distance from this curve to given point. <br/>
		/// NOTE: There has been unknown
		/// problems regarding these functions. Usage of these is not recommended.
		/// </summary>
		/// <param name="p">The point to which the distance should be measured to.</param>
		/// <returns>The distance between this curve to given point.</returns>
		public virtual double GetDistance(Point3D p) {
			return GMExt.GetDistanceToPoint(Handle, p);
		}
		
		/// <summary>
		/// Obtains radius at the given point on the curve<br/>
		/// NOTE: There has been unknown
		/// problems regarding these functions. Usage of these is not recommended.
		/// </summary>
		/// <param name="p">point on the curve (does not have to be on curve, the actual
		/// query point will be the closest point on the curve.) </param>
		/// <param name="step">step size for interpolating the data points</param>
		/// <returns></returns>
		public virtual double GetRadius(Point3D p, double step)
		{
			double kx = GetPointParameter(p).Value;
			p = GetClosestPoint(p);

			double d = GBExt.GetLengthToPointParameterRatio(_handle, kx);
			// step/d converts the step length into a parameter step around kx.
			double km = kx + step / d;
			double kp = kx - step/d;

			// Interpret points
			Point3D p1 = GetPoint2(km);
			Point3D p3 = GetPoint2(kp);

			double tol = 0.001;
			Point2D p1_t = null, p2_t = null, p3_t = null;

			// The three points are projected onto whichever main-axis plane they lie in, within
			// 0.001. When more than one axis matches, the later check wins.
			if (System.Math.Abs(p1.X - p3.X) < tol) {
				p1_t = p1.To2D(Plane.GetXNormalInstance(p1.X));
				p2_t = p.To2D(Plane.GetXNormalInstance(p1.X));
				p3_t = p3.To2D(Plane.GetXNormalInstance(p1.X));
			}
			if (System.Math.Abs(p1.Y - p3.Y) < tol) {
				p1_t = p1.To2D(Plane.GetYNormalInstance(p1.Y));
				p2_t = p.To2D(Plane.GetYNormalInstance(p1.Y));
				p3_t = p3.To2D(Plane.GetYNormalInstance(p1.Y));
			}
			if (System.Math.Abs(p1.Z - p3.Z) < tol) {
				p1_t = p1.To2D(Plane.GetZNormalInstance(p1.Z));
				p2_t = p.To2D(Plane.GetZNormalInstance(p1.Z));
				p3_t = p3.To2D(Plane.GetZNormalInstance(p1.Z));
			}

			if (p2_t == null)
				throw new System.ArgumentException("Only primary plane curves are supported at the moment.");

			Point2D[] tripointsArray = { p1_t, p2_t, p3_t };
			double radius = GBExt.GetRadius(tripointsArray);

			return radius;
		}

		/// <summary>
		/// Fits a circle to this curve between the points (p-step) and (p+step)
		/// </summary>
		/// <param name="p">point on the curve (does not have to be on curve, the actual
		/// query point will be the closest point on the curve.)</param>
		/// <param name="step">step size for interpolating the data points</param>
		public virtual Circle FitCircle(Point3D p, double step)
		{
			double kx = GetPointParameter(p).Value;
			p = GetClosestPoint(p);

			double d = GBExt.GetLengthToPointParameterRatio(_handle, kx);
			double[] dArr = { -1.0, -0.5, 0.0, 0.5, 1.0 };
			Point3D[] p3Arr = new Point3D[5];
			double tmpkx;

			for (int i = 0; i < dArr.Length; i++) {
				// Five samples are spread across ±step along the length. Samples are clamped at
				// parameter 1.0, but not at the end of the curve.
				tmpkx = kx + dArr[i] * step / d;
				if (tmpkx < 1.0) tmpkx = 1.0;
				p3Arr[i] = GetPoint2(tmpkx);

				if (p3Arr[i] == null) {
					throw new System.SystemException("failed to fit circle. i=" + i + " kx=" + tmpkx + " k=" + kx);
				}
			}

			double tol = 0.001;
			Point2D[] pointArray = new Point2D[5];

			if (System.Math.Abs(p3Arr[0].X - p3Arr[4].X) < tol) {
				Plane plane = Plane.GetXNormalInstance(p3Arr[0].X);
				for (int j = 0; j < 5; j++) {
					pointArray[j] = p3Arr[j].To2D(plane);
				}
			}
			if (System.Math.Abs(p3Arr[0].Y - p3Arr[4].Y) < tol) {
				Plane plane = Plane.GetYNormalInstance(p3Arr[0].Y);
				for (int j = 0; j < 5; j++) {
					pointArray[j] = p3Arr[j].To2D(plane);
				}
			}
			if (System.Math.Abs(p3Arr[0].Z - p3Arr[4].Z) < tol) {
				Plane plane = Plane.GetZNormalInstance(p3Arr[0].Z);
				for (int j = 0; j < 5; j++) {
					pointArray[j] = p3Arr[j].To2D(plane);
				}
			}

			if (pointArray[0] == null) 
				throw new System.ArgumentException("only primary planes are supported at the moment");

			// Prefitted circle
			Point2D[] tripointsArray = {pointArray[0], pointArray[2], pointArray[4]};
			// The circle through the first, middle and last samples is the starting guess for the
			// five-point fit.
			Circle circlePreFit = GBExt.FitCircleThrough3Points(tripointsArray);
			Circle circlePostFit = MAExt.FitCircle(pointArray, circlePreFit);

			return circlePostFit;
		}

		/// <summary>
		/// Calculates a point parameter in this curve based on a given point. Returned point parameter can be used to extract
		/// points from this curve with different origins (end or start point).
		/// </summary>
		/// <param name="point">Point to be evaluated, in context with these curve.</param>
		/// <returns>Point parameter of given point according to this curve. Users can modify this object
		/// to match own needs.</returns>
		public virtual PointParameter GetPointParameter(Point3D point)
        {
			return GMExt.GetPointParameter(Handle, point);
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void ConnectBranches()
        {
			GBExt.ConnectBranches(this._handle);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="axis"></param>
		/// <returns></returns>
		public virtual Point3D GetPointClosestTo(Axis axis)
        {
			double p0 = GetExtremePointMin(axis).Value;
			double p1 = GetExtremePointMax(axis).Value;

			Point3D max = GetPoint2(p1);
			Point3D min = GetPoint2(p0);

			// Returns whichever extreme point has the smaller absolute coordinate on the axis, so
			// this means closest to zero on that axis. Ties return the minimum.
			return (System.Math.Abs(min.GetCoordinate(axis)) <= System.Math.Abs(max.GetCoordinate(axis)))
						? min
						: max;
		}

		/// <summary>
		/// Test if curve is valid
		/// -has more than one point
		/// -length more than zero
		/// </summary>
		/// <returns>True if valid, false otherwise.</returns>
		public bool Valid
        {
			get
            {
				// A curve is valid only with at least two points and a length greater than zero.
				if (NumberOfPoints() < 2)
					return false;
				else if (Length() <= 0)
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Calculates the overlapping parts of this and the protected curve.
		/// Only the parts that are going to the same dimension are taken into consideration.
		/// For example, if this curve goes to x dimension and protected goes to y, then these have no
		/// overlapping parts at all.
		/// NOTE: in short, given parameter is magnitude, like 0.5 and therefore 0.5000001,
		/// which would be in process equal to 0.5 as well, would not be considered as same because of
		/// magnitude. We can only compare %s in this method!
		/// </summary>
		/// <param name="cur"></param>
		/// <param name="axis">Takes the original curve as a primary curve to overlap. Takes account only the
		/// matching parts and disregards the axis where given curve operates.</param>
		/// <returns>The overlapping parts of both curves</returns>
		public virtual Limits[] GetOverlappingParts(ICurve cur, Axis axis, double tol)
		{
			return GBExt.GetOverlappingParts(Handle, ((NCurve)cur).Handle, axis.AxisToInteger(), tol);
		}

		/// <summary>
		/// Calculates the minimum rectangle of this curve.
		/// </summary>
		/// <param name="axis">What is the axis where given curve is primarily operating. <br/>
		/// For example if the curve is a beam, then the web is primary axis, flanges are secondary curves.</param>
		/// <returns>Minimum rectangle of this curve according to given axis.</returns>
		public virtual Rectangle GetMinRectangle(Axis axis)
		{
			return GBExt.GetMinRectangle(Handle, axis);
		}
        #endregion
	}
}
