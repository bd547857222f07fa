/*
 * Dispatches a call from native Soldemex to a static .NET service function chosen by subsystem and
 * function name. Arguments and results pass through three native records given as pointers: an
 * integer record of per-argument type codes, a double record and a string record. InvokeSF finds
 * the subsystem type in an assembly, and JSFHandler turns the type codes into argument types and
 * values. CurryerFactory then matches a method, which is checked for its modifiers, invoked, and
 * its result written back through the handler. Failures write an empty return value and raise an
 * error through ER.RaiseError; any exception is returned, not thrown.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Reflection;
using System.Text;
using ILOG.J2CsMapping.Reflect;
using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using Soldemex.Util;

namespace Soldemex.Legacy.Jservicefunctions.Invoker
{
    /// <summary>
    /// Dynamic invocation of strongly typed service functions from ._NET code
    /// </summary>
    sealed class JSFInvoker
    {
        /// <summary>
        /// The shared instance used by InvokeSFstatic. JSFInvoker has no instance fields, so one
        /// instance serves every call.
        /// </summary>
        private static JSFInvoker INVOKER = new JSFInvoker();
        /// <summary>
        /// Holds the state of one invocation. It wraps the three native records, reads them lazily
        /// and caches their values, then writes the return value into the slot after the last
        /// argument.
        /// </summary>
        private class JSFHandler
        {
            readonly long _numrecPtr;
            readonly long _strrecPtr;
            readonly NIntegerRecord _argTypeRec;
            NStringRecord _strRec;
            NDoubleRecord _doubleRec;
            
            double[] _doubleValues;
            C5.IList<string> _stringValues;
            
            /// <summary>
            /// Type codes are read once, in the constructor. Their length is the argument count.
            /// </summary>
            long[] _argTypes;
            Type[] _argClasses;
            Object[] _arguments;
            
            MethodCurryer _targetMethodCurryer;

            readonly string _sfName;
            readonly Type _sfClass;

            /// <summary>
            /// Only the type record is read here; the double and string records are opened on first
            /// use.
            /// </summary>
            internal JSFHandler(long typerec, long numrecPtr, long strrecPtr,
                string sfName, Type sfClass)
            {
                _targetMethodCurryer = null;
                _arguments = null;
                _argClasses = null;
				_stringValues = null;
                _doubleValues = null;
                _doubleRec = null;
				_strRec = null;
                _argTypeRec = new NIntegerRecord(typerec);
                _argTypes = _argTypeRec.GetValuesAsLong();
                _numrecPtr = numrecPtr;
                _strrecPtr = strrecPtr;
                _sfName = sfName;
                _sfClass = sfClass;
            }

            /// <summary>
            /// The position is the position in the whole argument list, not a count of numeric
            /// arguments, so a numeric argument at position 2 is read from element 2 of the double
            /// values.
            /// </summary>
            internal double GetDoubleArg(int position)
            {
                if (_doubleRec == null)
                {
                    _doubleRec = new NDoubleRecord(_numrecPtr);
                    _doubleValues = _doubleRec.Values;
                }
                return _doubleValues[position];
            }

            internal string GetStringArg(int position)
            {
                if (_strRec == null)
                {
                    _strRec = new NStringRecord(_strrecPtr);
					_stringValues = C5.CollectionConvertor.ToC5(_strRec.GetValues());
                }
                return _stringValues[position];
            }

            /// <summary>
            /// ProcessArguments builds the argument types and values together on first access to
            /// either property.
            /// </summary>
            internal Type[] ArgumentTypes
            {
                get
                {
                    if (_argClasses == null) ProcessArguments();
                    return _argClasses;
                }
            }

            internal Object[] ArgumentValues
            {
                get
                {
                    if (_arguments == null) ProcessArguments();
                    return _arguments;
                }
            }
            
            public void ProcessArguments()
            {
                if (_argClasses != null) return;
                _argClasses = new Type[_argTypes.Length];
                _arguments = new Object[_argTypes.Length];
                for (int i = 0; i < _argTypes.Length; i++) {
                    // Codes other than TYPE_NUMBER and TYPE_STRING are passed on as the raw code
                    // itself, typed as long. For codes {1, 2, 7} the types are double, string and
                    // long, and the values are double element 0, string element 1 and 7L.
                    switch ((int) _argTypes[i]) {
                        case TYPE_NUMBER:
                            _argClasses[i] = typeof(Double);
                            _arguments[i] = GetDoubleArg(i);
                            break;
                        case TYPE_STRING:
                            _argClasses[i] = typeof(String);
                            _arguments[i] = GetStringArg(i);
                            break;
                        default:
                            _argClasses[i] = typeof(long);
                            _arguments[i] = _argTypes[i];
                            break;
                    }
                }
            }

            /// <summary>
            /// Writes the string result to the slot one past the current string values and sets
            /// that slot's type code to TYPE_STRING. If the string record hasn't been opened yet,
            /// its Size picks the slot; otherwise the cached count does, so with two cached strings
            /// the result goes to slot 3.
            /// </summary>
            public String StringReturnValue
            {
                set
                {
                    int i;
                    if (_strRec == null) {
                        _strRec = new NStringRecord(_strrecPtr);
                        i = _strRec.Size + 1;
                    }
                    else {
						i = _stringValues.Count + 1;
                    }
                    _argTypeRec.Set(i, TYPE_STRING);
                    _strRec.Set(i, value);
                }

            }

            /// <summary>
            /// Uses the same slot scheme as StringReturnValue, applied to the double record and
            /// TYPE_NUMBER.
            /// </summary>
            public double DoubleReturnValue
            {
                set
                {
                    int i;
                    if (_doubleRec == null) {
                        _doubleRec = new NDoubleRecord(_numrecPtr);
                        i = _doubleRec.Size + 1;
                    }
                    else {
                        i = _doubleValues.Length + 1;
                    }
                    _argTypeRec.Set(i, TYPE_NUMBER);
                    _doubleRec.Set(i, value);
                }
            }

            /// <summary>
            /// A pointer result is written only into the type record, at the slot after the last
            /// argument, and is narrowed to int.
            /// </summary>
            public long PointerReturnValue
            {
                set { _argTypeRec.Set(_argTypes.Length + 1, (int)value); }
            }

            /// <summary>
            /// Picks an empty value that fits the target method's return type. It writes pointer 0
            /// for long, arrays and collections, 0.0 for int and double, and an empty string for
            /// anything else. Without a resolved method it writes an empty string.
            /// </summary>
            internal void SetEmptyReturnValue()
            {
                if (_targetMethodCurryer != null) 
				{
                    Type targetReturnType = _targetMethodCurryer.Method.ReturnType;
                    if (typeof(long).Equals(targetReturnType) || targetReturnType.IsArray ||
                        typeof(System.Collections.ICollection).IsAssignableFrom(targetReturnType))
                    {
                        PointerReturnValue = 0L;
                    }
                    else if (typeof(int).Equals(targetReturnType) || 
							 typeof(double).Equals(targetReturnType)) 
					{
                        DoubleReturnValue = 0.0;
                    }
                    else 
					{
                        StringReturnValue = "";
                    }
                }
                else // service function not found
                {
                    StringReturnValue = "";
                }
            }
            
            internal object ReturnValue
            {
                set
                {
                    if (value == null || typeof(void).Equals(value))
                    {
                        SetEmptyReturnValue();
                    }
                    else if (value is String)
                    {
                        StringReturnValue = (string) value;
                    }
                    else if (value is long?)
                    {
                        PointerReturnValue = ((long?)value).Value;
                    }
                    else if (value != null)
                    {
                        DoubleReturnValue = Convert.ToDouble(value);
                    }
                    else
                    {
                        throw new SystemException("Invalid return type " + value.GetType() + 
							"from service function, value " + value);
                    }
                }
            }

            /// <summary>
            /// Each read queries CurryerFactory again. A MethodCurryer result is stored so
            /// SetEmptyReturnValue can read the return type; InvokeSF treats any other result as a
            /// Boolean status.
            /// </summary>
            internal Object Curryer
            {
                get
                {
                    Object curryer = CurryerFactory.GetMethodCurryer(_sfClass, _sfName, ArgumentTypes, ArgumentValues);
                    if (curryer is MethodCurryer) 
					{
                        _targetMethodCurryer = (MethodCurryer) curryer;
                    }
                    return curryer;
                }
                
            }
        }

        /// <summary>
        /// Argument type codes as they appear in the integer record.
        /// </summary>
        internal const int TYPE_NUMBER = 1;
        internal const int TYPE_STRING = 2;
		
        /// <summary>
        /// Looks the subsystem up in the given assembly. Returns the exception on failure,
        /// typeof(void) after a void method, otherwise the method's result.
        /// </summary>
        Object InvokeSF(String subsysName, String sfName,
                        long typerecPtr, long numrecPtr, long strrecPtr,
                        Assembly callingAssembly)
        {
            subsysName = subsysName.ToUpper();
            // Soldemex functions are not case-sensitive; the name is mapped to
            // lower case with a capital first letter.
			sfName = sfName.ToLower();
            // An empty sfName makes Substring throw ArgumentOutOfRangeException.
            char firstChar = sfName.Substring(0, 1).ToUpper()[0];
            sfName = sfName.Remove(0, 1);
            sfName = firstChar + sfName;
            Console.WriteLine("sfname: " + sfName);
			
            // Handle subsystem not found.
            Type ssClass;
            JSFHandler handler;
			try 
			{
                // The subsystem must be a type named after the upper-cased subsystem name in the
                // Soldemex.Legacy.Jservicefunctions namespace of the given assembly. Passing true
                // turns a missing type into TypeLoadException.
                ssClass = callingAssembly.GetType("Soldemex.Legacy.Jservicefunctions." + subsysName, true);
			} 
			catch (TypeLoadException t)
            {
                // With no subsystem type the handler gets no class, so SetEmptyReturnValue falls
                // back to an empty string.
                handler = new JSFHandler(typerecPtr, numrecPtr, strrecPtr, sfName, null);
                SetErrorCondition(handler,
                    19150, "Subsystem " + subsysName.ToUpper() + " not found");
                return t;
            }

            handler = new JSFHandler(typerecPtr, numrecPtr, strrecPtr, sfName, ssClass);
            Object curryer = handler.Curryer;
            // A Boolean from CurryerFactory means no method came back. True means the name exists
            // with other parameters (code 81); false means it doesn't exist (code 19150).
            if (curryer is Boolean?)
            {
                Boolean result = (Boolean) curryer;
                // function found in standard categories
                // but incorrect parameters ---> so the function does exist !
                int msgNum;
                String msg;
                if (result)
                {// Wrong parameters.
                    msg = "Incorrect parameters for function " + subsysName + "." + sfName;
                    msgNum = 81;
                }
                else
                {// Function not found.
                    msg = "Function " + subsysName + "." + sfName + " does not exist";
                    msgNum = 19150;
                }
                SoldemexNativeException ex = new SoldemexNativeException(NOSErrorCategory.kError, msgNum, GetSubsysID(ssClass));
                SetErrorCondition(handler, ex.SoldemexErrorCode, msg);
                return ex;
            }
            MethodCurryer methodCurryer = (MethodCurryer) curryer;
            // The method must be package-visible only, as ReflectionUtils.IsPackageVisibleOnly
            // decides, and static. Each failure is reported with code 19150 and returns null
            // instead of an exception.
            int modifier = new IlrModifier(methodCurryer.Method).GetModifiers();
            if (!ReflectionUtils.IsPackageVisibleOnly(modifier))
            {
                SetErrorCondition(handler,
                    19150, "Function " + subsysName + "." + sfName + " does not exist");
                return null;
            }

            if (!IlrModifier.IsStatic(modifier)) 
			{
                SetErrorCondition(handler,
                    19150, "Function " + subsysName + "." + sfName
                        + " must be defined as static to be invocable from Soldemex");
                return null;
            }
			
			Object retVal = null;
			Exception problem = null;
            String problemMessage = null;
            int? errorCode = null;
			// A SoldemexNativeException keeps its error code and custom message. Any other
			// exception is reported with its message chain and the default code.
			try {
				retVal = methodCurryer.Invoke();
			} catch (SoldemexNativeException n)
            {
                problem = n;
                errorCode = n.SoldemexErrorCode;
                problemMessage = n.CustomMessage;
            } catch (Exception t)
            {
                problem = t;
            }
		
			if (problem != null) 
			{
				// JN keeps the last failure, its parameters and the qualified function name.
				JN.LastThrowable = problem;
				JN.LastParameters = methodCurryer.Parameters;
				JN.LastCalledSF = subsysName + "." + sfName;
				PassErrorMessageToNativeSoldemex(handler, ssClass, problem, problemMessage, errorCode);
				return problem;
			}

            try {
                handler.ReturnValue = retVal;
            } catch (Exception t) {
                PassErrorMessageToNativeSoldemex(handler, ssClass, t, null, null);
                return t;
            }
            
            // typeof(void) marks a void method, so callers can tell it apart from a null result.
            return methodCurryer.Method.ReturnType.Equals(typeof(void)) ? typeof(void) : retVal;
        }
		
        /// <summary>
        /// Transform an exception into a message understood by native Soldemex, and send it over in the
        /// error status.
        /// </summary>
        /// <param name="phandler">The status holder for the called service function</param>
        /// <param name="sfClass">The class that was called</param>
        /// <param name="problem">The problem to be reported</param>
        /// <param name="message">What to show as message to the user</param>
        /// <param name="errCode">Soldemex error code for this problem (can be null)</param>
        private static void PassErrorMessageToNativeSoldemex(JSFHandler phandler, Type sfClass, 
            Exception problem, String message, int? errCode) 
        {
            // The text is the given message, then, for exceptions other than
            // SoldemexNativeException, each message in the InnerException chain on its own line.
            // If there is neither, the exception's type name is used.
            StringBuilder sb = new StringBuilder();
			if (message != null)
            {
                sb.Append(message);
            }
            // Messages from the exception chain are added only for exceptions other than
            // SoldemexNativeException; those carry their own text in message.
            if (!(problem is SoldemexNativeException)) 
            {
                String pileMessage = PileExceptionMessages(problem);
                if (!StringUtils.IsEmpty(pileMessage)) 
                {
                    if (sb.Length > 0) sb.Append('\n');
                    sb.Append(pileMessage).Append('\n');
                }
            }

            message = sb.Length > 0 ? sb.ToString() : problem.GetType().FullName;
            
            JSoldemexExt.ConsolePrintln("");
            JSoldemexExt.ConsolePrintln("soldemex " + sfClass.Name + ":");
            JSoldemexExt.PrintStackTrace(problem);
            
			if (problem is OdbcException)
			{
                OdbcException odbcException = (OdbcException) problem;
                JSoldemexExt.PrintStackTrace(odbcException);
			}

            // Falls back to code 29101 when the exception supplied none.
            if (errCode == null) errCode = 29101;
            SetErrorCondition(phandler, GetSubsysID(sfClass), errCode.Value, message);
        }

        internal JSFInvoker() {}

        // Utility for ssf functions in soldemex
        internal static void InvokeSFstatic(String ssName, String sfName,
        	long typerecPtr, long numrecPtr, long strrecPtr)
        {
			INVOKER.InvokeSF(ssName, sfName, typerecPtr, numrecPtr, strrecPtr,
				typeof(JSFInvoker).Assembly);
        }

        /// <summary>
        /// Assembly.GetCallingAssembly gives the assembly that called this overload, and subsystem
        /// types are looked up there.
        /// </summary>
        internal Object InvokeSF(String subsysName, String sfName,
        	NIntegerRecord typerec, NDoubleRecord numrec, NStringRecord strrec)
        {
			return InvokeSF(subsysName, sfName, typerec.SoldemexPointer, 
				numrec.SoldemexPointer, strrec.SoldemexPointer,
				Assembly.GetCallingAssembly());
        }

        internal Object InvokeSF(String subsysName, String sfName,
        	long typerecPtr, long numrecPtr, long strrecPtr)
        {
			return InvokeSF(subsysName, sfName, typerecPtr, numrecPtr, strrecPtr,
				Assembly.GetCallingAssembly());
        }

        // An acceptable Soldemex-style "fail" return value.
        private static void SetErrorCondition(JSFHandler h, int subsysid, int errCode,
            String message)
        {
            // Writes an empty return value of the expected kind before ER.RaiseError is called.
            h.SetEmptyReturnValue();
            ER.RaiseError(3, errCode, subsysid, message);
        }

        private static void SetErrorCondition(JSFHandler h, int errCode, String message)
        {
            // Uses 64 as the subsystem id, the same value GetSubsysID falls back to.
            SetErrorCondition(h, 64, errCode, message);
        }

        /**
         * Assumes that all Soldemex sss classes are named properly, i.e., the FullName ends in a
         * SubsystemID value name such as NXYZ.
         **/
        private static int GetSubsysID(Type subsysClass) 
        {
            // Splits the full name on both '\\' and '.' and takes the last segment. That segment
            // is looked up as a field on SubsystemID, so a type
            // Soldemex.Legacy.Jservicefunctions.X looks up field X.
            String[] className = subsysClass.FullName.Split("\\.".ToCharArray());
            String ssidName = className[className.Length - 1];
            try 
            {
                FieldInfo idField = typeof(SubsystemID).GetField(ssidName);
                AccessibleObject.SetAccessible(idField, true);
                return (int) idField.GetValue(null);
            } 
            catch (Exception e1) 
            {
                // repackage for subsystems whose service functions are not
                // JServiceFunctions 
                try 
                {
                    // If the SubsystemID lookup fails for any reason, ADExt.GetSubsysID is asked.
                    // If that also throws, 64 is returned.
                    return ADExt.GetSubsysID(ssidName);
                } 
                catch (Exception e2) 
                {
                    return 64;
                }
            }
        }

        // Basically gets merged into a string for output.
        private static String PileExceptionMessages(Exception t) {
    		// Walks the InnerException chain from the outermost exception inward, skips empty
    		// messages and ends each message with a newline.
    		StringBuilder sb = new StringBuilder();
    		while (t != null) {
    			String msg = t.Message;
    			if (msg != null && msg.Length > 0) {
    				sb.Append(msg);
    				sb.Append("\n");
				}
    			t = t.InnerException;
    		}

    		return sb.ToString();
    	}
    }
}
