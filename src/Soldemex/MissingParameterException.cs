/*
 * Defines a runtime exception that records the name of a missing required parameter and exposes it
 * read-only through ParamName.
 */
namespace Soldemex {
	using Soldemex.Legacy.NativeAccess;
	
	/// <summary>
	/// Exception thrown when a required parameter is missing.
	/// </summary>
	[System.Serializable]
    public class MissingParameterException : SoldemexRuntimeException {
        private readonly string _paramName;

        /// <summary>
        /// Calls the base constructor without a message, so only the parameter name is kept.
        /// </summary>
        public MissingParameterException(string paramName) {
            _paramName = paramName;
        }

        public MissingParameterException(string paramName, string message) : base(message) {
            _paramName = paramName;
        }

        public string ParamName {
            get { return _paramName; }
        }
    }
}
