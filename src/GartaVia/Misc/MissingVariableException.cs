/*
 * Defines the SoldemexRuntimeException subtype that NVariable throws when a name has no row in its
 * table. The four constructors pass message and cause to the base class.
 */
using System;

namespace GartaVia.Misc
{
    [Serializable]
    public class MissingVariableException : SoldemexRuntimeException
    {
        private const long serialVersionUID = -6206702878579219359L;

        public MissingVariableException()
        {
        }

        public MissingVariableException(string message, Exception cause) : base(message, cause)
        {
        }

        public MissingVariableException(string message) : base(message)
        {
        }

        public MissingVariableException(Exception cause) : base(cause)
        {
        }
    }
}
