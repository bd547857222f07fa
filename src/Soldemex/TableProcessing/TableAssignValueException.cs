/*
 * Records the line, column and value of one cell assignment that failed, and wraps the exception
 * that caused it. TableAssignValuesException collects several of these and reads Line, Column and
 * InnerException from each one.
 */
#region

using System;
using Soldemex;

#endregion

namespace Soldemex.TableProcessing
{
    /// <summary>
    /// Exception thrown when the given table value cannot be assigned to its cell.
    /// </summary>
    public class TableAssignValueException : SoldemexException
    {
        private readonly int _column;
        private readonly int _line;
        private readonly object _value;

        public TableAssignValueException(int line, int column, object value,
            Exception exception) : base("Failed to assign table value.", exception)
        {
            _line = line;
            _column = column;
            _value = value;
        }

        public int Line
        {
            get { return _line; }
        }

        public int Column
        {
            get { return _column; }
        }

        public object Value
        {
            get { return _value; }
        }


        public override string Message
        {
            get
            {
                // Puts the cause's message on a new line below the fixed base text. This reads
                // InnerException.Message, so Message needs the constructor's exception argument to
                // be non-null.
                return string.Format("{1}{0}{2}", Environment.NewLine, base.Message, InnerException.Message);
            }
        }
    }
}
