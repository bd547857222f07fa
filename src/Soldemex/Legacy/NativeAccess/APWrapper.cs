/*
 * Sends text to the engine's list output, and reads or sets the two destinations of a list class.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Printing to the engine's list output and its list-class destinations.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class APWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "APWrapper_PrintString")]
            internal static extern void PrintString(string str0, int ncp, int pos, int lc);

            /// <summary>
            /// The destinations are int arrays so the engine can write into them: blittable arrays
            /// are pinned and filled in place, and no length is passed with either.
            /// </summary>
            [DllImport("napaapi", EntryPoint = "APWrapper_GetListClassDestinations")]
            internal static extern void GetListClassDestinations(int listClass, int[] destination1, int[] destination2);

            [DllImport("napaapi", EntryPoint = "APWrapper_SetListClassDestinations")]
            internal static extern void SetListClassDestinations(int listClass, int destination1, int destination2);
        }

        /// <summary>
        /// str0 goes as a null-terminated ANSI copy; ncp, pos and lc are passed as given.
        /// </summary>
        internal static void PrintString(string str0, int ncp, int pos, int lc)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.PrintString(str0, ncp, pos, lc);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            // Read right after the engine call and before any other one, so the error belongs to
            // this call; a level below 3 raises nothing and the method returns normally.
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        internal static void GetListClassDestinations(int listClass, int[] destination1, int[] destination2)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // Results land in the caller's arrays before the error check, so after a throw the
            // arrays may already be changed.
            PINVOKE.GetListClassDestinations(listClass, destination1, destination2);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        internal static void SetListClassDestinations(int listClass, int destination1, int destination2)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.SetListClassDestinations(listClass, destination1, destination2);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
