/*
 * Starts and stops the engine and opens projects: each call first checks the calling thread, then
 * passes its arguments to the engine and returns the engine's error code unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Opens and closes the engine and its projects. The callers reset the engine's error state
    /// themselves and judge the error code that comes back, so no error state is read here.
    /// </summary>
    internal static class APIWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "APIWrapper_OpenSoldemex")]
            internal static extern void OpenSoldemex(string p0, string userid, string napadir, string licensefile, string sysdb, string napadb, string iof, IntPtr path, out int ecode);

            [DllImport("napaapi", EntryPoint = "APIWrapper_CloseSoldemex")]
            internal static extern void CloseSoldemex(string p0, out int ecode);

            [DllImport("napaapi", EntryPoint = "APIWrapper_OpenProject")]
            internal static extern void OpenProject(string projectName, string versionName, string options, out int ecode);
        }

        internal static void OpenSoldemex(string p0, string userid, string napadir, string licensefile, string sysdb, string napadb, string iof, out string path, out int ecode)
        {
            unsafe
            {
                // StringTransporter is a struct on the stack, so its address can be taken inside
                // the unsafe block and handed to the engine, which writes the path into it.
                StringTransporter path_ = new StringTransporter();
                try
                {
                    SOLDEMEXApiUtils.CheckThreadAccess();

                    PINVOKE.OpenSoldemex(p0, userid, napadir, licensefile, sysdb, napadb, iof, (IntPtr)(&path_), out ecode);
                }
                finally
                {
                    // Runs in finally, so path is assigned even when the thread check throws
                    // before the engine ran; in that case it holds whatever an untouched
                    // transporter turns into.
                    path = path_.ToString();
                }
            }
        }

        internal static void CloseSoldemex(string p0, out int ecode)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.CloseSoldemex(p0, out ecode);
        }

        internal static void OpenProject(string projectName, string versionName, string options, out int ecode)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.OpenProject(projectName, versionName, options, out ecode);
        }

        /// <summary>
        /// The error code comes back in the first element.
        /// </summary>
        internal static void OpenProject(string projectName, string versionName, string options, int[] errcode)
        {
            int ecode;
            OpenProject(projectName, versionName, options, out ecode);
            // errcode must have at least one element: a null or empty array throws only after the
            // project has already been opened or refused.
            errcode[0] = ecode;
        }
    }
}
