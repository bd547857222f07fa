/*
 * Mapping that needs no configuration: it pairs source and target columns by name and registers a
 * type transformation for each pair. When the target table must be created, it copies the source
 * structure under the target name.
 */
using System;
using C5;
using Soldemex.Util.Sql;

namespace GartaVia.Tableprocessing.Transfer.Mapping
{
	public class DynamicTableMapping : AbstractTableMapping
	{
		public DynamicTableMapping()
		{
		}

		public override IDictionary<String, Object> SourceOptions
		{
			get { return new HashDictionary<String, Object>(); }
		}

		public override IDictionary<String, Object> TargetOptions
		{
			get { return new HashDictionary<String, Object>(); }
		}

		/// <summary>
		/// Maps source column name to target column name. An exact match wins, then a
		/// case-insensitive one, and target columns with no source counterpart are left out. For
		/// example, target column ID with source column id gives the entry id -&gt; ID.
		/// </summary>
		public static IDictionary<string, object> GetColNameMapping(TableMetaData sourceMeta, TableMetaData targetMeta)
		{
			IDictionary<String, Object> map = new HashDictionary<String, Object>();
			var targetCols = targetMeta.Columns;
			foreach (var tcol in targetCols)
			{
				var srcCol = sourceMeta.Column4name(tcol.Name);
				if (srcCol == null)
				{
					srcCol = sourceMeta.Column4nameIgnoreCase(tcol.Name);
				}
				if (srcCol != null)
				{
					map.Add(srcCol.Name, tcol.Name);
				}
			}
			return map;
		}

		internal override void DoGenerateMapping(TableMetaData sourceMeta,
												   TableMetaData targetMeta,
												   IDictionary<String, Object> sourceOptions,
												   IDictionary<String, Object> targetOptions)
		{

			IDictionary<String, Object> colNameMap = GetColNameMapping(sourceMeta, targetMeta);
			foreach (var mapped in colNameMap.EntrySet)
			{

				Column srcCol = sourceMeta.Column4name(mapped.Key), trgCol = targetMeta.Column4name((String)mapped.Value);
				Type srcColType = srcCol.Type,
					 trgColType = trgCol.Type;

				// A null result means no transformation is available for this type pair, so that
				// target column gets none.
				ITransformation colTrans = SimpleTransformation.GetTransformation(srcColType, trgColType, srcCol.Name);
				if (colTrans != null)
				{
					RegisterTransformation(trgCol.Name, colTrans);
				}
			}
		}

		internal override TableMetaData DoDefineTargetStructure(TableMetaData sourceMetadata,
																 String targetTableName,
																 IDictionary<String, Object> targetOptions)
		{
			return new TableMetaData(targetTableName, sourceMetadata);
		}
	}
}
