using System;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Tableprocessing {


    /// <summary> Interface for table builder objects.
    /// <p> The table builder is a tool for building tables using a simplified interface. Unlike
    /// the table itself, the table builder allows you to modify its expression, name and prefix
    /// when you are building it. At the final stage the user should create the table.
    /// The table builder is usually used in context with the class TableCreator.   </p>
    /// </summary>
    ///
    /// <seealso cref="Soldemex.TableProcessing.TableCreator"/>

    public enum  ColumnType {
        /// <summary>
        /// Explicit codes matching the int overload of AddColumn.
        /// </summary>
        INTEGER = 1, REAL = 2, STRING = 3
    }

    /// <summary>
    /// Collects a name, a prefix and columns before Create builds the NTable; check Creatable
    /// first.
    /// </summary>
    public interface ITableBuilder {

        /// <summary> The table name.  </summary>

        ///   <value> table name.  </value>        
        string Name { get;  set; }

        /// <summary>  The prefix which is used when generating a default column name. </summary>       
        ///   <value>  The prefix.  </value>
        string Prefix { get; set; }

        /// <summary> Tests if this instance is creatable. </summary>
        ///   <value>
        /// 	<c>true</c> if this instance is creatable; otherwise, <c>false</c>.
        ///   </value>
        bool Creatable { get; }

        /// <summary> Creates a NTable. </summary>       
        NTable Create();

        /// <summary> Adds a new column. </summary>
        /// <param name="name"> Column name.</param>
        /// <param name="type"> Column type.</param>
        void AddColumn(string name, int type);

        /// <summary> Adds the column. </summary>
        /// <param name="name"> Column name.</param>
        /// <param name="type"> Column type.</param>
        /// <param name="isKey"> If if is true then the new column will belong to key.</param>
        void AddColumn(string name, Type type, bool isKey);
    }
}
