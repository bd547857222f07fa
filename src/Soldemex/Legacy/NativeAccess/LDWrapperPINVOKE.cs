/*
 * Declares the raw native entry points for creating, reading, changing and saving lightweight
 * data; they are internal and run no thread check or error read of their own. Eight of the twelve
 * take an IntPtr descriptor, while the others work by name or take no argument.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind LDWrapper, in the library "napaapi". Each one is named
    /// LDWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class LDWrapperPINVOKE
    {
        /// <summary>
        /// Nothing is raised while the string arguments are marshalled, so no exception is ever pending.
        /// </summary>
        internal static class SWIGPendingException
        {
            /// <summary>
            /// Always false, so a check on it after one of these calls never takes an exception
            /// path.
            /// </summary>
            internal static bool Pending
            {
                get { return false; }
            }

            /// <summary>
            /// Always null, which matches Pending never being true.
            /// </summary>
            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// Strings go out with the default CharSet.Ansi marshalling; the element is added without
        /// any descriptor argument.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_AddElement")]
        internal static extern void AddElement(string name, double w, double x, double y, double z, double xaf, double xff, double l, string text);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_CalculateStability")]
        internal static extern int CalculateStability();

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_CreateLightweight")]
        internal static extern int CreateLightweight(string name);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_DeleteAllLightweightElements")]
        internal static extern void DeleteAllLightweightElements(IntPtr lwdesc);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_DeleteLightweightElement")]
        internal static extern void DeleteLightweightElement(IntPtr lwdesc, string name);

        /// <summary>
        /// Every output is an IntPtr, so the caller must supply native buffers for the records and
        /// free them; nothing here allocates any.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_GetElementRecords")]
        internal static extern void GetElementRecords(IntPtr ldesc, IntPtr _nrec, IntPtr _wrec, IntPtr _xrec, IntPtr _yrec, IntPtr _zrec, IntPtr _xarec, IntPtr _xfrec, IntPtr _trec);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_GetLightweight")]
        internal static extern int GetLightweight(string name, string ver, int unit);

        /// <summary>
        /// The four totals come back as out doubles, so unlike GetElementRecords no buffers are
        /// needed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_GetLightweightTotals")]
        internal static extern void GetLightweightTotals(IntPtr lwdes, out double w, out double x, out double y, out double z);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_SaveLightweight")]
        internal static extern int SaveLightweight(IntPtr lwdesc);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_SetCenterOfGravity")]
        internal static extern void SetCenterOfGravity(IntPtr lwdesc, double xcg, double ycg, double zcg);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_SetWeight")]
        internal static extern void SetWeight(IntPtr lwdesc, double w);

        /// <summary>
        /// xaft comes before xfwd, and both are passed on as given with no range check on this
        /// side.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "LDWrapper_SetWeightExtensions")]
        internal static extern void SetWeightExtensions(IntPtr lwdesc, double xaft, double xfwd);
    }
}
