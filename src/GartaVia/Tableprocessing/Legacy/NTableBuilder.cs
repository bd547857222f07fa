/*
 * Collects a table name, prefix and column definitions, then creates the native table in one step.
 * Create writes the upper-cased column names and type letters into a temporary description and
 * passes them with the key column name to TP.NEW. It then removes the description and returns the
 * table as fetched from the owning project version. A name given with a prefix is split into
 * prefix and name. Column types are the codes 1, 2, 3 and KEY_COLUMN; names must differ and at
 * most one key column is allowed.
 */
using System.Collections.Generic;
using System;
using GartaVia.Project.Legacy;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.TableProcessing.Legacy;
using GartaVia.Tableprocessing;

//do not add TablePrerapation here!!!

namespace GartaVia.Tableprocessing.Legacy
{
	/// <summary>
	/// Use this object to create Soldemex Datatables.
	/// Set table name. Use <see cref="DEFAULT_TABLE_PREFIX"/> as default
	/// Set table Prefix. Add column information <see cref="AddColumn(String, int)"/>
	/// Check whether native table creation can be performed with <see cref="Creatable"/>
	/// Call <see cref="NTableBuilder.Create"/>
	/// </summary>
    public class NTableBuilder : ITableBuilder
    {
        /// <summary>
        /// Type code for a string column that is also the table key; AddColumn(String, Type, bool)
        /// maps int to 1, double to 2 and string to 3.
        /// </summary>
        public const int KEY_COLUMN = 4;

        /// <summary>
        /// Prefix used until Name or Prefix supplies another; setting Prefix to null restores it.
        /// </summary>
        public const String DEFAULT_TABLE_PREFIX = "TAB";

        /// <summary>
        /// Actual name of the table. Name of table excluding prefix.
        /// </summary>
        private String _name;

        /// <summary>
        /// Prefix of the table. Prefix belonging to filetype of table.
        /// </summary>
        private String _prefix;

        /// <summary>
        /// Contains <see cref="NTableBuilder.ColumnEmbryo"/> pool
        /// </summary>
        private readonly C5.IList<Object> _columns;
		
		/// <summary>
		/// Project version that Create asks for the new table once it exists.
		/// </summary>
		private readonly NProjectVersion _ownerVersion;
		
		
		public NTableBuilder(NProjectVersion owner)
		{
			_columns = new C5.ArrayList<Object>();
			_prefix = DEFAULT_TABLE_PREFIX;
			_ownerVersion = owner;
		}

        /// <summary>
        /// A value with a prefix replaces both name and prefix; otherwise only the name changes and
        /// the current prefix stays.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (NTable.ContainsPrefix(value))
                {
                    _name = NTable.ExtractActualName(value);
                    _prefix = NTable.ExtractPrefix(value);
                }
                else
                {
                    _name = value;
                }
            }
        }

        public virtual string Prefix
        {
            get
            {
                return _prefix;
            }
            set
            {
                if (value != null)
                    _prefix = value;
                else
                    _prefix = DEFAULT_TABLE_PREFIX;
            }
        }

		/// <summary>
		/// Needs a name, at least one column, and a zero result from TP.Tabref for prefix, '*' and
		/// name.
		/// </summary>
		public virtual bool Creatable
		{
			get
			{
				bool creatable = _name != null && _columns.Count > 0;
				creatable = creatable && (0 == TP.Tabref (_prefix+"*"+_name));
				return creatable;
			}
		}

        public virtual NTable Create()
        {
            if (!Creatable) throw new System.InvalidOperationException("Can not create a table - builder in illegal state.");

            // A '*' is appended only when missing: "TAB" gives "TAB*", and with name "beams" the
            // full name is "TAB*BEAMS".
            String fileType = _prefix + ((_prefix.EndsWith("*")) ? "" : "*");

			string fullyQualifiedName = (fileType + _name).ToUpper ();
			
			// A second check on the upper-cased full name against tables already held in runtime
			// memory.
			if (TPExt.IsTableInRuntimeMemory (fullyQualifiedName)) throw new SoldemexRuntimeException ("Cannot create Table. Table with name "+ fullyQualifiedName + " already exists in runtime memory");

            // Stays empty when no KEY_COLUMN column was added.
            String key = "";
            NDescription description = NDescription.Create();
            try
            {
                // Records 1 and 2 stay index-aligned, because each loop pass adds exactly one name
                // and one type.
                NStringRecord names = description.CreateStringRecord(1);
                NStringRecord types = description.CreateStringRecord(2);

				foreach(ColumnEmbryo ce in _columns)
                {
                    names.Add(ce._name.ToUpper());
                    switch (ce._type)
                    {

                        case 1:
                            types.Add("I");
                            break;
                        case 2:
                            types.Add("R");
                            break;
                        // The key column is stored as a character column, and its name becomes the
                        // key argument.
                        case KEY_COLUMN:
                            key = ce._name.ToUpper();
                            types.Add("C");
                            break;
                        case 3:
                            types.Add("C");
                            break;
                        default:
                            throw new System.ArgumentException("Unsupported column type constant " + ce._type);
                    }
                }
                TP.NEW(fullyQualifiedName, key, names.SoldemexPointer, types.SoldemexPointer, "A");
            }
            finally
            {
				// Runs whether TP.NEW succeeds or throws, so the temporary description is always
				// removed.
				if (description != null)
					description.Remove();
            }
            return _ownerVersion.GetTable(fullyQualifiedName);
        }


        /// <summary>
        /// Duplicate names are found with exact, case-sensitive Equals. A rejected call leaves the
        /// column list unchanged.
        /// </summary>
        public virtual void AddColumn(String name, int type)
        {
            if (name == null) 
				throw new System.ArgumentException("Null is not a valid col name");

			foreach(ColumnEmbryo cemb in _columns)
			{
				if (cemb._name.Equals(name)) throw new System.ArgumentException("A column named " + name + "already exists");
				if (cemb._type == KEY_COLUMN && type == KEY_COLUMN)
                	throw new System.ArgumentException("A key column already exists");
			}

            switch (type)
            {
                case 1:
                case 2:
                case 3:
                case KEY_COLUMN:
                    break;
                default:
                    throw new System.ArgumentException("Unsupported column type constant " + type);
            }
            _columns.Add(new ColumnEmbryo(name, type));
        }

        /// <summary>
        /// isKey matters only for strings. An int or double column is never a key, and any other
        /// type throws.
        /// </summary>
        public virtual void AddColumn(String name, Type type, bool isKey)
        {
            int theType;
            if (type.Equals(typeof(System.String)))
            {
                theType = isKey ? KEY_COLUMN : 3;
            }
            else if (type.Equals(typeof(int)))
            {
                theType = 1;
            }
            else if (type.Equals(typeof(double)))
            {
                theType = 2;
            }
            else
            {
                throw new System.ArgumentException("Unsupported col type " + type.FullName);
            }
            AddColumn(name, theType);
        }

        /// <summary>
        /// Holds the name and type code exactly as AddColumn accepted them until Create reads them.
        /// </summary>
        private class ColumnEmbryo
        {
            internal String _name;
            internal int _type;
            internal ColumnEmbryo(String name, int type)
            {
                _name = name;
                _type = type;
            }
        }
    }
}
