using System;
using System.Collections.Generic;
using Soldemex.Legacy;
using Soldemex.Util.Measure;
using Soldemex.Util;

namespace GartaVia.Geometry.Legacy
{
	/// <summary>
	/// NBeam
	/// </summary>
	public class NBeam : IBeam
    {
		#region Managed code

		private const int U_REC = 101;	// u coord of beam's polygon, more than 2 for slopeing beams
		private const int V_REC = 102;	// v coord of beam's polygon
		private const int LENGTH_REC = 320;		// length of the beam
		private const int HEIGHT_REC = 221;		// web height
		private const int CONN_REC = 101610;	// connections
		private const int FLAG_REC = 100003;	// flags for connections
		private const int VEC_U_REC = 80101;	// u-coord of the direction vector of the web
		private const int VEC_V_REC = 80102;	// v-coord of the direction vector of the web

		/// <summary>
		/// The two contour pairs are parallel arrays: entry i of the u array pairs with entry i of
		/// the v array, so both arrays of a pair must keep the same length.
		/// </summary>
		private double[] _UValues;					// external compensated contour
		private double[] _VValues;					// external compensated contour
		private double[] _UValues2;					// external non-compensated contour
		private double[] _VValues2;					// external non-compensated contour
		private string _connectionString1;	// Names of connections.
		private string _connectionString2;	// Same as above, but for inner connections.
		private NSurface _surf;				// Surface on which or with which the beam was defined
		private Point3D _p1;				// Start point of the middle line of web
		private Point3D _p2;				// End point of the middle line of web
		private IMeasurable _span;			// Span of the beam
		private IMeasurable _height;		// Height of the beam
		private Orientation _ornt;			// Orientation of the surface (XYZ)
		private Box _bbox;					// Bounding box of the surface
		private Vector2D _webVector;		// (u,v) coordinates of the direction vector of the web OF THIS BEAM

		

		/// <summary>
		/// 
		/// </summary>
		/// <param name="surf"></param>
		/// <param name="desc"></param>
		/// <param name="index"></param>
		protected internal NBeam(ISurface surf, NDescription desc, int index)
        {
			_surf = (NSurface) surf;

			_ornt = _surf.Orientation;
			_bbox = _surf.BoundingBox;

			_span = ExtractSpan(desc, index);
			_height = ExtractHeight(desc, index);

			// Beams are numbered from 1 and each owns two slots in the shared per-surface records,
			// so beam 3 reads slots 5 and 6 for its start and end.
			_p1 = GetPoint(desc, index * 2 - 1);	// start of middle line of web
			_p2 = GetPoint(desc, index * 2);			// end of middle line of web

			// With no record under this number, the centre line falls back to the two end points.
			NRecord r = desc.GetRecordByNumber(index);
			if (r == null) {
				this._UValues = new double[0];
				this._VValues = new double[0];
			} else {
				NDoubleRecord r2 = (NDoubleRecord)r.Next(NBeam.U_REC);	// u contour
				NDoubleRecord r3 = (NDoubleRecord)r.Next(NBeam.V_REC);	// v contour
				_UValues = r2.Values;
				_VValues = r3.Values;

				// The u and v arrays are paired by index when converted to 3D, so a length
				// mismatch would misplace or drop points.
				if (this._UValues.Length != _VValues.Length)
					throw new System.SystemException("length of the arrays must be equal");
			}

			// connections
			NStringRecord c0 = (NStringRecord) desc.GetRecordByNumber(NBeam.CONN_REC);
			// Connection names follow the same two-slot numbering as the end points: slot
			// index*2-1 holds the outer names and slot index*2 holds the inner names.
			this._connectionString1 = c0.Get(index * 2 - 1);
			this._connectionString2 = c0.Get(index * 2);

			// inner contour

			r = desc.GetRecordByNumber(NBeam.FLAG_REC);
			if (r == null) {
				throw new System.NullReferenceException("flag record + " + NBeam.FLAG_REC + " missing");
			}

			// The flag record holds one contour per beam, so the beam index picks the matching u
			// and v records.
			NDoubleRecord r4 =(NDoubleRecord) r.Next(NBeam.U_REC, index);
			NDoubleRecord r5 =(NDoubleRecord) r.Next(NBeam.V_REC, index);
			if (r4 == null || r5 == null) {
				throw new System.NullReferenceException("necessary record missing");
			}

			this._UValues2 = r4.Values;
			this._VValues2 = r5.Values;

			// direction

			r4 =(NDoubleRecord) desc.GetRecordByNumber(NBeam.VEC_U_REC);
			r5 =(NDoubleRecord) desc.GetRecordByNumber(NBeam.VEC_V_REC);

			// The web vector runs from the first slot to the second slot of this beam, in the
			// surface's 2D (u,v) frame.
			Point2D p1d = new Point2D(r4.Get(index * 2 - 1), r5.Get(index * 2 - 1));
			Point2D p2d = new Point2D(r4.Get(index * 2), r5.Get(index * 2));

			this._webVector = new Vector2D(p1d, p2d);
		}

