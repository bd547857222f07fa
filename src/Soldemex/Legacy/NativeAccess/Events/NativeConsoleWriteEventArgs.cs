/*
 * Holds one piece of engine console text together with its integer list class.
 */
using System;

namespace Soldemex.Legacy.NativeAccess.Events {
    /// <summary>
    /// Represents an event
    /// </summary>
    public class NativeConsoleWriteEventArgs : EventArgs {
        public string Text { get; internal set; }

        public int ListClass { get; internal set; }
    }
}
