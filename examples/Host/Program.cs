using System;
using Soldemex.Legacy.NativeAccess;

namespace Host
{
    /// <summary>
    /// Does the host's part: starts the program through its own start (APIExt.OpenSoldemex),
    /// prints the run id and closes it again.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            string runId = APIExt.OpenSoldemex(Environment.UserName, "", "licence", "sysdb", "napadb", "iof");
            try
            {
                Console.WriteLine(runId);
            }
            finally
            {
                APIExt.CloseSoldemex();
            }
        }
    }
}
