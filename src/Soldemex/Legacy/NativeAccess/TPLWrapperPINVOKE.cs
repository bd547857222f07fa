/*
 * Declares functions of the native library napaapi as static methods, so managed code calls them
 * directly with addresses, numbers and strings. Nothing is stored here. The runtime loads the
 * library and resolves an entry point on its first call, so a missing library or entry point shows
 * up there as DllNotFoundException or EntryPointNotFoundException. The nested class uses constants
 * to answer whether an exception is pending.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind TPLWrapper, in the library "napaapi". Each one is named
    /// TPLWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class TPLWrapperPINVOKE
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
            /// Null rather than an exception object, so a caller that retrieves without testing
            /// Pending gets nothing to rethrow.
            /// </summary>
            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// IntPtr arguments pass as bare addresses. The runtime neither copies nor checks what they
        /// point to, so the caller must keep that memory allocated, and laid out as the native side
        /// expects, until the call returns.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Bbox")]
        internal static extern void Bbox(IntPtr tdescr, IntPtr slist, int ind, IntPtr tempLimits);

        /// <summary>
        /// npart is out: no value goes in, and what the native side writes is copied back after the
        /// call.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Count")]
        internal static extern void Count(IntPtr rt, out int npart, int opt);

        /// <summary>
        /// Strings such as opt go in as null-terminated copies in the default ANSI charset. Native
        /// writes never reach the managed string, and null passes as a null pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_FindElement")]
        internal static extern int FindElement(IntPtr tdescr, IntPtr edescr, int ornt, IntPtr temp, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_GetBBoxFromED")]
        internal static extern void GetBBoxFromED(IntPtr edesc, int ind, IntPtr tempBox);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_GetBoundaryCurve")]
        internal static extern int GetBoundaryCurve(IntPtr gmr, int bnr, IntPtr curve, int cdescr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_GetCurveFromSegment")]
        internal static extern int GetCurveFromSegment(IntPtr tdescr, IntPtr slist, int ind, string rname, IntPtr rnc, int plane, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_GetElementsByPlate")]
        internal static extern int GetElementsByPlate(IntPtr ed, string stid, IntPtr elist, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_InclElement")]
        internal static extern int InclElement(IntPtr td, IntPtr ed, IntPtr slist, int ind, IntPtr elist, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Lengths")]
        internal static extern void Lengths(IntPtr tdescr, IntPtr slist, IntPtr lrec, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Node")]
        internal static extern int Node(IntPtr tdescr, IntPtr slist, int ind, out double x, out double y, out double z, string opt);

        /// <summary>
        /// All results here, ier included, come through out parameters; the function returns
        /// nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_NormalOfElement")]
        internal static extern void NormalOfElement(IntPtr tdescr, IntPtr slist, out double vnx, out double vny, out double vnz, out double area, string opt, out int ier);

        /// <summary>
        /// sel is a blittable int array, so the runtime pins it and passes the address of its first
        /// element with no length; null passes as a null pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_PartOfSegmentList")]
        internal static extern int PartOfSegmentList(IntPtr top, IntPtr rt1, IntPtr rt2, int[] sel);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_PrepareTplFromDb")]
        internal static extern void PrepareTplFromDb(IntPtr td, IntPtr ed);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Section")]
        internal static extern int Section(IntPtr td, IntPtr slist, IntPtr axis, double coord, string rname, IntPtr rnc, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Select")]
        internal static extern int Select(IntPtr tdescr, string sel, IntPtr list, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_TplElements")]
        internal static extern void TplElements(IntPtr tdescr, string ifilter, string efilter, IntPtr edescr, IntPtr tempSoldemexPointer, out int nelem, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Tpl_area")]
        internal static extern void Tpl_area(IntPtr tdescr, IntPtr slist, out double area, IntPtr tempca, string opt);

        /// <summary>
        /// The descriptor order is edescr then tdescr, the reverse of FindElement. Both are IntPtr,
        /// so a swap still compiles.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "TPLWrapper_Tpl_area2")]
        internal static extern void Tpl_area2(IntPtr edescr, IntPtr tdescr, int element, out double area, IntPtr tempca, double ptol, double dtol, double atol, double rtol, string opt);
    }
}
