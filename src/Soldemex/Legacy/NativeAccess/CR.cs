/*
 * Calls subsystem 7 service functions: COMMAND forwards a command string, and ASSIGN fills a
 * native record chosen by the quantity's CLR type and returns that record's values on success.
 */
using Soldemex.Legacy.NativeAccess;
using System;
using Soldemex.Util;
using C5;
namespace Soldemex.Legacy.NativeAccess
{
	///<summary>
	///Service functions for floating, lighweight and intact
	///</summary>
	public sealed class CR
	{
		/// <summary>
		/// Subsystem id passed first in each InvokePlain call in this class.
		/// </summary>
		private const int ID = 7;

		private CR()
		{
		}

		/// <summary>
		/// COMMAND method
		/// </summary>
		/// <param name="command"></param>
		public static void Command(string command)
		{
			ServiceFunctionUtil.InvokePlain(ID, "COMMAND", new object[]{command});
		}

		///<summary>
		///ASSIGN method
		///</summary>
		///<param name="type"></param>
		///<param name="quantity"></param>
		///<param name="opt"></param>
		///<returns></returns>
		public static object Assign(string type, IQuantity quantity, string opt = "")
		{
			NDescription nd = NDescription.Create();
			try
			{
				System.Type jClass = quantity.Type;
				// Only int, double and string quantities are handled; any other type throws a
				// SoldemexRuntimeException.
				if (jClass == typeof(int))
				{
					NIntegerRecord ntnd = nd.CreateInt32Record();
					// The unboxing cast needs a boxed double from the service function; a
					// different type or null throws.
					double ret0 = (double)ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", type, quantity.Symbol, ntnd.SoldemexPointer, opt);
					// A result within 1e-05 of 1.0 counts as success, e.g. 1.000001 passes, while
					// 0.0 falls through to return null.
					if (Math.Abs(ret0 - 1.0d) < 1e-05) return ntnd.Values;
				}
				else
					if (jClass == typeof(double))
					{
						NDoubleRecord dnd = nd.CreateDoubleRecord();
						double ret0 = (double)ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", type, quantity.Symbol, dnd.SoldemexPointer, opt);
						if (Math.Abs(ret0 - 1.0d) < 1e-05) return dnd.Values;
					}
					else
						if (jClass == typeof(String))
						{
							NStringRecord ntnd = nd.CreateStringRecord();
							double ret0 = (double)ServiceFunctionUtil.InvokePlain(ID, "ASSIGN", type, quantity.Symbol, ntnd.SoldemexPointer, opt);
							// String values are copied into a C5 list here, before the finally
							// block frees the description.
							if (Math.Abs(ret0 - 1.0d) < 1e-05) return CollectionConvertor.ToC5(ntnd.GetValues());
						}
						else
						{
							throw new SoldemexRuntimeException("The type of the quantity " + quantity.Symbol + " is unknown");
						}
				// Reached when ASSIGN did not report about 1.0.
				return null;
			}
			finally
			{
				// Removing the description releases the records made from it. Any return value was
				// already evaluated before this runs.
				if (nd != null) nd.Remove();
			}
		}
	}
}
