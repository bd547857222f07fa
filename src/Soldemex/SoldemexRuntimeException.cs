using System;

/// <summary>
/// An error of the program that callers are not expected to handle, the counterpart of Java's
/// RuntimeException. A SystemException, so the clean-up blocks that catch SystemException catch it too.
/// </summary>
[Serializable]
public class SoldemexRuntimeException : SystemException
{
	public SoldemexRuntimeException()
	{
	}

	public SoldemexRuntimeException(string message) : base(message)
	{
	}

	public SoldemexRuntimeException(string message, Exception cause) : base(message, cause)
	{
	}

	public SoldemexRuntimeException(Exception cause) : base(cause == null ? null : cause.ToString(), cause)
	{
	}
}
