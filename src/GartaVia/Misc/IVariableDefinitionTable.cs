/*
 * Exposes a variable table's contents as a string-keyed dictionary of values.
 */
using C5;

namespace GartaVia.Misc
{
    public interface IVariableDefinitionTable
    {
        IDictionary<string, object> Variables { get; }
    }
}
