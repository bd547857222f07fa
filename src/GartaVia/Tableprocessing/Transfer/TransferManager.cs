/*
 * Keeps named resource links and table mappings and runs transfers between them. TransferRowSet
 * resolves a mapping by name, or uses a DynamicTableMapping when none is named. It then resolves
 * the source and target links and stacks the options from caller, mapping, link and defaults. Next
 * it obtains transactions and lets the mapping move the rows. Transactions it opened itself are
 * committed after success, and on any exception both sides are rolled back. Close closes the
 * registered links and marks the manager closed.
 */
using C5;
using GartaVia.Tableprocessing.Transfer.Link;
using Soldemex.Util;

namespace GartaVia.Tableprocessing.Transfer
{
	public sealed class TransferManager
	{
        public const string MAPPING_NAME = "mapping-name";
        public const string WRITE_NEW_ROWS = "write-new-rows";
        public const string UPDATE_EXISTING_ROWS = "update-existing-rows";
        public const string DELETE_ROWS_NOT_IN_SOURCE_SET = "delete-rows-not-in-source-set";
        public const string INCLUDE_ALL_COLUMNS_FROM_SOURCE_SET = "include-all-columns-from-source";
        public const string CREATE_MISSING_TABLE = "create-missing-table";
        public const string CREATE_MISSING_COLUMNS = "create-missing-columns";
        public const string SEPARATE_INSERT_AND_UPDATE = "separate-insert-and-update";
        public const string LINK_NAME = "link-name";
        public const string TABLE_NAME = "table-name";

        /// <summary>
        /// Source side has no built-in defaults.
        /// </summary>
        public static readonly IDictionary<string, object> DEFAULT_SOURCE_OPTIONS = new HashDictionary<string, object>();

		/// <summary>
		/// Read-only target defaults: insert new rows, update existing ones, keep rows missing from
		/// the source, create no table or columns, and separate insert from update.
		/// </summary>
		public static readonly IDictionary<string, object> DEFAULT_TARGET_OPTIONS;

		private IDictionary<string, IResourceLink> _links;

		private IDictionary<string, Mapping.ITableMapping> _mappings;

        private bool _isClosed;

		static TransferManager()
		{
            IDictionary<string, object> options = new HashDictionary<string, object>();
            options.Add(INCLUDE_ALL_COLUMNS_FROM_SOURCE_SET, true);
            options.Add(WRITE_NEW_ROWS, true);
            options.Add(UPDATE_EXISTING_ROWS, true);
            options.Add(DELETE_ROWS_NOT_IN_SOURCE_SET, false);
            options.Add(CREATE_MISSING_TABLE, false);
            options.Add(CREATE_MISSING_COLUMNS, false);
            options.Add(SEPARATE_INSERT_AND_UPDATE, true);
            DEFAULT_TARGET_OPTIONS = Collections.UnmodifiableDictionary(options);
		}

		public TransferManager()
		{
		    _isClosed = false;
            _mappings = new HashDictionary<string, Mapping.ITableMapping>();
            _links = new HashDictionary<string, IResourceLink>();
		}

		public Mapping.ITableMapping GetTableMapping(string mappingName)
		{
			return _mappings.Get(mappingName);
		}

		public IResourceLink GetResourceLink(string name)
		{
            return _links.Get(name);
		}

		/// <summary>
		/// Throws with LINK_NAME as key and this manager as source, so that a caller can see which
		/// link was missing.
		/// </summary>
		public IResourceLink GetResourceLinkWithException(string name)
		{
			var toReturn = GetResourceLink(name);
			if (toReturn == null)
			    throw new NamedResourceNotFoundException("Could not find link with name " + name, LINK_NAME, name, this);
            return _links.Get(name);
		}

		public void TransferRowSet(IDictionary<string, object> sourceOptions,
			IDictionary<string, object> targetOptions)
		{
			TransferRowSet(sourceOptions, targetOptions, null, null);
		}

