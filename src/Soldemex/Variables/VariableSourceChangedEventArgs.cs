/*
 * Declares the source-change callback; its actions match the first seven collection actions, in
 * order.
 */
using System;

namespace Soldemex.Variables
{
    [Serializable]
    public delegate void VariableSourceChangedHandler(VariableSourceChangedArgs args);

    public enum VariableSourceChangeActions { None, Refresh, ModifyVariable, AddVariable, RemoveVariable, AddProperty, RemoveProperty }

}
