/*
 * Gives a named room's bounding box, top and lowest points under trim and heel, and volume.
 */
using GartaVia.Loadingconditions;

namespace GartaVia.Geometry
{
	public interface IRoom : IGeometricObject
	{
		Box BoundingBox { get; }
		
		Point3D GetTopPoint(double trim, double heel);
		
		Point3D GetLowestPoint(double trim, double heel);
		
		double GetVolume(FloatingPosition floatingPosition);
	}
}
