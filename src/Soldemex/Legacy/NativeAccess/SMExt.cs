using System;
using C5;
using GartaVia.Project;
using GartaVia.Shipmodel;
using GartaVia.Shipmodel.Legacy;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>SM extension class</summary>
	public class SMExt
	{
		private SMExt()
		{
		}

		public static long CurrentArrangementPtr
		{
			get
			{
				return SMWrapper.GetCurrentArrangementPtr();
			}
		}

		public static String CurrentArrangementName
		{
			get
			{
				// Default-sized transporter that receives the arrangement name from the native
				// side.
				JStringTransporter tmpNameHolder = new JStringTransporter();
				SMWrapper.GetCurrentArrangementName( (String[]) tmpNameHolder );
				return tmpNameHolder.OutString;
			}
		}

		/// <summary>
		/// Return the optional reference arrangement in the current loading condition
		/// of this model.
		/// </summary>
		/// <returns>
		/// the optional reference arrangement or <code>NULL</code> if none was specified.
		/// </returns>
		public static IArrangement GetDefaultArrangement(IProjectVersion ver)
		{
			string name = null;
			try
			{
				name = (String) ServiceFunctionUtil.InvokePlain(
					SM.ID,
					"ARR",
					"DEFAULT");
			}
			catch (SoldemexNativeException nne)
			{
				// Error code 12002 is treated as "no default arrangement" and gives null. Any
				// other error is rethrown.
				if (nne.SoldemexErrorCode == 12002 || (nne.InnerException as SoldemexNativeException)?.SoldemexErrorCode == 12002) return null;
				throw nne;
			}
			// A null or blank name also means no default arrangement.
			if(name == null || name.Trim().Length == 0) return null;
			return new NArrangement(name, ver);
		}

		/// <summary>
		/// Fetches the names of all compartments in current state.
		/// </summary>
		///
		/// <returns>names of all compartments.</returns>
		public static IList<string> GetCompartmentNames(IArrangement arr)
		{
			return GetCompartmentNames(arr, null);
		}

		/// <summary>
		/// Fetches the names of all compartments in current state, optionally restricted by a criteria.
		/// </summary>
		/// <returns>names of all compartments.</returns>
		public static IList<String> GetCompartmentNames(IArrangement arr, string criteria)
		{
			NDescription resultRecord = NDescription.Create();
			try
			{
				NStringRecord resNameRecord = resultRecord.CreateStringRecord();
				long namePtr = (long) resNameRecord.SoldemexPointer;
				// Switches the current arrangement as a side effect, and the switch stays after
				// the call.
				SM.Arr(arr.Name);
				// When criteria is null, the call is made without the criteria argument.
				if(criteria == null)
				{
					ServiceFunctionUtil.InvokePlain(
						SM.ID,
						"COMPLIST",
						namePtr);
				}
				else
				{
					ServiceFunctionUtil.InvokePlain(
						SM.ID,
						"COMPLIST",
						namePtr,
						criteria);
				}
				return CollectionConvertor.ToC5<string>(resNameRecord.GetValues());
			}
			finally
			{
				resultRecord.Remove();
			}
		}

		/// <summary>
		/// Fetches a quantity internally used by SOLDEMEX.
		/// </summary>
		///
		/// <param name="comp"> a compartment.</param>
		///
		/// <param name="qnt"> the quantity in which one is interested.</param>
		///
		/// <returns>the parameter.</returns>
		public static Object GetCompartmentParameter(ICompartment comp, IQuantity qnt)
		{
			int[] intResult = new int[1];
			double[] dblResult = new double[1];
			JStringTransporter strResult = JStringTransporter.GetStringTransporter(129);

			NQuantity nqnt = (NQuantity) qnt;
			// Makes the compartment's arrangement current before the lookup, and the switch stays
			// after the call.
			SM.Arr(comp.Arrangement.Name);
			SMWrapper.GetParameterOfCompartment(comp.Name, nqnt.RecordNumber, intResult, dblResult, (String[])strResult);

			// Only the output that matches the quantity type is returned. A type other than int,
			// double or string gives null.
			Type type = qnt.Type;
			if(type == typeof(int))
				return intResult[0];
			else if(type == typeof(double))
				return dblResult[0];
			else if(type == typeof(string))
				return strResult.OutString;
			else return null;
		}
	}
}
