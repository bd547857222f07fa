/*
 * Packs a list of .NET arguments into a temporary native description with three parallel records
 * (strings, reals, and per-slot type codes or object pointers), runs either a subsystem service
 * function or a calculator function against it, and converts the results back. InvokeSF and
 * EvaluateCalculatorFunction both build the description with CreateArgumentDescription and fill it
 * with PopulateServiceFunctionArgDescription. Only InvokeSF then copies changed arguments back
 * into the caller's list and reads the return value from the slot after the last argument. Both
 * clear the native error state first and delete the description in a finally block.
 */
using System;
using System.Collections;
using Soldemex.CollectionExtensions;

namespace Soldemex.Legacy.NativeAccess
{
	public static class ServiceFunctionUtil
	{
		/// <summary>
		/// Codes stored in a type slot; any other value in that slot is read as an object pointer
		/// instead.
		/// </summary>
		private const int ARG_TYPE_NUMERIC = 1;
		private const int ARG_TYPE_STRING = 2;
		/// <summary>
		/// Record numbers used for calculator calls; service-function calls use record numbers 1 to
		/// 3 instead.
		/// </summary>
		private const int EXP_ARG_TYPES_REC = 75002;
		private const int EXP_NUMERIC_ARGS_REC = 75003;
		private const int EXP_STRING_ARGS_REC = 75004;
		private const int SF_ARG_TYPES_REC = 1;
		private const int SF_NUMERIC_ARGS_REC = 2;
		private const int SF_STRING_ARGS_REC = 3;

		/// <summary>
		/// Converts long arguments in place to SoldemexPointer so they are passed as object
		/// references rather than numbers; the subsystem and function name are not used.
		/// </summary>
		private static void InvokeWithLongToSoldemexPointerConversionstring(int ssnumber, string sfname, params object[] sfparams)
		{
			for (var i = 0; i < sfparams.Length; i++)
			{
				if (sfparams[i] is long)
				{
					// Because the same array is then handed to Invoke, a converted long is written
					// into the type record as an object pointer instead of as a numeric value.
					sfparams[i] = (SoldemexPointer)(long)sfparams[i];
				}
			}
		}

		public static object Invoke(int ssnumber, string sfname)
		{
			return InvokeSF(ssnumber, sfname, new object[0]);
		}

		public static object Invoke(int ssnumber, string sfname, IList sfparams)
		{
			return InvokeSF(ssnumber, sfname, sfparams);
		}

		public static object InvokePlain(int ssnumber, string sfname, params object[] sfparams)
		{
			InvokeWithLongToSoldemexPointerConversionstring(ssnumber, sfname, sfparams);
			// The object[] binds to the IList overload, so values written back by the callee land
			// in this same array.
			var result = Invoke(ssnumber, sfname, sfparams);


			// An object result is handed back as its raw long handle; numbers and strings pass
			// through unchanged.
			return result is NObject ? (long) (NObject) result : result;
		}

		private static SoldemexPointer CreateArgumentDescription(int nparams, out SoldemexPointer strArgs, int strRecNr, out SoldemexPointer numArgs, int numRecNr, out SoldemexPointer argTypes, int typeRecNr)
		{
			// The three records are created inside this one description, which the callers delete
			// in their finally blocks.
			var description = DMWrapper.CreateDescription("", 0);
			try
			{
				// Each record gets nparams elements, one slot per argument.
				strArgs = DMWrapper.CreateRecord(description, strRecNr, DM_D_TYPE.STRING, nparams, (SoldemexPointer)0L);
				numArgs = DMWrapper.CreateRecord(description, numRecNr, DM_D_TYPE.REAL, nparams, (SoldemexPointer)0L);
				argTypes = DMWrapper.CreateRecord(description, typeRecNr, DM_D_TYPE.INT, nparams, (SoldemexPointer)0L);
			}
			catch (Exception e)
			{
				// Without this the description would leak when a later record cannot be created,
				// since the out pointers never reach the caller.
				DMWrapper.DeleteDescription(description);
				throw e;
			}

			return description;
		}

