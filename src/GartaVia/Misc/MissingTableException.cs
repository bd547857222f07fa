/*
 * Defines the SoldemexRuntimeException subtype for a missing table. Its four constructors pass an
 * optional message and cause straight to the base class.
 */
using System;

namespace GartaVia.Misc
{
    [Serializable]
    public class MissingTableException : SoldemexRuntimeException
    {
        private const long serialVersionUID = -4768758897758190859L;

        public MissingTableException()
        {
        }

        public MissingTableException(string message, Exception cause) : base(message, cause)
        {
        }

        public MissingTableException(string message) : base(message)
        {
        }

        public MissingTableException(Exception cause) : base(cause)
        {
        }
    }
}
