using GartaVia.Geometry;
using GartaVia.Geometry.Legacy;
using C5;
using System;
using GartaVia.Shipmodel;
using Soldemex.Legacy;

namespace Soldemex.Legacy.NativeAccess
{

    /// <summary>
    /// Native extension JNI layer for service library GM.
    /// </summary>
    public class GMExt
    {
        /// <param name="name"> name of the object </param>
        /// <param name="requestedType"> the requested type (use value GM.TYPE_xxx,
        /// where xxx is appropriate type name abbreviation) </param>
        /// <returns> refnr pointer to the object, 0 if the object doesn't exist 
        /// and throws a <code>SystemException</code> otherwise.
        /// </returns>
        public static long GetObject(string name, int requestedType)
        {
            // The kernel writes the actual object type into this one-element array.
            int[] type = new int[1];
            long refnr;
            try
            {
                refnr = GMWrapper.GetObject(name, type);
            }
            catch (SoldemexNativeException e)
            {
                // Native error 1002 means no object has that name, and it becomes a runtime
                // exception with the name.
                if (e.SoldemexErrorCode == 1002)
                {
                    throw new SoldemexRuntimeException("Object " + name + " missing");
                }
                throw e;
            }
            if (requestedType != type[0])
            {
                int actualType;
                // Type codes of 100 or more carry a subtype; dividing by 100 gives the main type,
                // e.g. 1203 becomes 12, which is then compared with the requested type.
                if (type[0] >= 100)
                {
                    actualType = type[0] / 100;
                }
                else
                {
                    actualType = type[0];
                }
                if (actualType != requestedType)
                {
                    // A type mismatch returns 0 instead of throwing.
                    refnr = 0L;
                }
            }
            return refnr;
        }

        /// <param name="name"> name of the object </param>
        /// <returns> refnr pointer to the object, 0 if the object doesn't exist 
        /// and throws a <code>SystemException</code> otherwise.
        /// </returns>
        public static long GetObject(string name)
        {
            int[] type = new int[1];
            long refnr = 0L;
            try
            {
                refnr = GMWrapper.GetObject(name, type);
            }
            catch (SoldemexNativeException e)
            {
                if (e.SoldemexErrorCode == 1002)
                {
                    throw new SoldemexRuntimeException("Object " + name + " missing");
                }
                throw e;
            }
            return refnr;
        }

        public static string GetName(long refnr)
        {
            // The string buffer holds 33 characters for the object name.
            JStringTransporter str = JStringTransporter.GetStringTransporter(33);
            GMWrapper.GetName(refnr, str);
            return str.OutString;
        }

        /// <summary>
        /// </summary>
        public static int GetType(long refnr)
        {
            return GMWrapper.GetType(refnr);
        }

        /// <summary>
        /// gets the subtype
        ///  
        /// </summary>
        public static string GetSubType(long refnr)
        {
            // Empty options give the subtype symbol and the option "M" gives the main type symbol.
            return GetTypeSymbolOpts(refnr, "", "");
        }

        /// <summary>
        /// gets the type id
        /// </summary>
        public static string GetMainType(long refnr)
        {
            return GetTypeSymbolOpts(refnr, "", "M");
        }

        private static string GetTypeSymbolOpts(long refnr, string com, string options)
        {
            int type = GMWrapper.GetType(refnr);
            JStringTransporter str = JStringTransporter.GetStringTransporter(33);
            GMWrapper.GetSymbol(type, com, str, options);
            return str.OutString;
        }

        private static IList<Plane> RestrictionsForAreaCalculation
        {
            set
            {
                int numPlanes = value.Count;
                // Each plane takes four coefficients, packed one after another, e.g. two planes
                // fill eight entries.
                double[] req = new double[numPlanes * 4];
                double[] arr;
                for (int i = 0; i < value.Count; i++)
                {
                    arr = GeomConverter.GetArr4(value[i]);
                    Array.Copy(arr, 0, req, i * 4, 4);
                }
                GMWrapper.SetRestrictions(req, numPlanes);
            }
        }

        /// <summary>
        /// </summary>
        public static double GetArea(long refnr)
        {
            double[] pos = new double[3];
            double[] area = new double[1];
            GMWrapper.GetArea(refnr, area, pos);
            return area[0];
        }

        /// <summary>
        /// </summary>
        public static double GetArea(long refnr, IList<Plane> planes)
        {
            // The restrictions are stored in the native module, so this setter must run just
            // before the call that uses them.
            RestrictionsForAreaCalculation = planes;
            // A negated reference asks for the area limited by the restriction planes set just
            // above.
            return GetArea(-refnr);
        }

