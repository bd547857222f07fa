/*
 * Declares the raw napaapi entry points for curve and point geometry used by GBWrapper, with no
 * thread check or error handling of their own. Curves, coordinate arrays and result buffers all
 * travel as IntPtr, so the caller must supply addresses that stay valid, and large enough, for the
 * whole call. Scalar results come back as return values or through out and ref parameters, which
 * the marshaller passes as addresses of the caller's variables. Arguments are positional, so their
 * order and types must match the native functions exactly.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind GBWrapper, in the library "napaapi". Each one is named
    /// GBWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class GBWrapperPINVOKE
    {
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_ConnectBranches")]
        internal static extern void ConnectBranches(IntPtr curve);

        /// <summary>
        /// np is the only argument passed by value. The IntPtrs carry no length, so any size the
        /// native side needs must come from np or from its own data.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_ConvertToPlaneCoordinates")]
        internal static extern void ConvertToPlaneCoordinates(IntPtr x2, IntPtr y2, IntPtr z2, int np, IntPtr vu2, IntPtr vv2, IntPtr po2, IntPtr u2, IntPtr v2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_ConvertToSpaceCoordinates")]
        internal static extern void ConvertToSpaceCoordinates(IntPtr u2, IntPtr v2, int np, IntPtr vu2, IntPtr vv2, IntPtr p02, IntPtr x2, IntPtr y2, IntPtr z2);

        /// <summary>
        /// nk goes by value beside the two buffers k12 and k22, whose sizes the marshaller does not
        /// pass.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_CurveIntersection")]
        internal static extern int CurveIntersection(IntPtr c1, IntPtr c2, IntPtr k12, IntPtr k22, int nk, double tol);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_CurveIntersectionsWithPlane")]
        internal static extern int CurveIntersectionsWithPlane(IntPtr curve2, double a, double b, double c, double d, out double x, out double y, out double z, IntPtr k2, IntPtr br2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_DirectionOfCurve")]
        internal static extern void DirectionOfCurve(IntPtr cref, double kp, IntPtr v2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_DistanceToPoint")]
        internal static extern double DistanceToPoint(IntPtr c, double x, double y, double z);

        /// <summary>
        /// Unlike the other entry points, the curves come as a SoldemexPointer array, which the
        /// marshaller passes as a pointer to its first element without a length; ncurv is passed
        /// separately.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_EnvelopeFromCurveSet")]
        internal static extern void EnvelopeFromCurveSet(SoldemexPointer[] curve, int ncurv, int plane, double qp, int arg, IntPtr rcurve, int c, double tol);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_ExtremeCoordinates")]
        internal static extern void ExtremeCoordinates(IntPtr c, IntPtr q2);

        /// <summary>
        /// Results come only through the four out parameters, ier among them, so the caller's
        /// variables need no prior value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_FitCircleTo3Points")]
        internal static extern void FitCircleTo3Points(IntPtr x2, IntPtr y2, out double xc, out double yc, out double r, out int ier);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetCurvatureIndex")]
        internal static extern double GetCurvatureIndex(IntPtr c);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetCurvatureIndexForPart")]
        internal static extern double GetCurvatureIndexForPart(IntPtr c, double k1, double k2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetCurvePart")]
        internal static extern int GetCurvePart(IntPtr c1, IntPtr c2, int a, double q1, double q2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetCurveParts")]
        internal static extern void GetCurveParts(IntPtr curve, IntPtr result, IntPtr k2, int nk, int p4);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetLengthPerParameterRatio")]
        internal static extern double GetLengthPerParameterRatio(IntPtr c, double k);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetOverlappingParts")]
        internal static extern void GetOverlappingParts(IntPtr c1, IntPtr c2, int ornt, IntPtr ks2, IntPtr ke2, out int n, int nmax, double tol);

        /// <summary>
        /// Has the same signature as PointByLength below but calls a separate native function, so
        /// the two are not interchangeable just because they marshal alike.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetParameterByLength")]
        internal static extern double GetParameterByLength(IntPtr curve, double q, out double x, out double y, out double z);

        /// <summary>
        /// ti and ts are managed int arrays passed as pointers to their first elements. ms is a
        /// plain int, and ns is written back through out.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetPartsCurvature")]
        internal static extern void GetPartsCurvature(IntPtr up2, IntPtr vp2, int np, IntPtr ki2, int[] ti, int[] ts, int ms, out int ns, double ktol, double tol);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetPoints")]
        internal static extern int GetPoints(IntPtr c, double q, int a, IntPtr x2, IntPtr y2, IntPtr z2, IntPtr k2, int nr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetPointsDesc")]
        internal static extern int GetPointsDesc(IntPtr c, double q, int a, IntPtr descr);

        /// <summary>
        /// The int comes back through out here, while GetVectorExpanded takes an int by value along
        /// with the buffer v2.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetVectorCompressed")]
        internal static extern void GetVectorCompressed(IntPtr v2, out int iv);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_GetVectorExpanded")]
        internal static extern void GetVectorExpanded(int iv, IntPtr v2);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_MakePrincipalPlaneCurve")]
        internal static extern void MakePrincipalPlaneCurve(IntPtr curve, int axis, double q, double tol);

        /// <summary>
        /// np is filled through out rather than returned, unlike the double-returning queries.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_NumberOfPoints")]
        internal static extern void NumberOfPoints(IntPtr c, out int np);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_ParallelTranslation")]
        internal static extern void ParallelTranslation(IntPtr c, double d, int ctrl);

        /// <summary>
        /// Unlike ParallelTranslation, the data goes as ref scalars rather than an IntPtr. The
        /// native side gets the addresses of the caller's three variables, which may be changed in
        /// place.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_ParallelTranslation2")]
        internal static extern void ParallelTranslation2(ref double u, ref double v, ref int n, double d, int c);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_PointByLength")]
        internal static extern double PointByLength(IntPtr curve, double q, out double x, out double y, out double z);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_PointFromParameter")]
        internal static extern int PointFromParameter(IntPtr c, double k, out double x, out double y, out double z);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_SignedAreaOfCurve")]
        internal static extern double SignedAreaOfCurve(IntPtr u2, IntPtr v2, int n);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_SpaceCurve2PlaneCurve")]
        internal static extern void SpaceCurve2PlaneCurve(IntPtr c1, IntPtr c2, int axis);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_SpaceCurveArea")]
        internal static extern double SpaceCurveArea(IntPtr c, double ll, double ul, int axis);

        /// <summary>
        /// l is a single double passed by address, and cg2 is a raw buffer address.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_SpaceCurveCG")]
        internal static extern void SpaceCurveCG(IntPtr c, out double l, IntPtr cg2);

        /// <summary>
        /// k1 and k2 go by value, and the double result is returned directly.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_SpaceCurveLength")]
        internal static extern double SpaceCurveLength(IntPtr c, double k1, double k2);

        /// <summary>
        /// Both curves are passed only as addresses, and the function returns nothing.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GBWrapper_TurnSpaceCurve")]
        internal static extern void TurnSpaceCurve(IntPtr c1, IntPtr c2);
    }
}
