using System;

namespace Soldemex.Util.Sql
{
    /// <summary>
    /// Describes one column of a table: its name, value type and whether it belongs to the key.
    /// </summary>
    public class Column
    {
        private readonly String _name;
        private readonly Type _type;
        private readonly bool _key;

        public Column(String name, Type type, bool key)
        {
            _name = name;
            _type = type;
            _key = key;
        }

        public Column(String name, Type type) : this(name, type, false)
        {
        }

        public String Name
        {
            get { return _name; }
        }

        public Type Type
        {
            get { return _type; }
        }

        public bool Key
        {
            get { return _key; }
        }
    }
}
