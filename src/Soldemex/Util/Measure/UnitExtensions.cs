namespace Soldemex.Util.Measure
{
	public static class UnitExtensions
	{
		/// <summary>
		/// The unit written with the given symbol ("m", "t/m3", "degree" ...), the fallback unit
		/// when no unit has that symbol.
		/// </summary>
		public static Unit FindUnit(Unit fallback, string symbol)
		{
			Unit unit = symbol == null ? null : Unit.Find(symbol.Trim());
			return unit ?? fallback;
		}
	}
}
