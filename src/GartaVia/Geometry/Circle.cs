namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable circle in a two-dimensional system; the radius may be infinite (a straight
	/// line).
	/// </summary>
	public class Circle
	{
		private readonly double _x;
		private readonly double _y;
		private readonly double _radius;
		
		private Circle(double x, double y, double radius)
		{
			_x = x;
			_y = y;
			_radius = radius;
		}
		
		public static Circle GetInstance(double x, double y, double radius)
		{
			return new Circle(x, y, radius);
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
		
		public double Radius
		{
			get
			{
				return (_radius);
			}
			
		}
	}
}
