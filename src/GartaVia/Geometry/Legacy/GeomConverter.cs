/*
 * Static helpers that convert between geometry objects and the flat double arrays used elsewhere.
 * They also map between the Axis enum, the axis numbers 1 to 3, and planes normal to a coordinate
 * axis. The writers and readers share layouts: GetArr6(Plane) pairs with GetPlane6, GetArr(Line3D)
 * with GetLine3D, and GetArr6(Box) with GetBox, so a value written by one can be read back by the
 * other. The readers only index the array, so a short array throws IndexOutOfRangeException and
 * extra elements are ignored.
 */
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.Geometry.Legacy
{

    public abstract class GeomConverter
    {
        /// <summary>
        /// The private constructor, together with abstract, stops the class from being created or
        /// derived from outside itself, so callers only use the static members.
        /// </summary>
        private GeomConverter()
        {
        }

        /// <summary>
        /// Creates a plane normal to the given axis at the given coordinate.
        /// </summary>
        /// <param name="axis">Axis</param>
        /// <param name="coord">Coordinate along the axis</param>
        /// <returns>new Plane</returns>
        public static Plane GetPlane(Axis axis, double coord)
        {
            // Each case moves a coordinate plane through a point on the chosen axis. For example,
            // Axis.X with coord 3 gives the plane x = 3. Axis.None and any other value throw.
            switch (axis)
            {
                case Axis.X:
                    return Plane.YOZ_PLANE.GetParallelPlane(new Point3D(coord, 0, 0));
                case Axis.Y:
                    return Plane.ZOX_PLANE.GetParallelPlane(new Point3D(0, coord, 0));
                case Axis.Z:
                    return Plane.XOY_PLANE.GetParallelPlane(new Point3D(0, 0, coord));
                default:
                    throw new System.ArgumentException("Undefined Axis");
            }
        }

        /// <summary>
        /// Creates a Plane given an axis as criteria.
        /// </summary>
        /// <param name="axis">The axis normal to the plane (1 = X, 2 = Y, 3 = Z).</param>
        /// <param name="coord">Coordinate in value format.</param>
        /// <returns>new Plane</returns>
        public static Plane GetPlane(int axis, double coord)
        {
            // Unlike the Axis overload, a number other than 1, 2 or 3 returns null instead of
            // throwing.
            if (axis == 1)
            {
                return Plane.GetXNormalInstance(coord);
            }
            else if (axis == 2)
            {
                return Plane.GetYNormalInstance(coord);
            }
            else if (axis == 3)
            {
                return Plane.GetZNormalInstance(coord);
            }
            return null;
        }

        /// <summary>
        /// The normal checks go in X, Y, Z order, and the matching component of the plane's stored
        /// point is returned. For the plane z = 2.5 the result is 2.5. An oblique plane throws.
        /// </summary>
        public static double GetCoordinate(Plane plane)
        {
            if (plane.IsNormal(Line3D.X_AXIS))
                return plane.Point.X;
            if (plane.IsNormal(Line3D.Y_AXIS))
                return plane.Point.Y;
            if (plane.IsNormal(Line3D.Z_AXIS))
                return plane.Point.Z;

            throw new System.ArgumentException("Only constant X, Y, or Z planes are supported");
        }

        /// <summary>
        /// An oblique plane gives Axis.None here, where GetCoordinate throws for the same plane.
        /// </summary>
        public static Axis GetAxis(Plane plane)
        {
            if (plane.IsNormal(Line3D.X_AXIS))
                return Axis.X;
            if (plane.IsNormal(Line3D.Y_AXIS))
                return Axis.Y;
            if (plane.IsNormal(Line3D.Z_AXIS))
                return Axis.Z;

            return Axis.None;
        }

        /// <summary>
        /// Uses the same 1/2/3 numbering as GetPlane(int) and returns 4 for an oblique plane.
        /// GetPlane(int) turns 4 into null.
        /// </summary>
        public static int GetAxis2(Plane plane)
        {
            if (plane.IsNormal(Line3D.X_AXIS))
                return 1;
            if (plane.IsNormal(Line3D.Y_AXIS))
                return 2;
            if (plane.IsNormal(Line3D.Z_AXIS))
                return 3;

            return 4;
        }

        /// <summary>
        /// The reverse of the numbering in GetPlane(int). Axis.None has no number and throws.
        /// </summary>
        public static int GetAxisNumber(Axis axis)
        {
            switch (axis)
            {
                case Axis.X:
                    return 1;
                case Axis.Y:
                    return 2;
                case Axis.Z:
                    return 3;
                default:
                    throw new System.ArgumentException("Unknown axis");
            }
        }

        // 3D geometry objects to double array conversions
        //    The following code converts the 3D geometry objects into the 
        //    double arrays used by the native library.
        public static double[] GetArr(Point3D point)
        {
            return new double[] { point.X, point.Y, point.Z };
        }

        public static double[] GetArr(Vector3D v)
        {
            return new double[] { v.Nx, v.Ny, v.Nz };
        }

        /// <summary>
        /// Creates a 6 number array with point (x-y-z) and vector coordinates
        /// </summary>
        /// <returns>new double[]</returns>
        public static double[] GetArr6(Plane q)
        {
            // Layout: point x, y, z, then normal x, y, z. GetPlane6 reads the same order.
            double[] arr = new double[6];
            Point3D point = q.Point;
            Vector3D normal = q.NormalVector;

            arr[0] = point.X;
            arr[1] = point.Y;
            arr[2] = point.Z;
            arr[3] = normal.Nx;
            arr[4] = normal.Ny;
            arr[5] = normal.Nz;

            return arr;
        }

        /// <summary>
        /// Layout: min/max pairs for X, then Y, then Z. GetBox passes the six entries to the Box
        /// constructor in this same positional order.
        /// </summary>
        public static double[] GetArr6(Box box)
        {
            return new double[]{
				box.XMin, box.XMax,
				box.YMin, box.YMax,
				box.ZMin, box.ZMax
			};
        }

        public static double[] GetArr6(Point3D point, Vector3D vector)
        {
            return new double[] { point.X, point.Y, point.Z,
				vector.Nx, vector.Ny, vector.Nz};
        }

        /// <summary>
        /// Returns asmall array in format (NxNyNzC) by converting the equation 
        /// of the current plane to CARTESIAN equation.
        /// </summary>
        /// <returns>double[]</returns> 
        public static double[] GetArr4(Plane q)
        {
            // The normal is scaled to unit length, and the plane's scalar is divided by the same
            // original length so that the equation still describes the same plane. For example,
            // normal (0,0,2) with scalar 6 gives {0, 0, 1, 3}.
            double[] arr = new double[4];
            Vector3D normal = q.NormalVector;
            double length = normal.Length;
            Vector3D n = normal.UnitVector;

            arr[0] = n.Nx;
            arr[1] = n.Ny;
            arr[2] = n.Nz;
            arr[3] = q.Scalar / length;

            return arr;
        }

        public static double[] GetArr4_2(Plane p)
        {
            // Same as GetArr4 with the constant negated, so the example there becomes {0, 0, 1,
            // -3}.
            double[] arr = GetArr4(p);
            arr[3] = -arr[3];
            return arr;
        }

        public static double[] GetArr(Line3D line)
        {
            // Layout: line point x, y, z, then direction x, y, z. GetLine3D passes the six values
            // to the Line3D constructor in that order.
            double[] arr = new double[6];

            Point3D point = line.Point;
            Vector3D vect = line.Vector;

            arr[0] = point.X;
            arr[1] = point.Y;
            arr[2] = point.Z;
            arr[3] = vect.Nx;
            arr[4] = vect.Ny;
            arr[5] = vect.Nz;

            return arr;
        }

        /// <summary>
        /// Needs at least six elements, in the order GetArr6(Box) writes.
        /// </summary>
        public static Box GetBox(double[] limits)
        {
            return new Box(limits[0], limits[1], limits[2], limits[3], limits[4],
                            limits[5]);
        }

        /// <summary>
        /// Reads only the first three elements, so a six-element plane or line array gives its
        /// point part.
        /// </summary>
        public static Point3D GetPoint3D(double[] xyz)
        {
            return new Point3D(xyz[0], xyz[1], xyz[2]);
        }

        public static Vector3D GetVector3D(double[] arr)
        {
            return new Vector3D(arr[0], arr[1], arr[2]);
        }

        public static Line3D GetLine3D(double[] arr)
        {
            return new Line3D(arr[0],
                               arr[1],
                               arr[2],
                               arr[3],
                               arr[4],
                               arr[5]);
        }

        /// <summary>
        /// The normal and constant are used as given, without normalising. The GetArr4 output {0,
        /// 0, 1, 3} rebuilds a plane with a unit normal.
        /// </summary>
        public static Plane GetPlane4(double[] arr)
        {
            return new Plane(new Vector3D(arr[0], arr[1], arr[2]), arr[3]);
        }

        /// <summary>
        /// Reads the point-then-normal layout that GetArr6(Plane) writes.
        /// </summary>
        public static Plane GetPlane6(double[] arr)
        {
            return new Plane(new Point3D(arr[0], arr[1], arr[2]),
                              new Vector3D(arr[3], arr[4], arr[5]));
        }
    }
}
