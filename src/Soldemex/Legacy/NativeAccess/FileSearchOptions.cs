using System;

namespace Soldemex.Legacy.NativeAccess {
    /// <summary>  Search options for getting files from fndfile method or the file picking dialog.  </summary>

    [System.Flags]
    public enum FileSearchOptions
    {
        /// <summary>
        /// File = 0, so it can't be tested as a flag; it is what is left when Directory is not set.
        /// </summary>
        File = 0, Directory = 1, SortByName = 2, SortByDate = 4, Table = 8, FullPath = 16, ManagerFormat = 32
    }
}
