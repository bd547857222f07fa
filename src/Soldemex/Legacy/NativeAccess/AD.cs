using System.Collections.Generic;

namespace Soldemex.Legacy.NativeAccess {
    /// <summary>
    /// Data Association Subsystem
    /// </summary>
    /// <remarks>
    /// This class is a data-access model data association services for internal use.
    /// </remarks>
    public static class AD {
    	/// <summary>
    	/// Identifier of AD in the list of subsystems
    	/// </summary>
         public const int ID = 20;

    	/// <summary>
    	/// List of non-user classes in the AD subsystem
    	/// </summary>
    	public static readonly IList<string> KNOWN_LIST_PREFIXES;

        static AD()
        {
            KNOWN_LIST_PREFIXES = new List<string>(new string[] { "LIST*", "DATA*" });
        }

        /// <summary>
        /// Numeric options come back as double and are truncated to int. String options return the
        /// raw result, and any other option throws.
        /// </summary>
        public static object Format(string qnt, string property) {
            if (property.Equals("NR") || property.Equals("F") || property.Equals("D")) {
                double num = (double)ServiceFunctionUtil.Invoke(ID, "FORMAT", new object[] { qnt, property }); //using double because the napalang uses this type for all numbers
                return (int)num;
            } else if (property.Equals("U") || property.Equals("S") || property.Equals("SH") || property.Equals("LH") || "UO".Equals(property)) {
                return ServiceFunctionUtil.Invoke(ID, "FORMAT", new object[] { qnt, property });
            } else
                throw new SoldemexRuntimeException("BUG: AD.FORMAT option " + property + " not supported by jnapa yet");
        }

    	/// <summary>
    	/// Takes a listing from the object qualifier and selects based on the filter.
    	/// </summary>
    	/// <param name="source">Object qualifier</param>
    	/// <param name="prefix">Prefix before object numbers</param>
    	/// <param name="filter">What objects to use from the source</param>
    	/// <param name="options">Options for selection</param>
    	/// <param name="criteria">What criteria to use</param>
    	/// <returns></returns>
        public static IList<string> Select(int source, string prefix, string filter, string options, string criteria) {
            // The temporary description holds the output record and is always removed afterwards,
            // including on failure.
            NDescription d = NDescription.Create();
            try {
                NStringRecord output = (NStringRecord) d.CreateRecord(NRecordType.String);
                double result = (double)ServiceFunctionUtil.Invoke(ID, "SELECT", new object[] { source, prefix, output.SoldemexPointer, filter, options, criteria });
                // Values are read before the finally block removes the description.
                return output.Values;
            } finally {
                d.Remove();
            }
        }

        /// <summary>
        /// Interprets a symbol and returns the values as an array
        /// </summary>
        /// <param name="syntax">Which symbol/filter to interpret</param>
        /// <returns></returns>
        public static IList<double> DoubleValues(string syntax) {
            return (IList<double>)Interpret(syntax, typeof(double));
        }

        /// <summary>
        /// Interprets a symbol and returns the values as an array
        /// </summary>
        /// <param name="syntax">Which symbol/filter to interpret</param>
        /// <returns></returns>
        public static IList<string> StringValues(string syntax) {
            return (IList<string>)Interpret(syntax, typeof(string));
        }

        /// <summary>
        /// Interprets a symbol and returns the values as an array
        /// </summary>
        /// <param name="syntax">Which symbol/filter to interpret</param>
        /// <returns></returns>
        public static IList<int> IntValues(string syntax) {
            return (IList<int>)Interpret(syntax, typeof(int));
        }

        /// <summary>
        /// Interprets a symbol and returns the values as an array. 
        /// </summary>
        /// <remarks>
        /// PCDB interprets the symbol by reading it from the database when it is called and then the NAE-AD interprets the symbol based on what PCDB has read.
        /// </remarks>
        /// <param name="syntax">Which symbol/filter to interpret</param>
        /// <param name="klass">Boxed-class to return</param>
        private static object Interpret(string syntax, System.Type klass) {
            // Only double, int and string outputs are supported, each mapped to the matching
            // record type.
            NDescription d = NDescription.Create();
            try {
                NRecord output;
                if (klass == typeof(double)) {
                    output = d.CreateRecord(NRecordType.Double);
                } else if (klass == typeof(int)) {
                    output = d.CreateRecord(NRecordType.Integer);
                } else if (klass == typeof(string)) {
                    output = d.CreateRecord(NRecordType.String);
                } else {
                    throw new System.ArgumentException("Only Double, Integer and String are supported.");
                }

                double result = (double)ServiceFunctionUtil.Invoke(ID, "VALUES", new object[] { syntax, output.SoldemexPointer });

                return output.Items;
            } catch (SoldemexNativeException x) {
                switch (x.SoldemexErrorCode) {
                    // Engine codes 12, 14 and 15 are turned into a syntax exception. Other codes
                    // are rethrown.
                    case 12:
                    case 14:
                    case 15:
                        throw new InvalidSoldemexSyntaxException("Invalid syntax, the string could not be interpreted.", x);
                    default:
                        // throw x resets the stack trace of the original exception.
                        throw x;
                }
            } finally {
                d.Remove();
            }
        }

    }
}
