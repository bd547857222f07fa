using System;
using Soldemex.Util;

namespace Soldemex.Legacy.NativeAccess
{
    public sealed class ER
    {
        private ER()
        {
        }

        /// <summary>
        /// Raises an error and sets it as an error state.
        /// </summary>
        /// <param name="eCat">Error category</param>
        /// <param name="eCode">Error code</param>
        /// <param name="eModule">Error module id</param>
        /// <param name="info">Error message</param>
        public static void RaiseError(int eCat, int eCode, int eModule, String info)
        {
            // An empty or null message raises the error without message text.
            if (StringUtils.IsEmpty(info))
            {
                RaiseError(eCat, eCode, eModule);
            }
            else
            {
                ERWrapper.RaiseErrorWithMessage(eCat, eCode, eModule, info);
            }
        }

        /// <summary>
        /// Raises an error and sets its as an error state.
        /// </summary>
        /// <param name="eCat">Error category</param>
        /// <param name="eCode">Error code</param>
        /// <param name="eModule">Error module id</param>
        public static void RaiseError(int eCat, int eCode, int eModule)
        {
            ERWrapper.RaiseError(eCat, eCode, eModule);
        }

        /// <summary>
        /// Clears the current error state.
        /// </summary>
        public static void ClearErrorState()
        {
            ERWrapper.ClearErrorState();
        }

        /// <summary>
        /// Resets the error state and returns the error state
        /// </summary>
        /// <returns></returns>
        public static int ResetErrorState()
        {
            return ERWrapper.ResetErrorState();
        }

        /// <summary>
        /// Returns the current error state.
        /// </summary>
        public static int ErrorState
        {
            get { return ERWrapper.GetErrorState(); }
        }

        /// <summary>
        /// Returns the current error state.
        /// </summary>
        public static SoldemexErrorCode ErrorStateO
        {
            get { throw new NotSupportedException("TBD"); }
        }

        /// <summary>
        /// Returns three values filled in by the native call.
        /// </summary>
        public static int[] GetErrorInfo(bool xerror)
        {
            int[] errnum = new int[3];
            ERWrapper.GetErrorInfo(errnum, xerror);
            return errnum;
        }

        public class SoldemexErrorCode
        {
            private readonly int _errCategory;
            private readonly int _errCode;
            private readonly int _errModule;

            internal SoldemexErrorCode(int errCategory, int errCode, int errModule)
            {
                _errCategory = errCategory;
                _errCode = errCode;
                _errModule = errModule;
            }

            public int ErrorCategory
            {
                get { return _errCategory; }
            }

            public int ErrorCode
            {
                get { return _errCode; }
            }

            public int ErrorModuleID
            {
                get { return _errModule; }
            }
        }
    }
}
