/*
 * Maps each table column type to the CLR type of its values: INTEGER to Int32, REAL to Double and
 * STRING to String; any other value throws SoldemexRuntimeException.
 */
using System;
using Soldemex.TableProcessing;

namespace GartaVia.Tableprocessing
{
	public static class ColumnTypeExtension
	{
		public static System.Type GetCorrespondingClass(this ColumnType extensionParam)
		{
			switch (extensionParam)
			{
				case ColumnType.INTEGER:
					return Type.GetType("System.Int32");
				case ColumnType.REAL:
					return Type.GetType("System.Double");
				case ColumnType.STRING:
					return Type.GetType("System.String");
				default:
					throw new SoldemexRuntimeException(string.Concat("Unknown type ", extensionParam));
			}
		}
	}
}
