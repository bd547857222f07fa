using System;
using C5;
using GartaVia.Geometry;
using Soldemex.Mathematical.Matrix;
using Soldemex.Util;

namespace GartaVia.Steel.Fem
{
    public class TriScaledJacobian : AbstractJacobianMetric
    {
        // constructor for this class.
        public TriScaledJacobian() : base(MetricType.TRI_SCALED_JACOBIAN)
        {
        }

        /// <summary>
        /// 2/sqrt(3) scales the result so an equilateral triangle scores 1, because det = l^2 * sin
        /// 60 = l^2 * sqrt(3)/2.
        /// </summary>
        private static readonly double CONSTANT = 2.0*Math.Sqrt(3.0)/3.0;


        protected internal override double Evaluate(IElement e)
        {
            // find edge lengths.
            double[] edgeLength = e.EdgeLengths;

            // Products of the three edge-length pairs. The largest one normalizes the determinant.
            var d1 = new double[]{edgeLength[0]*edgeLength[1], edgeLength[0]*edgeLength[2], edgeLength[1]*edgeLength[2]};

            //Compute max{|e1 e2|, |e1 e3|, |e2 e3|}.
            double maxEdgeLength = CollectionUtils.Max(d1);
            try
            {
                // compute local coordinate system for the element to work in.
                System2D coordSystem = System2D.GetCoordSystem(e);
                // project triangle into local system.
                IList<INode> nodes = e.Nodes;
                // Builds the Jacobian from the three corners after they are projected into the
                // element's own plane.
                SquareMatrix jacobi = GetJacobianMatrix(coordSystem, nodes[0].Location(), nodes[1].Location(), nodes[2].Location());

                return CONSTANT * jacobi.Determinant()/maxEdgeLength;
            }
            catch (UndefinedResultException)
            {
                // A geometry that cannot produce a Jacobian scores 0, and the exception does not
                // propagate.
                return 0.0;
            }
        }
    };
}
