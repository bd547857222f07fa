namespace GartaVia.Geometry
{
	/// <summary>
	/// Gives the ship geometry of a project version by name and creates curves.
	/// </summary>
	public interface IGeometryManager
	{
		ICurve CreateCurve(Point3D[] points);
		
		ICurve CreateCurve(C5.IList<Point3D> points);
		
		IGeometricObject GetObject(string name);
		
		IRoom GetRoom(string name);
		
		ISurface GetSurface(string name);
		
		/// <summary>
		/// Forgets the objects held so far.
		/// </summary>
		void Reset();
	}
}
