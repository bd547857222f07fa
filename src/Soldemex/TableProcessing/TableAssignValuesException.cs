/*
 * Gathers several per-cell assignment failures into one exception whose Message lists the position
 * and cause of each. The constructor copies the caller's list, and Exceptions returns a new array
 * on every call.
 */
using System.Collections.Generic;
using System.Text;

namespace Soldemex.TableProcessing {
    /// <summary>
    /// Exception thrown when the given table values cannot be assigned to their cells.
    /// </summary>
    public class TableAssignValuesException : SoldemexException {
        private readonly List<TableAssignValueException> _exceptions;

        public TableAssignValuesException(IList<TableAssignValueException> exceptions)
            : base("Failed to assign table values.") {
            _exceptions = new List<TableAssignValueException>(exceptions);
        }

        public TableAssignValueException[] Exceptions {
            get { return _exceptions.ToArray(); }
        }

        public TableAssignValueException this[int index] {
            get { return _exceptions[index]; }
        }

        public override string Message {
            get {
                var message = new StringBuilder();
                message.Append(base.Message);

                foreach (var exception in _exceptions) {
                    message.AppendLine();
                    message.AppendFormat("{0},{1}: {2}", exception.Line, exception.Column, exception.InnerException.Message);
                }

                return message.ToString();
            }
        }
    }
}
