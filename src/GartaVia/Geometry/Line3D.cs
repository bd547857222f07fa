/*
 * Describes a line by a point and a direction vector, with ready-made lines through the origin
 * along each axis.
 */
namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable line through a point along a direction.
	/// </summary>
	public class Line3D
	{
		public static readonly Line3D X_AXIS = new Line3D(0, 0, 0, 1, 0, 0);
		public static readonly Line3D Y_AXIS = new Line3D(0, 0, 0, 0, 1, 0);
		public static readonly Line3D Z_AXIS = new Line3D(0, 0, 0, 0, 0, 1);
		
		private readonly Point3D _point;
		private readonly Vector3D _vector;
		
		public Line3D(double x, double y, double z, double nx, double ny, double nz)
		{
			_point = new Point3D(x, y, z);
			// The direction is stored as given and is not scaled to a unit length, so Vector keeps
			// its length and sign.
			_vector = new Vector3D(nx, ny, nz);
		}
		
		public Point3D Point
		{
			get
			{
				return (_point);
			}
			
		}
		
		public Vector3D Vector
		{
			get
			{
				return (_vector);
			}
			
		}
	}
}
