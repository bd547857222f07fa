namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable point in a two-dimensional (u,v) system.
	/// </summary>
	public class Point2D
	{
		private readonly double _u;
		private readonly double _v;
		
		public Point2D(double u, double v)
		{
			_u = u;
			_v = v;
		}
		
		public double U
		{
			get
			{
				return (_u);
			}
			
		}
		
		public double V
		{
			get
			{
				return (_v);
			}
			
		}
		
		public override string ToString()
		{
			return "(" + _u + ", " + _v + ")";
		}
	}
}
