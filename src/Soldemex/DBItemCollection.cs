/*
 * Builds a bindable list of DBItem rows from a Legacy.NDescription and describes their columns to
 * data binding through ITypedList. LoadFromDescription turns each non-null record into a column
 * and each element position into one DBItem, built from alternating column-name and value pairs.
 * Column metadata lives in dictionaries keyed by the lower-cased column name, while
 * _availableProperties keeps the column order. The display-name, view and index methods adjust
 * that metadata, and GetItemProperties merges it with DBItem.DeclaredProperties into one
 * PropertyDescriptor per column. Metadata changes therefore show up only when a binder asks for
 * the properties again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Soldemex
{
    public class DBItemCollection : List<DBItem>, ITypedList
    {
        private Legacy.NDescription _description;
        /// <summary>
        /// Column keys in display order: lower-cased names, each present at most once.
        /// GetItemProperties emits descriptors in this order, and SetPropertyIndex swaps entries in
        /// it.
        /// </summary>
        private readonly List<string> _availableProperties = new List<string>();
        private readonly SortedDictionary<string, string> _propertiesDisplayName = new SortedDictionary<string, string>();
        /// <summary>
        /// Maps each lower-cased key to the cased name from DBItem.GetItemName. Descriptors and the
        /// declared-property lookup use the cased name.
        /// </summary>
        private readonly SortedDictionary<string, string> _propertiesNames = new SortedDictionary<string, string>();
        /// <summary>
        /// Element type per column. GetItemProperties falls back to string for keys that were added
        /// without a record.
        /// </summary>
        private readonly SortedDictionary<string, System.Type> _propertiesTypes = new SortedDictionary<string, System.Type>();
        /// <summary>
        /// Views registered per column. When a key is present here, its views replace the declared
        /// PropertyViewAttribute views in GetItemProperties.
        /// </summary>
        private readonly SortedDictionary<string, List<PropertyView>> _propertiesViews = new SortedDictionary<string, List<PropertyView>>();
        public DBItemCollection()
            : base()
        {
        }
        public DBItemCollection(IList<DBItem> list)
            : base(list)
        {
        }
        /// <summary>
        /// Fills the collection at once, the same as the default constructor followed by
        /// LoadFromDescription.
        /// </summary>
        public DBItemCollection(Legacy.NDescription description)
            : this()
        {
            LoadFromDescription(description);
        }
        /// <summary>
        /// Builds one row's constructor arguments. For each column in sorted key order it adds the
        /// name, then that record's value at index. For columns A and B with index 2 the result is
        /// { "A", A[2], "B", B[2] }.
        /// </summary>
        private object[] GetProperties(IDictionary<string, Legacy.NRecord> values, int index)
        {
            List<object> properties = new List<object>(values.Count);

            foreach (string key in values.Keys)
            {
                properties.Add(key);
                properties.Add(values[key][index]);
            }

            return properties.ToArray();
        }
        public void LoadFromDescription(Legacy.NDescription description)
        {
            _description = description;
            // Clears the rows and all metadata, including display names, views and order set
            // earlier. Those must be applied again after every reload.
            Clear();

            _availableProperties.Clear();
            _propertiesNames.Clear();
            _propertiesTypes.Clear();
            _propertiesDisplayName.Clear();
            _propertiesViews.Clear();

            // Sorted by cased name with the default string comparer. Row name/value pairs
            // therefore follow that sorted order, while column order in _availableProperties
            // follows description order.
            IDictionary<string, Legacy.NRecord> values = new SortedDictionary<string, Legacy.NRecord>();

            int count = 0;
            // Null records are skipped. The row count is the largest record Count, so records of 3
            // and 5 elements give five rows.
            foreach (Legacy.NRecord record in description)
            {
                if (record == null)
                {
                    continue;
                }

                count = System.Math.Max(count, record.Count);

                string name = DBItem.GetItemName(record.Number);
                string index = name.ToLowerInvariant();

                if (!_availableProperties.Contains(index))
                {
                    _availableProperties.Add(index);
                }

                // A later record that maps to the same lower-cased key overwrites the name and
                // type stored here.
                _propertiesNames[index] = name;
                _propertiesTypes[index] = record.ElementType;

                values[name] = record;
            }

            for (int i = 0; i < count; i++)
            {
                Add(new DBItem(GetProperties(values, i)));
            }
        }
        /// <summary>
        /// Setting metadata for a name that was never loaded adds it as a new last column.
        /// GetItemProperties then derives its cased name and gives it the string type.
        /// </summary>
        public void SetPropertyDisplayName(string name, string displayName)
        {
            name = name.ToLowerInvariant();
            if (!_availableProperties.Contains(name))
            {
                _availableProperties.Add(name);
            }

            _propertiesDisplayName[name] = displayName;
        }
        /// <summary>
        /// The record-number overloads map the number through DBItem.GetItemName and then behave
        /// like the name overloads.
        /// </summary>
        public void SetPropertyDisplayName(int recordNumber, string displayName)
        {
            SetPropertyDisplayName(DBItem.GetItemName(recordNumber), displayName);
        }

        public void AddPropertyView(string name, PropertyView view)
        {
            name = name.ToLowerInvariant();
            if (!_availableProperties.Contains(name))
            {
                _availableProperties.Add(name);
            }

            // Views for a column accumulate without duplicates, and GetItemProperties ORs them
            // into one flags value.
            if (!_propertiesViews.ContainsKey(name))
            {
                _propertiesViews[name] = new List<PropertyView>();
            }

            if (!_propertiesViews[name].Contains(view))
            {
                _propertiesViews[name].Add(view);
            }
        }
        public void AddPropertyView(int recordNumber, PropertyView view)
        {
            AddPropertyView(DBItem.GetItemName(recordNumber), view);
        }
        /// <summary>
        /// Like the other setters, this also registers an unknown name as a column. Removing the
        /// last view leaves an empty list, which still overrides the declared views with
        /// PropertyView.None.
        /// </summary>
        public void RemovePropertyView(string name, PropertyView view)
        {
            name = name.ToLowerInvariant();
            if (!_availableProperties.Contains(name))
            {
                _availableProperties.Add(name);
            }

            if (_propertiesViews.ContainsKey(name))
            {
                _propertiesViews[name].Remove(view);
            }
        }
        public void RemovePropertyView(int recordNumber, PropertyView view)
        {
            RemovePropertyView(DBItem.GetItemName(recordNumber), view);
        }
        /// <summary>
        /// Moves a column to position index by swapping it with the column that is there now. With
        /// order [a, b, c], SetPropertyIndex("c", 0) gives [c, b, a]. The index must be below the
        /// column count, or the list indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void SetPropertyIndex(string name, int index)
        {
            name = name.ToLowerInvariant();
            if (!_availableProperties.Contains(name))
            {
                _availableProperties.Add(name);
            }

            int defaultIndex = _availableProperties.IndexOf(name);
            if (index == defaultIndex)
            {
                return;
            }

            string temp = _availableProperties[index];
            _availableProperties[index] = name;
            _availableProperties[defaultIndex] = temp;
        }
        public void SetPropertyIndex(int recordNumber, int index)
        {
            SetPropertyIndex(DBItem.GetItemName(recordNumber), index);
        }

        #region ITypedList Members

        /// <summary>
        /// listAccessors is ignored, so nested lists get the same columns. Each descriptor starts
        /// from DBItem's declared property of the same cased name, if one exists, and keeps its
        /// attributes except DisplayNameAttribute. The views and display name set on this
        /// collection then override those, and Browsable is always set to true.
        /// </summary>
        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            List<PropertyDescriptor> properties = new List<PropertyDescriptor>();

            // Get a property collection with all declared properties from DBItem
            PropertyDescriptorCollection declaredProperties = DBItem.DeclaredProperties;
            
            // Loop through all the available properties
            foreach (string name in _availableProperties)
            {
                // Keys added only through the setters have no cased name yet. A round trip through
                // GetItemNumber and GetItemName supplies one.
                if (!_propertiesNames.ContainsKey(name))
                {
                    _propertiesNames[name] = DBItem.GetItemName(DBItem.GetItemNumber(name));
                }
                if (!_propertiesTypes.ContainsKey(name))
                {
                    _propertiesTypes[name] = typeof(string);
                }

                // Get property name
                string friendlyName = _propertiesNames[name];
                string displayName = null;

                // Get default declared property if any
                PropertyDescriptor defaultProperty = declaredProperties[friendlyName];

                // Gather needed attributs
                List<Attribute> attributes = new List<Attribute>();
                // declared records whether the declared property already carries any
                // DeclaredPropertyAttribute. If it doesn't, DeclaredPropertyAttribute.Yes is
                // added, so each column backed by a declared DBItem property is marked.
                bool declared = false;
                PropertyView viewAttributes = PropertyView.None;
                if (defaultProperty != null)
                {
                    foreach (Attribute attribute in defaultProperty.Attributes)
                    {
                        if (attribute is DisplayNameAttribute)
                        {
                            // Keep default display name
                            displayName = (attribute as DisplayNameAttribute).DisplayName;
                        }
                        else
                        {
                            if (!declared)
                            {
                                declared = attribute is DeclaredPropertyAttribute;
                            }

                            if (attribute is PropertyViewAttribute)
                            {
                                viewAttributes = (attribute as PropertyViewAttribute).Views;
                            }

                            // Add attribute to the list
                            attributes.Add(attribute);
                        }
                    }

                    if (!declared)
                    {
                        attributes.Add(DeclaredPropertyAttribute.Yes);
                    }
                }

                if (_propertiesViews.ContainsKey(name))
                {
                    viewAttributes = PropertyView.None;
                    foreach (PropertyView view in _propertiesViews[name])
                    {
                        viewAttributes = viewAttributes | view;
                    }
                }
                // Every descriptor gets a PropertyViewAttribute; it holds PropertyView.None when
                // there are neither declared nor registered views.
                attributes.Add(new PropertyViewAttribute(viewAttributes));

                

                // Display name
                if (_propertiesDisplayName.ContainsKey(name))
                {
                    // Display name precedence: first the value from SetPropertyDisplayName, then
                    // the declared DisplayNameAttribute, then the cased column name.
                    displayName = _propertiesDisplayName[name];
                }
                else if (displayName == null)
                {
                    displayName = friendlyName;
                }
                attributes.Add(new DisplayNameAttribute(displayName));

                // Browsable attribute
                attributes.Add(BrowsableAttribute.Yes);

                // Create the new property descriptor
                PropertyDescriptor propertyDescriptor = System.ComponentModel.TypeDescriptor.CreateProperty(
                    typeof(DBItem),
                    friendlyName,
                    _propertiesTypes[name],
                    attributes.ToArray());
                
                // Add it in the collection
                properties.Add(propertyDescriptor);
            }

            // Passing true makes the returned collection read-only.
            return new PropertyDescriptorCollection(properties.ToArray(), true);
        }

        public string GetListName(PropertyDescriptor[] listAccessors)
        {
            // The list name is the runtime type name, the same for every instance.
            return GetType().FullName;
        }

        #endregion
    }
}