		private static void PopulateServiceFunctionArgDescription(SoldemexPointer description, SoldemexPointer strArgs, SoldemexPointer numArgs, SoldemexPointer argTypes, IList sfparams)
		{
			// Counted from 1: the index is incremented before use, so the first argument goes to
			// element 1 of each record.
			var parameterIndex = 0;
			foreach (var item in sfparams)
			{
				parameterIndex++;

				if (item == null)
				{
					throw new ArgumentNullException("service function parameter is null");
				}
				else if (item is SoldemexPointer)
				{
					// Object arguments put their pointer directly into the type slot and leave the
					// string and numeric slots unused.
					DMWrapper.SetSoldemexPointerInIntRec(argTypes, parameterIndex, (SoldemexPointer)item);
				}
				else if (item is NObject)
				{
					DMWrapper.SetSoldemexPointerInIntRec(argTypes, parameterIndex, (SoldemexPointer)((NObject)item));
				}
				else if (item is float || item is double || item is long || item is int)
				{
					// Every numeric kind is widened to double, e.g. an int 5 is stored as 5.0 with
					// type code 1.
					var doubleItem = Convert.ToDouble(item);
					DMWrapper.SetRealRecElement(numArgs, parameterIndex, doubleItem);
					DMWrapper.SetIntRecElement(argTypes, parameterIndex, ARG_TYPE_NUMERIC);
				}
				else if (item is string)
				{
					DMWrapper.SetStringRecElement(strArgs, parameterIndex, item.ToString());
					DMWrapper.SetIntRecElement(argTypes, parameterIndex, ARG_TYPE_STRING);
				}
				else if (item is IList)
				{
					// A list becomes a new record created under the argument description, and that
					// record's pointer fills the type slot.
					var listParameterDescription = DMExt.ListToRec((NDescription)description, item as IList);
					DMWrapper.SetSoldemexPointerInIntRec(argTypes, parameterIndex, listParameterDescription);
				}
				else
				{
					// parameterIndex-1 reports the zero-based position in the caller's list.
					throw new ArgumentException(string.Format("object {0} (class {1}) at index {2} is not a valid service function parameter", item, item.GetType(), parameterIndex-1));
				}
			}
		}

		private static object InvokeSF(int ssnumber, string sfname, IList sfparams)
		{
			var sfparamsAsString = sfparams.ToStringItems();

			const int APINAME = 3;
			
			DebugLog.LogStartSection("ServiceFunctionCall", APINAME);
			DebugLog.LogWriteAttribute("subsys", Convert.ToString(ssnumber), APINAME);
			DebugLog.LogWriteAttribute("func", sfname, APINAME);
			DebugLog.LogWriteAttribute("params", sfparamsAsString.ToString(), APINAME);
			
			Exception thrown = null;
			// A null list counts as zero arguments when sizing the records.
			var parameterCount = sfparams != null ? sfparams.Count : 0;
			
			// Cleared first so that an error left from an earlier call on this thread is not
			// reported as this call's failure.
			ERWrapper.ClearErrorState();

			// arguments descririon
			SoldemexPointer strArgs, numArgs, argTypes;
			var argumentDescription = CreateArgumentDescription(
				parameterCount,
				out strArgs, SF_STRING_ARGS_REC,
				out numArgs, SF_NUMERIC_ARGS_REC,
				out argTypes, SF_ARG_TYPES_REC);

