/*
 * Immutable description of one change raised by an IVariableSource and consumed by
 * VariableCollection.Source_Changed. Each public constructor accepts only the actions it has data
 * for and throws VariableCollectionException for any other. All of them store through one private
 * constructor, and the fields a constructor doesn't take stay null.
 */
namespace Soldemex.Variables
{
    public class VariableSourceChangedArgs
    {
        private VariableSourceChangeActions _action;
        private string  _variableName;
        private string  _propertyName;
        private object  _propertyValue;

        /// <summary>
        /// The bool is never read. It only keeps this signature apart from the public four-argument
        /// ModifyVariable constructor.
        /// </summary>
        private VariableSourceChangedArgs(VariableSourceChangeActions action,
            string variableName, string propertyName, object propertyValue, bool dummy)
        {
            _action = action;
            _variableName = variableName;
            _propertyName = propertyName;
            _propertyValue = propertyValue;
        }

        public VariableSourceChangedArgs(VariableSourceChangeActions action)
            : this(action, null, null, null, false)
        {
            VariableCollectionException.CheckCondition(action == VariableSourceChangeActions.Refresh,
                "This constructor can be used only with \"Refresh\".");
        }

        public VariableSourceChangedArgs(VariableSourceChangeActions action,
            string variableName)
            : this(action, variableName, null, null, false)
        {
            VariableCollectionException.CheckCondition(action == VariableSourceChangeActions.AddVariable || action == VariableSourceChangeActions.RemoveVariable,
                "This constructor can be used only with \"Add\" or \"Remove\".");
        }

        /// <summary>
        /// PropertyValue stays null here. For AddProperty, the collection reads the value from the
        /// source when it is null, and a null variableName is handled as a property shared by all
        /// variables.
        /// </summary>
        public VariableSourceChangedArgs(VariableSourceChangeActions action,
            string variableName, string propertyName)
            : this(action, variableName, propertyName, null, false)
        {
            VariableCollectionException.CheckCondition(action == VariableSourceChangeActions.AddProperty || action == VariableSourceChangeActions.RemoveProperty,
                "This constructor can be used only with \"AddProperty\" or \"RemoveProperty\".");
        }

        /// <summary>
        /// The only constructor that carries a value; a null value is stored as given.
        /// </summary>
        public VariableSourceChangedArgs(VariableSourceChangeActions action,
            string variableName, string propertyName, object propertyValue)
            : this(action, variableName, propertyName, propertyValue, false)
        {
            VariableCollectionException.CheckCondition(action == VariableSourceChangeActions.ModifyVariable,
                "This constructor can be used only with \"Modify\".");
        }

        public VariableSourceChangeActions Action
        {
            get
            {
                return _action;
            }
        }

        public string VariableName
        {
            get
            {
                return _variableName;
            }
        }

        public string PropertyName
        {
            get
            {
                return _propertyName;
            }
        }

        public object PropertyValue
        {
            get
            {
                return _propertyValue;
            }
        }
    }
}
