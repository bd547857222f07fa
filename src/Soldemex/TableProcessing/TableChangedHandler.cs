using System;
namespace Soldemex.TableProcessing
{
    /// <summary>
    /// Handler for a table change; the args hold the mode.
    /// </summary>
    [Serializable]
    public delegate void TableChangedHandler(object source, TableChangedEventArgs eventArgs);

    /// <summary>Describes the possible types of table changes. </summary>
    ///
    /// <seealso cref="TableChangedEventArgs"></seealso>    
    public enum TableChangeMode{
        /// <summary>Table structure has be changed. </summary>
        Structure,
        /// <summary>Table data has be changed. </summary>
        Contents,
        /// <summary>Table nether has be structure nor contents. </summary>
        Other
    }
}