		/// <exception cref="GartaVia.Tableprocessing.Transfer.IncorrectParameterizationException"></exception>
		/// <exception cref="GartaVia.Tableprocessing.Transfer.ReadException"></exception>
		/// <exception cref="GartaVia.Tableprocessing.Transfer.NamedResourceNotFoundException"></exception>
		/// <exception cref="System.SystemException"></exception>
		public void TransferRowSet(IDictionary<string, object> sourceOptions, IDictionary<string, object> targetOptions,
			ITransaction sourceTransaction, ITransaction targetTransaction)
		{
			if(targetOptions == null || sourceOptions == null)
			{
				throw new System.ArgumentException("Both source and target options must be given to perform a transfer.");
			}
			// A mapping name in the source options takes precedence over one in the target
			// options. A null or empty name selects a new DynamicTableMapping.
			var mappingName = (string) sourceOptions.Get(MAPPING_NAME);
			if (mappingName == null)
				mappingName = (string) targetOptions.Get(MAPPING_NAME);
		    Mapping.ITableMapping tableMapping;
		    if (mappingName != null && !mappingName.Equals(""))
		    {
                // A name that is given but not registered is an error, not a fallback to dynamic
                // mapping.
                if((tableMapping = GetTableMapping(mappingName)) == null)
		            throw new NamedResourceNotFoundException("Mapping " + mappingName + " not found");
		    }
		    else
		    {
                tableMapping = new Mapping.DynamicTableMapping();
		    }

			IResourceLink sourceLink;
			// Each link comes from the caller's options first and then from the mapping's options;
			// finding neither throws.
			if (sourceOptions.Contains(LINK_NAME))
			{
				sourceLink = GetResourceLinkWithException((string) sourceOptions.Get(LINK_NAME));
			}
			else
			{
				var d = tableMapping.SourceOptions;
				if (d.Contains(LINK_NAME))
				{
					sourceLink = GetResourceLinkWithException((string) d.Get(LINK_NAME));
				}
				else
				{
                    throw new IncorrectParameterizationException("No source link defined", LINK_NAME);
				}
			}
			IResourceLink targetLink;
			if (targetOptions.Contains(LINK_NAME))
			{
				targetLink = GetResourceLinkWithException((string) targetOptions.Get(LINK_NAME));
			}
			else
			{
                IDictionary<string, object> d = tableMapping.TargetOptions;
				if (d.Contains(LINK_NAME))
				{
					targetLink = GetResourceLinkWithException((string) d.Get(LINK_NAME));
				}
				else
				{
                    throw new IncorrectParameterizationException("No target link defined", LINK_NAME);
				}
			}

            // Combines, in this order, the caller's, mapping's, link's and default options. This
            // happens after link resolution, so a link name inside a link's own options plays no
            // part in choosing links.
            sourceOptions = new PiledMap<string, object>(sourceOptions, tableMapping.SourceOptions, sourceLink.TransferOptions, DEFAULT_SOURCE_OPTIONS);
            targetOptions = new PiledMap<string, object>(targetOptions, tableMapping.TargetOptions, targetLink.TransferOptions, DEFAULT_TARGET_OPTIONS);

			ITransaction localSourceTransaction;
            ITransaction localTargetTransaction;
			// With one link on both sides and at most one transaction supplied, a single
			// transaction serves both sides. Example: with no transactions given, one is opened
			// from the target link with the target options. With only a target transaction given,
			// that one also serves the source. Two supplied transactions are always used as given.
			if(sourceLink.Equals(targetLink) && (sourceTransaction == null || targetTransaction == null))
			{
			    if (sourceTransaction == null && targetTransaction == null)
				{
				    localSourceTransaction = localTargetTransaction = targetLink.GetTransaction(targetOptions);
				}
				else
				{
                    ITransaction sharedTransaction = sourceTransaction != null ? sourceTransaction : targetTransaction;
                    localTargetTransaction = sharedTransaction;
                    localSourceTransaction = sharedTransaction;
				}
			}
			else
			{
			    // Each missing transaction is opened from its own link with its own combined
			    // options.
			    localSourceTransaction = (sourceTransaction != null ? sourceTransaction : sourceLink.GetTransaction(sourceOptions));
			    localTargetTransaction = (targetTransaction != null ? targetTransaction : targetLink.GetTransaction(targetOptions));
			}

			// Any exception triggers rollback; the finally commits only after success.
			var transactionsFailed = false;
			try
			{
                tableMapping.TransferRowSet(sourceOptions, targetOptions, localSourceTransaction, localTargetTransaction);
            }
			catch (IncorrectParameterizationException)
			{
				// Every catch clause below, the general one included, does the same thing: mark
				// the failure and rethrow the original exception with its stack trace intact.
				transactionsFailed = true;
				throw;
			}
			catch (ReadException)
			{
				transactionsFailed = true;
				throw;
			}
			catch (NamedResourceNotFoundException)
			{
				transactionsFailed = true;
				throw;
			}
			catch (SoldemexRuntimeException)
			{
				transactionsFailed = true;
				throw;
			}
			catch (System.Exception)
			{
				transactionsFailed = true;
				throw;
			}
			finally
			{
				if (!transactionsFailed)
				{
					try
					{
						// A caller-supplied transaction is left for the caller to commit, also when it
						// serves both sides. With a shared transaction, the commit on the source side
						// can come before the Closed check on the target.
						if (sourceTransaction == null && localSourceTransaction != targetTransaction)
						{
							localSourceTransaction.Commit();
						}
					}
					finally
					{
						// The target commit sits in a finally, so it still runs when the source
						// commit throws; that exception propagates afterwards.
						if (targetTransaction == null && localTargetTransaction != sourceTransaction)
							if (!localTargetTransaction.Closed)
								localTargetTransaction.Commit();
					}
				}
				else
				{
					// Rollback is attempted on both sides, including caller-supplied transactions,
					// and a transaction shared by both sides gets it twice. Rollback errors are
					// swallowed so that the exception from the transfer reaches the caller.
					var transactions = new[] { localSourceTransaction, localTargetTransaction };
					for (var i = 0; i < transactions.Length; i++)
					{
						try
						{
							transactions[i].Rollback();
						}
						catch (System.Exception)
						{
						}
					}
				}
			}
		}

