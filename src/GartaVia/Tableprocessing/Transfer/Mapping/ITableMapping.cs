using C5;
using GartaVia.Tableprocessing.Transfer.Link;

namespace GartaVia.Tableprocessing.Transfer.Mapping {
    /// <summary>
    /// Each mapping moves one table from a source transaction to a target transaction; mappings run
    /// in the order they were added.
    /// </summary>
    public interface ITableMapping {

        /// <summary>
        /// The main method used in the call to TransferManager.executeTransfer, which
        /// will iterate over the pertinent tables in a transfer job, and delegate the
        /// work to each ITableMapping in the order they were put into the TransferManager.
        /// </summary>
        void TransferRowSet(IDictionary<string, object> sourceOptionsInRequest, IDictionary<string, object> targetOptionsInRequest,
                            ITransaction sourceTransaction, ITransaction targetTransaction);

        /// <summary>
        /// Returns the map which will be associated with the per request source options
        /// of a table-mapping. 
        /// </summary>
        IDictionary<string, object> SourceOptions { get; }

        /// <summary>
        /// Returns the map which will be associated with the per request target options
        /// of a table-mapping.
        /// </summary>        
        IDictionary<string, object> TargetOptions { get; }

        /// <summary>
        /// Sets the TransferManager which is containing this ITableMapping
        /// So that inner classes can use the Java4 atstyle sub-class accessors.
        /// </summary>
        TransferManager TransferManager { set;}
    }
}
