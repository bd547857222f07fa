namespace Soldemex.Legacy.NativeAccess.Events {
    /// <summary>
    /// Represents an event
    /// </summary>
    public class NativeErrorEventArgs {
        /// <summary>
        /// The function name where the error occurred
        /// </summary>
        public string FunctionName { get; internal set; }

        /// <summary>
        /// Additional information, if any
        /// </summary>
        public string Info { get; internal set; }

        /// <summary>
        /// The error level
        /// </summary>
        public int Level { get; internal set; }

        /// <summary>
        /// The error code
        /// </summary>
        public int Code { get; internal set; }
    }
}
