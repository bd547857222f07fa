/*
 * Keeps an in-memory, indexed copy of the variables and properties held by an IVariableSource and
 * exposes it as a list of Variable objects. Edits made through the public methods are checked
 * against the cache and then forwarded to the source. The cache itself changes only in
 * Source_Changed and Source_NamesChanged, which the source drives through its Changed and
 * NamesChanged events. After each such update, CheckConsistency compares counts with the source
 * and the collection raises its own Changed event. Around each forwarded call, _direction is set
 * to ToSource, so any event the source raises during that call is tagged as caused by this
 * collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Soldemex.Variables
{
    public class VariableCollection : IList<Variable>, IList, IWrapEnumerable
    {
        /// <summary>
        /// Returned as SyncRoot and probed by IsSynchronized.
        /// </summary>
        private object _lock;
        private IVariableSource _source;
        /// <summary>
        /// Cached Variable objects in source order, with empty source names skipped; the positions
        /// here are the values stored in _variablesIndices.
        /// </summary>
        private IList<Variable> _variables;
        /// <summary>
        /// Maps each variable name to its position in _variables. Every insert or removal shifts
        /// the stored positions so that _variables[_variablesIndices[n]] is always the variable
        /// named n.
        /// </summary>
        private IDictionary<string, int> _variablesIndices;
        /// <summary>
        /// Maps each property name to the names of the variables that carry it. Removals drop an
        /// entry when its list becomes empty. A key here is what PropertyExists tests when no
        /// variable name is given.
        /// </summary>
        private IDictionary<string, IList<string>> _propertiesVariables;
        /// <summary>
        /// Maps each variable name to the names of its properties, the reverse of
        /// _propertiesVariables. CheckConsistency compares the size of each list with the source's
        /// count.
        /// </summary>
        private IDictionary<string, IList<string>> _variablesProperties;

        /// <summary>
        /// Tag copied into the next collection event. Edit methods set it to ToSource only while
        /// they call the source, and both event handlers reset it to FromSource after building
        /// their event.
        /// </summary>
        private VariableCollectionChangedDirection _direction;
        /// <summary>
        /// Subscribers added through the Changed event; RaiseVariableCollectionChangedEvent invokes
        /// them.
        /// </summary>
        private VariableCollectionChangedHandler _variableCollectionChangedHandler;

        /// <summary>
        /// Starts with no source and empty tables. Until Source is set, the edit methods throw
        /// VariableCollectionException and the forwarding members throw NullReferenceException.
        /// </summary>
        public VariableCollection()
        {
            _lock = new object();
            _variables = new List<Variable>();
            _variablesIndices = new Dictionary<string, int>();
            _propertiesVariables = new Dictionary<string, IList<string>>();
            _variablesProperties = new Dictionary<string, IList<string>>();
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        /// <summary>
        /// Assigning Source subscribes to the source's events and asks it to refresh, in that
        /// order.
        /// </summary>
        public VariableCollection(IVariableSource source)
            : this()
        {
            Source = source;
        }

        public IVariableSource Source
        {
            get { return _source; }
            set 
            {
                // Unhooks the previous source first so that a replaced source no longer drives
                // this cache.
                if (_source != null)
                {
                    _source.Changed -= Source_Changed;
                    _source.NamesChanged -= Source_NamesChanged;
                }

                _source = value;
                if (_source != null)
                {
                    _source.Changed += Source_Changed;
                    _source.NamesChanged += Source_NamesChanged;
                }

                // Refresh calls straight into Source, so a null value is handled as a Refresh
                // without a source, which only empties the cache.
                if (_source != null)
                {
                    Refresh();
                }
                else
                {
                    Source_Changed(new VariableSourceChangedArgs(VariableSourceChangeActions.Refresh));
                }
            }
        }

        public int Count
        {
            get { return _variables.Count; }
        }

        /// <summary>
        /// Copies the keys into an array. Later edits therefore don't change the result, and adding
        /// to it throws NotSupportedException.
        /// </summary>
        public IList<string> Names
        {
            get { return new List<string>(_variablesIndices.Keys).ToArray(); }
        }

        /// <summary>
        /// Returns null for an unknown name instead of throwing. A null name throws
        /// ArgumentNullException from the dictionary lookup.
        /// </summary>
        public Variable this[string variableName]
        {
            get 
            {
                if (!_variablesIndices.ContainsKey(variableName))
                {
                    return null;
                }

                return _variables[_variablesIndices[variableName]];
            }
        }

        /// <summary>
        /// Two-key shortcut to GetPropertyValue and SetPropertyValue. Reads and writes get the same
        /// checks, and writes still go through the source.
        /// </summary>
        public object this[string variableName, string propertyName]
        {
            get { return GetPropertyValue(variableName, propertyName); }
            set { SetPropertyValue(variableName, propertyName, value); }
        }

        public event VariableCollectionChangedHandler Changed
        {
            add { _variableCollectionChangedHandler += value; }
            remove { _variableCollectionChangedHandler -= value; }
        }

        /// <summary>
        /// HasDefaultValue, Refresh and Save forward to Source with no null check, so with no
        /// source they throw NullReferenceException.
        /// </summary>
        public bool HasDefaultValue(string variableName)
        {
            return Source.HasDefaultValue(variableName);
        }

        public void Refresh()
        {
            Source.Refresh();
        }

        public void Save()
        {
            Source.Save();
        }

        public bool VariableExists(string variableName)
        {
            return _variablesIndices.ContainsKey(variableName);
        }

        /// <summary>
        /// A null or empty variableName asks whether any variable has the property; otherwise only
        /// that variable's own list counts. Example: if a has p and b does not, PropertyExists("",
        /// "p") is true and PropertyExists("b", "p") is false.
        /// </summary>
        public bool PropertyExists(string variableName, string propertyName)
        {
            if (string.IsNullOrEmpty(variableName))
            {
                return _propertiesVariables.ContainsKey(propertyName);
            }

            return _variablesProperties.ContainsKey(variableName)
                && _variablesProperties[variableName].Contains(propertyName);
        }

        /// <summary>
        /// Counts come from the cache, not from the source. An empty variableName returns the
        /// number of distinct property names across all variables.
        /// </summary>
        public int GetPropertiesCount(string variableName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(String.IsNullOrEmpty(variableName) || VariableExists(variableName), 
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));

            if (string.IsNullOrEmpty(variableName))
            {
                return _propertiesVariables.Count;
            }

            return _variablesProperties[variableName].Count;
        }

        /// <summary>
        /// Same checks as GetPropertiesCount. Returns an array copy so that callers can't alter the
        /// cached lists.
        /// </summary>
        public IList<string> GetPropertyNames(string variableName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(String.IsNullOrEmpty(variableName) || VariableExists(variableName), 
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));

            if (string.IsNullOrEmpty(variableName))
            {
                return new List<string>(_propertiesVariables.Keys).ToArray();
            }

            return new List<string>(_variablesProperties[variableName]).ToArray();
        }

        /// <summary>
        /// The value is read from the cached Variable, not from the source, once the source,
        /// variable and property checks pass. Any failed check throws VariableCollectionException.
        /// </summary>
        public object GetPropertyValue(string variableName, string propertyName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(VariableExists(variableName), 
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
            VariableCollectionException.CheckCondition(PropertyExists(variableName, propertyName),
                "Invalid property name.", string.Format("Property does not exists: {0} [Variable Name: {1}].", propertyName, variableName));

            return _variables[_variablesIndices[variableName]].GetPropertyValue(propertyName);
        }

        /// <summary>
        /// Does not touch the cache itself: the cached Variable gets the new value only when the
        /// source reports ModifyVariable.
        /// </summary>
        public void SetPropertyValue(string variableName, string propertyName, object propertyValue)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(VariableExists(variableName),
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
            VariableCollectionException.CheckCondition(PropertyExists(variableName, propertyName),
                "Invalid property name.", string.Format("Property does not exists: {0} [Variable name: {1}].", propertyName, variableName));

            // The direction is set to ToSource only around the source call, so an event raised
            // during it carries ToSource. The reset afterwards covers the case where no event
            // arrived.
            _direction = VariableCollectionChangedDirection.ToSource;
            source.SetPropertyValue(variableName, propertyName, propertyValue);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        /// <summary>
        /// VariableTypePropertyName, VariableValuePropertyName and both Convert methods forward to
        /// Source with no null check.
        /// </summary>
        public string VariableTypePropertyName
        {
            get { return Source.VariableTypePropertyName; }
        }

        public string VariableValuePropertyName
        {
            get { return Source.VariableValuePropertyName; }
        }

        public object ConvertFromVariable(object value, object type)
        {
            return Source.ConvertFromVariable(value, type);
        }

        public object ConvertToVariable(object value, object type)
        {
            return Source.ConvertToVariable(value, type);
        }

        /// <summary>
        /// Only checks that the name is new to the cache. The variable appears in this collection
        /// once the source raises AddVariable.
        /// </summary>
        public void AddVariable(string variableName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(!VariableExists(variableName), 
                "Invalid variable name.", string.Format("Variable already exists: {0}.", variableName));

            _direction = VariableCollectionChangedDirection.ToSource;
            source.AddVariable(variableName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        /// <summary>
        /// The index is passed to the source unchanged. The cached position is later derived from
        /// the source's name order in the AddVariable case of Source_Changed.
        /// </summary>
        public void InsertVariable(int index, string variableName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(!VariableExists(variableName),
                "Invalid variable name.", string.Format("Variable already exists: {0}.", variableName));

            _direction = VariableCollectionChangedDirection.ToSource;
            source.InsertVariable(index, variableName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        public void DeleteVariable(string variableName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(VariableExists(variableName),
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));

            _direction = VariableCollectionChangedDirection.ToSource;
            source.DeleteVariable(variableName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }
        
        /// <summary>
        /// An empty variableName is checked against the property table that spans all variables.
        /// What the source then adds, and for which variables, is up to the source.
        /// </summary>
        public void AddProperty(string variableName, string propertyName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(String.IsNullOrEmpty(variableName) || VariableExists(variableName),
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
            VariableCollectionException.CheckCondition(!PropertyExists(variableName, propertyName),
                "Invalid property name.", string.Format("Property already exists: {0} [Variable name: {1}].", propertyName, variableName));
            
            _direction = VariableCollectionChangedDirection.ToSource;
            source.AddProperty(variableName, propertyName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        public void DeleteProperty(string variableName, string propertyName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(String.IsNullOrEmpty(variableName) || VariableExists(variableName),
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
            VariableCollectionException.CheckCondition(PropertyExists(variableName, propertyName),
                "Invalid property name.", string.Format("Property does not exists: {0} [Variable name: {1}].", propertyName, variableName));

            _direction = VariableCollectionChangedDirection.ToSource;
            source.DeleteProperty(variableName, propertyName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        public void RenameVariable(string oldName, string newName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(VariableExists(oldName), 
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", oldName));
            VariableCollectionException.CheckCondition(!VariableExists(newName),
                "Invalid variable name.", string.Format("Variable already exists: {0}.", newName));

            _direction = VariableCollectionChangedDirection.ToSource;
            source.RenameVariable(oldName, newName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        /// <summary>
        /// A null variableName skips the variable check. Through PropertyExists, the old and new
        /// names are then compared across all variables.
        /// </summary>
        public void RenameProperty(string variableName, string oldName, string newName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            VariableCollectionException.CheckCondition(variableName == null || VariableExists(variableName),
                "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
            VariableCollectionException.CheckCondition(PropertyExists(variableName, oldName),
                "Invalid property name.", string.Format("Property does not exists: {0} [Variable name: {1}].", oldName, variableName));
            VariableCollectionException.CheckCondition(!PropertyExists(variableName, newName),
                "Invalid variable name.", string.Format("Property already exists: {0} [Variable name: {1}].", newName, variableName));

            _direction = VariableCollectionChangedDirection.ToSource;
            source.RenameProperty(variableName, oldName, newName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        /// <summary>
        /// No null check on Source here. If the source raises its rename event during the call,
        /// that event is tagged ToSource.
        /// </summary>
        public void RenameSource(string newSourceName)
        {
            _direction = VariableCollectionChangedDirection.ToSource;
            Source.Rename(newSourceName);
            _direction = VariableCollectionChangedDirection.FromSource;
        }

        /// <summary>
        /// SourceName returns null, and SourceNotes reads null and ignores writes, when there is no
        /// source.
        /// </summary>
        public string SourceName
        {
            get
            {
                if (Source != null)
                {
                    return Source.Name;
                }

                return null;
            }
        }

        public string SourceNotes
        {
            get
            {
                if (Source != null)
                {
                    return Source.Notes;
                }

                return null;
            }
            set
            {
                if (Source != null)
                {
                    Source.Notes = value;
                }
            }
        }

        /// <summary>
        /// Applies one source change to the cache, verifies counts, and raises the collection's
        /// Changed event. Refresh is the only action accepted with no source, which is how setting
        /// Source to null empties the cache.
        /// </summary>
        private void Source_Changed(VariableSourceChangedArgs args)
        {
            IVariableSource source = Source;
            string variableName = args.VariableName;
            string propertyName = args.PropertyName;
            object propertyValue = args.PropertyValue;

            VariableCollectionChangedArgs myArgs = null;

            if (args.Action != VariableSourceChangeActions.Refresh)
            {
                VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");
            }

            switch (args.Action)
            {
                #region Refresh
                // Rebuilds from scratch in two passes. The first gives every variable an index and
                // an empty property list; the second loads each variable's properties and values.
                // New Variable objects replace the old ones, so references taken before a refresh
                // are no longer in the list.
                case VariableSourceChangeActions.Refresh:
                    _variables.Clear();
                    _variablesIndices.Clear();
                    _propertiesVariables.Clear();
                    _variablesProperties.Clear();
                    if (source != null)
                    {
                        foreach (string name in source.VariableNames)
                        {
                            variableName = name;
                            // Empty names are skipped, and positions count only the names that are
                            // kept. Example: source names a, "", b give a=0 and b=1.
                            if (string.IsNullOrEmpty(variableName))
                            {
                                continue;
                            }

                            _variablesIndices[variableName] = _variables.Count;
                            _variables.Add(new Variable(this, variableName));

                            _variablesProperties[variableName] = new List<string>();
                        }

                        foreach (string name in _variablesIndices.Keys)
                        {
                            variableName = name;
                            foreach (string name2 in source.GetPropertyNames(variableName))
                            {
                                propertyName = name2;
                                // A property's holder list is created the first time any variable
                                // is seen with it.
                                if (!_propertiesVariables.ContainsKey(propertyName))
                                {
                                    _propertiesVariables[propertyName] = new List<string>();
                                }

                                _propertiesVariables[propertyName].Add(variableName);
                                _variablesProperties[variableName].Add(propertyName);

                                _variables[_variablesIndices[variableName]].SetPropertyValue(
                                    propertyName, source.GetPropertyValue(variableName, propertyName));
                            }
                        }
                    }
                    myArgs = new VariableCollectionChangedArgs(VariableCollectionChangeActions.Refresh);
                    break;
                #endregion

                #region AddVariable
                case VariableSourceChangeActions.AddVariable:
                    VariableCollectionException.CheckCondition(!_variablesIndices.ContainsKey(variableName),
                        "Invalid variable name.", string.Format("Variable \"{0}\" alread exists.", variableName));

                    // Places the variable at the position it has in the source, so an insert keeps
                    // the source order.
                    int addedIndex = 0;
                    // Counts the non-empty names before the new one. Example: with source order a,
                    // "", b, c, a new b and a cache of a=0, c=1, addedIndex is 1; c shifts to 2
                    // and b takes 1. If the name is not found, the count covers every non-empty
                    // name and the variable goes at the end.
                    foreach (string name in source.VariableNames)
                    {
                        if (name == variableName)
                        {
                            break;
                        }
                        if (!string.IsNullOrEmpty(name))
                        {
                            addedIndex++;
                        }
                    }
                    // Loops over a copy of the keys because writing through the dictionary's
                    // indexer while enumerating Keys can throw InvalidOperationException.
                    foreach (string name in new List<string>(_variablesIndices.Keys))
                    {
                        if (_variablesIndices[name] >= addedIndex)
                        {
                            _variablesIndices[name] = _variablesIndices[name] + 1;
                        }
                    }
                    _variablesIndices[variableName] = addedIndex;
                    _variables.Insert(addedIndex, new Variable(this, variableName));

                    _variablesProperties[variableName] = new List<string>();

                    // The new variable's properties and values are read from the source, as in the
                    // second pass of Refresh.
                    foreach (string name in source.GetPropertyNames(variableName))
                    {
                        propertyName = name;
                        if (!_propertiesVariables.ContainsKey(propertyName))
                        {
                            _propertiesVariables[propertyName] = new List<string>();
                        }

                        _propertiesVariables[propertyName].Add(variableName);
                        _variablesProperties[variableName].Add(propertyName);

                        _variables[_variablesIndices[variableName]].SetPropertyValue(
                            propertyName, source.GetPropertyValue(variableName, propertyName));
                    }
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.AddVariable,
                        _direction,
                        variableName
                        );
                    break;
                #endregion

                #region RemoveVariable
                case VariableSourceChangeActions.RemoveVariable:
                    VariableCollectionException.CheckCondition(_variablesIndices.ContainsKey(variableName),
                        "Invalid variable name.", string.Format("Variable \"{0}\" does not exists.", variableName));

                    // Only positions after the removed one shift down. Example: a=0, b=1, c=2 with
                    // b removed leaves a=0, c=1.
                    int removedIndex = _variablesIndices[variableName];
                    _variables.Remove(_variables[removedIndex]);
                    _variablesIndices.Remove(variableName);
                    foreach (string name in new List<string>(_variablesIndices.Keys))
                    {
                        if (_variablesIndices[name] > removedIndex)
                        {
                            _variablesIndices[name] = _variablesIndices[name] - 1;
                        }
                    }
                    _variablesProperties.Remove(variableName);
                    // Parse the propeties dictionary and remove variableName
                    foreach (string name in new List<string>(_propertiesVariables.Keys))
                    {
                        propertyName = name;
                        IList<string> variables = _propertiesVariables[propertyName];
                        if (variables.Contains(variableName))
                        {
                            variables.Remove(variableName);
                        }
                        // Dropping a property that no variable holds any longer keeps
                        // PropertyExists with an empty variable name accurate.
                        if (variables.Count == 0)
                        {
                            _propertiesVariables.Remove(propertyName);
                        }
                    }
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.RemoveVariable,
                        _direction,
                        variableName
                        );
                    break;
                #endregion

                #region ModifyVariable
                // Updates only the cached value. The property must already be known to at least
                // one variable.
                case VariableSourceChangeActions.ModifyVariable:
                    VariableCollectionException.CheckCondition(variableName == null || _variablesIndices.ContainsKey(variableName),
                        "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
                    VariableCollectionException.CheckCondition(_propertiesVariables.ContainsKey(propertyName),
                        "Invalid property name.", string.Format("Property does not exists: {0} [Variable name: {1}].", propertyName, variableName));

                    _variables[_variablesIndices[variableName]].SetPropertyValue(propertyName, propertyValue);
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.ModifyVariable,
                        _direction,
                        variableName,
                        propertyName,
                        propertyValue
                        );
                    break;
                #endregion

                #region AddProperty
                case VariableSourceChangeActions.AddProperty:
                    VariableCollectionException.CheckCondition(variableName == null || _variablesIndices.ContainsKey(variableName),
                        "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
                    VariableCollectionException.CheckCondition(variableName == null ? !_propertiesVariables.ContainsKey(propertyName) : !_variablesProperties[variableName].Contains(propertyName),
                        "Invalid property name.", string.Format("Property already exists: {0} [Variable name: {1}].", propertyName, variableName));
                    // Every current variable becomes a holder of the property and gets it added to
                    // its own list. On an empty collection the table entry holds an empty list.
                    if (variableName == null) // No variable name == property shared by all variables
                    {
                        _propertiesVariables.Add(propertyName, new List<string>(_variablesIndices.Keys));
                        foreach (string name in _variablesIndices.Keys)
                        {
                            variableName = name;
                            _variablesProperties[variableName].Add(propertyName);
                            if (propertyValue == null)
                            {
                                propertyValue = source.GetPropertyValue(variableName, propertyName);
                            }
                            _variables[_variablesIndices[variableName]].SetPropertyValue(
                                propertyName, propertyValue);
                        }
                    }
                    else
                    {
                        if (!_propertiesVariables.ContainsKey(propertyName))
                        {
                            _propertiesVariables.Add(propertyName, new List<string>());
                        }

                        _propertiesVariables[propertyName].Add(variableName);
                        _variablesProperties[variableName].Add(propertyName);
                        if (propertyValue == null)
                        {
                            propertyValue = source.GetPropertyValue(variableName, propertyName);
                        }
                        _variables[_variablesIndices[variableName]].SetPropertyValue(
                            propertyName, propertyValue);
                    }
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.AddProperty,
                        _direction,
                        variableName,
                        propertyName
                        );
                    break;
                #endregion

                #region RemoveProperty
                case VariableSourceChangeActions.RemoveProperty:
                    VariableCollectionException.CheckCondition(variableName == null || _variablesIndices.ContainsKey(variableName),
                        "Invalid variable name.", string.Format("Variable does not exists: {0}.", variableName));
                    VariableCollectionException.CheckCondition(_propertiesVariables.ContainsKey(propertyName),
                        "Invalid property name.", string.Format("Property does not exists: {0} [Variable name: {1}].", propertyName, variableName));
                    VariableCollectionException.CheckCondition(variableName == null || _propertiesVariables[propertyName].Contains(variableName),
                        "Invalid variable or property name.", string.Format("Property \"{0}\" does belong to variable \"{1}\".", propertyName, variableName));

                    // With no variable name, the property is removed from the table and from every
                    // cached variable.
                    if (variableName == null)
                    {
                        _propertiesVariables.Remove(propertyName);
                        foreach (string name in _variablesIndices.Keys)
                        {
                            variableName = name;
                            _variablesProperties[variableName].Remove(propertyName);
                            _variables[_variablesIndices[variableName]].RemoveProperty(propertyName);
                        }
                    }
                    else
                    {
                        // The property is dropped once no variable has it, as in RemoveVariable.
                        _propertiesVariables[propertyName].Remove(variableName);
                        if (_propertiesVariables[propertyName].Count == 0)
                        {
                            _propertiesVariables.Remove(propertyName);
                        }
                        _variablesProperties[variableName].Remove(propertyName);
                        _variables[_variablesIndices[variableName]].RemoveProperty(propertyName);
                    }
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.RemoveProperty,
                        _direction,
                        variableName,
                        propertyName
                        );
                    break;
                #endregion
            }

            // Runs before the event, so subscribers only see a cache whose counts match the
            // source. A mismatch throws out of the handler, and no event is raised.
            CheckConsistency();

            // Reset after every source event, so a ToSource tag set by an edit method covers only
            // the events raised during that call.
            _direction = VariableCollectionChangedDirection.FromSource;

            if (myArgs != null)
            {
                RaiseVariableCollectionChangedEvent(myArgs);
            }
        }

        /// <summary>
        /// Applies a rename reported by the source to every table that keys or lists the old name,
        /// keeping list positions. It then checks consistency and raises an event the same way
        /// Source_Changed does.
        /// </summary>
        private void Source_NamesChanged(VariableSourceNamesChangeType nameType, string oldName, string newName)
        {
            IVariableSource source = Source;

            VariableCollectionException.CheckCondition(source != null, "Variables source could not be null.");

            VariableCollectionChangedArgs myArgs = null;

            switch (nameType)
            {
                case VariableSourceNamesChangeType.Variable:
                    VariableCollectionException.CheckCondition(_variablesIndices.ContainsKey(oldName), 
                        "Invalid variable name.", string.Format("Can not changed the name of a variable that does not exists: {0}.", oldName));
                    VariableCollectionException.CheckCondition(!_variablesIndices.ContainsKey(newName),
                        "Invalid variable name.", string.Format("Can not change the name of a variable to an existing variable name: {0}.", newName));

                    _variables[_variablesIndices[oldName]].ChangeVariableName(newName);
                    // Moves the index entry and the property list to the new key. The Variable
                    // object and its position in _variables stay the same.
                    _variablesIndices[newName] = _variablesIndices[oldName];
                    _variablesIndices.Remove(oldName);
                    _variablesProperties[newName] = _variablesProperties[oldName];
                    _variablesProperties.Remove(oldName);
                    int nameIndex;
                    // RemoveAt followed by Insert at the same index swaps the name in place, so
                    // the order of each property's holders is kept.
                    foreach (string key in _propertiesVariables.Keys)
                    {
                        IList<string> variables = _propertiesVariables[key];
                        nameIndex = variables.IndexOf(oldName);
                        if (nameIndex >= 0)
                        {
                            variables.RemoveAt(nameIndex);
                            variables.Insert(nameIndex, newName);
                        }
                    }
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.RenameVariable,
                        _direction,
                        oldName,
                        newName
                        );
                    break;

                case VariableSourceNamesChangeType.Property:
                    VariableCollectionException.CheckCondition(_propertiesVariables.ContainsKey(oldName),
                        "Invalid property name.", string.Format("Can not changed the name of a property that does not exists: {0}.", oldName));
                    VariableCollectionException.CheckCondition(!_propertiesVariables.ContainsKey(newName),
                        "Invalid property name.", string.Format("Can not change the name of a property to an existing property name: {0}.", newName));

                    // Each variable's list keeps its order. Example: [x, p, y] with p renamed to q
                    // becomes [x, q, y].
                    foreach (string key in _variablesProperties.Keys)
                    {
                        IList<string> properties = _variablesProperties[key];
                        nameIndex = properties.IndexOf(oldName);
                        if (nameIndex >= 0)
                        {
                            properties.RemoveAt(nameIndex);
                            properties.Insert(nameIndex, newName);
                        }
                    }
                    // The holder list moves to the new key before each holding Variable is
                    // renamed. Each of those variables is found by name through _variablesIndices.
                    _propertiesVariables[newName] = _propertiesVariables[oldName];
                    _propertiesVariables.Remove(oldName);
                    foreach (string name in _propertiesVariables[newName])
                    {
                        _variables[_variablesIndices[name]].ChangePropertyName(oldName, newName);
                    }
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.RenameProperty,
                        _direction,
                        oldName,
                        newName
                        );
                    break;

                // The cache stores no source name, because SourceName reads it from the source, so
                // the event is only forwarded.
                case VariableSourceNamesChangeType.Source:
                    myArgs = new VariableCollectionChangedArgs(
                        VariableCollectionChangeActions.RenameSource,
                        _direction,
                        oldName,
                        newName
                        );
                    break;
            }

            CheckConsistency();

            _direction = VariableCollectionChangedDirection.FromSource;

            if (myArgs != null)
            {
                RaiseVariableCollectionChangedEvent(myArgs);
            }
        }

        /// <summary>
        /// With no source there must be no cached variables. Otherwise, the variable count and each
        /// variable's property count must equal the source's. Only counts are compared, not names
        /// or values. The first mismatch throws VariableCollectionException.
        /// </summary>
        private void CheckConsistency()
        {
            IVariableSource source = Source;
            
            VariableCollectionException.CheckCondition((source != null) || (_variables.Count == 0),
                "Variable source is not consistent.", "We don't have a source but we have variables.");

            if (source == null)
            {
                return;
            }

            int countDst, countSrc;

            countSrc = source.VariablesCount;
            countDst = _variables.Count;
            VariableCollectionException.CheckCondition(countSrc == countDst,
                "Variable source is not consistent.", 
                string.Format("Variables count is different than the actual variables count: {0} != {1}", countSrc, countDst));

            foreach (string name in _variablesProperties.Keys)
            {
                string variableName = name;
                countSrc = source.GetPropertiesCount(variableName);
                countDst = _variablesProperties[variableName].Count;
                VariableCollectionException.CheckCondition(countSrc == countDst,
                    "Variable source is not consistent.",
                    string.Format("Properties count is different than the actual properties count: {0} > {1} != {2}", variableName, countSrc, countDst));
            }
        }

        /// <summary>
        /// Delegates run synchronously, inside whichever source event handler called this. A null
        /// field means nobody has subscribed.
        /// </summary>
        private void RaiseVariableCollectionChangedEvent(VariableCollectionChangedArgs args)
        {
            if (_variableCollectionChangedHandler != null)
            {
                _variableCollectionChangedHandler(args);
            }
        }

        /// <summary>
        /// Copies a caller-built Variable's properties into the source one at a time. A missing
        /// property is added first and then its value is set, so every step is checked and routed
        /// through the source. Callers run this after the variable itself is added, so the variable
        /// check passes.
        /// </summary>
        private void SetVariableProperties(Variable item)
        {
            foreach (string propertyName in item.PropertyNames)
            {
                if (!PropertyExists(item.Name, propertyName))
                {
                    AddProperty(item.Name, propertyName);
                }
                SetPropertyValue(item.Name, propertyName, item[propertyName]);
            }
        }

        #region IList<Variable> Implementation

        /// <summary>
        /// IndexOf and Contains search the cached Variable objects, not names.
        /// </summary>
        public int IndexOf(Variable item)
        {
            return _variables.IndexOf(item);
        }

        /// <summary>
        /// Inserts by name through the source and then copies item's properties. The item itself is
        /// not stored; the cache holds the Variable built in Source_Changed.
        /// </summary>
        public void Insert(int index, Variable item)
        {
            InsertVariable(index, item.Name);
            SetVariableProperties(item);
        }

        /// <summary>
        /// An out-of-range index throws from the list indexer before anything reaches the source.
        /// Otherwise the removal goes through Remove and DeleteVariable.
        /// </summary>
        public void RemoveAt(int index)
        {
            Remove(this[index]);
        }

        public Variable this[int index]
        {
            get
            {
                return _variables[index];
            }
            // Replacement is a delete followed by an insert through the source, not an in-place
            // swap.
            set
            {
                RemoveAt(index);
                Insert(index, value);
            }
        }

        public void Add(Variable item)
        {
            AddVariable(item.Name);
            SetVariableProperties(item);
        }

        /// <summary>
        /// Each pass is a separate source delete. The loop ends only when Count, which reads the
        /// cache, reaches zero, so it depends on each delete being reported back into the cache.
        /// </summary>
        public void Clear()
        {
            while (Count > 0)
            {
                RemoveAt(0);
            }
        }

        public bool Contains(Variable item)
        {
            return _variables.Contains(item);
        }

        public void CopyTo(Variable[] array, int arrayIndex)
        {
            _variables.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Reads the flag of the inner List, which is false.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _variables.IsReadOnly; }
        }

        /// <summary>
        /// A name missing from the cache throws VariableCollectionException from DeleteVariable;
        /// otherwise the method returns true.
        /// </summary>
        public bool Remove(Variable item)
        {
            DeleteVariable(item.Name);
            return true;
        }

        public IEnumerator<Variable> GetEnumerator()
        {
            return new WrapEnumerator<Variable>(this);
        }

        #endregion

        #region IList Implementation

        /// <summary>
        /// The non-generic IList members cast to Variable. Any other type throws
        /// InvalidCastException, and null is passed on to the typed overloads.
        /// </summary>
        public int Add(object value)
        {
            Add((Variable)value);
            return Count - 1;
        }

        public bool Contains(object value)
        {
            return this.Contains((Variable)value);
        }

        public int IndexOf(object value)
        {
            return this.IndexOf((Variable)value);
        }

        public void Insert(int index, object value)
        {
            Insert(index, (Variable)value);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public void Remove(object value)
        {
            Remove((Variable)value);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (Variable)value;
            }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)_variables).CopyTo(array, index);
        }

        /// <summary>
        /// Returns true when another thread holds either SyncRoot or a lock on this instance.
        /// Monitor is reentrant, so locks held by the calling thread give false.
        /// </summary>
        public bool IsSynchronized
        {
            get 
            {
                if (!Monitor.TryEnter(_lock))
                {
                    return true;
                }
                Monitor.Exit(_lock);

                if (!Monitor.TryEnter(this))
                {
                    return true;
                }
                Monitor.Exit(this);

                return false;
            }
        }

        public object SyncRoot
        {
            get { return _lock; }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region IWrapEnumerable implementation

        long IWrapEnumerable.ListVersion { get; set; }

        #endregion
    }
}
