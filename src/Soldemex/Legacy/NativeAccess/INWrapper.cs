/*
 * Passes hydrostatic queries to native entry points and hands their results back through the
 * caller's arrays, or as a double for the tolerance. Each internal method guards one private
 * extern of the same name in fixed steps: the thread check, the native call, the error read, and
 * only then a return. The class keeps no state, so callers allocate every output array before a
 * call and read it only after the call returns without throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace Soldemex.Legacy.NativeAccess
{
    /// <summary>
    /// Hydrostatic integration of the engine. The double arrays are written in place.
    /// Every call checks the calling thread, calls the engine, then turns an error of level 3 or
    /// more into an SoldemexNativeException, in the order of DMWrapper.
    /// </summary>
    internal static class INWrapper
    {
        /// <summary>
        /// The externs are private, so code outside this class can reach these entry points only
        /// through the wrappers below, which add the thread check and the error read.
        /// </summary>
        private static class PINVOKE
        {
            [DllImport("napaapi", EntryPoint = "INWrapper_GetCurrentTolerance")]
            internal static extern double GetCurrentTolerance(out double absoluteTolerance);

            /// <summary>
            /// A double[] is blittable, so the marshaller pins it and passes its address; values
            /// the native side writes land directly in the caller's array.
            /// </summary>
            [DllImport("napaapi", EntryPoint = "INWrapper_GetTopAndBottomPoints")]
            internal static extern void GetTopAndBottomPoints(SoldemexPointer refnr, double trim, double heel, double[] x1, double[] y1, double[] z1, double[] x2, double[] y2, double[] z2);

            [DllImport("napaapi", EntryPoint = "INWrapper_GetVolumeAndMoments")]
            internal static extern void GetVolumeAndMoments(SoldemexPointer refnr, double floatingPosition_Draught, double floatingPosition_Trim, double floatingPosition_Heel, double[] v, double[] fsa, double[] fm, double[] sm);

            [DllImport("napaapi", EntryPoint = "INWrapper_PartialVolume")]
            internal static extern void PartialVolume(SoldemexPointer refnr, double draught, double trim, double heel, double[] arr, double[] volume, double[] ya, double[] za, double[] ix, double[] ixya, double[] ixza, double[] iy, double[] iyza, double[] iz);

            [DllImport("napaapi", EntryPoint = "INWrapper_PartialVolume2")]
            internal static extern void PartialVolume2(SoldemexPointer refnr1, SoldemexPointer refnr2, double t, double h, double[] vol, double[] mx, double[] my, double[] mz);

            [DllImport("napaapi", EntryPoint = "INWrapper_SectionArea")]
            internal static extern void SectionArea(SoldemexPointer refnr, double x, double draught, double trim, double heel, double[] sectionarea, double[] dsa, double[] d2sa);
        }

        internal static double GetCurrentTolerance(out double absoluteTolerance)
        {
            // The thread check comes first, so if it throws, the engine is never entered.
            SOLDEMEXApiUtils.CheckThreadAccess();

            // The result is kept in ret rather than returned at once, because the error info must
            // be read before control leaves the method.
            double ret = PINVOKE.GetCurrentTolerance(out absoluteTolerance);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            // Read right after the native call, so msg, the level, lineNumberInC and fileIndex
            // belong to this call; they become the exception's fields.
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            // Levels below 3 pass: a level of 2 returns ret as normal, while 3 or higher throws
            // and ret is dropped.
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
            return ret;
        }

        /// <summary>
        /// Takes trim and heel but no draught, as PartialVolume2 also does; the engine fills x1,
        /// y1, z1 and x2, y2, z2.
        /// </summary>
        internal static void GetTopAndBottomPoints(SoldemexPointer refnr, double trim, double heel, double[] x1, double[] y1, double[] z1, double[] x2, double[] y2, double[] z2)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.GetTopAndBottomPoints(refnr, trim, heel, x1, y1, z1, x2, y2, z2);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            // If this throws, the arrays may already hold what the engine wrote before it reported
            // the error, so callers should not use them after the exception.
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// No array length is passed, so nothing on this side checks that v, fsa, fm and sm are
        /// large enough for what the engine writes.
        /// </summary>
        internal static void GetVolumeAndMoments(SoldemexPointer refnr, double floatingPosition_Draught, double floatingPosition_Trim, double floatingPosition_Heel, double[] v, double[] fsa, double[] fm, double[] sm)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.GetVolumeAndMoments(refnr, floatingPosition_Draught, floatingPosition_Trim, floatingPosition_Heel, v, fsa, fm, sm);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Fills ten arrays, arr through iz, in parameter order; two arrays swapped by a caller
        /// would still compile and receive each other's values.
        /// </summary>
        internal static void PartialVolume(SoldemexPointer refnr, double draught, double trim, double heel, double[] arr, double[] volume, double[] ya, double[] za, double[] ix, double[] ixya, double[] ixza, double[] iy, double[] iyza, double[] iz)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.PartialVolume(refnr, draught, trim, heel, arr, volume, ya, za, ix, ixya, ixza, iy, iyza, iz);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// Takes two references and only t and h, with no draught; vol, mx, my and mz are filled in
        /// place.
        /// </summary>
        internal static void PartialVolume2(SoldemexPointer refnr1, SoldemexPointer refnr2, double t, double h, double[] vol, double[] mx, double[] my, double[] mz)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.PartialVolume2(refnr1, refnr2, t, h, vol, mx, my, mz);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }

        /// <summary>
        /// The position x goes ahead of draught, trim and heel; sectionarea, dsa and d2sa are
        /// filled in place.
        /// </summary>
        internal static void SectionArea(SoldemexPointer refnr, double x, double draught, double trim, double heel, double[] sectionarea, double[] dsa, double[] d2sa)
        {
            SOLDEMEXApiUtils.CheckThreadAccess();

            PINVOKE.SectionArea(refnr, x, draught, trim, heel, sectionarea, dsa, d2sa);
            string msg;
            int procReturnValue, lineNumberInC, fileIndex;
            ERExt.GetErrorInfoAndResetErrorState(out msg, out procReturnValue, out lineNumberInC, out fileIndex);
            if (procReturnValue >= 3)
                throw new SoldemexNativeException(msg, procReturnValue, lineNumberInC, fileIndex);
        }
    }
}
