namespace GartaVia.Geometry
{
	/// <summary>
	/// A curve of one or more branches, its points addressed by point parameters.
	/// </summary>
	public interface ICurve
	{
		Point3D[] Points { get; }
		
		Box BoundingBox { get; }
		
		Point3D GetPoint(PointParameter p);
		
		PointParameter GetExtremePointMax(Axis axis);
		
		/// <summary>
		/// The part of the curve between the coordinates c1 and c2 along the axis.
		/// </summary>
		ICurve GetCurvePart(Axis axis, double c1, double c2);
		
		ICurve GetCurvePart(PointParameter p1, PointParameter p2);
		
		C5.IList<Point3D> GetIntersections(Plane plane);
		
		PointParameter[] GetParametersOfIntersections(Plane plane);
		
		PointParameter GetParameterByFraction(double fraction);
		
		double GetSignedArea(Axis axis);
		
		Point3D[] Intersection(ICurve cur, double tol);
		
		double Length();
		
		Vector3D DirectionAtPoint(PointParameter p);
		
		Circle FitCircle(Point3D p, double step);
		
		/// <summary>
		/// Removes the curve from the host.
		/// </summary>
		void Remove();
	}
}
