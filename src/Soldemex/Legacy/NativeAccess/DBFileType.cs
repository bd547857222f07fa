namespace Soldemex.Legacy.NativeAccess {
    /// <summary>
    /// Database units passed to DB.Filename.
    /// </summary>
    public static class DBFileType
    {
        /// <summary>
        /// The project database file.
        /// </summary>
        public const int RU_FILE_PROJECT = 1;
    }
}
