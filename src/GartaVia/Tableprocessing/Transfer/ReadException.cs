/*
 * Table-transfer exception carrying a message and an optional inner cause.
 */
using System;

namespace GartaVia.Tableprocessing.Transfer
{
	public class ReadException : TableTransferException
	{
		public ReadException(string message) : base(message)
		{
		}

		public ReadException(string message, Exception cause) : base(message, cause)
		{
		}
	}
}
