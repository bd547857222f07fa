using System;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable vector; every operation returns a new vector.
	/// </summary>
	public class Vector3D
	{
		/// <summary>
		/// Two vectors count as parallel when the sine of the angle between them is below this.
		/// </summary>
		private const double PARALLEL_TOLERANCE = 1.0e-6;
		
		public static readonly Vector3D X_UNIT_VECTOR = new Vector3D(1, 0, 0);
		public static readonly Vector3D Y_UNIT_VECTOR = new Vector3D(0, 1, 0);
		public static readonly Vector3D Z_UNIT_VECTOR = new Vector3D(0, 0, 1);
		
		private readonly double _nx;
		private readonly double _ny;
		private readonly double _nz;
		
		public Vector3D(double nx, double ny, double nz)
		{
			_nx = nx;
			_ny = ny;
			_nz = nz;
		}
		
		/// <summary>
		/// The vector from one point to another.
		/// </summary>
		public Vector3D(Point3D from, Point3D to):this(to.X - from.X, to.Y - from.Y, to.Z - from.Z)
		{
		}
		
		public static Vector3D GetInstance(Point3D from, Point3D to)
		{
			return new Vector3D(from, to);
		}
		
		public double Nx
		{
			get
			{
				return (_nx);
			}
			
		}
		
		public double Ny
		{
			get
			{
				return (_ny);
			}
			
		}
		
		public double Nz
		{
			get
			{
				return (_nz);
			}
			
		}
		
		public double Length
		{
			get
			{
				return Math.Sqrt(_nx * _nx + _ny * _ny + _nz * _nz);
			}
			
		}
		
		public bool ZeroVector
		{
			get
			{
				return (_nx == 0 && _ny == 0 && _nz == 0);
			}
			
		}
		
		/// <summary>
		/// The vector divided by its length; test ZeroVector first.
		/// </summary>
		public Vector3D UnitVector
		{
			get
			{
				return Scale(1.0 / Length);
			}
			
		}
		
		/// <summary>
		/// The unit vector of the axis along the largest component, with that component's sign.
		/// </summary>
		public Vector3D MainVector
		{
			get
			{
				double ax = Math.Abs(_nx), ay = Math.Abs(_ny), az = Math.Abs(_nz);
				if (ax >= ay && ax >= az)
					return new Vector3D(Math.Sign(_nx), 0, 0);
				if (ay >= az)
					return new Vector3D(0, Math.Sign(_ny), 0);
				return new Vector3D(0, 0, Math.Sign(_nz));
			}
			
		}
		
		/// <summary>
		/// The angle between the vectors in radians, 0..PI.
		/// </summary>
		public double Angle(Vector3D v)
		{
			double cos = DotProduct(v) / (Length * v.Length);
			return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos)));
		}
		
		public Vector3D CrossProduct(Vector3D v)
		{
			return new Vector3D(_ny * v._nz - _nz * v._ny, _nz * v._nx - _nx * v._nz, _nx * v._ny - _ny * v._nx);
		}
		
		public double DotProduct(Vector3D v)
		{
			return _nx * v._nx + _ny * v._ny + _nz * v._nz;
		}
		
		/// <summary>
		/// True when the vectors have the same or the opposite direction.
		/// </summary>
		public bool IsParallel(Vector3D v)
		{
			return CrossProduct(v).Length <= PARALLEL_TOLERANCE * Length * v.Length;
		}
		
		public Vector3D Scale(double factor)
		{
			return new Vector3D(factor * _nx, factor * _ny, factor * _nz);
		}
		
		/// <summary>
		/// The opposite vector.
		/// </summary>
		public Vector3D Turn()
		{
			return Scale(-1.0);
		}
		
		public Vector3D Add(Vector3D v)
		{
			return new Vector3D(_nx + v._nx, _ny + v._ny, _nz + v._nz);
		}
		
		public override string ToString()
		{
			return "[" + _nx + ", " + _ny + ", " + _nz + "]";
		}
	}
}
