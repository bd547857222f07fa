#region Imports

using GartaVia.Geometry;
using Soldemex.Mathematical.Matrix;

#endregion

namespace GartaVia.Steel.Fem
{
    /// <summary>
    /// A convenience class to make it easier to create
    /// metrics based on the jacobian matrix.
    /// </summary>
    public abstract class AbstractJacobianMetric : AbstractMetric
    {
        /// <summary>
        /// Subclasses only need to supply the metric type; the Jacobian helpers below are shared by
        /// every Jacobian-based metric.
        /// </summary>
        public AbstractJacobianMetric(MetricType type) : base(type)
        {
        }

        /// <summary>
        /// Returns the Jacobian matrix of the specified points.
        /// </summary>
        /// <param name="system">
        /// the reference 2D-projection coordinate system
        /// </param>
        /// <param name="p">
        /// the start point (the point where the jacobian is calculated)
        /// </param>
        /// <param name="p1">
        /// one point defining the matrix
        /// </param>
        /// <param name="p3">
        /// another point defining the matrix
        /// </param>
        /// <returns>
        /// the Jacobian matrix
        /// </returns>
        protected internal SquareMatrix GetJacobianMatrix(System2D system, Point3D p, Point3D p1, Point3D p3)
        {
            // All three points are projected into the same plane along the same vector, so the 2D
            // Jacobian is taken in one consistent frame.
            Plane plane = system.plane;
            Vector3D vector = system.Vector;
            Point2D p2 = p.To2D(plane, vector);
            Point2D p12 = p1.To2D(plane, vector);
            Point2D p32 = p3.To2D(plane, vector);
            return GetJacobianMatrix(p2, p12, p32);
        }

        /// <summary> Returns the Jacobian matrix of the specified points in a 2D coordinate system.
        /// </summary>
        /// <param name="p">the point where the jacobian is evaluated
        /// </param>
        /// <param name="p1">one point used to define the matrix
        /// </param>
        /// <param name="p3">another point used to define the matrix
        /// </param>
        private SquareMatrix GetJacobianMatrix(Point2D p, Point2D p1, Point2D p3)
        {
            // Columns are the edge vectors p->p1 and p->p3. Example: p=(0,0), p1=(2,0), p3=(0,1)
            // gives [[2,0],[0,1]], determinant 2.
            double[][] jmatrix = new double[][] { new double[2], new double[2] };
            jmatrix[0][0] = p1.U - p.U;
            jmatrix[0][1] = p3.U - p.U;
            jmatrix[1][0] = p1.V - p.V;
            jmatrix[1][1] = p3.V - p.V;
            return new SquareMatrix(jmatrix);
        }
    }
}
