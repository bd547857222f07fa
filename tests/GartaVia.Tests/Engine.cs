using System;
using Soldemex;
using Soldemex.Legacy;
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

    /// <summary>
    /// Starts the program through SoldemexFactory.DefaultInstance (NativeSoldemex.Open), the
    /// instance the service classes and the soldemex link read the current project from, and
    /// closes it on Dispose. Create and dispose it on the same thread.
    /// </summary>
    public sealed class SoldemexSession : IDisposable
    {
        public SoldemexSession()
        {
            var paras = new C5.HashDictionary<object, object>();
            foreach (string p in new[] { NativeSoldemex.USERID, NativeSoldemex.LICENSE_FILE, NativeSoldemex.SYSDB,
                                         NativeSoldemex.NAPADB, NativeSoldemex.IOF })
                paras.Add(p, "tester");
            Soldemex.Open(paras);
        }

        public NativeSoldemex Soldemex
        {
            get { return (NativeSoldemex)SoldemexFactory.DefaultInstance; }
        }

        public void Dispose()
        {
            Soldemex.Close();
        }
    }
}
