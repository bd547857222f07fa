namespace Soldemex.Util.Measure
{
	/// <summary>A value together with its unit.</summary>
	public interface IMeasurable
	{
		double Value { get; }
		Unit Unit { get; }
		/// <summary>The same amount in another unit of the same kind.</summary>
		IMeasurable To(Unit unit);
	}
}
