using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Mathematical helpers of the engine.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class MAWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "MAWrapper_FitCircleToPolyLine")]
            internal static extern void FitCircleToPolyLine(double[] u, double[] v, int u_Length, double x, double y, double r, double[] xNew, double[] yNew, double[] rNew, int[] status);
        }

        internal static void FitCircleToPolyLine(double[] u, double[] v, int u_Length, double x, double y, double r, double[] xNew, double[] yNew, double[] rNew, int[] status)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.FitCircleToPolyLine(u, v, u_Length, x, y, r, xNew, yNew, rNew, status);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
