using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Drawings of the engine; a handle of 0 means that the drawing was not found.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class GRUWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "GRUWrapper_LoadDrawing")]
            internal static extern int LoadDrawing(string imageName, string p1);
        }

        internal static long LoadDrawing(string imageName, string p1)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.LoadDrawing(imageName, p1);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }
    }
}
