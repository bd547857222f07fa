namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// Class for Printing (see also <see cref="WPRWrapper"/> and 
	/// <see cref="SoldemexNativeAccess.PREWrapper"/>).
	/// </summary>
	public class WPR
	{
		/// <summary>
		/// Soldemex subsystem number (ID) = 43
		/// </summary>
		public const int ID = 43;

		/// <summary>
		/// Provides a user interface for select the printer.
		/// </summary>
		/// <returns>The name of the printer if user selected one, otherwise a boolean indicating the fail on either invoking the dialog or the user cancelling the action.</returns>
		public static object PrinterDialog()
		{

			// Result is the printer name on success or a boolean on failure or cancel, so callers
			// must check the type.
			return ServiceFunctionUtil.Invoke(ID, "PRINTERDLG");
		}

		/// <summary>
		/// Provides a user interface for setting the print layout.
		/// </summary>
		/// <returns>Description containing the page setup record if user selected set preferences, otherwise a boolean indicating the fail on either invoking the dialog or the user cancelling the action.</returns>
		public static object PageSetupDialog()
		{

			// Returns an object for the page setup description, or a boolean when the dialog fails
			// or is cancelled.
			return ServiceFunctionUtil.Invoke(ID, "PAGESETUPDLG");
		}

		/// <summary>
		/// Provides a user interface for setting the label text format.
		/// </summary>
		/// <returns>Description containing the font properties record if the user selected different settings, otherwise a boolean indicating the fail on either invoking the dialog or the user cancelling the action.</returns>
		public static object ChooseFontDialog()
		{

			// Same convention: a font description object or a boolean.
			return ServiceFunctionUtil.Invoke(ID, "CHOOSEFONTDLG");
		}
	}
}
