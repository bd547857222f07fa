/*
 * Table-transfer exception for a lookup by name that found nothing. It can carry the option key
 * that was queried, the name asked for and the object that searched, and the shorter constructors
 * leave these null.
 */
namespace GartaVia.Tableprocessing.Transfer
{
	public class NamedResourceNotFoundException : TableTransferException
	{
		private readonly string _queriedResource;

		private readonly string _name;

		private readonly object _source;

		/// <summary>
		/// TransferManager passes LINK_NAME, the link name and itself for a missing link. For a
		/// missing mapping it passes only the message, so Key, Name and Source are null.
		/// </summary>
		public NamedResourceNotFoundException(string message, string resourceKey, string name, object source) : base(message)
		{
		    _queriedResource = resourceKey;
		    _name = name;
		    _source = source;
		}

		public NamedResourceNotFoundException(string message, string resourceKey, string name) : this(message, resourceKey, name, null)
		{
		}

		public NamedResourceNotFoundException(string message) : this(message, null, null, null)
		{
		}

	    public string Key
	    {
	        get { return _queriedResource; }
	    }

	    public string Name
	    {
	        get { return _name; }
	    }

	    public object Source
	    {
	        get { return _source; }
	    }
	}
}
