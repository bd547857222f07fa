namespace GartaVia.Geometry
{
	public interface ISurface : IGeometricObject
	{
		Box BoundingBox { get; }
		
		Vector3D GetNormal(Point3D point);
		
		/// <summary>
		/// The section of the surface with the plane; null when they do not meet.
		/// </summary>
		ICurve GetSection(Plane p);
	}
}
