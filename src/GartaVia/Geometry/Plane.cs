using System;
using Soldemex.Mathematical.Matrix;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable plane: the points x with n . x = Scalar. The normal is kept as given, and
	/// Point is a point of the plane.
	/// </summary>
	public class Plane
	{
		public static readonly Plane XOY_PLANE = GetZNormalInstance(0);
		public static readonly Plane YOZ_PLANE = GetXNormalInstance(0);
		public static readonly Plane ZOX_PLANE = GetYNormalInstance(0);
		
		private readonly Vector3D _normal;
		private readonly Point3D _point;
		private readonly double _scalar;
		
		/// <summary>
		/// The plane of the points x with normal . x = scalar; the normal need not be a unit vector.
		/// </summary>
		public Plane(Vector3D normal, double scalar)
		{
			double f = scalar / normal.DotProduct(normal);
			_normal = normal;
			_scalar = scalar;
			_point = new Point3D(f * normal.Nx, f * normal.Ny, f * normal.Nz);
		}
		
		public Plane(Point3D point, Vector3D normal)
		{
			_normal = normal;
			_point = point;
			_scalar = normal.Nx * point.X + normal.Ny * point.Y + normal.Nz * point.Z;
		}
		
		public static Plane GetInstance(Point3D point, Vector3D normal)
		{
			return new Plane(point, normal);
		}
		
		/// <summary>
		/// The plane through three points, with the normal (b - a) x (c - a).
		/// </summary>
		/// <exception cref="UndefinedResultException">the points are on one line</exception>
		public static Plane GetInstance(Point3D a, Point3D b, Point3D c)
		{
			Vector3D normal = Vector3D.GetInstance(a, b).CrossProduct(Vector3D.GetInstance(a, c));
			if (normal.ZeroVector)
				throw new UndefinedResultException("The points " + a + ", " + b + ", " + c + " do not define a plane");
			return new Plane(a, normal);
		}
		
		public static Plane GetXNormalInstance(double x)
		{
			return new Plane(new Point3D(x, 0, 0), Vector3D.X_UNIT_VECTOR);
		}
		
		public static Plane GetYNormalInstance(double y)
		{
			return new Plane(new Point3D(0, y, 0), Vector3D.Y_UNIT_VECTOR);
		}
		
		public static Plane GetZNormalInstance(double z)
		{
			return new Plane(new Point3D(0, 0, z), Vector3D.Z_UNIT_VECTOR);
		}
		
		public Vector3D NormalVector
		{
			get
			{
				return (_normal);
			}
			
		}
		
		public Point3D Point
		{
			get
			{
				return (_point);
			}
			
		}
		
		public double Scalar
		{
			get
			{
				return (_scalar);
			}
			
		}
		
		public bool XPlane
		{
			get
			{
				return _normal.IsParallel(Vector3D.X_UNIT_VECTOR);
			}
			
		}
		
		public bool YPlane
		{
			get
			{
				return _normal.IsParallel(Vector3D.Y_UNIT_VECTOR);
			}
			
		}
		
		public bool ZPlane
		{
			get
			{
				return _normal.IsParallel(Vector3D.Z_UNIT_VECTOR);
			}
			
		}
		
		/// <summary>
		/// True when the normal is parallel to a coordinate axis.
		/// </summary>
		public bool PrincipalPlane
		{
			get
			{
				return XPlane || YPlane || ZPlane;
			}
			
		}
		
		/// <summary>
		/// The axis parallel to the normal, or NONE.
		/// </summary>
		public Axis GetAxis()
		{
			if (XPlane)
				return Axis.X;
			if (YPlane)
				return Axis.Y;
			if (ZPlane)
				return Axis.Z;
			return Axis.NONE;
		}
		
		/// <summary>
		/// The plane with the same normal through the given point.
		/// </summary>
		public Plane GetParallelPlane(Point3D point)
		{
			return new Plane(point, _normal);
		}
		
		/// <summary>
		/// True when the line is normal to this plane.
		/// </summary>
		public bool IsNormal(Line3D line)
		{
			return _normal.IsParallel(line.Vector);
		}
		
		public bool IsParallel(Plane plane)
		{
			return _normal.IsParallel(plane._normal);
		}
		
		/// <summary>
		/// The distance of the point from the plane, positive on the side the normal points to.
		/// </summary>
		public double SignedDistance(Point3D p)
		{
			return Vector3D.GetInstance(_point, p).DotProduct(_normal) / _normal.Length;
		}
		
		public override string ToString()
		{
			return "Plane[point " + _point + ", normal " + _normal + "]";
		}
	}
}
