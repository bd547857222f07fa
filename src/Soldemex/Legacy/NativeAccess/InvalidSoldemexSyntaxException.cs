using System;

namespace Soldemex.Legacy.NativeAccess {
    /// <summary>
    ///  exception is thrown when a given variable is not properly
    ///  declared.
    /// </summary>
    [Serializable]
    public class InvalidSoldemexSyntaxException : Exception {
        /// <summary>
        /// Unused by .NET serialization.
        /// </summary>
        private const long SERIAL_VERSION_UID = 1L; 

        public InvalidSoldemexSyntaxException() {
    	    //Default constructor
    	}

        public InvalidSoldemexSyntaxException(String message) : base(message) {
        }

        /// <summary>
        /// The message is empty here, so Message carries no detail; the cause holds the detail.
        /// </summary>
        public InvalidSoldemexSyntaxException(Exception cause) : base("", cause) {
        }

        public InvalidSoldemexSyntaxException(String message, Exception cause) : base(message, cause) {
        }
    }
}
