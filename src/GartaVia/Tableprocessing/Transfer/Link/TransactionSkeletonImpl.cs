/*
 * Base for transactions that leaves all table operations to subclasses and keeps only a closed
 * flag and a key lookup. Commit and Rollback here only set Closed to true, so overriding
 * subclasses call the base after their own work, as SoldemexTransaction does. GetTableKey reads
 * the key columns from the subclass's GetTableMetaData.
 */
using System.Collections;
using Soldemex.Util.Sql;
using C5;

namespace GartaVia.Tableprocessing.Transfer.Link
{
	public abstract class TransactionSkeletonImpl : ITransaction
	{
		/// <summary>
		/// Starts false, is set to true by Commit or Rollback, and nothing in this class sets it
		/// back to false.
		/// </summary>
		private bool _isClosed;

		public TransactionSkeletonImpl()
		{
			_isClosed = false;
		}

		public virtual IList<Column> GetTableKey(string tableName, IDictionary<string, object> requestParams)
		{
			TableMetaData metaData = GetTableMetaData(tableName, requestParams);
			// A table for which the subclass finds no metadata gives null rather than an empty
			// list.
			return (metaData == null) ? null : metaData.KeyColumns;
		}

		public abstract void CreateTable(TableMetaData metadata, IDictionary<string, object> requestParams);

		public abstract void DeleteRows(IIndexed<object> keys, IDictionary<string, object> paras);

		public abstract void DeleteTable(string tableName, IDictionary<string, object> requestParams);

		public abstract void FlushTable(string tableName, IDictionary<string, object> requestParams);

		public abstract IEnumerator GetKeyValuesForTable(string tableName, IDictionary<string, object> requestParams);

		public abstract RowSet GetRowSet(IDictionary<string, object> paras);

		public abstract TableMetaData GetTableMetaData(string tableName, IDictionary<string, object> requestParams);

		public abstract void InsertRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras);

		public abstract bool SupportsRollback();

		public abstract bool TableExists(string tableName, IDictionary<string, object> requestParams);

		public abstract void UpdateRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras);

		public abstract void WriteRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras);

		public virtual bool Closed
		{
			get
			{
				return _isClosed;
			}
		}

		public virtual void Commit()
		{
			_isClosed = true;
		}

		public virtual void Rollback()
		{
			_isClosed = true;
		}
	}
}
