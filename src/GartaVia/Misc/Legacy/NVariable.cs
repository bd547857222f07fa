/*
 * Wraps one row of a variable-definition table, fetched by name at construction. DES is read as
 * the description, TYPE as a type code, and VALUE as text converted according to that code. Value
 * depends on Type, and ToString depends on both. Unit and DefaultValue throw
 * NotSupportedException.
 */
using System;
using System.Text;
using C5;
using ILOG.J2CsMapping.Util;
using Soldemex.TableProcessing.Legacy;
using Soldemex.Util;
using Soldemex.Util.Measure;

namespace GartaVia.Misc.Legacy
{
    /// <summary>
    /// A variable read from a row of a VARDEF table.
    /// </summary>
    public class NVariable : IVariable
    {
        private readonly string _name;

        private readonly IDictionary<string, object> _row;

        private readonly NTable _table;

        internal NVariable(NTable table, string name)
        {
            // The row is read once here, so an unknown name fails construction with
            // MissingVariableException instead of failing on a later property access.
            _row = table.GetRow(name);
            if (_row == null)
                throw new MissingVariableException("Variable " + name + " not found from VARDEF table " + table.Name);
            _table = table;
            _name = name;
        }

        public virtual string Name
        {
            get
            {
                return _name;
            }
        }

        public virtual string Description
        {
            get
            {
                return (string) _row.Get("DES");
            }
        }

        public virtual System.Type Type
        {
            get
            {
                // The code is trimmed and compared ignoring case; S and S NAME both map to string.
                string type = ((string) _row.Get("TYPE")).Trim();
                if (type.Equals("S", StringComparison.InvariantCultureIgnoreCase))
                    return typeof(string);
                if (type.Equals("S NAME", StringComparison.InvariantCultureIgnoreCase))
                    return typeof(string);
                // Numeric variables report object because Value can produce either an int or a
                // double.
                if (type.Equals("N", StringComparison.InvariantCultureIgnoreCase))
                    return typeof(object);
                // Any other code gives null, which Value turns into a SoldemexRuntimeException.
                return null;
            }
        }

        public virtual Unit Unit
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual object Value
        {
            get
            {
                System.Type type = Type;
                if (type == null)
                    throw new SoldemexRuntimeException("Type of the variable " + _name + " is undefined in " + _table.Name);
                string value = ((string) _row.Get("VALUE")).Trim();
                if (type.Equals(typeof(string)))
                    return value;
                if (type.Equals(typeof(object)))
                {
                    // An empty numeric value yields null rather than zero.
                    if (StringUtils.IsEmpty(value))
                        return null;
                    try
                    {
                        // A decimal point chooses the type: "2.5" becomes the double 2.5 and "3"
                        // the int 3. Doubles parse with NumberFormatProvider.NumberFormat, while
                        // int.Parse uses the current culture.
                        if (value.Contains("."))
                            return double.Parse(value, NumberFormatProvider.NumberFormat);
                        return int.Parse(value);
                    }
                    catch (FormatException e)
                    {
                        // A parse failure from either branch is rethrown with the variable and
                        // table names, keeping the FormatException as cause.
                        throw new InvalidOperationException("The value " + value + " in variable " + _name + " in " + _table.Name + " is not a valid numeric value", e);
                    }
                }
                throw new SoldemexRuntimeException("The type must always be defined");
            }
        }

        public virtual object DefaultValue
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Table : " + _table.Name + "\n");
            sb.Append("VarID : " + _name + "\n");
            sb.Append("Value : " + Value + "\n");
            // Value is read first, so an unknown type code throws there before Type.Name would be
            // reached.
            sb.Append("Type  : " + Type.Name + "\n");
            return sb.ToString();
        }
    }
}
