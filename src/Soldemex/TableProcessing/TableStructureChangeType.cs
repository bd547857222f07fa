namespace Soldemex.TableProcessing
{
    /// <summary> Describes the types of structure changes of tables.  </summary>
    public enum TableStructureChangeType {
        /// <summary>
        /// Same scheme: 190012 to 190014, which does not clash with the contents codes.
        /// </summary>
        NewColumn = 1900 * 100 + 12,
        ChgColumn = 1900 * 100 + 13,
        DelColumn = 1900 * 100 + 14
    }
}
