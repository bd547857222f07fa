/*
 * Opens and closes the engine, keeps the run id and opens a project version. The open flag lives
 * in SOLDEMEXApiUtils, and the static constructor registers CloseSoldemex there as a delegate.
 * After each native call, ERWrapper.ResetErrorState runs, and then a nonzero error code becomes a
 * SoldemexNativeException.
 */
using Soldemex;
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /** Extension class to Java interface to Soldemex. 
     * Contains API methods. 
     * <p>
     * The methods in this class correspond to functions in the Soldemex Script 
     * named API.
     */
    public static class APIExt
    {
        /// <summary>
        /// Registers CloseSoldemex with SOLDEMEXApiUtils so that code without access to this class
        /// can close the engine.
        /// </summary>
        static APIExt()
        {
            SOLDEMEXApiUtils.CloseSoldemexMethod = new SOLDEMEXApiUtils.CloseSoldemexDelegate(CloseSoldemex);
        }

        public static string RunId
        {
            get { return g_runId; }
        }

        public static bool IsSoldemexOpened
        {
            get
            {
                return SOLDEMEXApiUtils.IsSoldemexOpened;
            }
        }

        private static string g_runId;


        /// <exception cref="SoldemexNativeException">Soldemex-script error occured</exception>
        public static string OpenSoldemex(string userid, string napadir, string licensefile,
                         string sysdb, string napadb, string iof)
        {
            // A second open returns the cached run id and ignores its arguments.
            if (SOLDEMEXApiUtils.IsSoldemexOpened)
            {
                return g_runId;
            }

            try
            {
                // The flag is set before initialization, so a nested open returns early. The catch
                // clears the flag and rethrows when initialization, the native open or the error
                // check fails.
                SOLDEMEXApiUtils.IsSoldemexOpened = true;
                GartaVia.DotSoldemexInitializer.Initialize();

                string path;
                int ecode;
                APIWrapper.OpenSoldemex("WPF", //run by
                           userid,
                           napadir,
                           licensefile,
                           sysdb,
                           napadb,
                           iof,
                           out path,
                           out ecode);
                ERWrapper.ResetErrorState();
                if (ecode != 0)
                {
                    throw new SoldemexNativeException(3, ecode, 41);
                }
                // The path returned by the native open is kept as the run id exposed by RunId.
                return g_runId = path;
            }
            catch (Exception)
            {
                SOLDEMEXApiUtils.IsSoldemexOpened = false;
                throw;
            }
        }


        public static void CloseSoldemex(string options, out int ecode)
        {
            ecode = 0;

            // Closing when the engine is not open does nothing and leaves ecode at 0.
            if (!SOLDEMEXApiUtils.IsSoldemexOpened)
                return;

            APIWrapper.CloseSoldemex("", out ecode);
            ERWrapper.ResetErrorState();
            if (ecode != 0)
            {
                throw new SoldemexNativeException(3, ecode, 41);
            }
            // Reached only when the native close reports 0; on an error the flag stays set and the
            // exception propagates.
            SOLDEMEXApiUtils.IsSoldemexOpened = false;
        }

        public static void CloseSoldemex()
        {
            int ecode;
            CloseSoldemex("", out ecode);
        }

        public static void OpenProjectVersion(string projectName, string versionName, string options)
        {
            int ecode;
            APIWrapper.OpenProject(projectName, versionName, options, out ecode);
            ERWrapper.ResetErrorState();
            if (ecode != 0)
            {
                throw new SoldemexNativeException(NOSErrorCategory.kError, ecode, 41);
            }

        }


    }
}
