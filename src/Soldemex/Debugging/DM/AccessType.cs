using System;

namespace Soldemex.Debugging.DM
{
    /// <summary>
    /// Describes how data is accessed 
    /// </summary>
    [System.Flags]
    public enum AccessType {
        /// <summary>
        /// Flags: combine with bitwise OR, for example READ|WRITE = 3.
        /// </summary>
        NONE = 0, READ = 1, WRITE = 2, DELETE = 4
    }
}
