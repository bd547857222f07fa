/*
 * Table-transfer exception carrying a message and optionally the exception that caused it.
 */
using System;

namespace GartaVia.Tableprocessing.Transfer
{
	public class ModificationException : TableTransferException
	{
		public ModificationException(string message) : base(message)
		{
		}

		public ModificationException(string message, Exception cause) : base(message, cause)
		{
		}
	}
}
