/*
 * Declares the raw napaapi entry points used by GMWrapper for geometric objects, surfaces,
 * sections and names, plus a SWIG-style pending-exception hook that never reports anything. The
 * declarations set no CharSet, so every string argument is marshalled as ANSI, and no thread or
 * error check happens here. Objects are referred to by IntPtr, except in CreateRuntimeObject and
 * GetObject. Those two look objects up by name and return a SoldemexPointer by value together with
 * a type code through out.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind GMWrapper, in the library "napaapi". Each one is named
    /// GMWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class GMWrapperPINVOKE
    {
        /// <summary>
        /// Nothing is raised while the string arguments are marshalled, so no exception is ever pending.
        /// </summary>
        internal static class SWIGPendingException
        {
            /// <summary>
            /// A constant false, so a check of Pending after a call never leads on to Retrieve.
            /// </summary>
            internal static bool Pending
            {
                get { return false; }
            }

            /// <summary>
            /// Returns null, consistent with Pending never being true.
            /// </summary>
            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// The SoldemexPointer is returned by value and type is written through out, so the
        /// caller's variable needs no prior value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_CreateRuntimeObject")]
        internal static extern SoldemexPointer CreateRuntimeObject(string name, out int type);

        /// <summary>
        /// Beyond the two references it takes two raw point buffers and six out scalars, ier among
        /// them, each written through its address.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_DistanceCurve2Curve")]
        internal static extern void DistanceCurve2Curve(IntPtr ref1, IntPtr ref2, IntPtr p1_tmp, IntPtr p2_tmp, out double d12, out int b1, out double k1, out int b2, out double k2, out int ier);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_DistancePoint2Curve")]
        internal static extern void DistancePoint2Curve(IntPtr ref1, IntPtr p2_tmp, IntPtr p1_tmp, out double d12, out int l1, out double k1, out int ier);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetAdjacentCompartments")]
        internal static extern void GetAdjacentCompartments(IntPtr gmrs, IntPtr gmr, IntPtr curve, IntPtr lsc_local, IntPtr usc_local, out int ornt, double d, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetArea")]
        internal static extern void GetArea(IntPtr gmr, out double area, IntPtr cga_tmp);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetBoundingBox")]
        internal static extern void GetBoundingBox(IntPtr obj, IntPtr q_tmp);

        /// <summary>
        /// Only the string goes in, and the double comes back through value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetCoordinateFromString")]
        internal static extern void GetCoordinateFromString(string str, out double value);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetDate")]
        internal static extern int GetDate(IntPtr obj);

        /// <summary>
        /// name_local is a caller buffer address, so the name is not returned here as a managed
        /// string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetName")]
        internal static extern void GetName(IntPtr obj, IntPtr name_local);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetNormal")]
        internal static extern int GetNormal(IntPtr gmr, IntPtr p_tmp, IntPtr v_tmp, IntPtr pres_tmp, IntPtr vn_tmp, int nmax, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetObject")]
        internal static extern SoldemexPointer GetObject(string name, out int type);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetOrientation")]
        internal static extern int GetOrientation(IntPtr obj);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetOwnerSurface")]
        internal static extern void GetOwnerSurface(IntPtr gmrs, IntPtr gmros_local, out int plane, out double qp, out int trrec, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetPartsOfObject")]
        internal static extern void GetPartsOfObject(IntPtr gmr, IntPtr namrec, IntPtr gmrrec, IntPtr dmrrec, IntPtr typrec, IntPtr datrec, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetSection")]
        internal static extern int GetSection(IntPtr obj, int axis, double q, IntPtr c);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetSymbol")]
        internal static extern void GetSymbol(int typep, string com, IntPtr str_local, string opt);

        /// <summary>
        /// Its IntPtr parameter makes this an overload distinct from object.GetType, so the two do
        /// not clash.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_GetType")]
        internal static extern int GetType(IntPtr obj);

        /// <summary>
        /// vn is a managed double array passed as a pointer to its first element, while d is a raw
        /// address. Both names go as ANSI strings.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_IntersectObjectWithPlane")]
        internal static extern int IntersectObjectWithPlane(string name, double[] vn, IntPtr d, string rname);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_IntersectionOfSurfaces")]
        internal static extern void IntersectionOfSurfaces(IntPtr gmr1, IntPtr gmr2, IntPtr arg2, int opt1, out int nbc);

        /// <summary>
        /// tol goes by value and vpl_tmp is a raw buffer, and the int result is returned directly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_IsInPlane")]
        internal static extern int IsInPlane(IntPtr gmr, double tol, IntPtr vpl_tmp);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_RemoveGeometricObject")]
        internal static extern void RemoveGeometricObject(IntPtr sel);

        /// <summary>
        /// Calls a different native function from RemoveGeometricObject, taking two more list
        /// addresses and an option string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_SafelyRemoveGeometricObject")]
        internal static extern void SafelyRemoveGeometricObject(IntPtr gmr, IntPtr glist, IntPtr chlist, string opt);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_SetReferencePlane")]
        internal static extern void SetReferencePlane(IntPtr vn_tmp, double q);

        /// <summary>
        /// npl travels by value beside the address pl_tmp, which carries no length.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GMWrapper_SetRestrictions")]
        internal static extern void SetRestrictions(IntPtr pl_tmp, int npl);
    }
}
