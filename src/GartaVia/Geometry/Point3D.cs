using System;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable point in the ship's coordinate system.
	/// </summary>
	public class Point3D
	{
		private readonly double _x;
		private readonly double _y;
		private readonly double _z;
		
		public Point3D(double x, double y, double z)
		{
			_x = x;
			_y = y;
			_z = z;
		}
		
		public static Point3D GetInstance(double x, double y, double z)
		{
			return new Point3D(x, y, z);
		}
		
		public double X
		{
			get
			{
				return (_x);
			}
			
		}
		
		public double Y
		{
			get
			{
				return (_y);
			}
			
		}
		
		public double Z
		{
			get
			{
				return (_z);
			}
			
		}
		
		public double GetCoordinate(Axis axis)
		{
			switch (axis)
			{
				case Axis.X:
					return _x;
				case Axis.Y:
					return _y;
				case Axis.Z:
					return _z;
				default:
					throw new ArgumentException("Undefined axis");
			}
		}
		
		public double GetDistance(Point3D p)
		{
			double dx = p._x - _x;
			double dy = p._y - _y;
			double dz = p._z - _z;
			return Math.Sqrt(dx * dx + dy * dy + dz * dz);
		}
		
		/// <summary>
		/// True when the distance between the points is at most the tolerance.
		/// </summary>
		public bool Approximates(Point3D p, double tolerance)
		{
			return GetDistance(p) <= tolerance;
		}
		
		public bool Equals(Point3D p, double tolerance)
		{
			return Approximates(p, tolerance);
		}
		
		public Point3D GetMidPoint(Point3D p)
		{
			return new Point3D((_x + p._x) / 2, (_y + p._y) / 2, (_z + p._z) / 2);
		}
		
		public Point3D GetTranslatedPoint(double dx, double dy, double dz)
		{
			return new Point3D(_x + dx, _y + dy, _z + dz);
		}
		
		public Point3D GetTranslatedPoint(Vector3D v)
		{
			return GetTranslatedPoint(v.Nx, v.Ny, v.Nz);
		}
		
		/// <summary>
		/// Projects the point on a principal plane: an X-normal plane gives (Y,Z), a Y-normal plane
		/// (X,Z) and a Z-normal plane (X,Y).
		/// </summary>
		public Point2D To2D(Plane plane)
		{
			switch (plane.GetAxis())
			{
				case Axis.X:
					return new Point2D(_y, _z);
				case Axis.Y:
					return new Point2D(_x, _z);
				case Axis.Z:
					return new Point2D(_x, _y);
				default:
					throw new ArgumentException("Only principal planes are supported");
			}
		}
		
		/// <summary>
		/// Coordinates in the plane from its point, with the U axis along u (a direction in the
		/// plane) and the V axis along normal x U, right-handed seen from the normal side.
		/// </summary>
		public Point2D To2D(Plane plane, Vector3D u)
		{
			Vector3D uu = u.UnitVector;
			Vector3D vv = plane.NormalVector.UnitVector.CrossProduct(uu);
			Vector3D d = Vector3D.GetInstance(plane.Point, this);
			return new Point2D(d.DotProduct(uu), d.DotProduct(vv));
		}
		
		public override bool Equals(object obj)
		{
			Point3D p = obj as Point3D;
			return p != null && p._x == _x && p._y == _y && p._z == _z;
		}
		
		public override int GetHashCode()
		{
			int result = 17;
			result = 37 * result + _x.GetHashCode();
			result = 37 * result + _y.GetHashCode();
			result = 37 * result + _z.GetHashCode();
			return result;
		}
		
		public override string ToString()
		{
			return "(" + _x + ", " + _y + ", " + _z + ")";
		}
	}
}
