/*
 * Wraps the engine's main module: its initialized state, event registration, flags, the interrupt
 * switch, and assigning and closing a project database. Where a wrapper returns bool, the native
 * int is compared with zero, so any nonzero value means true. Where the guard is used, the result
 * is held until the error read passes.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The engine's main module. isSoldemexInitialized, RegisterEvent and UnRegisterEvent skip the
    /// thread check: NativeSoldemex asks before the engine is opened and removes its event
    /// listener after the opened flag is cleared. The other calls follow the order of DMWrapper.
    /// </summary>
    internal static class MNWrapper
    {
        /// <summary>
        /// Private, so the guarded calls below cannot be bypassed; even the three unguarded ones go
        /// through wrappers.
        /// </summary>
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "MNWrapper_isSoldemexInitialized")]
            internal static extern int isSoldemexInitialized();

            [DllImport("napaapi", EntryPoint = "MNWrapper_RegisterEvent")]
            internal static extern void RegisterEvent(int eventNumber);

            [DllImport("napaapi", EntryPoint = "MNWrapper_UnRegisterEvent")]
            internal static extern void UnRegisterEvent(int eventNumber);

            [DllImport("napaapi", EntryPoint = "MNWrapper_GetPRFlag")]
            internal static extern int GetPRFlag();

            [DllImport("napaapi", EntryPoint = "MNWrapper_IsDb5Active")]
            internal static extern int IsDb5Active();

            [DllImport("napaapi", EntryPoint = "MNWrapper_SetInterrupt")]
            internal static extern void SetInterrupt(int on);

            [DllImport("napaapi", EntryPoint = "MNWrapper_AssignDataBase")]
            internal static extern int AssignDataBase(string projectName, int dbUnit, int projectDbUnit);

            [DllImport("napaapi", EntryPoint = "MNWrapper_CloseCurrentProject")]
            internal static extern void CloseCurrentProject(int p0);
        }

        /// <summary>
        /// With no thread check or error read, this never throws SoldemexNativeException itself; a
        /// native 1 or -1 gives true, and only 0 gives false.
        /// </summary>
        internal static bool isSoldemexInitialized()
        {
            return PINVOKE.isSoldemexInitialized() != 0;
        }

        internal static void RegisterEvent(int eventNumber)
        {
            // eventNumber goes to the engine unchanged, and the error info is not read afterwards.
            PINVOKE.RegisterEvent(eventNumber);
        }

        internal static void UnRegisterEvent(int eventNumber)
        {
            // As with RegisterEvent, no error read follows, so a failure here does not surface as
            // an exception.
            PINVOKE.UnRegisterEvent(eventNumber);
        }

        internal static int GetPRFlag()
        {
            // The thread check comes first, so if it throws, the engine is never entered.
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.GetPRFlag();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            // The flag is returned as the raw int, unlike IsDb5Active, which turns its int into a
            // bool.
            return ret;
        }

        internal static bool IsDb5Active()
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.IsDb5Active();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            // The bool is made only after the error read passes, so a level of 3 or more throws
            // instead of returning false.
            return ret != 0;
        }

        internal static void SetInterrupt(bool on)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // true is sent as 1 and false as 0; no other values reach the engine from here.
            PINVOKE.SetInterrupt(on ? 1 : 0);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// projectName goes out with the default CharSet.Ansi marshalling; the two units go on
        /// unchanged.
        /// </summary>
        internal static bool AssignDataBase(string projectName, int dbUnit, int projectDbUnit)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.AssignDataBase(projectName, dbUnit, projectDbUnit);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            // A zero result returns false without throwing unless the error level is 3 or more;
            // any nonzero result returns true.
            return ret != 0;
        }

        internal static void CloseCurrentProject(int p0)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            // p0 goes to the engine as given, with no range check on this side.
            PINVOKE.CloseCurrentProject(p0);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