		/// <summary>
		/// Extracts from desc the span of the beam indicated by index
		/// </summary>
		/// <param name="desc"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		private IMeasurable ExtractSpan(NDescription desc, int index)
        {
			NDoubleRecord r = (NDoubleRecord) desc.GetRecordByNumber(NBeam.LENGTH_REC);
			if (r == null) {
				throw new System.SystemException("record " + LENGTH_REC + " missing");
			}

			return new Measure(r.Get(index), Unit.MILLIMETER);
		}

		/// <summary>
		/// Extracts from desc the height of the beam indicated by index
		/// </summary>
		/// <param name="desc"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		private IMeasurable ExtractHeight(NDescription desc, int index)
        {
			NDoubleRecord r = (NDoubleRecord) desc.GetRecordByNumber(NBeam.HEIGHT_REC);
			if (r == null) {
				throw new System.SystemException("record " + HEIGHT_REC + " missing");
			}

			return new Measure(r.Get(index), Unit.MILLIMETER);
		}

		/// <summary>
		/// Extract from desc the point by the given index for u and v coordinates
		/// </summary>
		/// <param name="desc"></param>
		/// <param name="index"></param>
		/// <returns></returns>
		private Point3D GetPoint(NDescription desc, int index)
        {
			NDoubleRecord rU = (NDoubleRecord) desc.GetRecordByNumber(NBeam.U_REC),
											rV = (NDoubleRecord) desc.GetRecordByNumber(NBeam.V_REC);

			double u = rU.Get(index),
						 v = rV.Get(index);

			
			return Point2Dto3D(u, v);
		}

		/// <summary>
		/// Converts a 2d coordinates to a 3d coordinate
		/// </summary>
		/// <param name="u"></param>
		/// <param name="v"></param>
		/// <returns></returns>
		private Point3D Point2Dto3D(double u, double v)
        {
			// The surface is assumed to lie in a plane normal to one axis. The plane's fixed
			// coordinate is the bounding-box midpoint on that axis, and u and v fill the other two
			// axes in X, Y, Z order.
			if (_ornt == Orientation.X)
            {
				return new Point3D(_bbox.XMid, u, v);
			}
			else if (_ornt == Orientation.Y)
            {
				return new Point3D(u, _bbox.YMid, v);
			}
			else if (_ornt == Orientation.Z)
            {
				return new Point3D(u, v, _bbox.ZMid);
			}
			else
            {
				throw new System.SystemException("surface must be planar, " + _surf.Name);
			}
		}

		#endregion

		#region IBeam interface

