/*
 * Exception for failed checks in the variable collection, with static CheckCondition helpers that
 * throw it when a condition is false. The message and the optional detail are combined into one
 * Message string.
 */
using System;

namespace Soldemex.Variables
{
    public class VariableCollectionException : ApplicationException
    {
        /// <summary>
        /// Example: ("Invalid variable name.", "Variable does not exists: x.") gives "Invalid
        /// variable name. (Variable does not exists: x.)". A null or empty detail leaves just the
        /// message.
        /// </summary>
        public VariableCollectionException(string message, string detailedMessage)
            : base(string.Format("{0}{1}", message, !string.IsNullOrEmpty(detailedMessage) ? string.Format(" ({0})", detailedMessage) : ""))
        { }

        public VariableCollectionException(string message)
            : this(message, null)
        { }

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

        /// <summary>
        /// Passes a null message, which string.Format renders as empty, so the thrown exception's
        /// Message is an empty string.
        /// </summary>
        internal static void CheckCondition(bool condition)
        {
            CheckCondition(condition, null, null);
        }
    }
}
