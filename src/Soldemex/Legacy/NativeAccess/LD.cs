using System;
using GartaVia.Loadingconditions;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>LD wrapper and utility class for dealing with Loading Conditions in SOLDEMEX.</summary>
	public sealed class LD
	{
		/// <summary>
		/// The service function request ID.
		/// </summary>
		public const int ID = 5;
		/// <summary>
		/// Calls go to service-function subsystem 5, and the operation is named by its string.
		/// </summary>
		public static string Name()
		{
			return (string) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"NAME");
		}

		public static void New(string name)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"NEW",
				name);
		}

		public static string Arr()
		{
			return (string) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"ARR");
		}

		///<summary>Loads a previously stored loadingcondition with supplied name.</summary>
		public static void Get(string name)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"GET",
				name);
		}

		public static void Open()
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"OPEN");
		}

		/// <summary>
		/// Allocate and return a Soldemex description record that may be used by other commands.
		/// This is a pure memory allocation, so the record is not saved in the NDescTable.
		/// </summary>
		/// <param name="des">Returned pointer to record</param>
		/// <returns><code>SOLDEMEX_NULL_PTR</code> if memory allocation fails, otherwise
		/// the pointer to the description record</returns>
		public static long Work(string des)
		{
			// Returns 0 (SOLDEMEX_NULL_POINTER) if the allocation fails, so callers must check the
			// result. A plain number (such as 1) arrives as a double, a handle as a long.
			return Convert.ToInt64(ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"WORK",
				des));
		}

		public static void Save()
		{
			// The only allowable token is "!" ...
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"SAVE",
				"!");
		}

		/// <summary>Rename the current load.</summary>
		public static void Rename(string name)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"RENAME",
				name);
		}

		public static void Reset()
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"RESET");
		}

		/// <summary>
		/// Executes a self-contained command line operation. For example you can use:
		/// <code>LD.Command("WTRSURFACE(SMIN, 5)");</code>
		/// to set the free surface to 5 meters in compartment "SMIN" of the current loading condition.
		/// </summary>
		public static void Command(string command)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"COMMAND",
				command);
		}

		/// <summary>
		/// Specify the loading condition load.
		/// Compartment may be a compartment name or a specification of type "FWD 1 2 3". 
		/// <p/>
		/// Example: 
		/// <blockquote><code>
		///		LD.Load( "AFT 1 2", "FUE", 10, 0.0, "NOREPLACE");<br/>
		/// </code></blockquote>
		/// </summary>
		/// <param name="compartment">Compartment name, usually empty or "?"</param>
		/// <param name="amount">The amount of substance to set loaded</param>
		/// <param name="substance">name of substance (like FUE, FSW, LSW ...)</param>
		/// <param name="density">specific density [ton/m^3] </param>
		/// <param name="opts">NOREPLACE or empty string</param>
		public static void Load(string compartment, double amount, string substance, double density, string opts)
		{
			// Arguments are sent as substance then amount, not in parameter order.
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LOAD",
				compartment,
				substance,
				amount,
				density,
				opts);
		}

		/// <summary>
		/// Specify the load, like the overload with density but without the density parameter.
		/// </summary>
		public static void Load(string compartment, string substance, double amount, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LOAD",
				compartment,
				substance,
				amount,
				opts);
		}

		/// <summary>Specify the amount of substance that is loaded in a certain compartment.</summary>
		/// <param name="index">Compartment index which you can get from SM.Tab(...)</param>
		/// <param name="amount">The amount of the substance</param>
		/// <param name="substance">name of substance (like FUE, FSW, LSW ...)</param>
		/// <param name="density">specific density [ton/m^3] </param>
		/// <param name="opts">NOREPLACE or empty string</param>
		public static void Load(int index, string substance, double amount, double density, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LOAD",
				index,
				substance,
				amount,
				density,
				opts);
		}

		public static void Load(long recPtr, string substance, double amount, double density, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LOAD",
				recPtr,
				substance,
				amount,
				density,
				opts);
		}

		///<summary>Loads loading condition with supplied compartment, substance and weight.</summary>
		public static void Load(string location, string substance, string amount)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LOAD",
				location,
				substance,
				amount);
		}
		/// <summary>
		/// Adds mass in current loading condition. Handles non-weighted masses, positions and texts.
		/// <p/>
		///Example:
		/// <blockquote><code>
		///     LD.Mass( "?", ?, ?, ?, ?, ?, ?, "", "NOREPLACE");<br/>
		/// </code></blockquote>
		/// </summary>
		///
		/// <param name="floc">Injection Location</param>
		/// <param name="load">Compartment</param>
		/// <param name="amount">The amount of mass to add</param>
		/// <param name="x">The x coordinate. Invalid when posPtr is provided</param>
		/// <param name="y">The y coordinate. Invalid when posPtr is provided</param>
		/// <param name="z">The yz coordinate. Invalid when posPtr is provided</param>
		/// <param name="extPtr">Not Implemented</param>
		/// <param name="description">A description that will end up in the printout, usually empty.</param>
		/// <param name="opts">NOREPLACE or empty string</param>
		public static void Mass(string floc, string load, double amount, double x, double y, double z, long extPtr, string description, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"MASS",
				floc, load, amount, x, y, z, extPtr, description, opts);
		}

		/// <summary>
		/// Loads mass in current loading condition given coordinates provided.
		/// </summary>
		public static void Mass(string floc, string load, double amount, long posPtr, long extPtr, string description, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"MASS",
				floc, load, amount, posPtr, extPtr, description, opts);
		}

		/// <summary>
		/// Gets an argument from the current loading condition.<p/>
		/// Following arguments may now be retrieved:
		/// <blockquote><code>
		///     PER_MT - any of: TRIMCHARACTERISTICS, FLOODING, SUBDIVISION, DAMAGESTABILITY, DAMAGERESULT<br/>
		/// </code></blockquote>
		/// </summary>
		/// <param name="id">Argument to get</param>
		/// <returns>An argument that was retrieved</returns>
		public static long Arg(string id)
		{
			return (long) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"ARG",
				id);
		}

		/// <summary>
		/// Sets an argument in the current loading condition.<p/>
		/// Following arguments may now be set:
		/// <code>
		///     FLOODING  - idem<br/>
		/// </code>
		/// </summary>
		///
		/// <param name="id">Argument to set</param>
		/// <param name="argValues"> A record with the parameters to be set</param>
		public static void Arg(string id, long argValues)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"ARG",
				id,
				argValues);
		}

		/// <summary>
		/// Returns local (compartment) quantity for loaded compartments of the current loading condition.
		/// </summary>
		/// <param name="quantity">A local compartment quantity, as specified by SM.Qnt. Besides local
		/// quantities, LD and LC local quantities may have the following form:<UL>
		/// <LI>q_sw=value
		/// <LI>qsw=value
		/// <LI>q_comp=value
		/// <LI>q_last=value
		/// <LI>stname.qsw=value
		/// </UL>
		/// In the two first forms, the compartment is given in place of the 'q'-name. 
		/// In the third form, compartment can be given using the full substance name.
		///
		/// Querying 'last' will fetch the latest load or unload for the x quantity.
		///
		/// The last form is a convenient way of fetching any computed LC quantity in
		/// terms of names from SM.Qnt, as if it was returned by SM.Lqnt.
		/// </param>
		/// <param name="compartment">the name of the compartment for which the quantity is
		/// to be returned.</param>
		///	<param name="opts">&lt;sonum&gt; &lt;subsection&gt; &lt;disp>. 
		/// 
		///	See Soldemex documentation for the quantity manager for details.</param>
		/// <returns>the value of the requested quantity.</returns>
		public static double Lqnt(string quantity, string compartment, string opts)
		{
			return (double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LQNT",
				quantity,
				compartment,
				opts);
		}

		/// <summary>
		/// Get a loading condition quantity.
		/// </summary>
		public static double Lqnt(string quantity, string compartment)
		{
			return (double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"LQNT",
				quantity,
				compartment);
		}

		/// <summary>
		/// Get a quantity in the current loading condition.<p/>
		/// Example:<br/>
		/// <code>
		///     LD.Qnt( "DISPLACEMENT" );<br/>
		/// </code>
		/// </summary>
		public static double Qnt(string quantity, string opts)
		{
			return (double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"QNT",
				quantity,
				opts);
		}

		/// <summary>
		/// Get a quantity in the current loading condition. Same as Qnt( quantity, "" ).
		/// </summary>
		public static double Qnt(string quantity)
		{
			return LD.Qnt(quantity, "");
		}

		/// <summary>
		/// Get "static" (at rest) loading condition quantities.<p/>
		/// Example:<br/>
		/// <code>
		///     LD.Sqnt( "WIND HEEL" );<br/>
		/// </code>
		/// </summary>
		public static double Sqnt(string quantity, string opts)
		{
			return (double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"SQNT",
				quantity,
				opts);
		}

		/// <summary>
		/// Get a static quantity without use of opts.
		/// </summary>
		public static double Sqnt(string quantity)
		{
			return Sqnt(quantity, "");
		}

		/// <summary>
		/// Get heel dependent "static" (at rest) value of a global loading condition quantity, for a certain heel angle.
		/// </summary>
		public static double Sqntx(string quantity, double x, string opts)
		{
			return (double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"SQNTX",
				quantity,
				x,
				opts);
		}

		/// <summary>
		/// Get heel dependent "static" (at rest) list of a global loading condition quantity, for some heel angles...
		/// </summary>
		public static long Sqntx(string quantity, string opts)
		{
			return (long) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"SQNTX",
				quantity,
				opts);
		}

		/// <summary>
		/// Get a static value of a global loading condition quantity, for a certain heel angle.
		/// </summary>
		public static double Stqnt(string quantity, double heel, string opts)
		{
			return (double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"STQNT",
				quantity,
				heel,
				opts);
		}

		/// <summary>
		/// Get a static value of a global loading condition quantity, for a certain heel angle.
		/// </summary>
		public static double Stqnt(string quantity, double heel)
		{
			return Stqnt(quantity, heel, "");
		}

		/// <summary>
		/// Fetch a piece of heel dependent static result.
		/// </summary>
		/// <param name="quantity">a global loading condition quantity.</param>
		/// <returns>a record containing heel dependent values of the requested
		/// quantity, if computed, 0 otherwise.</returns>
		public static long Stqnt(string quantity)
		{
			// Wrapped in an explicit object array so that the single string is a one-argument
			// list.
			return (long) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"STQNT",
				new object[]{quantity});
		}

		///<summary>Get static flooding variable for specified element level.<p/></summary>
		public static long Elqnt(string quantity)
		{
			return (long) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"ELQNT",
				quantity);
		}

		/// <summary>
		/// Updates the current loading condition.
		/// </summary>
		public static void Update(string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"UPDATE",
				opts);
		}

		/// <summary>
		/// Gets the status of usage of OTS Specific Gravity Adjustment feature 
		/// </summary>
		public static int Otsstate()
		{
			// Unboxed as double before it is truncated to int, because the native side returns a
			// double.
			return (int) ((double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"OTSSTATE"));
		}

		/// <summary>
		/// Sets or gets the status of usage of OTS feature for substances in a particular compartment.<p/>
		/// Example:<br/>
		/// <code>
		///     Otsstate();<br/>
		/// </code>
		/// </summary>
		public static long Otsstate(string opts)
		{
			return (long) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"OTSSTATE",
				opts);
		}

		/// <summary>
		/// Sets or gets the status of usage of OTS feature for substances in a particular compartment.<p/>
		/// Example:<br/>.
		/// <code>
		///     LD.Ots( "AFT1", "NOTS") or NOTOUCH<br/>
		/// </code>
		/// </summary>
		public static int Ots(string compartment, int state, string opts)
		{
			// Unboxed as double first, same as Otsstate.
			return (int) ((double) ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"OTS",
				compartment,
				state,
				opts));
		}

		/// <summary>
		/// Gets the status of OTS feature for substances in an array of compartments.
		/// </summary>
		public static void Ots(long complist, string opts)
		{
			ServiceFunctionUtil.InvokePlain(LD.ID,
				"OTS",
				complist,
				opts);
		}

		/// <summary>
		/// Delete items from loading condition. For example:
		/// <blockquote><code>
		///     LD.Delete("COMP(fwt1a)");
		/// </code></blockquote>
		/// </summary>
		///
		/// <param name="selection"> Which record to delete.</param>
		/// <param name="opts"> Options.</param>
		public static void Delete(string selection, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"DELETE",
				selection,
				opts);
		}

		/// <summary>
		/// Delete items from loading condition. For example:
		/// <blockquote><code>
		///     LD.Delete("COMP(fwt1a)");
		/// </code></blockquote>
		/// </summary>
		///
		/// <param name="selection"> Which record to delete.</param>
		public static void Delete(string selection)
		{
			Delete(selection, "");
		}

		/// <summary>
		/// Delete items from loading condition. For example:
		/// <blockquote><code>
		///     LD.Delete("COMP(fwt1a)");
		/// </code></blockquote>
		/// </summary>
		///
		/// <param name="complist"> Which compartments to delete.</param>
		/// <param name="opts"> Options.</param>
		public static void Delete(long complist, string opts)
		{
			ServiceFunctionUtil.InvokePlain(
				LD.ID,
				"DELETE",
				complist,
				opts);
		}

		/// <summary>
		/// Delete items from loading condition. For example:
		/// <blockquote><code>
		///     LD.Delete("COMP(fwt1a)");
		/// </code></blockquote>
		/// </summary>
		///
		/// <param name="complist"> Which compartments to delete.</param>
		public static void Delete(long complist)
		{
			LD.Delete(complist, "");
		}

		/// <summary>
		/// Computes the floating position for the current loading condition.
		/// </summary>
		///
		/// <returns>the floating position.</returns>
		///
		/// <exception cref="SoldemexNativeException"> if a Soldemex error occurred.
		///  </exception>
		public static FloatingPosition Flpos(double seaWaterDensity)
		{
			// Temporary result holder, removed in finally even if the FLPOS call throws.
			NDescription tmpNDescriptionRecord =
				NDescription.Create();
			try
			{
				NDoubleRecord resultRecord = tmpNDescriptionRecord.CreateDoubleRecord();
				ServiceFunctionUtil.InvokePlain(
					LD.ID,
					"FLPOS",
					seaWaterDensity,
					resultRecord.SoldemexPointer);

				double[] ldgtcar = resultRecord.Values;
				// Native order is draught, trim, heel. FloatingPosition takes the first, third and
				// second values in that order.
				return new FloatingPosition(ldgtcar[0], ldgtcar[2], ldgtcar[1]);

			}
			finally
			{
				if(tmpNDescriptionRecord != null)
				{
					tmpNDescriptionRecord.Remove();
				}
			}
		}
	}
}
