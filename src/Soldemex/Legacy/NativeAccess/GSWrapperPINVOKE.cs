/*
 * Declares the raw napaapi entry points used by GSWrapper for stability criteria, grain cargo data
 * and VCG policy, with the same always-empty pending-exception hook as the other SWIG-style
 * tables. The stability checks take long positional lists that mix IntPtr buffers, by-value
 * doubles, out results and a few ref values. Their order and direction must therefore match the
 * native functions exactly. Nothing here checks the thread or the engine error state.
 */
using System;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// The native entry points behind GSWrapper, in the library "napaapi". Each one is named
    /// GSWrapper_&lt;member&gt; there.
    /// </summary>
    internal static class GSWrapperPINVOKE
    {
        /// <summary>
        /// Nothing is raised while the string arguments are marshalled, so no exception is ever pending.
        /// </summary>
        internal static class SWIGPendingException
        {
            /// <summary>
            /// A constant false, so callers' pending checks never fire.
            /// </summary>
            internal static bool Pending
            {
                get { return false; }
            }

            internal static Exception Retrieve()
            {
                return null;
            }
        }

        /// <summary>
        /// fla and gheel are ref, so their current values go in and may come back changed, while
        /// the out values need no prior value. p10 and p16 are passed by value as they stand.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_CheckStabilityCriteria")]
        internal static extern void CheckStabilityCriteria(IntPtr obj, IntPtr ang, double t, double disp, double trim, double rho, double zcg, double dgm, double kgcorr, double grm, int p10, out double l0, ref double fla, ref double gheel, out double garea, out double gmact, int p16, out double maxl, out double amaxh, out double maxh, out double frbimm, out double hmax, IntPtr wdNP, IntPtr osW, out double lheel, out double larea, out int igmcri, out int iareacri, out int iheelcri);

        /// <summary>
        /// The ref set differs from CheckStabilityCriteria: here gheel is out and gmact is ref. A
        /// caller switching between the two must therefore initialize gmact instead of gheel.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_CheckStabilityCriteriaGZGiven")]
        internal static extern void CheckStabilityCriteriaGZGiven(IntPtr obj, IntPtr ang, IntPtr trecl, IntPtr trrecl, IntPtr gzrl, double disp, double rho, double zcg, double kgcorr, double grm, int p10, out double l0, ref double fla, out double gheel, out double garea, ref double gmact, out double maxl, out double amaxh, out double maxh, out double frbimm, out double hmax, IntPtr wdNP, IntPtr osW, out double lheel, out double larea, out int igmcri, out int iareacri, out int iheelcri);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_GetCalculationResult")]
        internal static extern void GetCalculationResult(IntPtr gdescr, int arg, double q, IntPtr tmp);

        /// <summary>
        /// Takes seven addresses and writes eight doubles through out.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_GetFloatingDataFromLoadingCondition")]
        internal static extern void GetFloatingDataFromLoadingCondition(IntPtr lddesc, IntPtr ldwork, IntPtr objPtr, IntPtr angPtr, IntPtr trecPtr, IntPtr trrecPtr, IntPtr r2510Ptr, out double gm, out double dgm, out double grm, out double mass, out double rho, out double disp, out double zcg, out double kgcorr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_GetGrainCargoSpace")]
        internal static extern void GetGrainCargoSpace(string name, IntPtr tmpGdescr, int p2);

        /// <summary>
        /// Same as GetGrainCargoSpace but without the int p2 argument, and it calls a separate
        /// native function.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_GetGrainCargoSpaceNoCalc")]
        internal static extern void GetGrainCargoSpaceNoCalc(string name, IntPtr tmpGdescr);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_GetGrainDataFromLoadingCondition")]
        internal static extern void GetGrainDataFromLoadingCondition(IntPtr lddesc, out double mass, out double mx, out double myi, out double myr, out double mzi, out double mzr, out double mzic, out double mzrc, int c, IntPtr mrec, int p11);

        /// <summary>
        /// Mirrors SetVCGPolicy: the same three values keyed by load are written through out here
        /// and passed by value there.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_GetVCGPolicy")]
        internal static extern void GetVCGPolicy(int load, out int vcg, out double grm_factor, out double vert_grm);

        /// <summary>
        /// xmin and xmax go by value, while outGmr and ecTmp are caller buffer addresses.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_ReplaceXLimitsWithPlanes")]
        internal static extern void ReplaceXLimitsWithPlanes(IntPtr descr, double xmin, double xmax, IntPtr outGmr, IntPtr ecTmp);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_SetDefaultCalculationHeights")]
        internal static extern void SetDefaultCalculationHeights(IntPtr descr, double zmin, double zmax);

        [System.Runtime.InteropServices.DllImport("napaapi", EntryPoint = "GSWrapper_SetVCGPolicy")]
        internal static extern void SetVCGPolicy(int load, int vcg, double grm_factor, double vertical_grm);
    }
}
