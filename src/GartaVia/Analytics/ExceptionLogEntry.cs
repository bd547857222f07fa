namespace GartaVia.Analytics
{
	/// <summary>
	/// An entry of the exception log; its level is an error category of the engine.
	/// </summary>
	public class ExceptionLogEntry
	{
		public enum ExceptionLevel
		{
			Exception = 3
		}
	}
}
