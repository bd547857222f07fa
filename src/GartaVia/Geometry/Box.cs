using System;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable box with faces normal to the axes, given as xmin, xmax, ymin, ymax, zmin,
	/// zmax. Every limit is included.
	/// </summary>
	public class Box
	{
		private readonly double _xmin, _xmax, _ymin, _ymax, _zmin, _zmax;
		
		public Box(double xmin, double xmax, double ymin, double ymax, double zmin, double zmax)
		{
			_xmin = xmin;
			_xmax = xmax;
			_ymin = ymin;
			_ymax = ymax;
			_zmin = zmin;
			_zmax = zmax;
		}
		
		/// <summary>
		/// The box widened by the margin on every side.
		/// </summary>
		public Box(Box box, double margin):this(box.XMin - margin, box.XMax + margin, box.YMin - margin, box.YMax + margin, box.ZMin - margin, box.ZMax + margin)
		{
		}
		
		/// <summary>
		/// The bounding box of the points.
		/// </summary>
		public static Box GetInstance(Point3D[] points)
		{
			double xmin = Double.PositiveInfinity, ymin = Double.PositiveInfinity, zmin = Double.PositiveInfinity;
			double xmax = Double.NegativeInfinity, ymax = Double.NegativeInfinity, zmax = Double.NegativeInfinity;
			foreach (Point3D p in points)
			{
				xmin = Math.Min(xmin, p.X);
				xmax = Math.Max(xmax, p.X);
				ymin = Math.Min(ymin, p.Y);
				ymax = Math.Max(ymax, p.Y);
				zmin = Math.Min(zmin, p.Z);
				zmax = Math.Max(zmax, p.Z);
			}
			return new Box(xmin, xmax, ymin, ymax, zmin, zmax);
		}
		
		public double XMin { get { return _xmin; } }
		public double XMax { get { return _xmax; } }
		public double YMin { get { return _ymin; } }
		public double YMax { get { return _ymax; } }
		public double ZMin { get { return _zmin; } }
		public double ZMax { get { return _zmax; } }
		
		public double XMid { get { return (_xmin + _xmax) / 2; } }
		public double YMid { get { return (_ymin + _ymax) / 2; } }
		public double ZMid { get { return (_zmin + _zmax) / 2; } }
		
		public double XLength { get { return _xmax - _xmin; } }
		public double YLength { get { return _ymax - _ymin; } }
		public double ZLength { get { return _zmax - _zmin; } }
		
		public Limits XLimits { get { return new Limits(_xmin, _xmax); } }
		public Limits YLimits { get { return new Limits(_ymin, _ymax); } }
		public Limits ZLimits { get { return new Limits(_zmin, _zmax); } }
		
		public Point3D Center
		{
			get
			{
				return new Point3D(XMid, YMid, ZMid);
			}
			
		}
		
		public Point3D MidPoint
		{
			get
			{
				return Center;
			}
			
		}
		
		/// <summary>
		/// The limits in the order xmin, xmax, ymin, ymax, zmin, zmax.
		/// </summary>
		public double[] Limits
		{
			get
			{
				return new double[]{XMin, XMax, YMin, YMax, ZMin, ZMax};
			}
			
		}
		
		public bool IsIncluding(Point3D p)
		{
			return _xmin <= p.X && p.X <= _xmax && _ymin <= p.Y && p.Y <= _ymax && _zmin <= p.Z && p.Z <= _zmax;
		}
		
		public bool IsIncluding(Box b)
		{
			return XMin <= b.XMin && b.XMax <= XMax && YMin <= b.YMin && b.YMax <= YMax && ZMin <= b.ZMin && b.ZMax <= ZMax;
		}
		
		/// <summary>
		/// True when the boxes meet on every axis; boxes that only touch overlap.
		/// </summary>
		public bool IsOverlapping(Box b)
		{
			return XMin <= b.XMax && b.XMin <= XMax && YMin <= b.YMax && b.YMin <= YMax && ZMin <= b.ZMax && b.ZMin <= ZMax;
		}
		
		public bool IsOutside(Box b)
		{
			return !IsOverlapping(b);
		}
		
		public override bool Equals(object obj)
		{
			Box b = obj as Box;
			return b != null && XMin == b.XMin && XMax == b.XMax && YMin == b.YMin && YMax == b.YMax && ZMin == b.ZMin && ZMax == b.ZMax;
		}
		
		public override int GetHashCode()
		{
			int result = 17;
			foreach (double d in Limits)
				result = 37 * result + d.GetHashCode();
			return result;
		}
		
		public override string ToString()
		{
			return "Box[" + _xmin + ".." + _xmax + ", " + _ymin + ".." + _ymax + ", " + _zmin + ".." + _zmax + "]";
		}
	}
}
