/*
 * Exposes two engine FEM routines to managed code. After each native call the error state is read
 * and reset whatever its level. An error below 3 is dropped and the result is still returned,
 * while level 3 or above is thrown. VariableFromCommonArea also returns a text through the first
 * element of its transporter array.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// FEM mesh helpers of the engine.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class FEMWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "FEMWrapper_GetWarping")]
            internal static extern double GetWarping(double[] x, double[] y, double[] z, int method);

            [DllImport("napaapi", EntryPoint = "FEMWrapper_VariableFromCommonArea")]
            internal static extern int VariableFromCommonArea(string p0, int[] type, double[] value, IntPtr transporter);
        }

        internal static double GetWarping(double[] x, double[] y, double[] z, int method)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            double ret = PINVOKE.GetWarping(x, y, z, method);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// transporter needs at least one element. The finally writes element 0 on every exit, even
        /// when the thread check or the error check throws, and in that case the element gets
        /// whatever the transporter then holds.
        /// </summary>
        internal static int VariableFromCommonArea(string p0, int[] type, double[] value, string[] transporter)
        {
            unsafe
            {
                // Declared before the try so the finally can still read it.
                StringTransporter transporter_ = new StringTransporter();
                try
                {
                    SOLDEMEXApiUtils.CheckThreadAccess();

                    // The engine fills the transporter through its stack address during this call.
                    int ret = PINVOKE.VariableFromCommonArea(p0, type, value, (IntPtr)(&transporter_));
                    string msg;
                    int procReturnValue, lineNumberInC, fileIndex;
                    ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                    if (procReturnValue >= 3)
                        throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
                    return ret;
                }
                finally
                {
                    transporter[0] = transporter_.ToString();
                }
            }
        }
    }
}
