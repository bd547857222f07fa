using System;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Tests
{
    /// <summary>
    /// Starts the program as its host does, through APIExt.OpenSoldemex (which claims the calling
    /// thread, runs the .NET-side initialisation and opens the host), and closes it on Dispose.
    /// Create and dispose it on the same thread: using (new Engine()) { ... }.
    /// </summary>
    public sealed class Engine : IDisposable
    {
        public Engine()
        {
            RunId = APIExt.OpenSoldemex("tester", "", "licence", "sysdb", "napadb", "iof");
        }

        public string RunId { get; private set; }

        public void Dispose()
        {
            APIExt.CloseSoldemex();
        }
    }
}
