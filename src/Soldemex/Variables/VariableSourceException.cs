/*
 * Exception for variable source errors that keeps the detail text in DetailedMessage instead of
 * adding it to Message. When the condition is false, its static CheckCondition helpers throw
 * VariableCollectionException rather than this type. Callers catching failures from those helpers
 * must therefore catch VariableCollectionException.
 */
using System;

namespace Soldemex.Variables
{
    public class VariableSourceException : ApplicationException
    {
        private string _detailedMessage;

        /// <summary>
        /// Message holds only the message. The detail stays in its own field, whereas
        /// VariableCollectionException formats both into Message.
        /// </summary>
        public VariableSourceException(string message, string detailedMessage)
            : base(message)
        {
            _detailedMessage = detailedMessage;
        }

        public VariableSourceException(string message)
            : this(message, null)
        { }

        public string DetailedMessage
        {
            get { return _detailedMessage; }
        }

        internal static void CheckCondition(bool condition, string message, string detailedMessage)
        {
            if (!condition)
            {
                throw new VariableCollectionException(message, detailedMessage);
            }
        }

        internal static void CheckCondition(bool condition, string message)
        {
            VariableCollectionException.CheckCondition(condition, message, null);
        }

        internal static void CheckCondition(bool condition)
        {
            VariableCollectionException.CheckCondition(condition, null, null);
        }
    }
}
