/*
 * Lets managed code tell the engine its .NET side is ready, print text through the engine, and
 * read the engine's release and build numbers as plain ints. Each wrapper guards one private
 * extern and holds any result until the error read passes.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// What the engine needs to know about its .NET side, and its release.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class SoldemexDotNetWrapper
    {
        /// <summary>
        /// Private, so none of these entry points can be reached without the guard in the wrappers
        /// below.
        /// </summary>
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "SoldemexDotNetWrapper_TellNativeSoldemexDotNetIsInBusiness")]
            internal static extern void TellNativeSoldemexDotNetIsInBusiness();

            [DllImport("napaapi", EntryPoint = "SoldemexDotNetWrapper_ConsolePrintln")]
            internal static extern void ConsolePrintln(string part);

            [DllImport("napaapi", EntryPoint = "SoldemexDotNetWrapper_GetSOLDEMEXRelease")]
            internal static extern int GetSOLDEMEXRelease();

            [DllImport("napaapi", EntryPoint = "SoldemexDotNetWrapper_GetSOLDEMEXBuildNR")]
            internal static extern int GetSOLDEMEXBuildNR();
        }

        internal static void TellNativeSoldemexDotNetIsInBusiness()
        {
            // The thread check runs first, so if it throws, the engine is never told anything.
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.TellNativeSoldemexDotNetIsInBusiness();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        internal static void ConsolePrintln(string part)
        {
            // part goes out with the default CharSet.Ansi marshalling.
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.ConsolePrintln(part);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        internal static int GetSOLDEMEXRelease()
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // Kept in ret until the error read passes, so a release number from a failed call is
            // never returned.
            int ret = PINVOKE.GetSOLDEMEXRelease();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            // A level of 2 still returns ret; 3 or more throws.
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        internal static int GetSOLDEMEXBuildNR()
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // Follows the same order as GetSOLDEMEXRelease; the build number comes back as the raw
            // int.
            int ret = PINVOKE.GetSOLDEMEXBuildNR();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }
    }
}
