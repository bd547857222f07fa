/*
 * Key-based store of reference variables, each holding an untyped value, a description and a
 * queryable runtime type.
 */
using System;

namespace GartaVia.Referencesystem
{
    public interface IVariableSet
    {
        void AddVariable(string key, Object value, string Description);
        void RemoveVariable(string key);
        object GetValue(string key);
        void SetValue(string key, object value);
        string GetDescription(string key);
        Type GetType(string key);
    }
}
