/// <summary>
/// A quantity format of the program (a FORMAT record): its symbol, unit, headers, field and value
/// type. <see cref="Soldemex.Legacy.NQuantity"/> reads them from the program.
/// </summary>
public interface IQuantity
{
	string Symbol { get; }
	Soldemex.Util.Measure.Unit Unit { get; }
	string ShortHeader { get; }
	string LongHeader { get; }
	int FieldLength { get; }
	int Decimals { get; }
	/// <summary>The type of the values of this quantity (int, double or string).</summary>
	System.Type Type { get; }
}
