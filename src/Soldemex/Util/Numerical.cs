namespace Soldemex.Util
{
	/// <summary>Numeric settings shared by the calculations.</summary>
	public static class Numerical
	{
		private static double _tolerance = 1e-5;

		/// <summary>Sets the numeric tolerance and returns the previous one.</summary>
		public static double SetTolerance(double tolerance)
		{
			double previous = _tolerance;
			_tolerance = tolerance;
			return previous;
		}
	}
}
