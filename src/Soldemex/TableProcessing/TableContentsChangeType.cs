namespace Soldemex.TableProcessing
{
    /// <summary>
    /// owner class interfaces for the table notifier
    /// </summary>
    public enum TableContentsChangeType {
        /// <summary>
        /// Codes are 190000 plus the event number: 190007 for Change and 190010 for AddLine.
        /// </summary>
        Change = 1900 * 100 + 7,
        Update = 1900 * 100 + 8,
        AddLine = 1900 * 100 + 10,
        DelLine = 1900 * 100 + 11,
    }
}
