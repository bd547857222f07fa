using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Surface boundaries of the engine.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class SBWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "SBWrapper_DirectionOfElementBoundary")]
            internal static extern int DirectionOfElementBoundary(SoldemexPointer td, SoldemexPointer slist, string ornt);
        }

        internal static int DirectionOfElementBoundary(SoldemexPointer td, SoldemexPointer slist, string ornt)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.DirectionOfElementBoundary(td, slist, ornt);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }
    }
}
