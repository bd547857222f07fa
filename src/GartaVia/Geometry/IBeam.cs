namespace GartaVia.Geometry
{
	/// <summary>
	/// A beam defined on a surface (see Geometry.Legacy.NBeam).
	/// </summary>
	public interface IBeam
	{
	}
}
