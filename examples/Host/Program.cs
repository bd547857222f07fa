using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Soldemex.Legacy.NativeAccess;

namespace Host
{
    /// <summary>
    /// Does the host's part: starts the program through its own start (APIExt.OpenSoldemex),
    /// prints the run id, hands the service-function call named on the command line (subsystem,
    /// function, arguments) to .NET as the host's script does, prints its result or its error,
    /// and closes the program again.
    /// </summary>
    internal static class Program
    {
        // the stand-in host's script call: SS.SF(arguments...), result or error message as text
        [DllImport("napaapi")]
        private static extern int napaapi_stub_ScriptCall(string ss, string sf, int argc, string[] argv, StringBuilder text, int size);

        private static int Main(string[] args)
        {
            string runId = APIExt.OpenSoldemex(Environment.UserName, "", "licence", "sysdb", "napadb", "iof");
            try
            {
                Console.WriteLine(runId);
                if (args.Length < 2)
                    return 0;
                string[] arguments = args.Skip(2).ToArray();
                var text = new StringBuilder(4096);
                int code = napaapi_stub_ScriptCall(args[0], args[1], arguments.Length, arguments, text, text.Capacity);
                Console.WriteLine(code == 0 ? text.ToString() : "error " + code + ": " + text);
                return code == 0 ? 0 : 1;
            }
            finally
            {
                APIExt.CloseSoldemex();
            }
        }
    }
}
