/*
 * Connects the transfer framework to a relational database over ODBC. The TransferOptions setter
 * normalizes link-level options and remembers the credentials, driver class and connection string.
 * GetTransaction and the Connection property then open a new OdbcConnection through GetConnection.
 * The stored options are combined with the static defaults.
 */
using System;
using System.Data;
using System.Data.Odbc;
using C5;
using Soldemex.Util;

namespace GartaVia.Tableprocessing.Transfer.Link.Rdbms
{
	public class RdbmsLink : ResourceLinkSkeletonImpl
	{
		public const string USERNAME = "username";
		public const string PASSWORD = "password";
		public const string DRIVER_CLASS = "driver-class";
		public const string JDBC_CONNECTION_URL = "connection-url";
		public const string SCHEMA_NAME = "schema";
		public const string BATCH_MODE = "batch-mode";
		public const string TRANSACTION_ISOLATION = "transaction-isolation";
		public const string CONVERT_NULL_STR_ON_WRITE = "convert-null-strings-on-write";
		public const string SQL_QUERY = "sql-query";
		public const string WHERE_CLAUSE = "where-clause";
		public const string ORDER_BY_CLAUSE = "order-by-clause";

		/// <summary>
		/// Defaults: batch mode on, ReadCommitted isolation stored as its int value, and
		/// null-string conversion on write enabled.
		/// </summary>
		private static readonly IDictionary<String, Object> DEFAULT_OPTIONS;

		static RdbmsLink()
		{
			var opts = new HashDictionary<String, Object>();
			opts.Add(BATCH_MODE, true);
			opts.Add(TRANSACTION_ISOLATION, (int)IsolationLevel.ReadCommitted);
			opts.Add(CONVERT_NULL_STR_ON_WRITE, true);
			DEFAULT_OPTIONS = Collections.UnmodifiableDictionary(opts);
		}


		private IDictionary<string, object> _transferOptions;

		private String _username;
		private String _password;
		private String _driverClassName;
		private String _jdbcConnectionURL;

		private int _transactionIsolation;

		private OdbcConnection _activeConnection;


		public RdbmsLink()
		{
			_activeConnection = null;
			_jdbcConnectionURL = null;
			_driverClassName = null;
			_password = null;
			_username = null;
		}

		public override bool SupportsCompoundKeys
		{
			get { throw new NotSupportedException("Not implemented yet"); }
		}

		public override IDictionary<String, Object> TransferOptions
		{

			get
			{
				return _transferOptions;
			}

			// Works on a copy, so the caller's map is never changed; the literal schema name
			// "none" becomes a null schema.
			set
			{
				var tOpts = new HashDictionary<String, Object>(value);
				var s = (String)tOpts.Get(SCHEMA_NAME);
				if ("none".Equals(s))
					tOpts[SCHEMA_NAME] = null;
				_username = tOpts.Get(USERNAME)?.ToString();
				_password = tOpts.Get(PASSWORD)?.ToString();
				_driverClassName = (String)tOpts.Get(DRIVER_CLASS);
				_jdbcConnectionURL = (String)tOpts.Get(JDBC_CONNECTION_URL);

				// Isolation accepts an int directly, or one of NONE, READ_UNCOMMITTED,
				// READ_COMMITTED, REPEATABLE_READ or SERIALIZABLE in any case. Anything else, such
				// as an absent value or the string "SNAPSHOT", falls back to ReadCommitted.
				var ti = tOpts.Get(TRANSACTION_ISOLATION);
				if (ti is int)
				{
					_transactionIsolation = (int)ti;
				}
				else
				{
					_transactionIsolation = (int)DEFAULT_OPTIONS.Get(TRANSACTION_ISOLATION);
					if (ti is String)
					{
						var tiStr = (String)ti;
						if ("NONE".Equals(tiStr, StringComparison.InvariantCultureIgnoreCase))
						{
							_transactionIsolation = (int)IsolationLevel.Unspecified;
						}
						else if ("READ_UNCOMMITTED".Equals(tiStr, StringComparison.InvariantCultureIgnoreCase))
						{
							_transactionIsolation = (int)IsolationLevel.ReadUncommitted;
						}
						else if ("READ_COMMITTED".Equals(tiStr, StringComparison.InvariantCultureIgnoreCase))
						{
							_transactionIsolation = (int)IsolationLevel.ReadCommitted;
						}
						else if ("REPEATABLE_READ".Equals(tiStr, StringComparison.InvariantCultureIgnoreCase))
						{
							_transactionIsolation = (int)IsolationLevel.RepeatableRead;
						}
						else if ("SERIALIZABLE".Equals(tiStr, StringComparison.InvariantCultureIgnoreCase))
						{
							_transactionIsolation = (int)IsolationLevel.Serializable;
						}
					}
				}
				// The normalized int is written back so later readers, such as Connection, can
				// unbox it directly.
				tOpts[TRANSACTION_ISOLATION] = _transactionIsolation;

				// The stored view combines the normalized options with DEFAULT_OPTIONS in a
				// PiledMap and is wrapped read-only.
				_transferOptions = Collections.UnmodifiableDictionary<string, object>(new PiledMap<string, object>(tOpts, DEFAULT_OPTIONS));

				try
				{
					// Resolves the driver class name at configuration time; a TypeLoadException is
					// rethrown as SoldemexRuntimeException naming the class.
					if (_driverClassName != null) Type.GetType(_driverClassName);
				}
				catch (TypeLoadException ex)
				{
					throw new SoldemexRuntimeException("Could not load driver class " + _driverClassName, ex);
				}
			}
		}

