/*
 * Moves error information between managed code and the engine's error state.
 * GetErrorInfoAndResetErrorState reads the engine's current error and clears it only when it is
 * serious enough. SetSoldemexErrorState picks a code, category and subsystem from an exception. It
 * then passes them, with the exception chain's messages folded into one text, to RaiseError.
 */
using System;
using System.Collections.Generic;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
    public static class ERExt
    {
        internal static void GetErrorInfoAndResetErrorState(out string extraErrMsg, out int errcat, out int errcode, out int errmodule)
        {
            ERWrapper.GetErrorStateDetail(out errcat, out errcode, out errmodule, 0);
            // Only category 3 or higher fetches the extra message and resets the engine state; a
            // lower category leaves the state untouched and yields a null message.
            if (errcat >= 3)
            {
                ERWrapper.GetAdditionalErrorInfo(out extraErrMsg);
                ERWrapper.ResetErrorState();
            }
            else
            {
                extraErrMsg = null;
            }
        }

        internal static void RaiseError(int eCat, int eCode, int eModule, string info)
        {
            // A blank message counts as none, so "   " goes through the plain RaiseError without
            // text.
            if (info != null && info.Trim().Length > 0)
            {
                ERWrapper.RaiseErrorWithMessage(eCat, eCode, eModule, info);
            }
            else
            {
                ERWrapper.RaiseError(eCat, eCode, eModule);
            }
        }

        /// <summary>
        /// Turns any managed exception into an engine error state. Other exceptions get code 29101,
        /// category 3 and subsystem 0; an SoldemexNativeException supplies its own code, category
        /// and subsystem.
        /// </summary>
        internal static void SetSoldemexErrorState(this Exception e)
        {
            //Default
            int errorCode = 29101;
            int category = 3;
            int subSystemID = 0;
            string message = null;

            if (e is SoldemexNativeException)
            {
                SoldemexNativeException ne = (SoldemexNativeException)e;
                // The custom message comes first, followed by the messages of the inner
                // exceptions.
                message = PileExceptionMessages(ne.CustomMessage, ne.InnerException);
                errorCode = ne.SoldemexErrorCode;
                category = ne.SoldemexErrorCategory;
                subSystemID = ne.SoldemexSubsysID;
                // Switching to the innermost exception keeps the wrapper's own Message out of the
                // final pile below.
                e = e.GetBaseException();
            }
            message = PileExceptionMessages(message, e);
        
            RaiseError(category, errorCode, subSystemID, message);
        }

        private static string PileExceptionMessages(string message, Exception e)
        {
            List<string> messages = new List<string>();
            if (message != null)
                messages.Add(message);
            // Walks the InnerException chain outermost first and skips null messages; "a" with
            // X("b") wrapping Y("c") joins to "a\nb\nc".
            while (e != null)
            {
                message = e.Message;
                if (message != null)
                    messages.Add(message);
                e = e.InnerException;
            }
            return StringUtil.Join(messages,"\n");
        } 
    }
}
