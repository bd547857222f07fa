/*
 * Wraps native hull and room queries behind plain values. Each method allocates one-element arrays
 * as output buffers, passes the reference number cast to SoldemexPointer, and returns element 0 of
 * the buffer it needs while the others are discarded. The tolerance getters replace an engine
 * value of zero with DEFAULT_TOLERANCE. The top and lowest point share GetPoint, and partial
 * volume and centre of gravity share GetPartialIntegral.
 */
using System;
using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using GartaVia.Loadingconditions;

namespace Soldemex.Legacy.NativeAccess
{
    public static class INExt
    {
        /// <summary>
        /// Fallback used whenever the engine reports a tolerance of exactly zero.
        /// </summary>
        public const double DEFAULT_TOLERANCE = 1e-5;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="returnRelative"></param>
        /// <returns></returns>
        public static double GetCurrentTolerance(bool returnRelative)
        {
            double absoluteTolerance;
            // The relative tolerance is the return value; the absolute one arrives through the out
            // parameter.
            double relativeTolerance = INWrapper.GetCurrentTolerance(out absoluteTolerance);
            // The two values are checked independently; relative 0 with absolute 0.002 gives
            // relative 1e-5 and absolute 0.002. Negative values pass through unchanged.
            if (relativeTolerance == 0.0)
            {
                relativeTolerance = DEFAULT_TOLERANCE;
            }
            if (absoluteTolerance == 0.0)
            {
                absoluteTolerance = DEFAULT_TOLERANCE;
            }

            return returnRelative ? relativeTolerance : absoluteTolerance;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static double GetCurrentTolerance()
        {
            // Without an argument the relative tolerance is returned.
            return GetCurrentTolerance(true);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static double CurrentRelativeTolerance
        {
            get
            {
                return GetCurrentTolerance();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static double CurrentAbsoluteTolerance
        {
            get
            {
                // Same engine call as the relative property, but it returns the absolute value.
                return GetCurrentTolerance(false);
            }
        }

        /// <summary>
        /// Indices for getPoint
        /// </summary>
        private const int BOTTOM_POINT = 0;
        /// <summary>
        /// Selects which triple GetPoint returns, because one native call fills both points.
        /// </summary>
        private const int TOP_POINT = 1;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param>
        /// <returns></returns>
        public static Point3D GetTopPoint(long refnr, double trim, double heel)
        {
            // Each call makes its own native request, so asking for both top and lowest point
            // queries the engine twice.
            return GetPoint(refnr, TOP_POINT, trim, heel);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param>
        /// <returns></returns>
        public static Point3D GetLowestPoint(long refnr, double trim, double heel)
        {
            return GetPoint(refnr, BOTTOM_POINT, trim, heel);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="floatingPosition"></param>
        /// <returns></returns>
        public static double GetVolume(long refnr, FloatingPosition floatingPosition)
        {
            double[] v = new double[1], fsa = new double[1], fm = new double[1], sm = new double[1];
            // Draught, trim and heel come from the floating position; the fsa, fm and sm buffers
            // are filled but ignored.
            INWrapper.GetVolumeAndMoments((SoldemexPointer)refnr, floatingPosition.Draught, floatingPosition.Trim, floatingPosition.Heel, v, fsa, fm, sm);
            return v[0];
        }

        /// <summary>
        /// Get top or bottom point
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="point"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param>
        /// <returns></returns>
        private static Point3D GetPoint(long refnr, int point, double trim, double heel)
        {
            double[] x1 = new double[1], y1 = new double[1], z1 = new double[1];
            double[] x2 = new double[1], y2 = new double[1], z2 = new double[1];
            // The first coordinate triple is read as the bottom point and the second as the top
            // point.
            INWrapper.GetTopAndBottomPoints((SoldemexPointer)refnr, trim, heel,
                x1, y1, z1, x2, y2, z2);
            if (point == TOP_POINT)
                return Point3D.GetInstance(x2[0], y2[0], z2[0]);
            else if (point == BOTTOM_POINT)
                return Point3D.GetInstance(x1[0], y1[0], z1[0]);
            else throw new ArgumentException("point should be 0 or 1");
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="x"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param>
        /// <param name="draught"></param>
        /// <returns></returns>
        public static double GetSectionArea(long refnr, double x, double draught, double trim, double heel)
        {
            double[] sectionarea = new double[1],
                    dsa = new double[1],
                    d2sa = new double[1];
            // Only the area is returned; dsa and d2sa are computed by the engine but dropped.
            INWrapper.SectionArea((SoldemexPointer)refnr, x,draught, trim, heel,
                sectionarea, dsa, d2sa);
            return sectionarea[0];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="draught"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param>
        /// <param name="box"></param>
        /// <returns></returns>
        public static double GetPartialVolume(long refnr, double draught, double trim, double heel, Box box)
        {
            // The full integral is computed and only the volume is kept, so a caller needing
            // volume and centre of gravity together can call GetPartialIntegral once.
            IntegralResultTransporter ret = GetPartialIntegral(refnr, draught, trim, heel, box);
            return ret.Volume;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="draught"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param> 
        /// <param name="limits"></param>
        /// <returns></returns>
        public static Point3D GetCenterOfGravityOfPartialRoom(long refnr, double draught, double trim, double heel, Box limits)
        {
            IntegralResultTransporter ret = GetPartialIntegral(refnr, draught, trim, heel, limits);
            return ret.CenterOfGravity;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="draught"></param>
        /// <param name="trim"></param>
        /// <param name="heel"></param> 
        /// <param name="limits"></param>
        /// <returns></returns>
        public static IntegralResultTransporter GetPartialIntegral(long refnr, double draught, double trim, double heel, Box limits)
        {
            // The box limits are converted by GeomConverter.GetArr6 into the array the native call
            // takes.
            double[] arr = GeomConverter.GetArr6(limits);
            double[] volume = new double[1], ya = new double[1], za = new double[1], ix = new double[1], iy = new double[1], iz = new double[1], ixya = new double[1], ixza = new double[1], iyza = new double[1];
            // The native argument order is ix, ixya, ixza, iy, iyza, iz, which differs from the
            // declaration order; any reordering must match both this call and the constructor
            // below.
            INWrapper.PartialVolume((SoldemexPointer)refnr, draught, trim, heel, arr, volume, ya, za, ix, ixya, ixza, iy, iyza, iz);
            return new IntegralResultTransporter(volume[0], ya[0], za[0], ix[0], ixya[0], ixza[0], iy[0], iyza[0], iz[0]);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="refnr1"></param>
        /// <param name="refnr2"></param>
        /// <param name="t"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        public static double GetPartialVolume(long refnr1, long refnr2, double t, double h)
        {
            double[] vol = new double[1], mx = new double[1], my = new double[1], mz = new double[1];
            // Takes two references plus trim and heel, with no draught; only the volume is
            // returned and the moment buffers are discarded.
            INWrapper.PartialVolume2((SoldemexPointer)refnr1,(SoldemexPointer)refnr2, t, h, vol, mx, my, mz);
            return vol[0];
        }
    }
}