		public void RegisterResourceLink(string name, IResourceLink link)
		{
            // An empty name is rejected. A link already registered under the name is closed before
            // the new one is added.
            if ("".Equals(name))
                throw new System.ArgumentException("Link name can not be empty");
            IResourceLink oldLink = _links.Get(name);
            if (oldLink != null)
                oldLink.Close();
            _links.Add(name, link);
		}

		public void Close()
		{
		    // A second Close does nothing. A link that throws while closing is skipped so the
		    // others still close, and mappings stay registered.
		    if (Closed)
		        return;

            System.Collections.Generic.IEnumerator<IResourceLink> i = _links.Values.GetEnumerator();
            while(i.MoveNext()) 
            {
                IResourceLink link = i.Current;
                try {
                    link.Close();
                }catch(System.Exception) {
                }
            }
            _isClosed = true;
		}

		public Mapping.ITableMapping RegisterMapping(string name, Mapping.ITableMapping mapping)
		{
            if ("".Equals(name))
                throw new System.ArgumentException("Mapping name can not be empty");
            return _mappings.Add(name, mapping);
		}

		public ICollection<string> RegisteredLinkNames
		{
			get
			{
			    // Read-only views of the names registered at the moment of the call.
			    return Collections.UnmodifiableCollection(_links.Keys);
			}
		}

        public ICollection<string> RegisteredMappingNames
        {
            get
            {
                return Collections.UnmodifiableCollection(_mappings.Keys);
            }
        }

        public bool Closed
        {
            get
            {
                return _isClosed;
            }
        }
	}
}
