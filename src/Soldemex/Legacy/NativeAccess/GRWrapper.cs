using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Drawing output of the engine.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class GRWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "GRWrapper_DrawingToFile")]
            internal static extern void DrawingToFile(SoldemexPointer tmpDrawingDescription_SoldemexPointer, string p1, string tmpActualDescriptionName, double lup, double lvp, string p5);
        }

        internal static void DrawingToFile(SoldemexPointer tmpDrawingDescription_SoldemexPointer, string p1, string tmpActualDescriptionName, double lup, double lvp, string p5)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.DrawingToFile(tmpDrawingDescription_SoldemexPointer, p1, tmpActualDescriptionName, lup, lvp, p5);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
