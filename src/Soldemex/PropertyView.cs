namespace Soldemex
{
	/// <summary>The views of a DB item listing in which a property is shown.</summary>
	[System.Flags]
	public enum PropertyView
	{
		None = 0,
		Names = 1,
		Details = 2,
		Properties = 4
	}
}
