using System;
using GartaVia.Geometry;
using C5;

namespace Soldemex.Legacy.NativeAccess
{

    /// <summary>
    /// Native extension JNI layer for service library GB.
    /// </summary>
    public class GBExt
    {
        /// <summary>
        /// Identifier of the GB service library in the native kernel.
        /// </summary>
        public const int ID = 13;

        /// <summary>
        /// </summary> 
        public static double SpaceCurveLength(long c, double k1, double k2)
        {
            return GBWrapper.SpaceCurveLength(c, k1, k2);
        }

        /// <summary>
        /// </summary>	
        public static double GetSpaceCurveArea(long ptr, double lowerLimit, double upperLimit, int axis)
        {
            return GBWrapper.SpaceCurveArea(ptr, lowerLimit, upperLimit, axis);
        }


        /// <summary>
        /// </summary> 
        public static int NumberOfPoints(long c)
        {
            // The native call writes the point count into a one-element array, which stands in for
            // an out parameter.
            int[] nPoints = new int[1];
            GBWrapper.NumberOfPoints(c, nPoints);
            return nPoints[0];
        }

        /// <summary>
        /// Returns a point on the curve, or <code>null</code> if the given parameter is out of the valid range.
        /// </summary>
        /// <param name="c"></param>
        /// <param name="pointParameter"></param>
        /// <returns></returns>
        public static Point3D PointFromParameter(long c, double pointParameter)
        {
            double[] x;
            double[] y;
            double[] z; // Value is set by the native method
            x = new double[1];
            y = new double[1];
            z = new double[1];
            // A zero return means the native call failed, e.g. the parameter is outside the
            // curve's valid range; the coordinate arrays are then not used.
            int ret = GBWrapper.PointFromParameter(c, pointParameter, x, y, z);
            if (ret == 0)
                return null; // error occured
            else
                return new Point3D(x[0], y[0], z[0]);
        }

        /// <summary>
        /// @param c
        /// @return 
        /// </summary>
        public static double[] ExtremeCoordinates(long c)
        {
            // Six slots are passed because the native call fills six extreme coordinate values;
            // the layout is whatever the kernel writes.
            double[] extremes = new double[6];
            GBWrapper.ExtremeCoordinates(c, extremes);
            return extremes;
        }

        /// <summary>
        /// @param c
        /// @return 
        /// </summary>
        public static Point3D SpaceCurveCG(long c)
        {
            double[] cc;
            double[] length;
            cc = new double[3]; // Values is set by the native method
            length = new double[1];
            // The native call also reports the curve length, but only the centre of gravity is
            // returned; the length buffer is still required by the signature.
            GBWrapper.SpaceCurveCG(c, length, cc);
            return new Point3D(cc[0], cc[1], cc[2]);
        }

        /// <summary>
        /// @param c
        /// @param k
        /// @return 
        /// </summary>
        public static Vector3D DirectionOfCurve(long c, double k)
        {
            double[] u;
            u = new double[3]; // Value is set by the native method
            GBWrapper.DirectionOfCurve(c, k, u);
            return new Vector3D(u[0], u[1], u[2]);
        }

        /// <summary>
        /// @param c
        /// @param q
        /// @return 
        /// </summary>
        public static double PointByFraction(long c, double q)
        {
            double[] x;
            double[] y;
            double[] z;
            x = new double[1];
            y = new double[1];
            z = new double[1];
            // The coordinate buffers only satisfy the native signature; just the returned double
            // is passed on and the point itself is discarded.
            return GBWrapper.PointByLength(c, q, x, y, z);
        }

        /// <summary>
        /// @param c
        /// @param x
        /// @param y
        /// @param z
        /// @return 
        /// </summary>
        public static double DistanceToPoint(long c, double x, double y, double z)
        {
            return GBWrapper.DistanceToPoint(c, x, y, z);
        }

        /// <summary>
        /// @param c1
        /// @param c2
        /// @return 
        /// </summary>
        public static PointParameter[] CurveIntersection(long c1, long c2, double tol)
        {
            // At most 100 intersections are collected; the native call receives this capacity so
            // it cannot write past the buffers.
            const int MAX = 100;
            double[] parameters = new double[MAX];
            double[] k2Parameters = new double[MAX];
            int nPoints = GBWrapper.CurveIntersection(c1, c2,
                                                      parameters,
                                                      k2Parameters,
                                                      MAX,
                                                      tol);
            // The result is sized by the count the kernel reports, so an empty array means no
            // intersection.
            PointParameter[] ret = new PointParameter[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                // Every result gets type 1, and the parameters on the second curve are not used.
                ret[i] = new PointParameter(1, parameters[i]);
            }
            return ret;
        }

