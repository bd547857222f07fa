/*
 * Declares a row with two value lookups, one by Column object and one by column name, both of
 * which throw NotSupportedException.
 */
using System;
using Soldemex.Util.Sql;


namespace GartaVia.Tableprocessing.Transfer.Link
{
	public class Row
	{
		public Object ValueFor(Column c)
		{
			throw new NotSupportedException("To be done");
		}

		public Object ValueFor(String colName)
		{
			throw new NotSupportedException("To be done");
		}
	}
}
