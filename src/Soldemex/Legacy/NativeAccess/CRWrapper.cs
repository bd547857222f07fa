/*
 * Sets up the engine's stability criteria and lists the stored criteria into records the caller
 * supplies.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Stability criteria of the engine.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class CRWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "CRWrapper_InitializeCR")]
            internal static extern void InitializeCR(string p0, string p1, double p2, int p3);

            /// <summary>
            /// Nothing is returned, so results can only come back through memory the four pointers
            /// reach or through databaseUnits, a pinned blittable array the engine can write into.
            /// </summary>
            [DllImport("napaapi", EntryPoint = "CRWrapper_ListStoredCriteria")]
            internal static extern void ListStoredCriteria(SoldemexPointer ct_SoldemexPointer, SoldemexPointer tc_SoldemexPointer, SoldemexPointer ut_SoldemexPointer, int[] databaseUnits, SoldemexPointer crit_SoldemexPointer);
        }

        internal static void InitializeCR(string p0, string p1, double p2, int p3)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.InitializeCR(p0, p1, p2, p3);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            // A level below 3 raises nothing; the caller gets a normal return and no sign of the
            // lower-level message.
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        internal static void ListStoredCriteria(SoldemexPointer ct_SoldemexPointer, SoldemexPointer tc_SoldemexPointer, SoldemexPointer ut_SoldemexPointer, int[] databaseUnits, SoldemexPointer crit_SoldemexPointer)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // Content already written through the pointers stays there if the check after this
            // call throws.
            PINVOKE.ListStoredCriteria(ct_SoldemexPointer, tc_SoldemexPointer, ut_SoldemexPointer, databaseUnits, crit_SoldemexPointer);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
