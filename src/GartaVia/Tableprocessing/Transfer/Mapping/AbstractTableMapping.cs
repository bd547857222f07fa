/*
 * Base for table mappings that copy rows from a source transaction to a target transaction.
 * TransferRowSet drives the whole run: it fetches the source rows, settles the target table name
 * and creates the table if allowed. It then lets the subclass build column transformations through
 * DoGenerateMapping and pushes each transformed row through a RowWriter. Transformations are kept
 * per target column name, and each one is applied to the full source row.
 */
using System;
using C5;
using GartaVia.Tableprocessing.Transfer.Link;
using Soldemex.Util.Sql;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
	public abstract class AbstractTableMapping : ITableMapping
	{
		/// <summary>
		/// Maps each target column name to the transformation that computes its value. The
		/// Transformations property returns this live map, so subclasses edit it in place.
		/// </summary>
		private IDictionary<String, ITransformation> _transformations;
		private TransferManager _parent;


		public abstract IDictionary<String, Object> SourceOptions { get; }
		public abstract IDictionary<String, Object> TargetOptions { get; }

		internal abstract TableMetaData DoDefineTargetStructure(TableMetaData sourceMetadata,
																 String targetTableName,
																 IDictionary<String, Object> targetOptions);

		internal AbstractTableMapping()
		{
			_transformations = new HashDictionary<String, ITransformation>();
		}

		internal virtual int DoGetTransformedRowSize()
		{
			return _transformations.Count;
		}

		/// <summary>
		/// Produces a new row keyed by target column name. Each transformation sees the whole
		/// source row, so one target value may draw on several source columns.
		/// </summary>
		internal virtual IDictionary<Object, Object> TransformRow(IDictionary<Object, Object> sourceRow)
		{
			IDictionary<Object, Object> transformedRow;
			transformedRow = new HashDictionary<Object, Object>();
			var i = _transformations.EntrySet.GetEnumerator();
			while (i.MoveNext())
			{
				var entry = i.Current;
				ITransformation t = entry.Value;
				transformedRow.Add(entry.Key, t.Transform(sourceRow));
			}
			return transformedRow;
		}

		/// <summary>
		/// Requires a transformation already registered for targetColName.
		/// </summary>
		internal Object TransformColumn(String targetColName, IDictionary<Object, Object> sourceRow)
		{
			ITransformation t = _transformations.Get(targetColName);
			return t.Transform(sourceRow);
		}

		internal bool IsTransformationRegisteredForTargetColumn(String targetColName)
		{
			return _transformations.Contains(targetColName);
		}

		public IDictionary<String, ITransformation> Transformations
		{
			get { return _transformations; }
		}

		/// <summary>
		/// Registering again for the same column replaces the earlier transformation.
		/// </summary>
		public void RegisterTransformation(String targetColName, ITransformation trans)
		{
			_transformations[targetColName] = trans;
		}

		internal virtual void DoGenerateMapping(TableMetaData sourceMeta,
												TableMetaData targetMeta,
												IDictionary<String, Object> sourceOptions,
												IDictionary<String, Object> targetOptions)
		{
		}

		public virtual void TransferRowSet(IDictionary<String, Object> sourceOptions,
											IDictionary<String, Object> targetOptions,
											ITransaction st,
											ITransaction tt)
		{
			RowSet rs = st.GetRowSet(sourceOptions);
			TableMetaData sMeta = rs.Metadata;

			// The name is taken from the target option, then the source option, then the source
			// table's own name. The options map is copied before the resolved name is added, so
			// the caller's map stays unchanged. The check below still throws when all three are
			// missing.
			String targetTableName = (String)targetOptions.Get("table-name");
			if (targetTableName == null)
			{
				String n = (String)sourceOptions.Get("table-name");
				targetTableName = n ?? sMeta.Name;
				targetOptions = new HashDictionary<String, Object>(targetOptions);
				targetOptions.Add("table-name", targetTableName);
			}
			if (targetTableName == null)
				throw new IncorrectParameterizationException(
					"If target table name is not provided in the mapping, it must be provided as a value for " +
					"the request target parameter table-name", "table-name");

			bool targetTableExistsAlready = tt.TableExists(targetTableName, targetOptions);
			if (!targetTableExistsAlready)
			{
				// create-missing-table must be present as a bool, since the value is unboxed
				// directly.
				if ((bool)targetOptions.Get("create-missing-table"))
				{
					tt.CreateTable(DoDefineTargetStructure(sMeta, targetTableName, targetOptions), targetOptions);
				}
				else
				{
					throw new SoldemexRuntimeException("Target table does not exist - enable creation w/ option " +
												   "create-missing-table");
				}
			}

			// Metadata is read back after any creation, so the mapping and key columns match the
			// table as it actually exists.
			TableMetaData tMeta = tt.GetTableMetaData(targetTableName, targetOptions);
			DoGenerateMapping(sMeta, tMeta, sourceOptions, targetOptions);

			// Rows are written using the target's key columns, and Finish is called once after the
			// last row.
			var rowWriter = new RowWriter(targetOptions, tt, tMeta.KeyColumns);

			var rows = rs.Rows;
			while (rows.MoveNext())
			{
				var sourceRow = (IDictionary<Object, Object>)rows.Current;
				var targetRow = TransformRow(sourceRow);
				rowWriter.WriteRow(targetRow);
			}
			rowWriter.Finish();
		}

		public TransferManager TransferManager
		{
			get { return _parent; }
			set { _parent = value; }
		}
	}
}
