using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Runs one service function of the engine. The arguments and the result travel in the three
    /// records of one description (see ServiceFunctionUtil).
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class CALCULATORWrapper
    {
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "CALCULATORWrapper_SoldemexInvokeServiceFunction")]
            internal static extern void SoldemexInvokeServiceFunction(string sfname, int ssnumber, SoldemexPointer argTypes, SoldemexPointer numArgs, SoldemexPointer strArgs);
        }

        internal static void SoldemexInvokeServiceFunction(string sfname, int ssnumber, SoldemexPointer argTypes, SoldemexPointer numArgs, SoldemexPointer strArgs)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.SoldemexInvokeServiceFunction(sfname, ssnumber, argTypes, numArgs, strArgs);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
