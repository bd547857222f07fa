using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The reference system of the engine. The string result comes back in the transporter.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class REFWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "REFWrapper_GetRefSysValue")]
            internal static extern void GetRefSysValue(string id, double[] outDouble, IntPtr s, int[] outType);
        }

        internal static void GetRefSysValue(string id, double[] outDouble, JStringTransporter s, int[] outType)
        {
            unsafe
            {
                StringTransporter s_ = new StringTransporter();
                try
                {
                    SOLDEMEXApiUtils.CheckThreadAccess();

                    PINVOKE.GetRefSysValue(id, outDouble, (IntPtr)(&s_), outType);
                    string msg;
                    int procReturnValue, lineNumberInC, fileIndex;
                    ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                    if (procReturnValue >= 3)
                        throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
                }
                finally
                {
                    ((string[])s)[0] = s_.ToString();
                }
            }
        }
    }
}
