/*
 * Declares the engine's date, time, frame, criterion, calculator and subsystem entry points as raw
 * P/Invoke signatures that add no steps of their own. No calling-thread check and no error-state
 * read happens here, so a caller must add what the other wrappers in this namespace do around each
 * engine call. Strings go in as null-terminated ANSI copies, since no CharSet is set. Results come
 * back as return values, as out ints and doubles, or through buffers the caller passes as IntPtr.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind ADWrapper, in the library "napaapi". Each one is named
    /// ADWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class ADWrapperPINVOKE
    {
        /// <summary>
        /// Nothing is raised while the string arguments are marshalled, so no exception is ever pending.
        /// </summary>
        internal static class SWIGPendingException
        {
            internal static bool Pending
            {
                get { return false; }
            }

            /// <summary>
            /// Returns null to agree with Pending, which is false, so a pending check that falls
            /// through to Retrieve gets nothing to rethrow.
            /// </summary>
            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// The int result is passed through raw; at this level it is not turned into a bool and
        /// does not raise an exception.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_CheckCriterion")]
        internal static extern int CheckCriterion(string crit);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_CheckValueByCriterion")]
        internal static extern void CheckValueByCriterion(string critn, string value, out int errnr);

        /// <summary>
        /// The text comes back through date_, memory the caller owns and must keep valid for the
        /// whole call, and no size travels with the pointer; ConvertTimeToString, GetFrameAsString,
        /// GetDescriptionPrefixExplanation and SoldemexDynamicTextValue work the same way.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_ConvertDateToString")]
        internal static extern void ConvertDateToString(int idate, IntPtr date_, int rep);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_ConvertTimeToString")]
        internal static extern void ConvertTimeToString(int itime, IntPtr time_, int rep);

        /// <summary>
        /// Splits one int into two, written through the out parameters; SoldemexTimeToInternalForm
        /// and SoldemexUTCTimeToInternalForm go the other way, taking two ints and returning one.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_DecodeSoldemexDate")]
        internal static extern void DecodeSoldemexDate(int indate, out int date, out int time);

        /// <summary>
        /// npar and the pardes buffer carry the arguments in; results can come back in four places
        /// at once: the int return, rval as an out double, and the caller buffers sval_ and ival_.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_EvaluateSoldemexCalculatorExpression")]
        internal static extern int EvaluateSoldemexCalculatorExpression(string funct, int npar, IntPtr pardes, out double rval, IntPtr sval_, IntPtr ival_);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_FrameSystemDefined")]
        internal static extern int FrameSystemDefined(int s);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetCoordinateOfFrame")]
        internal static extern double GetCoordinateOfFrame(double frp, int s);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetCriterionValues")]
        internal static extern void GetCriterionValues(string critn, IntPtr array, out int c);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetCurrentSoldemexTime")]
        internal static extern int GetCurrentSoldemexTime();

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetDescriptionPrefixExplanation")]
        internal static extern void GetDescriptionPrefixExplanation(string prefix, IntPtr explanation);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetFrameAsString")]
        internal static extern void GetFrameAsString(double xp, int s, IntPtr str_);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetFrameNumberFromCoord")]
        internal static extern double GetFrameNumberFromCoord(double xp, int s);

        /// <summary>
        /// fnr is a blittable array, so it is pinned and the engine writes straight into it; nmax
        /// is the only size figure passed for fnr and tmp_sp, and nr comes back as an out int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetFrameSpacingChanges")]
        internal static extern void GetFrameSpacingChanges(int s, int[] fnr, IntPtr tmp_sp, out int nr, int nmax);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetNotesRecNr4DescNamePrefix")]
        internal static extern int GetNotesRecNr4DescNamePrefix(string prefix);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetRecordNumberOfQuantity")]
        internal static extern int GetRecordNumberOfQuantity(string qsymb);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetSoldemexTimeUTC")]
        internal static extern int GetSoldemexTimeUTC();

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetSubsysID")]
        internal static extern int GetSubsysID(string ssname);

        /// <summary>
        /// The byte array is pinned and filled in place with no length passed, so the size the
        /// caller allocates is the only bound it has.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetSubsysName")]
        internal static extern void GetSubsysName(int ssnumber, byte[] ssname);

        /// <summary>
        /// Four raw buffers go in with only two counts, m and n; the caller owns all four pointers
        /// and must keep them valid for the call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_GetValuesAtArgument")]
        internal static extern void GetValuesAtArgument(IntPtr tmp_x, IntPtr tmp_y, int m, IntPtr tmp_u, IntPtr tmp_w, int n);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_ParseDate")]
        internal static extern int ParseDate(string date, int rep);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_SoldemexCurrentTimeCorrection")]
        internal static extern int SoldemexCurrentTimeCorrection();

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_SoldemexDynamicTextValue")]
        internal static extern void SoldemexDynamicTextValue(string id, IntPtr text_);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_SoldemexTimeToInternalForm")]
        internal static extern int SoldemexTimeToInternalForm(int date, int time);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "ADWrapper_SoldemexUTCTimeToInternalForm")]
        internal static extern int SoldemexUTCTimeToInternalForm(int date, int time);
    }
}