		/// <summary>
		/// 
		/// </summary>
		public virtual Box BoundingBox
        {
			get
            {
				// A new contour curve is built on each read and is removed from the data model
				// once its bounding box has been read.
				ICurve contour = Contour;
				Box box = contour.BoundingBox;
				contour.Remove();
				return box;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual IMeasurable Span
        {
			get
            {
				return _span;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual IMeasurable Height
        {
			get
            {
				return this._height;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual Point3D StartPoint
        {
			get
            {
				return this._p1;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual Point3D EndPoint
        {
			get
            {
				return this._p2;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual ICurve Curve
        {
			get
            {
				IGeometryManager geom = this._surf.GeometryManager;

				Point3D[] points;
				// An empty u array means no centre-line polygon was found, so a straight line from
				// start to end is used instead.
				if (this._UValues.Length == 0)
                {
					points = new Point3D[2];
					points[0] = this._p1;
					points[1] = this._p2;
				}
				else
                {
					points = new Point3D[_UValues.Length];

					// LOOP TO BRING 2D POINTS TO 3D
					for (int i = 0; i < this._UValues.Length; i++)
                    {
						Point3D p = Point2Dto3D(this._UValues[i], _VValues[i]);
						points[i] = p;
					}
				}

				return geom.CreateCurve(points);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual ICurve Contour
        {
			get
            {
				IGeometryManager geom = this._surf.GeometryManager;

				Point3D[] points = new Point3D[this._UValues2.Length];
				// LOOP TO BRING 2D POINTS TO 3D
				for (int i = 0; i < this._UValues2.Length; i++)
				{
					Point3D p = Point2Dto3D(_UValues2[i], _VValues2[i]);
					points[i] = p;
				}

				return geom.CreateCurve(points);
			}
		}

		/// <summary>
		/// Returns curve with applied parallel translation
		/// </summary>
		/// <param name="d"></param>
		/// <returns></returns>
		public ICurve GetScaledContour(double d)
        {
			// The contour is a fresh curve. The offset is applied to it in place, and the caller
			// owns the result.
			ICurve contour = Contour;

			Plane plane;
			switch (this._ornt)
			{
				case Orientation.X:
					plane = Plane.GetXNormalInstance(this._bbox.XMid);
					break;
				case Orientation.Y:
					plane = Plane.GetYNormalInstance(this._bbox.YMid);
					break;
				case Orientation.Z:
					plane = Plane.GetZNormalInstance(this._bbox.ZMid);
					break;
				default:
					throw new System.SystemException("bad orientation: " + this._ornt);
			}

			// The sign of the area gives the winding direction in the beam's plane. It is used to
			// choose the offset direction.
			double area = contour.GetSignedArea(plane.GetAxis());

			// Whenever the area is positive, the sign of d is flipped, whatever sign d had. For
			// example, d = 5 becomes -5 and d = -5 becomes 5.
			if (d > 0 && area > 0 || d < 0 && area > 0)
				d = -d;

			Soldemex.Legacy.NativeAccess.GBExt.ParallelTranslation((NCurve)contour, plane, d);

			return contour;
		}

		/// <summary>
		/// 
		/// </summary>
		public string[] NamesOfConnections
        {
			get
            {
				if (StringUtils.IsEmpty(_connectionString1))
					return new string[0];

				// Names are separated by commas only. Surrounding spaces are not trimmed, and
				// empty entries between consecutive commas are kept.
				return _connectionString1.Split(",".ToCharArray());
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public string[] NamesOfInnerConnections
        {
			get
            {
				if (StringUtils.IsEmpty(_connectionString2))
					return new string[0];

				return _connectionString2.Split(",".ToCharArray());
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="plane"></param>
		/// <returns></returns>
		public virtual ICurve GetSectionCurve(Plane plane)
        {
			ICurve contour = Contour;	// Boundary of this beam.

			// Intersection points between the contour of this beam and plane plane are calculated.
			C5.IList<Point3D> ls = contour.GetIntersections(plane);
			// The temporary contour is deleted from the data model once its intersection points
			// have been read.
			contour.Remove();

			// At least two points are needed to build a section curve, so zero or one intersection
			// returns null.
			if (ls.Count <= 1) {
				// And there were less than two intersection points
				return null;
			} else {
				// There were at least two intersection points
				return this._surf.GeometryManager.CreateCurve(ls);
			}
		}

		/// <summary>
		/// Returns the a vector representing the web direction of this beam.
		/// </summary>
		/// <returns></returns>
		public virtual Vector3D WebDirection
        {
			get
            {
				switch (this._ornt)
				{
					case Orientation.X:
						// The 2D web vector is placed in the plane normal to the surface's
						// orientation axis.
						return _webVector.To3D(Axis.X);
					case Orientation.Y:
						return _webVector.To3D(Axis.Y);
					case Orientation.Z:
						return _webVector.To3D(Axis.Z);
					default:
						throw new System.SystemException("bad orientation, " + this._ornt);
				}
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
        {
			return _surf.Name + ", " +
				   StartPoint + "-" +
				   EndPoint;
		}

		#endregion
	}
}
