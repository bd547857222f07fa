namespace Soldemex.Legacy {
	
    using SoldemexOutputStream = Soldemex.Legacy.NativeSoldemex.SoldemexStream;
	
	
	
	/// <summary>  An implementation of SoldemexOutputStream that
	/// uses the system console for output (STDOUT). For GUI-based
	/// stand-alone applications, a logger stream which redirects 
	/// all output to the system console must be used.
	/// </summary>
	class SoldemexConsoleStream : SoldemexOutputStream {
		/// <summary>
		/// A single shared instance that routes all printing to the console.
		/// </summary>
		public static SoldemexConsoleStream Instance {
			get {
				return _instance;
			}
			
		}
		private static SoldemexConsoleStream _instance = new SoldemexConsoleStream();

        protected internal override void DoPrintString(string message)
        {
            Soldemex.Legacy.NativeAccess.JSoldemexExt.ConsolePrintln(message);
        }
	}
}
