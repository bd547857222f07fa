namespace GartaVia.Geometry
{
	/// <summary>
	/// The principal orientation of a surface. The position of each value is the native
	/// orientation code: 0 not principal, 1 X, 2 Y, 3 Z.
	/// </summary>
	public enum Orientation
	{
		NONE,
		X,
		Y,
		Z
	}
}