			try
			{
				PopulateServiceFunctionArgDescription(argumentDescription, strArgs, numArgs, argTypes, sfparams);

				CALCULATORWrapper.SoldemexInvokeServiceFunction(sfname, ssnumber, argTypes, numArgs, strArgs);

				// Copies changed arguments back into sfparams while the records still hold the
				// callee's output.
				ExtractServiceFunctionOutParameters(sfparams, parameterCount, strArgs, numArgs, argTypes);

				// NOTE: call extract return value last. this throws an exception
				//       which is expected to invalidate all the returned data (except the return value)
				return ExtractServiceFunctionReturnValue(parameterCount + 1, strArgs, numArgs, argTypes);
			}
			catch (SoldemexNativeException e)
			{
				// Only native and argument failures are captured here; any other exception
				// propagates once the finally block has run.
				thrown = e;
			}
			catch (ArgumentException e)
			{
				thrown = e;
			}
			finally
			{
				DebugLog.LogEndSection("ServiceFunctionCall", APINAME);

				if (argumentDescription != (SoldemexPointer)0L)
				{
					try
					{
						// If deleting fails, the new exception takes the earlier failure, if any,
						// as its inner exception, so neither is lost.
						DMWrapper.DeleteDescription(argumentDescription);
					}
					catch (SoldemexNativeException e)
					{
						try
						{
							throw new SoldemexNativeException(e.CustomMessage, thrown, e.SoldemexErrorCategory, e.SoldemexErrorCode, e.SoldemexSubsysID);
						}
						catch (SoldemexNativeException e_deep)
						{
							thrown = e_deep;
						}
					}
				}
				
				if (thrown != null)
				{
					// Every failure, including argument errors, leaves as an
					// SoldemexNativeException with OPERATION_FAILED and the subsystem number.
					throw new SoldemexNativeException(String.Format("failed to execute service function {0}({1})", sfname, sfparamsAsString), thrown, (int)NOSErrorCategory.NO_DATA_MANAGEMENT_ERROR, SoldemexNativeException.OPERATION_FAILED, ssnumber);
				}
			}
			return -1;
		}
		
		private static void DebugAssert(bool condition, string message)
		{
			// Soldemex doesn't enable asserts for unit tests since we don't want the tests to quit prematurely
			if (FortranGartaVia.UnitTestRunning())
			{
			}
			else
			{
			}
		}
		
		private static object ExtractServiceFunctionReturnValue(int retValIndex, SoldemexPointer strArgs, SoldemexPointer numArgs, SoldemexPointer argTypes)
		{
			DebugAssert(DMWrapper.GetRecordSize(argTypes) >= retValIndex, "BUG: Return value type not written to the appropriate record by the gartavia in service function call");
			// The type slot is read as a pointer-sized value: 1 means numeric, 2 means string, and
			// anything else is the returned object itself. With two arguments, retValIndex is 3.
			var returnType = DMWrapper.GetSoldemexPointer(argTypes, retValIndex);
			switch ((long) returnType)
			{
				case ARG_TYPE_NUMERIC:
				{
					DebugAssert(DMWrapper.GetRecordSize(numArgs) >= retValIndex, "BUG: Numeric return value not written to the appropriate record by the gartavia in service function call");
					// all double values are doubles, even if int might do the trick
					double returnVal = DMWrapper.GetReal(numArgs, retValIndex);
					return returnVal;
				}
				
				case ARG_TYPE_STRING:
				{
					DebugAssert(DMWrapper.GetRecordSize(strArgs) >= retValIndex, "BUG: String return value not written to the appropriate record by the gartavia in service function call");
					string returnVal;
					DMWrapper.GetStringRecElem(strArgs, retValIndex, out returnVal); // the third arg is returned by soldemex, not passed
					return returnVal;
				}
				default:
				{
					return (NObject) returnType;
				}
			}
		}
		
