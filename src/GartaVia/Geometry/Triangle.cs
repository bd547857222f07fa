using System;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable triangle of three corner points.
	/// </summary>
	public class Triangle
	{
		private readonly Point3D _p1;
		private readonly Point3D _p2;
		private readonly Point3D _p3;
		
		public Triangle(Point3D p1, Point3D p2, Point3D p3)
		{
			_p1 = p1;
			_p2 = p2;
			_p3 = p3;
		}
		
		private double Area()
		{
			return Vector3D.GetInstance(_p1, _p2).CrossProduct(Vector3D.GetInstance(_p1, _p3)).Length / 2;
		}
		
		/// <summary>
		/// The radius of the circle through the corners, abc / (4 area).
		/// </summary>
		public double CircumRadius
		{
			get
			{
				return _p1.GetDistance(_p2) * _p2.GetDistance(_p3) * _p3.GetDistance(_p1) / (4 * Area());
			}
			
		}
		
		/// <summary>
		/// The radius of the inscribed circle, area / semi-perimeter.
		/// </summary>
		public double InRadius
		{
			get
			{
				double s = (_p1.GetDistance(_p2) + _p2.GetDistance(_p3) + _p3.GetDistance(_p1)) / 2;
				return Area() / s;
			}
			
		}
	}
}