        /// <summary>
        /// </summary>
        /// <param name="refnr"></param>
        public static Point3D GetCenterOfArea(long refnr)
        {
            double[] pos = new double[3];
            double[] area = new double[1];
            GMWrapper.GetArea(refnr, area, pos);
            return GeomConverter.GetPoint3D(pos);
        }

        /// <summary>
        /// @param refnr
        /// @return 
        /// </summary>
        public static DateTime GetDate(long refnr)
        {
            long soldemexDateTime = GMWrapper.GetDate(refnr);
            return ADExt.SoldemexDateTime2DateTime(soldemexDateTime);
        }

        /// <summary>
        /// The box is touching the given geometry at least in 6 different points.
        /// @param refnr
        /// @return the bounding box
        /// </summary>
        public static Box GetBoundingBox(long refnr)
        {
            // Not functional object refnrs are tolerable
            double[] ext = new double[6];
            // Reference numbers of objects that are not functional are accepted here.
            GMWrapper.GetBoundingBox(refnr, ext);
            return GeomConverter.GetBox(ext);
        }

        /// <summary>
        /// @param refnr the ref to a surface
        /// @param axis
        /// @param coord
        /// @return 
        /// </summary>
        public static ICurve GetSection(long refnr, int axis, double coord)
        {
            NDescription result = NDescription.Create();
            try
            {
                long resultRef = result.SoldemexPointer;
                // 0 means an empty result.
                int ret = GMWrapper.GetSection(refnr, axis, coord, resultRef);
                // When the section is empty the description is removed and null is returned;
                // otherwise the returned curve owns it.
                if (ret == 0)
                {
                    result.Remove();
                    return null;
                }
                GartaVia.Geometry.Legacy.NCurve curve = new GartaVia.Geometry.Legacy.NCurve(resultRef);
                return curve;
            }
            catch (SystemException e)
            {
                result.Remove();
                throw e;
            }
        }


        /// <summary>
        /// @param refnr
        /// @param refnrSur2
        /// @return 
        /// </summary>
        public static ICurve GetSection(long refnr, long refnrSur2)
        {
            NDescription result = NDescription.Create();
            try
            {
                long resultRef = result.SoldemexPointer;
                int[] ret = new int[1];
                GMWrapper.IntersectionOfSurfaces(refnr, refnrSur2, resultRef, 1, ret);
                if (ret[0] == 0)
                {
                    result.Remove();
                    return null;
                }
                GartaVia.Geometry.Legacy.NCurve curve = new GartaVia.Geometry.Legacy.NCurve(resultRef);
                return curve;
            }
            catch (SystemException e)
            {
                result.Remove();
                throw e;
            }
        }


        /// <summary>
        /// @param refnr
        /// @param pla
        /// @return 
        /// </summary>
        public static ICurve GetSectionByPlane(long refnr, Plane pla)
        {
            NDescription result = NDescription.Create();
            try
            {
                long resultRef = result.SoldemexPointer;
                double[] abcd = GeomConverter.GetArr4(pla);
                // The reference plane is stored in the native module, and the section call with
                // axis code 4 cuts along that stored plane.
                GMWrapper.SetReferencePlane(abcd, -abcd[3]);
                int ret = GMWrapper.GetSection(refnr, 4, 0.0, resultRef);
                if (ret == 0)
                {
                    result.Remove();
                    return null;
                }
                GartaVia.Geometry.Legacy.NCurve curve = new GartaVia.Geometry.Legacy.NCurve(resultRef);
                return curve;
            }
            catch (SystemException e)
            {
                result.Remove();
                throw e;
            }
        }

        /// <summary>
        /// @param refnr
        /// @return 
        /// </summary>
        public static ICurve GetBoundaryCurve(long refnr)
        {
            NDescription result = NDescription.Create();

            try
            {
                long resultRef = result.SoldemexPointer;

                int ret = TPLWrapper.GetBoundaryCurve(refnr, 0, resultRef, 0);

                if (ret == 0)
                {
                    result.Remove();
                    return null;
                }
                GartaVia.Geometry.Legacy.NCurve curve = new GartaVia.Geometry.Legacy.NCurve(resultRef);
                return curve;
            }
            catch (SystemException e)
            {
                result.Remove();
                throw e;
            }
        }

        /// <summary>
        /// @param refnr
        /// @return 
        /// </summary>
        public static int GetOrientation(long refnr)
        {
            return GMWrapper.GetOrientation(refnr);
        }

