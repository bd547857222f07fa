/*
 * Describes one named variable with its type, unit, current value and default value.
 */
using Soldemex.Util.Measure;
using System;

namespace GartaVia.Misc
{
    public interface IVariable
    {
        string Name { get; }
        string Description { get; }
        Type Type { get; }
        Unit Unit { get; }
        object Value { get; }
        object DefaultValue { get; }
    }
}
