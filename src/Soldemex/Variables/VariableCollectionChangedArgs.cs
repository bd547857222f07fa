/*
 * Immutable record of one change to a VariableCollection, passed to the collection's Changed
 * subscribers. Each public constructor accepts only the actions whose data it carries and throws
 * VariableCollectionException for any other. All of them store their values through one private
 * constructor. The two name fields are shared: renames use them for the old and new names, other
 * actions for the variable and property names. VariableName and OldName therefore read the same
 * storage, as do PropertyName and NewName.
 */
namespace Soldemex.Variables
{
    public class VariableCollectionChangedArgs
    {
        private VariableCollectionChangeActions _action;
        private VariableCollectionChangedDirection _direction;
        /// <summary>
        /// Example: RenameVariable args built with "a" and "b" return "a" from both VariableName
        /// and OldName, and "b" from both PropertyName and NewName.
        /// </summary>
        private string _variableNameOrOldName;
        private string _propertyNameOrOldName;
        private object _value;

        /// <summary>
        /// The bool is never read. It only gives this constructor a signature distinct from the
        /// public five-argument ModifyVariable constructor.
        /// </summary>
        private VariableCollectionChangedArgs(VariableCollectionChangeActions action,
            VariableCollectionChangedDirection direction, string name1, string name2, object value, bool dummy)
        {
            _action = action;
            _direction = direction;
            _variableNameOrOldName = name1;
            _propertyNameOrOldName = name2;
            _value = value;
        }

        /// <summary>
        /// Refresh args always carry FromSource and no names.
        /// </summary>
        public VariableCollectionChangedArgs(VariableCollectionChangeActions action)
            : this(action, VariableCollectionChangedDirection.FromSource, null, null, null, false)
        {
            VariableCollectionException.CheckCondition(action == VariableCollectionChangeActions.Refresh,
                "This constructor can be used only with \"Refresh\".");
        }

        public VariableCollectionChangedArgs(VariableCollectionChangeActions action,
            VariableCollectionChangedDirection direction, string variableName)
            : this(action, direction, variableName, null, null, false)
        {
            VariableCollectionException.CheckCondition(action == VariableCollectionChangeActions.AddVariable
                || action == VariableCollectionChangeActions.RemoveVariable, 
                "This constructor can be used only with \"AddVariable\" or \"RemoveVariable\".");
        }

        /// <summary>
        /// ModifyVariable is the only action that carries a value; Value is null for every other
        /// action.
        /// </summary>
        public VariableCollectionChangedArgs(VariableCollectionChangeActions action,
            VariableCollectionChangedDirection direction, string variableName, string propertyName, object value)
            : this(action, direction, variableName, propertyName, value, false)
        {
            VariableCollectionException.CheckCondition(action == VariableCollectionChangeActions.ModifyVariable,
                "This constructor can be used only with \"ModifyVariable\".");
        }

        /// <summary>
        /// Also accepts RenameSource, where the two names are the old and new source names.
        /// </summary>
        public VariableCollectionChangedArgs(VariableCollectionChangeActions action,
            VariableCollectionChangedDirection direction, string variableNameOrOldName, string propertyNameOrNewName)
            : this(action, direction, variableNameOrOldName, propertyNameOrNewName, null, false)
        {
            VariableCollectionException.CheckCondition(action == VariableCollectionChangeActions.AddProperty
                || action == VariableCollectionChangeActions.RemoveProperty
                || action == VariableCollectionChangeActions.RenameVariable
                || action == VariableCollectionChangeActions.RenameProperty
                || action == VariableCollectionChangeActions.RenameSource,
                "This constructor can be used only with \"AddProperty\" or \"RemoveProperty\" or \"RenameVariable\" or \"RenameProperty\".");
       }

        public VariableCollectionChangeActions Action
        {
            get { return _action; }
        }

        public VariableCollectionChangedDirection Direction
        {
            get { return _direction; }
        }

        public string VariableName
        {
            get { return _variableNameOrOldName; }
        }

        public string PropertyName
        {
            get { return _propertyNameOrOldName; }
        }

        public string OldName
        {
            get { return _variableNameOrOldName; }
        }

        public string NewName
        {
            get { return _propertyNameOrOldName; }
        }

        public object Value
        {
            get { return _value; }
        }
    }
}
