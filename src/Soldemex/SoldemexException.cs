namespace Soldemex
{
using System;

	// Must not throw serializable, otherwise .NET Remoting demands MemberAccessPermission
	public class SoldemexException : ApplicationException
	{
		public SoldemexException()
			: base()
		{
		}

		public SoldemexException( String message ) : base( message )
		{}

		public SoldemexException( Exception cause ) : this( " Soldemex Exception ", cause )
		{}

		public SoldemexException( String message, Exception cause ) : base( message, cause )
		{}
	}// SoldemexException
}
