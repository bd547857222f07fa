/*
 * Represents one variable as a handle that forwards to its owning collection, passing the
 * variable's name with each call for the indexer, value conversion, default check and property
 * edits. The stored name and a local property dictionary change only through the internal methods,
 * while the public Name setter asks the owner to rename instead of assigning the field.
 */
using System;
using System.Collections.Generic;

using Soldemex;
using Soldemex.Utils;
using Soldemex.Variables.Sources;

namespace Soldemex.Variables
{
    public class Variable
    {
        private VariableCollection _owner;

        private string _name;
        /// <summary>
        /// Local store behind PropertiesCount and PropertyNames; the indexer does not read it.
        /// </summary>
        private IDictionary<String,Object> _properties;

        public Variable(VariableCollection owner, string name)
        {
            _owner = owner;
            _name = name;
            _properties = new Dictionary<string, object>();
        }

        public VariableCollection Owner
        {
            get
            {
                return _owner;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Does not assign _name; the stored name changes only when ChangeVariableName is
                // called.
                Owner.RenameVariable(Name, value);
            }
        }

        public Type Type
        {
            get
            {
                // Runtime type of the converted value, or null when that value is null.
                var val = Value;
                if (val == null)
                {
                    return null;
                }
                return Value.GetType();
            }
        }

        public object Value
        {
            get
            {
                //Variable must have "TYPE" and "VALUE" properties
                return Owner.ConvertFromVariable(this[Owner.VariableValuePropertyName], this[Owner.VariableTypePropertyName]);
            }
            // The TYPE property is read first so that the owner can format the value for it.
            set
            {
                //Variable must have "TYPE" and "VALUE" properties
                this[Owner.VariableValuePropertyName] = Owner.ConvertToVariable(value, this[Owner.VariableTypePropertyName]);
            }
        }

        public bool HasDefaultValue
        {
            get
            {
                return Owner.HasDefaultValue(Name);
            }
        }

        public object this[string propertyName]
        {
            get
            {
                return Owner.GetPropertyValue(Name, propertyName);
            }
            set
            {
                Owner.SetPropertyValue(Name, propertyName, value);
            }
        }

        public int PropertiesCount
        {
            get
            {
                return _properties.Count;
            }
        }

        public IList<String> PropertyNames
        {
            get
            {
                // A copy of the local keys, so changes to the result do not affect the variable.
                return (new List<String>(_properties.Keys)).ToArray();
            }
        }

        public void RenameProperty(string oldName, string newName)
        {
            Owner.RenameProperty(Name, oldName, newName);
        }

        public void AddProperty(string propertyName)
        {
            Owner.AddProperty(Name, propertyName);
        }

        public void DeleteProperty(string propertyName)
        {
            Owner.DeleteProperty(Name, propertyName);        
        }

        internal object GetPropertyValue(string propertyName)
        {
            // A missing property gives null rather than throwing.
            if (!_properties.ContainsKey(propertyName))
            {
                return null;
            }
            return _properties[propertyName];
        }

        internal void SetPropertyValue(string propertyName, object propertyValue)
        {
            _properties[propertyName] = propertyValue;
        }

        internal void RemoveProperty(string propertyName)
        {
            if (_properties.ContainsKey(propertyName))
            {
                _properties.Remove(propertyName);
            }
        }

        internal void ChangeVariableName(string name)
        {
            _name = name;
        }

        internal void ChangePropertyName(string oldName, string newName)
        {
            // Throws if oldName is absent or newName already exists; otherwise the value moves to
            // the new key unchanged.
            var val = _properties[oldName];
            _properties.Remove(oldName);
            _properties.Add(newName, val);
        }
    }
}