        /// <summary>
        /// Gets the names of the parts of the given object.
        /// @param refnr the object whose parts are wanted
        /// @return list of object names
        /// </summary>
        public static IList<string> GetParts(long refnr)
        {
            // The using block releases the description, so the names are read before it ends.
            using (NDescription result = NDescription.Create())
            {
                NIntegerRecord refs = result.CreateInt32Record();
                long resultRef = refs.SoldemexPointer;

                GMWrapper.GetPartsOfObject(
                    refnr,
                    0L,
                    resultRef,
                    0L,
                    0L,
                    0L,
                    "1");
                int[] refarray = refs.Values;
                int refsSize = refs.Size;
                IList<string> ret = new ArrayList<string>(refsSize);

                for (int i = 0; i < refsSize; i++)
                {
                    // Each returned reference is turned into a name while the record is still
                    // valid.
                    ret.Add(GetName(refarray[i]));
                }
                return ret;
            }
        }

        /// <summary>
        /// </summary>
        public static string GetOwnerSurface(long refnr)
        {
            long[] surfaces = new long[1];
            int[] surfaceType = new int[1];
            surfaceType[0] = 0;
            double[] uv = new double[1];
            int[] param = new int[1];

            GMWrapper.GetOwnerSurface(refnr, surfaces, surfaceType,
                               uv, param, "");
            return GetName(surfaces[0]);
        }

        /// <summary>
        /// the given point is located in the direction of normal
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="point"></param>
        public static Vector3D GetNormal(long refnr, Point3D point)
        {
            double[] res, minp, pd, a;
            a = new double[3];
            res = new double[3];
            minp = new double[3];
            pd = GeomConverter.GetArr(point);
            // The normal is written to res; a zero return means no closest normal was found.
            int closestNormal = GMWrapper.GetNormal(refnr, pd, minp, a, res, 1, "");
            if (closestNormal == 0)
            {
                throw new SoldemexRuntimeException("Failed to get normal of the surface");
            }
            return new Vector3D(res[0], res[1], res[2]);
        }

        /// <summary>
        /// the given point is located in the direction of normal
        /// </summary>
        /// <param name="refnr"></param>
        /// <param name="point"></param>
        public static Point3D GetClosestPointOnSurface(long refnr, Point3D point)
        {
            double[] res, a, pd;
            a = new double[3];
            res = new double[3];
            double[] minp = new double[3];
            pd = GeomConverter.GetArr(point);
            // The buffers are swapped compared with GetNormal, so res receives the closest point
            // here.
            int closestNormal = GMWrapper.GetNormal(refnr, pd, minp, res, a, 1, "");
            if (closestNormal == 0)
            {
                throw new SoldemexRuntimeException("Failed to find closest point on the surface");
            }
            return GeomConverter.GetPoint3D(res);
        }


        /// <summary>
        /// <p> the given point is located in the direction of normal 
        /// </p>
        /// <param name="refnr"> ref </param>
        /// <param name="point"> the original point the normal is just a test direction </param>
        /// <param name="direction"> </param>
        /// @return the closest point
        /// </summary>
        public static Point3D GetPointOnSurface(long refnr, Point3D point, Vector3D direction)
        {
            double[] res;
            double[] minp;
            double[] u = GeomConverter.GetArr(direction);
            double[] pd = GeomConverter.GetArr(point);
            res = new double[3];
            minp = new double[3];
            int closestNormal = GMWrapper.GetNormal(refnr, pd, u, minp, res, 1, "");
            // Unlike the other GetNormal callers, a failure here returns null instead of throwing.
            if (closestNormal == 0) return null;
            return GeomConverter.GetPoint3D(minp);
        }

        /// <summary>
        /// 
        /// </summary>
        public static bool IsPlanar(long refnr)
        {
            double[] abcd = new double[4];
            // Planarity is tested against a tolerance of 1.0e-3.
            return (GMWrapper.IsInPlane(refnr, 1.0e-3, abcd) > 0);
        }

        /// <summary>
        /// returns <code>null</code>, if the object is not planar.
        /// The planarity is tested always for each separate call.
        /// </summary>
        public static Plane GetLocationPlane(long refnr)
        {
            double[] abcd = new double[4];
            int planar = GMWrapper.IsInPlane(refnr, 1.0e-3, abcd);
            if (planar < 1) return null;
            return GeomConverter.GetPlane4(abcd);
        }

        /// <summary>
        /// </summary>
        public static IList<ICompartment> GetAdjacentCompartments(IArrangement arr,
                                                                   ISurface surface, ICurve limit)
        {
            GartaVia.Geometry.Legacy.NCurve nCur = (GartaVia.Geometry.Legacy.NCurve)limit;
            GartaVia.Geometry.Legacy.NSurface nSur = (GartaVia.Geometry.Legacy.NSurface)surface;
            long surfaceHandle = nSur.RefNr;
            long curveHandle = nCur.Handle;
            return GetComps(arr, surfaceHandle, curveHandle);
        }