		private static void ExtractServiceFunctionOutParameters(IList sfparams, int parameterCount, SoldemexPointer strArgs, SoldemexPointer numArgs, SoldemexPointer argTypes)
		{
			// Each of the parameterCount slots is read through the typed record wrappers at the
			// loop index i.
			var argTypesRec = (NIntegerRecord) argTypes;
			var numArgsRec = (NDoubleRecord) numArgs;
			var strArgsRec = (NStringRecord) strArgs;
			for (var i = 0; i < parameterCount; i++)
			{
				var sfparam = sfparams[i];
				var type = argTypesRec.GetValueAsLong(i);
				var numValue = numArgsRec[i];
				var stringValue = strArgsRec[i];
				switch (type)
				{
					case ARG_TYPE_NUMERIC:
						// The caller's original argument type is restored; Convert.ToInt32 rounds,
						// so 2.7 becomes 3 and 2.5 becomes 2.
						if (sfparam is int)
						{
							sfparams[i] = Convert.ToInt32(numValue);
						}
						else if (sfparam is long)
						{
							sfparams[i] = Convert.ToInt64(numValue);
						}
						else
						{
							// converting by default to double to keep with the gartavia behavior
							// soldemex will convert real value to integers if necessary
							sfparams[i] = numValue;
						}
						continue; // may return a string there, which we don't want to overwrite
					case ARG_TYPE_STRING:
						sfparams[i] = stringValue;
						continue;
				}

				// Arguments that were NObjects keep their original reference.
				if (!(sfparam is NObject)) // researve object types, that cannot change
				{
					var arg = (NObject) type;
					if (sfparam is IList && arg is NRecord)
					{
						var sfparamAsList = sfparam as IList;
						// Only growable lists are refilled from the returned record; arrays and
						// other fixed-size lists keep their old contents.
						if (!sfparamAsList.IsFixedSize)
						{
							NRecord argAsRec = (NRecord) arg;
							if (argAsRec != null)
							{
								sfparamAsList.Clear();
								foreach (var item in argAsRec.Items)
								{
									sfparamAsList.Add(item);
								}
							}
						}
					}
				}

			}
		}

		public static object EvaluateCalculatorFunction(string funcName, IList expressionParams)
		{
			var parameterCount = expressionParams != null ? expressionParams.Count : 0;
			
			const int APINAME = 3;
			DebugLog.LogStartSection("CalculatorFunctionCall", APINAME);
			DebugLog.LogWriteAttribute("func", funcName, APINAME);
			DebugLog.LogWriteAttribute("params", expressionParams.ToString(), APINAME);

			ERWrapper.ClearErrorState();

			// arguments descririon
			SoldemexPointer strArgs, numArgs, argTypes;
			// Uses record numbers 75002 to 75004, and the evaluator is given the whole description
			// rather than the three records.
			var argumentDescription = CreateArgumentDescription(
				parameterCount,
				out strArgs, EXP_STRING_ARGS_REC,
				out numArgs, EXP_NUMERIC_ARGS_REC,
				out argTypes, EXP_ARG_TYPES_REC);
			try
			{
				PopulateServiceFunctionArgDescription(argumentDescription, strArgs, numArgs, argTypes, expressionParams);

				double resultAsNumeric;
				string resultAsString;
				SoldemexPointer resultAsRecord;

				var result = ADWrapper.EvaluateSoldemexCalculatorExpression(funcName, parameterCount, argumentDescription, out resultAsNumeric, out resultAsString, out resultAsRecord);
				// The result kind chooses which of the three out values is returned.
				switch (result)
				{
					case EXPEVAL.NUMERIC_RESULT:
						return resultAsNumeric;
					case EXPEVAL.RECORD_RESULT:
						return (NObject)resultAsRecord;
					case EXPEVAL.STRING_RESULT:
						return resultAsString;
					default:
						// This ApplicationException is not caught below, so it leaves the method
						// unwrapped.
						throw new ApplicationException("BUG: soldemex expression evaluation returned " + result + " which represents an unknown value type");
				}
			}
			catch (SoldemexNativeException e)
			{
				// Wraps native failures with the function name and its argument list.
				throw new SoldemexNativeException(String.Format("failed to execute calculator function {0}({1})", funcName, expressionParams.ToStringItems()), e);
			}
			finally
			{
				DebugLog.LogEndSection("CalculatorFunctionCall", APINAME);

				if (argumentDescription != (SoldemexPointer)0L)
				{
					// Unlike InvokeSF, a failure while deleting here is not combined with an
					// earlier exception.
					DMWrapper.DeleteDescription(argumentDescription);
				}
			}
			
			
		}
	}
}
