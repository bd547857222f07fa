namespace Soldemex.Legacy {
	
    using SoldemexOutputStream = Soldemex.Legacy.NativeSoldemex.SoldemexStream;
	
	
	/// <summary> An implementation of <see cref="SoldemexOutputStream"/> that
	/// uses the main window for output.
	/// 
	/// </summary>
	class SoldemexMainWindowStream : SoldemexOutputStream {
		/// <summary>
		/// A single shared instance that routes printing to the main window.
		/// </summary>
		public static SoldemexMainWindowStream Instance {
			get {
				return _instance;
			}
			
		}
		private static SoldemexMainWindowStream _instance = new SoldemexMainWindowStream();

        protected internal override void DoPrintString(string message) {
			// Fixed output arguments 1 and 4 are passed for every message.
			Soldemex.Legacy.NativeAccess.APExt.PrintString(message, 1, 4);
		}
	}
}
