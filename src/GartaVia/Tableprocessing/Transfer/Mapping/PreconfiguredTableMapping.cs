/*
 * Mapping driven by explicit configuration: column definitions added with AddColumnInfo, ignored
 * columns, and fixed source and target options. Transformations registered by callers persist
 * across runs. Name-matched transformations generated in DoGenerateMapping live in a separate
 * volatile map that is rebuilt on every run. TransformRow applies both kinds, and
 * DoDefineTargetStructure builds a new table from the column definitions, optionally extended by
 * the source columns.
 */
using System;
using System.Collections;
using C5;
using Soldemex.Util;
using Soldemex.Util.Sql;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
	public class PreconfiguredTableMapping : AbstractTableMapping
	{
		public const String STRING_DATATYPE_NAME = "string";
		public const String INT_DATATYPE_NAME = "integer";
		public const String REAL_DATATYPE_NAME = "real";

		private readonly IDictionary<String, Object> _sourceOptions;
		private readonly IDictionary<String, Object> _targetOptions;

		private readonly IIndexed<String> _ignoredColumns;
		private readonly IList<ColumnInfo> _columnInfos;

		/// <summary>
		/// Transformations derived from column-name matching, valid for the current run only;
		/// DoGenerateMapping clears them first.
		/// </summary>
		private readonly IDictionary<String, ITransformation> _volatileTransformations;

		public PreconfiguredTableMapping(IDictionary<String, Object> sourceOpts, IDictionary<String, Object> targetOpts)
		{
			_volatileTransformations = new HashDictionary<String, ITransformation>();
			_columnInfos = new ArrayList<ColumnInfo>();
			_ignoredColumns = new HashedArrayList<String>();
			// The option maps are copied and made read-only, so later changes to the caller's maps
			// do not reach the mapping.
			if (sourceOpts == null || targetOpts == null)
				throw new ArgumentException("If no opts, give an empy map, not null");

			IDictionary<String, Object> src = new HashDictionary<string, object>(sourceOpts),
								trg = new HashDictionary<string, object>(targetOpts);
			_sourceOptions = Collections.UnmodifiableDictionary(src);
			_targetOptions = Collections.UnmodifiableDictionary(trg);
		}

		public override IDictionary<String, Object> SourceOptions
		{
			get { return _sourceOptions; }
		}

		public override IDictionary<String, Object> TargetOptions
		{
			get { return _targetOptions; }
		}

		internal override TableMetaData DoDefineTargetStructure(TableMetaData sourceMetadata,
																 String targetTableName,
																 IDictionary<String, Object> targetOptions)
		{
			// Every configured column needs a data type and keeps its own key flag. nbKeyCols
			// gathers all configured names, key or not, so source columns with those names are not
			// added a second time.
			IList<Column> cols = new ArrayList<Column>();
			IList<String> nbKeyCols = new ArrayList<String>();
			var inf = _columnInfos.GetEnumerator();
			while(inf.MoveNext())
			{
				var i = inf.Current;
				if (i.dataType == null)
					throw new SoldemexRuntimeException("Can not create a table w/ no datatype defined for col " + i.name);
				cols.Add(new Column(i.name, i.dataType, i.isKey));
				nbKeyCols.Add(i.name);
			}

			// Source columns are added only when not ignored and not already configured, compared
			// ignoring case. A source key column is re-created without the key flag, so only
			// configured columns become keys. The option must be present as a bool.
			if (((bool)targetOptions.Get("include-all-columns-from-source")))
			{
				var srcCols = sourceMetadata.Columns;
				var col = srcCols.GetEnumerator();
				while(col.MoveNext())
				{
					var srcCol = col.Current;
					if (!IsIgnored(srcCol.Name) && !CollectionUtils.CollectionContainsIgnoreCase(nbKeyCols, srcCol.Name))
					{
						cols.Add(srcCol.Key ? new Column(srcCol.Name, srcCol.Type) : srcCol);
					}
				}
			}
			return new TableMetaData(targetTableName, cols);
		}

		internal override void DoGenerateMapping(TableMetaData srcMeta,
												   TableMetaData targetMeta,
												   IDictionary<String, Object> srcOptions,
												   IDictionary<String, Object> targetOptions)
		{
			_volatileTransformations.Clear();
			var transferAll = (bool)targetOptions.Get("include-all-columns-from-source");


			IDictionary<String, Object> colNameMap = DynamicTableMapping.GetColNameMapping(srcMeta, targetMeta);
			var colNameMapEntryEnumerator = colNameMap.EntrySet.GetEnumerator();
			while(colNameMapEntryEnumerator.MoveNext())
			{
				var mapped = colNameMapEntryEnumerator.Current;
				var trgCol = (String)mapped.Value;
				// Ignored columns are checked by target name here, but by source name in
				// DoDefineTargetStructure.
				if (IsIgnored(trgCol))
				{
					continue;
				}
				// Skipping columns that already have a registered transformation keeps the
				// volatile and registered maps disjoint, so the Add calls in TransformRow never
				// meet an existing key. Without include-all-columns-from-source, only configured
				// columns get a generated transformation.
				if ((transferAll || InfoExistsForColumn(trgCol)) && !IsTransformationRegisteredForTargetColumn(trgCol))
				{
					String srcColName = mapped.Key;
					Column
						srcCol = srcMeta.Column4name(srcColName),
						targetCol = targetMeta.Column4name(trgCol);

					ITransformation colTrans = SimpleTransformation.GetTransformation(srcCol.Type, targetCol.Type, srcCol.Name);
					if (colTrans != null)
						_volatileTransformations.Add(trgCol, colTrans);
				}
			}

			//wrap all with a converter, if needed
			var trans = Transformations;
			// Registered transformations are wrapped with a converter to the target column type;
			// an entry is replaced only when wrapping returned a different object.
			var iter = trans.Keys.GetEnumerator();
			while(iter.MoveNext())
			{
				var trgCol = iter.Current;
				var tCol = targetMeta.Column4name(trgCol);
				if (tCol == null)
				{
					//computed
					continue;
				}
				var targetType = tCol.Type;
				var trn = trans.Get(trgCol);
				var wrapped = SimpleTransformation.WrapWithConverter(targetType, trn);
				if (wrapped != trn)
					trans[trgCol] = wrapped;
			}
		}

		/// <summary>
		/// Counts both registered and generated transformations, matching the entries TransformRow
		/// produces.
		/// </summary>
		internal override int DoGetTransformedRowSize()
		{
			return base.DoGetTransformedRowSize() + _volatileTransformations.Count;
		}


		internal override IDictionary<Object, Object> TransformRow(IDictionary<Object, Object> sourceRow)
		{
			IDictionary<Object, Object> transformedRow = base.TransformRow(sourceRow);
			var volatileTransformations = _volatileTransformations.EntrySet.GetEnumerator();
			while(volatileTransformations.MoveNext())
			{
				var entry = volatileTransformations.Current;
				var t = entry.Value;
				transformedRow.Add(entry.Key, t.Transform(sourceRow));
			}
			return transformedRow;
		}


		public void AddIgnoredColumn(String colName)
		{
			if (colName != null) _ignoredColumns.Add(colName);
		}

		public void AddColumnInfo(String name, bool isKey, Type dataType)
		{
			// Names are trimmed before storing, so "  id " is kept as "id"; a null or
			// all-whitespace name throws.
			if (name == null || (string.Empty == (name = name.Trim())))
			{
				throw new SoldemexRuntimeException("column name can not be null or empty");
			}
			_columnInfos.Add(new ColumnInfo(name, isKey, dataType));
		}

		/// <summary>
		/// Exact, case-sensitive lookup.
		/// </summary>
		public bool IsIgnored(String colName)
		{
			return _ignoredColumns.Contains(colName);
		}

		/// <summary>
		/// Linear scan with case-sensitive comparison, unlike the case-insensitive check in
		/// DoDefineTargetStructure.
		/// </summary>
		private bool InfoExistsForColumn(String colName)
		{
			var enumerator = _columnInfos.GetEnumerator();
			while (enumerator.MoveNext())
			{
				var i = enumerator.Current;
				if (i.name.Equals(colName))
					return true;
			}
			return false;
		}

		class ColumnInfo
		{
			internal String name;
			internal bool isKey = false;
			internal Type dataType = null;

			internal ColumnInfo(String cname, bool key, Type dType)
			{
				name = cname;
				isKey = key;
				dataType = dType;
			}
		}
	}
}