        /// <summary>
        /// <summary>Gets parameter points where the geometry intersects the
        /// plane.</summary> 
        /// <param name="curve"> curve </param>
        /// <param name="plane"> </param>
        /// <param name="maxPoints"> maximum number intersection points </param>
        /// <returns>array of parameter points</returns>
        /// </summary>
        public static PointParameter[] GetCurveIntersections(long curve, Plane plane, int maxPoints)
        {
            // Both buffers hold maxPoints entries; the kernel is not told this capacity, so the
            // caller must pass a bound large enough for the plane and curve.
            double[] p = new double[maxPoints];
            double[] k = new double[maxPoints];
            double[] x = new double[1];
            double[] y = new double[1];
            double[] z = new double[1];
            // The plane is passed as its four coefficients a, b, c, d.
            double[] abcd = GartaVia.Geometry.Legacy.GeomConverter.GetArr4(plane);
            int n = GBWrapper.CurveIntersectionsWithPlane(curve, abcd[0], abcd[1], abcd[2], abcd[3], x, y, z, p, k);
            PointParameter[] ret = new PointParameter[n];
            for (int i = 0; i < n; i++)
            {
                // The kernel returns the point type as a double, so it is rounded to the nearest
                // integer, e.g. 2.9999 becomes 3.
                ret[i] = new PointParameter((int)Math.Round(k[i], MidpointRounding.AwayFromZero), p[i]);
            }
            return ret;
        }

        /// <summary>
        /// @param c1
        /// @param c2
        /// @param axis
        /// @param q1
        /// @param q2
        /// @return 
        /// </summary>
        public static int GetCurvePart(long c1, long c2, int axis, double q1, double q2)
        {
            return GBWrapper.GetCurvePart(c1, c2, axis, q1, q2);
        }

        /// <summary>
        /// @param curve
        /// @param result
        /// @param k1
        /// @param k2
        /// @throws NativeException
        /// </summary>
        public static void GetCurvePart(long curve, long result, double k1, double k2)
        {
            // The sub-range is passed as a two-element parameter list, giving one part from k1 to
            // k2.
            double[] parameters = new double[] { k1, k2 };
            GBWrapper.GetCurveParts(curve, result, parameters, 2,
                                    false);
        }

        /// <summary>
        /// <summary>Get the smallest distance of the given curves.
        /// </summary> 
        /// <param name="c1"> first curve </param>
        /// <param name="c2"> second curve </param>
        /// @return the distance as a <code>double</code> value.
        /// </summary>
        public static double DistanceToCurve(long c1, long c2)
        {
            double[] point1, point2, distance, normal1, tangent1;
            int[] error0, error1, error2;
            point1 = new double[3];
            point2 = new double[3];
            distance = new double[1];
            normal1 = new double[3];
            tangent1 = new double[3];
            error0 = new int[1];
            error1 = new int[1];
            error2 = new int[1];
            // The distance routine is in the GM wrapper; the closest points, normal, tangent and
            // error flags are filled in but only the distance is returned, and the error flags are
            // not checked.
            GMWrapper.DistanceCurve2Curve(c1, c2,
                                          point1, point2,
                                          distance, error0,
                                          normal1, error1,
                                          tangent1, error2);
            return distance[0];
        }

        /// <summary>
        /// 
        /// </summary>
        public static void ConnectBranches(long curve)
        {
            GBWrapper.ConnectBranches(curve);
        }

