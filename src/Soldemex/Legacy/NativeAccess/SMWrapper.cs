/*
 * Reads the current arrangement's name and pointer, and one parameter of a named compartment, from
 * the engine. Each string result goes through a StringTransporter on the stack: its address is
 * passed to the native side, and its text is copied into the caller's array in a finally block.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The ship model of the engine. A string array argument receives its text in the first element.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class SMWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "SMWrapper_GetCurrentArrangementName")]
            internal static extern void GetCurrentArrangementName(IntPtr tmpNameHolder);

            [DllImport("napaapi", EntryPoint = "SMWrapper_GetCurrentArrangementPtr")]
            internal static extern int GetCurrentArrangementPtr();

            [DllImport("napaapi", EntryPoint = "SMWrapper_GetParameterOfCompartment")]
            internal static extern void GetParameterOfCompartment(string comp_Name, int nqnt_RecordNumber, int[] intResult, double[] dblResult, IntPtr strResult);
        }

        internal static void GetCurrentArrangementName(string[] tmpNameHolder)
        {
            unsafe
            {
                // A local of an unmanaged struct type does not move, so its address stays valid
                // for the native call without pinning; taking that address is why the block is
                // unsafe.
                StringTransporter tmpNameHolder_ = new StringTransporter();
                try
                {
                    SOLDEMEXApiUtils.CheckThreadAccess();

                    PINVOKE.GetCurrentArrangementName((IntPtr)(&tmpNameHolder_));
                    string msg;
                    int procReturnValue, lineNumberInC, fileIndex;
                    ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                    if (procReturnValue >= 3)
                        throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
                }
                finally
                {
                    // Runs even when the error check throws, so the text is copied either way; the
                    // array needs at least one element, or this line throws and replaces any
                    // exception already in flight.
                    tmpNameHolder[0] = tmpNameHolder_.ToString();
                }
            }
        }

        /// <summary>
        /// The native int is widened to long without change, so a negative value stays negative.
        /// </summary>
        internal static long GetCurrentArrangementPtr()
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            int ret = PINVOKE.GetCurrentArrangementPtr();
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        internal static void GetParameterOfCompartment(string comp_Name, int nqnt_RecordNumber, int[] intResult, double[] dblResult, string[] strResult)
        {
            unsafe
            {
                StringTransporter strResult_ = new StringTransporter();
                try
                {
                    SOLDEMEXApiUtils.CheckThreadAccess();

                    // intResult and dblResult are pinned and filled in place; only the string goes
                    // through the transporter.
                    PINVOKE.GetParameterOfCompartment(comp_Name, nqnt_RecordNumber, intResult, dblResult, (IntPtr)(&strResult_));
                    string msg;
                    int procReturnValue, lineNumberInC, fileIndex;
                    ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
                    if (procReturnValue >= 3)
                        throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
                }
                finally
                {
                    // As in GetCurrentArrangementName, strResult needs at least one element and is
                    // set even if the call throws.
                    strResult[0] = strResult_.ToString();
                }
            }
        }
    }
}
