/*
 * Declares the rename callback carrying old and new names, tagged by what was renamed.
 */
using System;

namespace Soldemex.Variables
{
    [Serializable]
    public delegate void VariableSourceNamesChangedHandler(VariableSourceNamesChangeType nameType, String oldName, String newName);

    public enum VariableSourceNamesChangeType { Source, Variable, Property }

}