        /// <summary>
        /// </summary>
        public static IList<Point2D> GetPlaneCoordinates(Point3D[] scPoints,
                                                          Plane pla,
                                                           Point3D origin,
                                                            Vector3D axisU,
                                                             Vector3D axisV)
        {
            // Split the points into parallel coordinate arrays for the native call.
            int nbrPoints = scPoints.Length;
            double[] x = new double[nbrPoints];
            double[] y = new double[nbrPoints];
            double[] z = new double[nbrPoints];
            int c = 0;
            foreach (Point3D p in scPoints)
            {
                x[c] = p.X;
                y[c] = p.Y;
                z[c] = p.Z;
                c++;
            }
            double[] a = new double[nbrPoints];
            double[] b = new double[nbrPoints];
            double[] u = GartaVia.Geometry.Legacy.GeomConverter.GetArr(axisU);
            double[] v = GartaVia.Geometry.Legacy.GeomConverter.GetArr(axisV);
            double[] O = GartaVia.Geometry.Legacy.GeomConverter.GetArr(origin);

            // Projects each point onto the u and v axes relative to the origin, writing the
            // results into a and b; the plane argument itself is not passed.
            GBWrapper.ConvertToPlaneCoordinates(x, y, z, nbrPoints, u, v, O, a, b);

            IList<Point2D> p2DPoints = new ArrayList<Point2D>(nbrPoints);
            for (int i = 0; i < nbrPoints; i++)
            {
                // The index always equals the current count, so Insert appends in order.
                p2DPoints.Insert(i, new Point2D(a[i], b[i]));
            }

            return p2DPoints;
        }

        /// <summary>
        /// </summary>
        public static double GetRadius(Point2D[] points)
        {
            Circle circle = FitCircleThrough3Points(points);
            // A circle that cannot be built gives NaN instead of a radius.
            if (circle == null) return Double.NaN;
            else return circle.Radius;
        }

        /// <summary>
        /// Fits a circle to 3 points
        /// </summary>
        /// <param name="points"></param>
        public static Circle FitCircleThrough3Points(Point2D[] points)
        {
            int[] error = new int[1];
            double[] x = new double[1];
            double[] y = new double[1];
            double[] r = new double[1];

            // Only the first three points matter for the fit; longer arrays are passed in full.
            double[] a = new double[points.Length];
            double[] b = new double[points.Length];
            int i = 0;
            foreach (Point2D p in points)
            {
                a[i] = p.U;
                b[i] = p.V;
                i++;
            }
            GBWrapper.FitCircleTo3Points(a, b, x, y, r, error);
            // Error code 1 means the three points are collinear.
            if (error[0] == 1)
            {
                // The three points are in the same
                // line, so radius of the circle is +inf
                r[0] = Double.PositiveInfinity;
            }
            return Circle.GetInstance(x[0], y[0], r[0]);
        }


        /// <summary>
        /// <p>There are max <code>count</code> parameter points on the curve
        /// for a given starting curve.
        /// </p>
        /// <p>The curve to be checked if it satisfies the given starting parameter
        /// and the geometry type.
        /// </p>
        /// <p>The given space curve can have several branches.
        /// </p>
        /// <p>The possible starting parameters are:
        /// <ol>
        /// <li>1.0 / GB.SPACECURVE_KNUCKLES</li>
        /// <li> 1.0 / GB.SPACECURVE_CORNERS</li>
        /// <li> 1.0 / GB.SPACECURVE_END_POINTS</li>
        /// <li> GB.SPACECURVE_DEFAULT</li>
        /// </ol>
        /// </p>
        /// <p>The possible geometry types are:
        /// <ol>
        /// <li>GE.PT_KNUCKLE</li>
        /// <li>GE.PT_CORNER</li>
        /// <li>GE.PT_END</li>
        /// <li>-1</li>
        /// </ol>
        /// parameter points with other type will be skipped.
        /// </p>
        /// </summary>
        /// @param c the input curve
        /// @param q 
        /// @param a 
        /// @return a list of parameter points
        public static PointParameter[] GetPoints(long c, double q, int a)
        {
            // The native description must be removed in every case, so the clean-up is in the
            // finally block.
            NDescription result = NDescription.Create();
            try
            {
                GBWrapper.GetPointsDesc(c, q, a, result.SoldemexPointer);

                // Record 4 holds the parameter values and record 5 the geometry types; with no
                // record 4 there are no points.
                NRecord param = result.GetRecordByNumber(4);
                if (param == null) return new PointParameter[] { };
                NRecord geomType = result.GetRecordByNumber(5);
                NDoubleRecord pararec = (NDoubleRecord)param;
                NDoubleRecord geomtyperec = (NDoubleRecord)geomType;
                double[] parameters = pararec.Values;
                double[] geomtypes = geomtyperec.Values;

                PointParameter[] ret = new PointParameter[parameters.Length];

                for (int i = 0; i < parameters.Length; i++)
                {
                    // Geometry types come back as doubles and are rounded to integers the same way
                    // as in GetCurveIntersections.
                    ret[i] = new PointParameter((int)Math.Round(geomtypes[i], MidpointRounding.AwayFromZero), parameters[i]);
                }
                return ret;
            }
            finally
            {
                result.Remove();
            }
        }

