/*
 * Gives managed code direct access to the engine's single error state in napaapi. Every method
 * forwards to one native entry point named ERWrapper_<method> and hands back what it returns or
 * writes. The Raise calls set that state and the Get calls read it, while ClearErrorState and
 * ResetErrorState act on it, so any detail must be read before the state is cleared. The two text
 * getters give the engine the address of a StringTransporter on the stack and turn it into a
 * string before the unsafe block ends.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The engine's error state, passed straight through: no thread check and no error check,
    /// because ERExt reads the state through these calls and the native-to-C# proxies raise errors
    /// through them on purpose.
    /// </summary>
    internal static class ERWrapper
    {
        /// <summary>
        /// Kept private so callers go through the wrappers below, which turn bool and string-buffer
        /// arguments into the int and pointer forms the native side takes.
        /// </summary>
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "ERWrapper_ClearErrorState")]
            internal static extern void ClearErrorState();

            [DllImport("napaapi", EntryPoint = "ERWrapper_ResetErrorState")]
            internal static extern int ResetErrorState();

            [DllImport("napaapi", EntryPoint = "ERWrapper_GetErrorState")]
            internal static extern int GetErrorState();

            [DllImport("napaapi", EntryPoint = "ERWrapper_GetErrorStateDetail")]
            internal static extern void GetErrorStateDetail(out int errcat, out int errcode, out int errmodule, int p3);

            [DllImport("napaapi", EntryPoint = "ERWrapper_GetAdditionalErrorInfo")]
            internal static extern void GetAdditionalErrorInfo(IntPtr extraErrMsg);

            /// <summary>
            /// The int[] is marshalled as a pointer to its first element with no length, so the
            /// array must already hold at least three elements.
            /// </summary>
            [DllImport("napaapi", EntryPoint = "ERWrapper_GetErrorInfo")]
            internal static extern void GetErrorInfo(int[] errnum, int xerror);

            [DllImport("napaapi", EntryPoint = "ERWrapper_GetSoldemexErrorText")]
            internal static extern void GetSoldemexErrorText(int SoldemexErrorCode, IntPtr error);

            [DllImport("napaapi", EntryPoint = "ERWrapper_RaiseError")]
            internal static extern void RaiseError(int eCat, int eCode, int eModule);

            /// <summary>
            /// No CharSet is given, so info is marshalled as an ANSI string.
            /// </summary>
            [DllImport("napaapi", EntryPoint = "ERWrapper_RaiseErrorWithMessage")]
            internal static extern void RaiseErrorWithMessage(int eCat, int eCode, int eModule, string info);
        }

        internal static void ClearErrorState()
        {
            PINVOKE.ClearErrorState();
        }

        /// <summary>
        /// Clears the state and returns the category it held.
        /// </summary>
        internal static int ResetErrorState()
        {
            return PINVOKE.ResetErrorState();
        }

        /// <summary>
        /// The category of the current error, 0 when there is none.
        /// </summary>
        internal static int GetErrorState()
        {
            return PINVOKE.GetErrorState();
        }

        internal static void GetErrorStateDetail(out int errcat, out int errcode, out int errmodule, int p3)
        {
            PINVOKE.GetErrorStateDetail(out errcat, out errcode, out errmodule, p3);
        }

        internal static void GetAdditionalErrorInfo(out string extraErrMsg)
        {
            unsafe
            {
                // The transporter lives on this stack frame, so its address is valid only until
                // the unsafe block ends, and ToString runs before that.
                StringTransporter msg = new StringTransporter();
                PINVOKE.GetAdditionalErrorInfo((IntPtr)(&msg));
                extraErrMsg = msg.ToString();
            }
        }

        /// <summary>
        /// Writes category, code and module into the first three elements.
        /// </summary>
        internal static void GetErrorInfo(int[] errnum, bool xerror)
        {
            // The native side takes an int flag, so true becomes 1 and false becomes 0.
            PINVOKE.GetErrorInfo(errnum, xerror ? 1 : 0);
        }

        internal static void GetSoldemexErrorText(int SoldemexErrorCode, out string error)
        {
            unsafe
            {
                StringTransporter text = new StringTransporter();
                PINVOKE.GetSoldemexErrorText(SoldemexErrorCode, (IntPtr)(&text));
                error = text.ToString();
            }
        }

        internal static void RaiseError(int eCat, int eCode, int eModule)
        {
            PINVOKE.RaiseError(eCat, eCode, eModule);
        }

        internal static void RaiseErrorWithMessage(int eCat, int eCode, int eModule, string info)
        {
            PINVOKE.RaiseErrorWithMessage(eCat, eCode, eModule, info);
        }
    }
}
