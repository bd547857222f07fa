using System;

namespace GartaVia.Tableprocessing
{

    /// <summary>
    /// Thrown to indicate that an index of some sort (such as to an array,
    /// to a string, or to a vector) is out of range.
    /// <p>
    /// Applications can subclass this class to indicate similar exceptions.
    /// 
    /// </summary>
    [Serializable]
    public class IndexOutOfBoundsException : SoldemexRuntimeException
    {
        /// <summary>
        /// Constructs an IndexOutOfBoundsException class with the
        /// specified detail message.
        /// 
        /// </summary>
        /// <param name="message">A String describing the exception.
        /// 
        /// </param>
        public IndexOutOfBoundsException(String message) : base(message)
        {
        }

        /// <summary>
        /// Wraps a cause with no message of its own.
        /// </summary>
        public IndexOutOfBoundsException(Exception cause) : base(cause)
        {
        }

        /// <summary>
        /// Keeps both a message and the wrapped cause.
        /// </summary>
        public IndexOutOfBoundsException(String message, Exception cause) : base(message, cause)
        {
        }
    }
}
