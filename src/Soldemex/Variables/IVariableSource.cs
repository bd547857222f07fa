using System;
using System.Collections.Generic;
namespace Soldemex.Variables
{
    /// <summary>
    /// Defines the interface for instances that supplies named variables.
    /// 
    /// # Variable sources should be considered as data and parameters that are supplied
    /// to the user of an IVariableSource. Variables should generally come before any
    /// calculation steps, stemming from models, input data, or values provided by a user.
    /// A source is always given a name, which usually is the same as the name of the data
    /// set (i.e. the name of the input file).
    /// 
    /// # An IVariableSource is always concerned with a set of named VariableSource
    /// instances, each holding a set of named properties. Properties can be queried using the
    /// getPropertyValue() method. Typically, a valueProperty is used to hold the actual value
    /// of the variable. The variable's setPropertyValue() method can be used to either modify
    /// the value of a property, or to set the value of a property that did not previously exist.
    /// 
    /// # IVariables implementations should implement version history management. Some
    /// variable value types may be linked to FileVersionManagers, or some other kind of
    /// version manageable objects (i.e. values which consist of references to objects).
    /// Object version management is not supported in IVariableSource, only on the file level.
    /// IVariableSource instances should therefore at a minimum provide version history
    /// management on file level, and more complex versioning and branching schemes if necessary.
    /// 
    /// # All modifications to an IVariableSource should invoke the methods defined for
    /// sources that notify observers who may be interested in source changes.
    /// 
    /// # This interface is only concerned with the business logic of a variable
    /// source, a graphical user interface designed to control a variable source should
    /// be implemented in form of a VariableSourceManager.
    ///  </summary>
    public interface IVariableSource
    {
        /// <summary>
        /// Tests if the variable exists or not.
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <returns>
        /// true if the variable exists, false if it does not
        /// </returns>
        bool VariableExists(String variableName);

        /// <summary>
        /// Tests if a given property exists or not.
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <param name="propertyName">Property name name</param>
        /// <returns>
        /// true if the property exists, false if it does not
        /// </returns>
        bool PropertyExists(String variableName, string propertyName);

        /// <returns>size of list of variables in source</returns>
        int VariablesCount { get; }

        /// <returns>list of names of variables in source</returns>        
        IList<String> VariableNames { get; }        

        /// <summary>
        /// Gets the number of properties a given variable has.
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <returns>
        /// The number of properties the variable has
        /// </returns>
        int GetPropertiesCount(String variableName);

        /// <summary>
        /// Gets a list of all property names for a given variable name.
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <returns>
        /// A list of all property names for a given variable name
        /// </returns>
        IList<String> GetPropertyNames(String variableName);

        /// <summary>
        /// Gets the value of a given property of a given variable.
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <param name="propertyName">Property name</param>
        /// <returns>
        /// The value of the property
        /// </returns>
        object GetPropertyValue(String variableName, String propertyName);

        /// <summary>
        /// Sets the value of a given property of a given variable.
        /// </summary>
        /// <param name="variableName">Variable name</param>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property name</param>
        void SetPropertyValue(String variableName, String propertyName, object propertyValue);

        /// <summary>
        /// Gets the general name of the type field, as used by the variable source.
        /// </summary>
        string VariableTypePropertyName { get; }

        /// <summary>
        /// Gets the general name of the value field, as used by the variable source.
        /// Note that specific properties may have their own name as well, but this
        /// flag denotes the leading field indicated by the source.
        /// </summary>
        String VariableValuePropertyName { get; }

        /// <summary>
        /// Takes a value, and an optional type description, and return the appropriate
        /// type description.
        /// </summary>
        /// <param name="type">If type is null, the type is taken to be String. This method
        /// exists because every variable source has a unique syntax for its value field.
        /// </param>
        object ConvertFromVariable(object value, object type);

        /// <summary>
        /// Takes a value, and an optional type description, and return the appropriate
        /// type description.
        /// </summary>
        /// <param name="type">If type is null then infer from instance type. This method
        /// exists because every variable source has a unique syntax for its value field.
        /// </param>
        /// <returns>If the value is null, returns null. If type is defined, and 
        /// the type is not recognized, this method also returns null.</returns>
        object ConvertToVariable(object value, object type);

        /// <summary>
        /// Add a new variable to the end of the variable list.
        /// </summary>
        void AddVariable(String variableName);

        /// <summary>
        /// Inserts a new variable at a given index in the variable list.
        /// </summary>
        void InsertVariable(int index, String variableName);

        /// <summary>
        /// Delete the specified variable.
        /// </summary>
        void DeleteVariable(String variableName);

        /// <summary>
        /// Add a new property to the end of the property list.
        /// </summary>
        void AddProperty(String variableName, String propertyName);

        /// <summary>
        /// Delete the specified property.
        /// </summary>
        void DeleteProperty(String variableName, String propertyName);

        /// <summary>
        /// Renames fire NamesChanged with the old and new name.
        /// </summary>
        void RenameVariable(String oldVariableName, String newVariableName);

        /// <summary>
        /// Renaming a property also fires NamesChanged.
        /// </summary>
        void RenameProperty(String variableName, String oldPropertyName, String newPropertyName);

        /// <summary>
        /// Events
        /// </summary>
        event VariableSourceChangedHandler Changed;
        /// <summary>
        /// Carries the names only; fires for source, variable or property renames.
        /// </summary>
        event VariableSourceNamesChangedHandler NamesChanged;

        /// <summary>
        /// Name returns the new name afterwards.
        /// </summary>
        void Rename(String newSourceName);

        /// <summary>
        /// Gets the (possibly new) name of the source.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the notes associated with the source.
        /// </summary>
        /// <value>The notes that is sorted with the file.</value>
        string Notes { get; set; }

        /// <summary>
        /// True when the variable has a default value.
        /// </summary>
        bool HasDefaultValue(string variableName);

        /// <summary>
        /// Reloads from the backing data and drops unsaved changes.
        /// </summary>
        void Refresh();

        /// <summary>
        /// Writes changes to the backing data.
        /// </summary>
        void Save();
    }
}