        /// <summary>
        /// </summary>
        public static IList<ICompartment> GetAdjacentCompartments(IArrangement arr, ISurface surface)
        {
            GartaVia.Geometry.Legacy.NSurface nSur = (GartaVia.Geometry.Legacy.NSurface)surface;
            long surfaceHandle = nSur.RefNr;
            return GetComps(arr, surfaceHandle, 0L);
        }

        private static IList<ICompartment> GetComps(IArrangement arr, long surfaceHandle, long curveHandle)
        {
            string arr_name = arr.Name;
            // Type 4 is requested, so a name with a different type gives 0.
            long refnr = GetObject(arr_name, 4);
            JStringTransporter port = new JStringTransporter(65);
            JStringTransporter star = new JStringTransporter(65);
            int[] count = new int[1];
            double tolerance = 0.0;
            string opt = "R";
            GMWrapper.GetAdjacentCompartments(refnr, surfaceHandle,
                                              curveHandle,
                                              port, star,
                                              count,
                                              tolerance,
                                              opt);
            IList<ICompartment> ret = new ArrayList<ICompartment>();
            string p = port.OutString;
            string s = star.OutString;
            // The result always has two entries, port then starboard; an empty name leaves null in
            // its place.
            if (p.Length > 0)
            {
                ret.Add(arr.GetCompartment(p));
            }
            else ret.Add(null);
            if (s.Length > 0)
            {
                ret.Add(arr.GetCompartment(s));
            }
            else ret.Add(null);
            return ret;
        }


        /// <summary>
        /// 
        /// </summary>
        public static void Remove(long refnr)
        {
            try
            {
                // A failure is ignored, because some objects may not be removable.
                GMWrapper.SafelyRemoveGeometricObject(refnr, 0, 0, "SPP");
            }
            catch (SoldemexNativeException)
            {
                // There is at least one object which could not be removed.
            }
        }

        /// <summary>
        /// </summary>
        public static double GetCoordinate(string s)
        {
            double[] val;
            double[] ret = new double[1];
            val = ret;

            GMWrapper.GetCoordinateFromString(s, val);
            // Values below -99998 mean no coordinate could be read from the string, and NaN is
            // returned instead.
            if (val[0] < -99998.0) return Double.NaN;
            return val[0];
        }

        /// <summary>
        /// @param refnr
        /// @param startPoint
        /// @return 
        /// </summary>
        public static Point3D GetClosestPointOnCurve(long refnr, Point3D startPoint)
        {
            double[] point = GeomConverter.GetArr(startPoint);
            double[] minP = new double[3];
            double[] pPu = new double[1];
            int[] bRK1 = new int[1];
            double[] distance = new double[1];
            int[] insideRegion = new int[1];
            GMWrapper.DistancePoint2Curve(refnr, point, minP,
                                          distance, insideRegion, pPu, bRK1);
            // A positive bRK1 means the closest point was not found.
            if (bRK1[0] > 0) return null;
            return GeomConverter.GetPoint3D(minP);
        }

        /// <summary>
        /// Get the parameter of a curve above the given position. 
        /// 
        /// @param refnr the curve
        /// @param startPoint the start position
        /// @return the parameter
        /// @throws SystemException if fails
        /// </summary>
        public static PointParameter GetPointParameter(long refnr, Point3D startPoint)
        {
            double[] point = GeomConverter.GetArr(startPoint);
            double[] minP = new double[3];
            double[] pPu = new double[1];
            int[] bRK1 = new int[1];
            double[] distance = new double[1];
            int[] insideRegion = new int[1];
            GMWrapper.DistancePoint2Curve(refnr, point, minP,
                                          distance, insideRegion, pPu, bRK1);
            if (bRK1[0] > 0) throw new SystemException("Failed to obtain the point on curve");
            // The region flag is used as the point type and pPu as the parameter.
            return new PointParameter(insideRegion[0], pPu[0]);
        }

        /// <summary>
        /// 
        /// The distance will be negative, if the given point is outside 
        /// the curve and the curve isn't closed.
        /// 
        /// @return the distance of the point from the curve
        /// @throws SystemException if fails
        /// </summary>
        public static double GetDistanceToPoint(long refnr, Point3D startPoint)
        {
            double[] point = GeomConverter.GetArr(startPoint);
            double[] minP = new double[3];
            double[] pPu = new double[1];
            int[] bRK1 = new int[1];
            double[] distance = new double[1];
            int[] insideRegion = new int[1];
            GMWrapper.DistancePoint2Curve(refnr, point, minP,
                                          distance, insideRegion, pPu, bRK1);
            if (bRK1[0] > 0) throw new SystemException("obtaining the closest point on the curve failed.");
            return distance[0];
        }
    }
}
