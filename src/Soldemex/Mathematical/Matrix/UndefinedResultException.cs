namespace Soldemex.Mathematical.Matrix
{
	using System;

	/// <summary>
	/// A calculation has no defined result for its input, e.g. the plane through three points on
	/// one line.
	/// </summary>
	[Serializable]
	public class UndefinedResultException : SoldemexRuntimeException
	{
		public UndefinedResultException()
		{
		}

		public UndefinedResultException(string message) : base(message)
		{
		}
	}
}
