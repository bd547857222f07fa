namespace GartaVia.Geometry
{
	/// <summary>
	/// Picks points of a curve (see NCurve.GetPoints(ICurvePointSelector)).
	/// </summary>
	public interface ICurvePointSelector
	{
		Point3D[] GetPoints(ICurve curve);
	}
}