        /// <summary>
        /// </summary>
        public static void TurnSpaceCurve(long c)
        {
            // The same handle is both source and target, so the curve is reversed in place.
            GBWrapper.TurnSpaceCurve(c, c);
        }

        /// <summary>
        /// This method can reordering of the record, could broke
        /// specific extensions, e.g. KER. Use with caution.
        /// </summary>
        /// <param name="c1">c1 </param>
        /// <param name="index"> </param>
        /// <param name="c2"> </param>
        public static void CopyBranch(long c1, int index, long c2)
        {
            // A branch is stored as three records, 1001, 1002 and 1003, selected by index; all
            // three are created in c2 and copied so the branch stays complete.
            long branchRef = DM.Rec(c1, 1001, index);
            long xyzRef = DM.Rec(branchRef, 1002);
            long lazyRef = DM.Rec(branchRef, 1003);

            long c2Branch = DMExt.CreateRecord(c2, 1001, 2, 0, -1);
            long c2xyz = DMExt.CreateRecord(c2, 1002, 2, 0, -1);
            long c2lazy = DMExt.CreateRecord(c2, 1003, 2, 0, -1);
            DM.Copy(branchRef, c2Branch);
            DM.Copy(xyzRef, c2xyz);
            DM.Copy(lazyRef, c2lazy);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="u"></param>
        /// <param name="v"></param>
        /// <returns>the signed area of the polygon</returns>
        public static double SignedAreaOfCurve(double[] u, double[] v)
        {
            int n = u.Length;
            // The native call reads n entries from both arrays, so their lengths must match.
            if (n != v.Length) throw new SystemException("lenght of the arrays u & v must be equal");
            return (GBWrapper.SignedAreaOfCurve(u, v, n));
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="iv"></param>
        /// <returns>a <int>iv</int>-entry in vector VV</returns>
        public static Vector3D GetVectorExpanded(int iv)
        {
            double[] vect;
            vect = new double[3]; // Values is set by the native method
            GBWrapper.GetVectorExpanded(iv, vect);
            return new Vector3D(vect[0], vect[1], vect[2]);

        }

        /// <summary>
        /// Forms a projection of a 3-dimensional 
        /// curve to one of the <code>XY, YZ, ZX</code> planes.
        /// </summary>
        /// @param cur The source curve
        /// @param p The reference plane, it must be principal
        /// @param tol Maximum deviation from the plane
        public static void ConvertToPrincipalPlaneCurve(ICurve cur, Plane p, double tol)
        {
            GartaVia.Geometry.Legacy.NCurve nCur = (GartaVia.Geometry.Legacy.NCurve)cur;


            int axisNo = GartaVia.Geometry.Legacy.GeomConverter.GetAxisNumber(GartaVia.Geometry.Legacy.GeomConverter.GetAxis(p));
            double coordinate = GartaVia.Geometry.Legacy.GeomConverter.GetCoordinate(p);
            try
            {
                GBWrapper.MakePrincipalPlaneCurve(nCur.Handle, axisNo, coordinate, tol);
            }
            catch (SoldemexNativeException e)
            {
                throw new SystemException("principal plane curve cannot be created\n" +
                cur + "\n" +
                p, e);
            }
        }

        /// <summary>
        /// Finds points where the curvature changes
        /// </summary>
        ///<p>In op code <code>CURPAR</code> it is
        ///possible to start with node <code>0</code> and 
        ///end at <code>m</code>.
        ///</p>
        /// <p>The <code>Orientation</code> of the curvature
        /// can be both in u, v directions.
        /// </p>
        /// <p> Curvature directions</p>
        /// <ul>
        /// <li> 0 = Zero or no curvature</li>
        /// <li> 1 = u &lt; 0 and dV/du &lt; 0 or u &gt; 0 and dV/du &gt; 0</li>
        /// <li> 2 = u &gt; 0 and dV/du &lt; 0 or u &lt; 0 and dV/du &gt; 0</li>
        /// <li> 3 = u &lt; 0 and dV/du &gt; 0 or u &gt; 0 and dV/du &lt; 0</li>
        /// <li> 4 = u &gt; 0 and dV/du &gt; 0 or u &lt; 0 and dV/du &lt; 0</li>
        /// </ul>
        /// The value 4 indicates the greatest curvature in 45 degrees.
        /// @param u the u vector
        /// @param v the v vector
        /// @return a list to contain curvature parameters
        public static IList<double> GetParametersOfCurvatureChanges(double[] u, double[] v)
        {
            int n = u.Length;
            if (n != v.Length) throw new SystemException("lenght of the arrays u & v must be equal");
            IList<double> parameters = new ArrayList<double>();
            // At most 24 curvature changes are collected; this capacity is also passed to the
            // native call.
            int ioCurvatures = 24;
            double[] dus = new double[ioCurvatures];
            int[] directions = new int[ioCurvatures];
            int[] indexes = new int[ioCurvatures];
            // Angle limit in radians, about 5 degrees.
            double radianLimit = 0.087;
            double param = 0.001;
            int[] dim = new int[1];
            GBWrapper.GetPartsCurvature(u, v, n, dus, directions, indexes,
                 ioCurvatures, dim, radianLimit, param);

            // The loop runs through dim[0] inclusive, so dim[0] + 1 entries are read and dim[0]
            // must stay below 24.
            for (int i = 0; i <= dim[0]; i++)
            {
                // Only directions 1, 2 and 4 are kept; 0 and 3 are skipped.
                if (directions[i] == 1 || directions[i] == 2 || directions[i] == 4)
                {
                    parameters.Add(dus[i]);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Gets the curvature index of the given geometry element. Curvature index is the 
        /// lenght of a space curve divided by the distance between the end points.
        /// 
        /// @param refnr the space curve
        /// @return value of the index
        /// </summary>
        public static double GetCurvatureIndex(long refnr)
        {
            return GBWrapper.GetCurvatureIndex(refnr);
        }

        /// <summary>
        /// @param refnr
        /// @param len
        /// @return 
        /// </summary>
        public static double GetParameterByLength(long refnr, double len)
        {
            double[] x;
            double[] y;
            double[] z;
            x = new double[1];
            y = new double[1];
            z = new double[1];
            return GBWrapper.GetParameterByLength(refnr, len, x, y, z);
        }

        /// <summary>
        /// returns the ratio of length and change of parameter over 
        /// a small range
        /// @param refnr space curve
        /// @param k initial value of parameter over which the derivative 
        ///   is approximated
        /// @return the ratio
        /// </summary>
        public static double GetLengthToPointParameterRatio(long refnr, double k)
        {
            return GBWrapper.GetLengthPerParameterRatio(refnr, k);
        }

        /// <summary>
        /// <p>
        /// Results of the calculations are geometry objects of 
        /// type "GE.NBRECT", "GE.NORECT" or "GE.NIRECT".
        /// </p>
        /// <p>It must have been checked before calling this operation
        /// that these two intersect.
        /// </p>
        /// @param curves curves all in the same plane 
        /// @param plane plane in which all the curves belong to 
        /// @param axis axis going into orthogonal direction to the projection side
        /// @param c 1 or -1, which area 
        /// <ol>
        /// <li>c > 0 means that in keeping cur1 in left
        /// when cur2 is given in right hand when seen from the outside
        /// of the hull (this is such a direction that part to be calculated
        /// is on left hand).
        /// </li>
        /// <li>c < 1 indicating that cur2 is left</li>
        /// </ol>
        /// @return An envelope curve
        public static ICurve GetEnvelopeCurve(IList<ICurve> curves, Plane plane, Axis axis, int c)
        {

            // The side selector must be exactly 1 or -1; the native call takes it as given.
            if (c != -1 && c != 1)
            {
                throw new SystemException("parameter c must be 1 or -1, now c=" + c);
            }

            // An axis that maps to 0 has no native equivalent and is rejected.
            int axis0 = GartaVia.Geometry.AxisExtension.AxisToInteger(axis);
            if (axis0 == 0) throw new SystemException("bad axis " + axis.ToString());

            // Get the plane id
            int planeIdentifier = 0;
            // Principal planes are coded 1, 2 or 3 for normals along X, Y or Z; any other plane is
            // rejected before the native call.
            if (plane.IsNormal(Line3D.X_AXIS))
            {
                planeIdentifier = 1;
            }
            else if (plane.IsNormal(Line3D.Y_AXIS))
            {
                planeIdentifier = 2;
            }
            else if (plane.IsNormal(Line3D.Z_AXIS))
            {
                planeIdentifier = 3;
            }
            else
            {
                throw new SystemException("plane must be a principal plane, " + plane);
            }

            int n = curves.Count;

            // An empty curve set returns null and no native description is allocated.
            if (n == 0) return null;

            long[] refs = new long[n];
            int count = 0;
            foreach (ICurve cur in curves)
            {
                // Each curve must be the native NCurve type, or the cast throws.
                GartaVia.Geometry.Legacy.NCurve nCur = (GartaVia.Geometry.Legacy.NCurve)cur;
                refs[count] = nCur.Handle;
                count++;
            }

            NDescription resultRef = NDescription.Create();
            try
            {
                // On success the description is owned by the returned curve and is not removed
                // here.
                GBWrapper.EnvelopeFromCurveSet(refs, n, planeIdentifier, 0.0,
                                        axis0, resultRef.SoldemexPointer, c, 0.001);
                ICurve envelope = new GartaVia.Geometry.Legacy.NCurve(resultRef.SoldemexPointer);

                return envelope;
            }
            catch (SystemException e)
            {
                // On failure the description would have no owner, so it is released before
                // rethrowing.
                resultRef.Remove();
                throw e;
            }
        }

        /// <summary>
        /// parallel translation of a planar space curve <br>
        /// 
        /// if the curve is in non primary plane curve will be elevated 
        /// </p>
        /// @param curve
        /// @param plane
        /// @param d
        /// @throws NativeException
        /// </summary>
        public static void ParallelTranslation(GartaVia.Geometry.Legacy.NCurve curve, Plane plane, double d)
        {
            // The curve is first moved onto the principal plane within a tolerance of 0.1, because
            // the translation works on that form.
            ConvertToPrincipalPlaneCurve(curve, plane, 0.1);
            GBWrapper.ParallelTranslation(curve.Handle, d, 0);
        }

        /// <summary>
        /// <summary>Test if two space curves overlap.
        /// </summary> 
        /// <param name="c1"> first curve </param>
        /// <param name="c2"> second curve </param>
        /// <param name="ornt"> </param>
        /// <param name="tol"> </param>
        /// @return array of intersecting Limits
        /// </summary>
        public static Limits[] GetOverlappingParts(long c1, long c2,
                                         int ornt, double tol)
        {
            // At most 99 overlapping intervals are returned; this capacity is passed to the native
            // call.
            int maxIntervals = 99;
            double[] startk = new double[maxIntervals];
            double[] endk = new double[maxIntervals];
            int[] n = new int[1];
            GBWrapper.GetOverlappingParts(c1, c2, ornt,
                                          startk, endk, n,
                                          maxIntervals, tol);
            Limits[] ret = new Limits[n[0]];
            for (int i = 0; i < n[0]; i++)
            {
                ret[i] = new Limits(startk[i], endk[i]);
            }
            return ret;
        }


        /// <summary>
        /// </summary>
        /// <param name="c"></param>
        /// <param name="axis"></param>
        /// <returns>bounding rectangle</returns>
        public static GartaVia.Geometry.Rectangle GetMinRectangle(long c, Axis axis)
        {
            double[] req = new double[4];
            NDescription pLane = NDescription.Create();
            // The curve is projected into a temporary plane curve along the given axis and
            // measured; the temporary description is removed right after.
            GBWrapper.SpaceCurve2PlaneCurve(c, pLane.SoldemexPointer, GartaVia.Geometry.AxisExtension.AxisToInteger(axis));
            STWrapper.GetMinRectangle(pLane.SoldemexPointer, 1, req);
            pLane.Remove();

            // Only the width and height, req[2] and req[3], are used; the rectangle is always
            // placed at the origin.
            Rectangle r = new Rectangle(new Point2D(0, 0), req[2], req[3]);
            return r;
        }
    }
}
