/*
 * Declares the callback for variable-collection changes, the kinds of change, and whether a change
 * flows from or to the source.
 */
using System;

namespace Soldemex.Variables
{
    [Serializable]
    public delegate void VariableCollectionChangedHandler(VariableCollectionChangedArgs args);
    
    public enum VariableCollectionChangeActions { None, Refresh, ModifyVariable, AddVariable, RemoveVariable, AddProperty, RemoveProperty, RenameSource, RenameVariable, RenameProperty }

    public enum VariableCollectionChangedDirection { FromSource, ToSource }

}
