/*
 * Exception types for table transfers, all derived from the abstract TableTransferException. One
 * reports a misconfigured parameter by name and optional value, and the other reports failed
 * initialization.
 */
using System;

using Soldemex;

namespace GartaVia.Tableprocessing.Transfer
{
	[Serializable]
	public abstract class TableTransferException : SoldemexException
	{
		public TableTransferException() : base()
		{
		}

		public TableTransferException(String message) : base(message)
		{
		}

		public TableTransferException(String message, Exception cause) : base(message, cause)
		{
		}
	}

	public class IncorrectParameterizationException : TableTransferException
	{
		private readonly String _parameterName;
		private readonly String _value;

		/// <summary>
		/// The value may be null, which is what the two-argument constructor passes.
		/// </summary>
		public IncorrectParameterizationException(String message, String parameterName, String value_) : base(message)
		{
			_parameterName = parameterName;
			_value = value_;
		}

		public IncorrectParameterizationException(String message, String parameterName) : this(message, parameterName, null)
		{
		}

		public String ParameterName
		{
			get { return _parameterName; }
		}
		public String Value
		{
			get { return _value; }
		}
	}

	public class InitializationException : TableTransferException
	{
		public InitializationException(String message) : base(message)
		{
		}
		public InitializationException(String message, Exception cause) : base(message, cause)
		{
		}
	}
}
