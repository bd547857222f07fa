namespace GartaVia.Geometry
{
	/// <summary>
	/// An object of the ship geometry, known by its name.
	/// </summary>
	public interface IGeometricObject
	{
		string Name { get; }
	}
}
