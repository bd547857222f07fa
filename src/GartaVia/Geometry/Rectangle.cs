using System;


namespace GartaVia.Geometry
{
	
	/// <summary> This class represents a rectangle. The implementation of this class
	/// is not very memory efficient, but it supports the usability of this class
	/// quite well.
	/// </summary>
	public class Rectangle
	{
		
		private readonly Limits _uLimits;
		private readonly Limits _vLimits;
		
		public Rectangle(Limits ulimits, Limits vlimits)
		{
			_uLimits = ulimits;
			_vLimits = vlimits;
		}
		
		/// <summary> Creates a rectangle from its top left point and its size.</summary>
		/// <param name="p">the top left point of the rectangle
		/// </param>
		/// <param name="width">the width of the rectangle
		/// </param>
		/// <param name="height">the height of the rectangle
		/// </param>
		public Rectangle(Point2D p, double width, double height):this(new Limits(p.U, p.U + width), new Limits(p.V - height, p.V))
		{
		}
		/// <summary>
		/// p1 is the top-left corner and p2 the bottom-right corner.
		/// </summary>
		public Rectangle(Point2D p1, Point2D p2):this(new Limits(p1.U, p2.U), new Limits(p2.V, p1.V))
		{
		}
		
		
		/// <summary>
		/// (u1, v1) is the top-left corner and (u2, v2) the bottom-right corner.
		/// </summary>
		public Rectangle(double u1, double v1, double u2, double v2):this(new Limits(u1, u2), new Limits(v2, v1))
		{
		}
		
		public double Width
		{
			get
			{
				return (_uLimits.Length);
			}
			
		}
		public double Height
		{
			get
			{
				return (_vLimits.Length);
			}
			
		}
		public double Area
		{
			get
			{
				return Width * Height;
			}
			
		}
		
		public Point2D TopLeftPoint
		{
			get
			{
				return new Point2D(_uLimits.Min, _vLimits.Max);
			}
			
		}
		
		public bool Square
		{
			get
			{
				// Width and height within 0.0001 of each other count as square.
				return (Math.Abs(Width - Height) < 0.0001);
			}
			
		}
		
		public Point2D CenterPoint
		{
			get
			{
				return new Point2D(_uLimits.Middle, _vLimits.Middle);
			}
			
		}
		
		public bool IsIncluding(Point2D p)
		{
			return _uLimits.IsIncluding(p.U) && _vLimits.IsIncluding(p.V);
		}
		
		public double MinU
		{
			get
			{
				return (_uLimits.Min);
			}
			
		}
		
		public double MaxU
		{
			get
			{
				return (_uLimits.Max);
			}
			
		}
		
		public double MinV
		{
			get
			{
				return (_vLimits.Min);
			}
			
		}
		
		public double MaxV
		{
			get
			{
				return (_vLimits.Max);
			}
			
		}
	}
}
