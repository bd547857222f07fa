/*
 * Bundles a row enumerator with the table metadata and a snapshot of the options used to fetch the
 * rows. AbstractTableMapping.TransferRowSet reads each row from Rows as a dictionary and takes the
 * source structure from Metadata.
 */
using System;
using System.Collections;
using C5;
using Soldemex.Util.Sql;


namespace GartaVia.Tableprocessing.Transfer.Link
{
	public class RowSet
	{
		private IEnumerator _rows;
		
		private readonly IDictionary<String, Object> _fetchedWithOptions;
		private readonly TableMetaData _metaData;

		/// <summary>
		/// Constructs a new RowSet.
		/// </summary>
		/// <param name="rows">Rows, represented as IDictionary</param>
		/// <param name="fetchedWithOptions"></param>
		/// <param name="metadata">Metadata</param>
		public RowSet(IEnumerator rows, IDictionary<string, object> fetchedWithOptions, TableMetaData metadata)
		{
			_rows = rows;
			// Copying the options keeps later changes to the caller's map out of the snapshot, and
			// the getter also wraps it read-only.
			_fetchedWithOptions = new HashDictionary<string, object>(fetchedWithOptions);
			_metaData = metadata;
		}

		public TableMetaData Metadata
		{
			get { return _metaData; }
		}

		public IDictionary<String, Object> OptionsUsedToFetchTheRows
		{
			get { return Collections.UnmodifiableDictionary(_fetchedWithOptions); }
		}

		public IEnumerator Rows
		{
			get { return _rows; }
		}

		/// <summary>
		/// Reports true whenever a row enumerator is present and false only when Rows is null.
		/// </summary>
		public bool TraversableOnlyOnce
		{
			get { return !(_rows == null); }
		}
	}
}
