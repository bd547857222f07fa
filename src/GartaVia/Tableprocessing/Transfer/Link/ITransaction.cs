using System;
using C5;
using Soldemex.Util.Sql;

namespace GartaVia.Tableprocessing.Transfer.Link {

    /// <summary>
    /// Defines a unit of interaction with the underlying resource. The intended use is to implement
    /// read, write, create table, get table meta data, etc. methods in the first count the
    /// getTransaction method of a ResourceLink, which will create a Transaction which pertains to the
    /// current dump..
    /// Not clear whether this is a correct behavior: executing a query does not require a commit or rollback.
    /// Only operations that alter something a transaction need such operations.
    /// 
    /// Valid argument types are defined in RowSet.
    /// 
    /// Transactions are logging entities which keep track of all interactions with a resource.
    /// They are supposed to keep enough information about their initialization, and the log to
    /// entirely reproduce themselves, i.e. provide snapshot-isolation and recoverability of their transactions.
    /// 
    /// Transactions are intended to mirror SQL transactions in MySQL and run either in an autocommit
    /// mode, or against an underlying resource which supports them.
    /// </summary>
    public interface ITransaction {

        /// <summary>
        /// Writes a row of values to a table. The intended primary behaviour in this class is to do an
        /// insert if it cannot find the row on the basis of keys, and update all columns in the row if
        /// it can locate it on keys. The parameter name is consistent with the type of
        /// behaviour in the autocommit ResourceLinks, Sql.AutoCommitTransaction, Excel.AutoCommitTransaction and StringMatrix.AutoCommitTransaction.
        /// </summary>
        void WriteRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras);

        /// <summary>
        /// An insert only version of writeRow. Not clear if it is necessary yet.
        /// </summary>
        void InsertRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras);

        /// <summary>
        /// An update only version of writeRow. Not clear if it is necessary yet.
        /// </summary>
        void UpdateRow(IDictionary<object, object> rowValues, IDictionary<string, object> paras);

        /// <summary>
        /// Deletes rows from the underlying resource based on the keys given to the method.
        /// The values will be mapped onto the key column names, and the values of the resource,
        /// and the underlying link must be compatible.
        /// </summary>
        void DeleteRows(IIndexed<object> keys, IDictionary<string, object> paras);

        /// <summary>
        /// For link types that support it, this method will cause the contents of the table to
        /// be saved to a persistent location.
        /// </summary>
        void FlushTable(string tableName, IDictionary<string, object> requestParams);

        /// <summary>
        /// Returns the structure of the underlying resource in the open transaction.
        /// Java5 Notation:
        /// Iterator<Object[]> or Iterator<Map<Object,Object>>
        /// (Legacy: Dump_L<Object[]> or Dump_L<Map<Object,Object>>)
        /// </summary>
        RowSet GetRowSet(IDictionary<string, object> paras);

        /// <summary>
        /// Returns an iterator for just the key-values for the given table.
        /// </summary>
        System.Collections.IEnumerator GetKeyValuesForTable(string tableName, IDictionary<string, object> requestParams);

        /// <summary>
        /// Commits all work on the underlying link. Essentially tells the url connection to write changes to the
        /// resource.
        /// </summary>
        void Commit();

        /// <summary>
        /// Undo all work on the underlying link which has occurred since the time the transaction was open.
        /// Essentially tells the url connection to drop all pending changes.
        /// </summary>
        void Rollback();

        /// <summary>
        /// Returns whether this transaction, and its underlying ResourceLink support rollback
        /// of a transaction.
        /// 
        /// In order for a transaction to support rollbacks, it must be able to recreate itself,
        /// including all modifications on its underlying link. If either of these things cannot be
        /// done, for some unknown reason, then it is should also return false.
        /// </summary>
        bool SupportsRollback();

        /// <summary>
        /// Creates a table in the underlying source. This is not guaranteed to work, because while
        /// it is possible to create a table in most databases, and I suspect Excel and Strings.
        /// </summary>
        void CreateTable(TableMetaData metadata, IDictionary<string, object> requestParams);

        /// <summary>
        /// Deletes a table within the underlying resource. Again, not guaranteed to work. Also,
        /// this relies on the quality of the link implementation. For a method which will require
        /// a table to already exist, see the alternate flavor which takes a TableMetaData instance.
        /// </summary>
        void DeleteTable(string tableName, IDictionary<string, object> requestParams);

        /// <summary>
        /// Returns whether a given table exists in the underlying ResourceLink. This is a
        /// totally optional method, because not every possible source will know about or be aware
        /// of the concept of a table.
        /// Possibly, this should be renamed to something less atable specific, and operate on
        /// the concept of the 'top' or 'container' resource.
        /// </summary>
        bool TableExists(string tableName, IDictionary<string, object> requestParams);

        /// <summary>
        /// Writes out meta data into a Table Meta Data object. 
        /// Note: This method may not return 0 when there are no rows or columns
        /// in a given database, and may instead throw a SQLException.
        /// 
        /// Consider this method an optional method in general terms. There are
        /// certain use cases for it which are stronger than others, and it may at times
        /// fail to convey valid meta data. I.E. a single user may have read and
        /// write access on a table in a database, with out having read access
        /// to meta data (other users, namely all other, may have this ability).
        /// </summary>
        TableMetaData GetTableMetaData(string tableName, IDictionary<string, object> requestParams);

        /// <summary>
        /// Retrieves the columns which comprise the key of a table, if present.
        /// Users may be interested in this, because when creating a table in a
        /// ResourceLink, the primary key of an external resource is not created.
        /// This means that when reading data from an auto committing link, the
        /// key of the table is not well defined and causes some problems.
        /// </summary>
        IList<Column> GetTableKey(string tableName, IDictionary<string, object> requestParams);

        /// <value> Return whether the underlying resource is open or not. </value>
        bool Closed { get; }
    }
}
