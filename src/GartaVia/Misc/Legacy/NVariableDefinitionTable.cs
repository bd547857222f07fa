/*
 * Reads a whole variable-definition table from a project version into a dictionary keyed by each
 * row's key column value. Every access of Variables rebuilds the dictionary and converts VALUE
 * according to the row's TYPE code. A table the project does not have gives an empty dictionary.
 */
using System;
using C5;
using ILOG.J2CsMapping.Util;
using GartaVia.Project;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Misc.Legacy
{
    /// <summary>
    /// A variable definition table stored in a project version.
    /// </summary>
    public class NVariableDefinitionTable : IVariableDefinitionTable
    {
        private string _name;

        private IProjectVersion _project;

        public NVariableDefinitionTable(IProjectVersion pv, string name)
        {
            // The name is normalised to trimmed upper case, so " vardef " and "VARDEF" look up the
            // same table.
            _name = name.Trim().ToUpper();
            _project = pv;
        }

        public virtual IDictionary<string, object> Variables
        {
            get
            {
                IDictionary<string, object> variables = new HashDictionary<string, object>();
                NTable table = _project.GetTable(_name);
                if (table != null)
                {
                    NStringColumn keyColumn = table.Columns.Key;
                    string[] ids = CollectionConvertor.ToC5<string>(keyColumn.GetValues()).ToArray();
                    foreach (string id in ids)
                    {
                        IDictionary<string, object> row = table.GetRow(id);
                        // GetStringValue throws SoldemexRuntimeException, naming the table, when
                        // the TYPE or VALUE column is null in a row.
                        string type = GetStringValue(row, "TYPE");
                        type = type.Trim();
                        string value = GetStringValue(row, "VALUE");
                        if (type.Equals("N", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Same rule as NVariable: "1.5" becomes a double and "7" an int.
                            // Unlike NVariable, an empty value is not mapped to null; int.Parse
                            // throws FormatException, which propagates.
                            if (value.Contains("."))
                            {
                                double d = double.Parse(value, NumberFormatProvider.NumberFormat);
                                variables.Add(id, d);
                            }
                            else
                            {
                                int? i = int.Parse(value);
                                variables.Add(id, i);
                            }
                        }
                        else
                        {
                            if (type.Equals("S", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Plain S values are upper-cased while S NAME values keep their
                                // case; rows with any other code are left out.
                                variables.Add(id, value.ToUpper());
                            }
                            if (type.Equals("S NAME", StringComparison.InvariantCultureIgnoreCase))
                            {
                                variables.Add(id, value);
                            }
                        }
                    }
                }
                return variables;
            }
        }

        private string GetStringValue(IDictionary<string, object> row, string colName)
        {
            object value = row.Get(colName);
            if (value == null)
                throw new SoldemexRuntimeException("Invalid vardef-table. Column " + colName + " missing in " + _name);
            return (string) value;
        }
    }
}