		/// <summary>
		/// Opens a new connection per transaction from the request parameters alone, not from the
		/// stored link options. TRANSACTION_ISOLATION must be present in paras as an int, or the
		/// unboxing cast throws. The driver class is resolved again only when it differs from the
		/// configured one.
		/// </summary>
		public override ITransaction GetTransaction(IDictionary<String, Object> paras)
		{
			var driverClassName = (String)paras.Get(DRIVER_CLASS);
			try
			{
				if ((driverClassName != null) && !driverClassName.Equals(this._driverClassName))
					Type.GetType(driverClassName);
			}
			catch (TypeLoadException ex)
			{
				throw new SoldemexRuntimeException("Could not load driver class " + driverClassName, ex);
			}

			var username = paras.Get(USERNAME)?.ToString();
			var passwd = paras.Get(PASSWORD)?.ToString();
			var connectionUrl = (String)paras.Get(JDBC_CONNECTION_URL);
			int transactionIsolation = (int)paras.Get(TRANSACTION_ISOLATION);
			var conn = GetConnection(username, passwd, connectionUrl, transactionIsolation);
			return new RdbmsTransaction(this, conn, paras);
		}

		/// <summary>
		/// Closes only a connection that is set and not already closed; ODBC errors while closing
		/// are ignored.
		/// </summary>
		public override void Close()
		{
			try
			{
				if (_activeConnection != null && !_activeConnection.State.Equals(ConnectionState.Closed))
					_activeConnection.Close();
			}
			catch (OdbcException)
			{
			}
		}



		/// <summary>
		/// Opens a fresh connection from the stored options on each access, so the TransferOptions
		/// setter must have run first.
		/// </summary>
		internal OdbcConnection Connection
		{
			get
			{
				var opts = TransferOptions;
				return GetConnection(opts.Get(USERNAME)?.ToString(),
										 opts.Get(PASSWORD)?.ToString(),
										 (String)opts.Get(JDBC_CONNECTION_URL),
										 (int)opts.Get(TRANSACTION_ISOLATION));
			}
		}


		/// <summary>
		/// The connection URL is used as an ODBC connection string. User name and password must
		/// come as a pair, so ("u", null) throws, while (null, null) leaves credentials to the
		/// string itself. When given, they are set as Uid and Pwd over any values in the string.
		/// The connection is returned already open, and the caller is responsible for closing it.
		/// </summary>
		internal OdbcConnection GetConnection(String userName,
											 String passwd,
											 String connectionUrl,
											 int transactionIsolation)
		{
			if (userName == null && passwd != null || userName != null && passwd == null)
				throw new SoldemexRuntimeException("Either give both user name and password or neither");
			if (connectionUrl == null) throw new SoldemexRuntimeException("Can not open a connection without a valid connection url");

			var builder = new OdbcConnectionStringBuilder(connectionUrl);
			if (userName != null)
			{
				builder["Uid"] = userName;
				builder["Pwd"] = passwd;
			}
			var conn = new OdbcConnection(builder.ConnectionString);
			conn.Open();
			return conn;
		}

		private static bool ObjectEquals(object o1, object o2)
		{
			if (o1 == o2) return true;
			if (o1 == null) return false;
			return o1.Equals(o2);
		}
	}
}
