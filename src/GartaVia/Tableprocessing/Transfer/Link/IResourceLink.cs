using C5;

namespace GartaVia.Tableprocessing.Transfer.Link {
    /// <summary>
    /// Specifies an object that allows reading and/or writing to an external resource.
    /// </summary>
    public interface IResourceLink {

        /// <summary>
        /// A link that can be read must support obtaining an ITransaction.
        /// </summary>
        bool CanBeRead { get; }

        /// <summary>
        /// A link that can be written to must also support obtaining an ITransaction.
        /// </summary>
        bool CanBeWrittenTo { get; }


        /// <summary>
        /// An external resource, like a SQL table, can support keys or not, and if it supports
        /// keys, it can support compound keys or not. This flag returns whether the resource
        /// obtained from this link supports keys or not. If this is true, then getting the
        /// FirstLevelTransaction can rely on that it supports key-based methods such as updates and/or
        /// deletes.
        /// </summary>
        bool SupportsKeys { get; }

        /// <summary>
        /// @see SupportsKeys
        /// </summary>
        bool SupportsCompoundKeys { get; }

        /// <summary>
        /// Getter/Setter to hold the request params, necessary to reuse a resource link, or to implement
        /// a composite resource link. I.E. a link which behaves as another link, but is only used
        /// in building one request.
        /// </summary>
        IDictionary<string, object> TransferOptions { get; set; }

        /// <summary>
        /// The required method for all links, which can create transactions.
        /// </summary>
        ITransaction GetTransaction(IDictionary<string, object> paras);

        /// <summary>
        /// This should release any connections that the link has made with the external resource, before the
        /// resource link is garbage collected. I.E. For a File reader, it must close the file.
        /// </summary>
        void Close();

        /// <summary>
        /// After Close the link should not hand out new transactions.
        /// </summary>
        bool Closed { get; }

    }
}
