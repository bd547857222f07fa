/*
 * Backs a string-typed table column: parsing returns the text unchanged, values are turned into
 * text with ToString, and SetStringValue writes a row's cell through the table indexer, except
 * that "*" clears the cell.
 */
using System;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace Soldemex.TableProcessing.Legacy
{
	public class NStringColumn : NColumn<string>
	{
		public const int VALUE_MAX_LENGTH = 256;


		protected internal NStringColumn(NColumnCollection owner, int index, SoldemexPointer soldemexPointer)
			: base(owner, index, soldemexPointer)
		{
		}

		/// <summary>
		/// Builds the column over the table's column collection with index -1.
		/// </summary>
		protected internal NStringColumn(NTable table, SoldemexPointer soldemexPointer)
			: this(table.Columns, -1, soldemexPointer)
		{
		}


		#region Basic methods for Soldemex native table object

		protected internal NStringColumn(SoldemexPointer soldemexPointer)
			: base(soldemexPointer)
		{
		}

		public new NStringRecord Record
		{
			get
			{
				// Casts the base record; an object that is not an NStringRecord throws
				// InvalidCastException.
				return (NStringRecord) base.Record;
			}
		}

		protected override object ParseStringValue(string value)
		{
			// The column already holds strings, so no conversion is needed.
			return value;
		}

		protected internal override string GetValueAsString(object value)
		{
			return value.ToString();
		}

		/// <summary>
		/// Sets value in sprecified row.
		/// </summary>
		/// <param name="rowIndex">Idex of the row.</param>
		/// <param name="value">Value to set.</param>
		public override void SetStringValue(int rowIndex, string value)
		{
			// A lone "*" clears the cell rather than storing the asterisk; any other text,
			// including an empty string, is stored as given.
			if (value == "*")
			{
				ClearValue(rowIndex);
				return;
			}

			Table[rowIndex, Index] = value;
		}

		#endregion
	}
}
