/*
 * Base class for resource links with permissive defaults: reading, writing, keys and compound keys
 * all report true. Subclasses must implement GetTransaction and override TransferOptions to accept
 * options. The base getter returns a new empty map on every call, and the base setter throws
 * NotSupportedException.
 */
using System;
using System.Collections;
using C5;
using Soldemex.Util;
using Soldemex.Util.Sql;

namespace GartaVia.Tableprocessing.Transfer.Link
{

	public abstract class ResourceLinkSkeletonImpl : IResourceLink
	{
		private bool _isClosed;
		private bool _isInitialized;

		public abstract ITransaction GetTransaction(IDictionary<String, Object> paras);

		public ResourceLinkSkeletonImpl()
		{
			_isInitialized = false;
			_isClosed = false;
		}


		public virtual bool Closed
		{
			get { return _isClosed; }
		}

		public virtual bool CanBeRead
		{
			get { return true; }
		}

		public virtual bool CanBeWrittenTo
		{
			get { return true; }
		}

		public virtual bool SupportsKeys
		{
			get { return true; }
		}

		public virtual bool SupportsCompoundKeys
		{
			get { return true; }
		}

		/// <summary>
		/// Marks the link closed; an override that neither calls this nor overrides Closed leaves
		/// Closed at false.
		/// </summary>
		public virtual void Close()
		{
			_isClosed = true;
		}

		public virtual IDictionary<String, Object> TransferOptions
		{
			get { return new HashDictionary<String, Object>(); }
			set { throw new NotSupportedException("Not implemented yet"); }
		}
	}
}
