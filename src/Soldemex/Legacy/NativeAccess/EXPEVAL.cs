namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// What ADWrapper.EvaluateSoldemexCalculatorExpression returns: the kind of its result, coded
	/// as the argument types of a service function (1 number, 2 string, else a record).
	/// </summary>
	internal static class EXPEVAL
	{
		public const int NUMERIC_RESULT = 1;
		public const int STRING_RESULT = 2;
		public const int RECORD_RESULT = 3;
	}
}
