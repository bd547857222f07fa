using System.IO;

namespace Soldemex.Legacy
{
	/// <summary>
	/// Java SOLDEMEX Interface.
	/// </summary>
	public sealed class JN
	{
		private JN() {;}

        public static void WriteJConsole(string msg)
        {
            NativeSoldemex n = (NativeSoldemex) SoldemexFactory.DefaultInstance;
            TextWriter output = n.Out;

            // Control characters U+0001 and U+0002 become spaces before the message is written to
            // the console.
            string tweakedMsg = msg.Replace('\u0001',' ').Replace('\u0002',' ');
            output.WriteLine(tweakedMsg);
        }
	}
}
