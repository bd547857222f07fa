namespace Soldemex
{
	/// <summary>How DMLocate and DMSubsel match a string (or a value read as text).</summary>
	public enum DMLocateStrOption
	{
		Equals,
		Contains,
		StartsWith,
		Wildcards,
		FirstFreeIndex
	}

	/// <summary>How DMSubsel compares a number.</summary>
	public enum DMLocateNumOption
	{
		Equals,
		GreaterThan,
		LessThan,
		NotEqual
	}
}
