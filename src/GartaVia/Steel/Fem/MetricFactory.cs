/*
 * Maps each MetricType to an object that scores one mesh element, and holds the private metric
 * classes that do the scoring. Each metric derives from AbstractMetric and computes its raw number
 * in Evaluate. Several metrics reuse others by calling GetMetric from inside Evaluate or their
 * constructors, for instance to get the triangle area, the quad area or the triangle condition
 * value. The four aggregate types SHAPE, AREA, ASPECT_RATIO and SCALED_JACOBIAN become a
 * CombinedMetric over a triangle metric and a quad metric, chosen per element by its type. The
 * quad metrics index corners and edges as 0 to 3 and wrap around with modulo 4.
 */
using System;
using System.Linq;
using C5;
using GartaVia.Geometry;
using GartaVia.Steel.Fem.Impl;
using Soldemex.Mathematical;
using Soldemex.Util;
using SCG = System.Collections.Generic;

namespace GartaVia.Steel.Fem
{
    /// <summary>
    /// Has no instances: the constructor is private and every member is static.
    /// </summary>
    public sealed class MetricFactory
    {
        private MetricFactory()
        {
        }

        /// <summary>
        /// Builds a new metric object on every call, so metrics that call this inside Evaluate
        /// create a fresh helper for each element they score. Most metrics receive t as their type;
        /// ANGLE, WARPING and TRI_SCALED_JACOBIAN are constructed without it.
        /// </summary>
        public static IMetric GetMetric(MetricType t)
        {
            switch (t)
            {
                case MetricType.ANGLE:
                    return new AngleMetric();
                case MetricType.MIN_ANGLE:
                    return new MinAngleMetric(t);
                case MetricType.MAX_ANGLE:
                    return new MaxAngleMetric(t);
                case MetricType.SHAPE:
                    // SHAPE scores triangles with TRI_SHAPE and every other element with
                    // QUAD_SHAPE; AREA, ASPECT_RATIO and SCALED_JACOBIAN pair their TRI_ and QUAD_
                    // variants the same way.
                    return new CombinedMetric(t, MetricType.TRI_SHAPE, MetricType.QUAD_SHAPE);
                case MetricType.AREA:
                    return new CombinedMetric(t, MetricType.TRI_AREA, MetricType.QUAD_AREA);
                case MetricType.ASPECT_RATIO:
                    return new CombinedMetric(t, MetricType.TRI_ASPECT_RATIO, MetricType.QUAD_ASPECT_RATIO);
                case MetricType.SCALED_JACOBIAN:
                    return new CombinedMetric(t, MetricType.TRI_SCALED_JACOBIAN, MetricType.QUAD_SCALED_JACOBIAN);
                case MetricType.WARPING:
                    return new Legacy.NWarpingMetric();
                case MetricType.TRI_AREA:
                    return new TriAreaMetric(t);
                case MetricType.TRI_ASPECT_RATIO:
                    return new TriAspectRatioMetric(t);
                case MetricType.TRI_ASPECT_FROBENIUS:
                    return new TriAspectFrobeniusMetric(t);
                case MetricType.TRI_CONDITION:
                    return new TriConditionMetric(t);
                case MetricType.TRI_EDGE_RATIO:
                    return new TriEdgeRatioMetric(t);
                case MetricType.TRI_SHAPE:
                    return new TriShapeMetric(t);
                case MetricType.TRI_RADIUS_RATIO:
                    return new TriRadiusRatioMetric(t);
                case MetricType.TRI_SCALED_JACOBIAN:
                    return new TriScaledJacobian();
                case MetricType.QUAD_AREA:
                    return new QuadAreaMetric(t);
                case MetricType.QUAD_ASPECT_RATIO:
                    return new QuadAspectRatioMetric(t);
                case MetricType.QUAD_CONDITION:
                    return new QuadConditionMetric(t);
                case MetricType.QUAD_DISTORTION:
                    return new QuadDistortionMetric(t);
                case MetricType.QUAD_EDGE_RATIO:
                    return new QuadEdgeRatioMetric(t);
                case MetricType.QUAD_JACOBIAN:
                    return new QuadJacobianMetric(t);
                case MetricType.QUAD_SCALED_JACOBIAN:
                    return new QuadScaledJacobianMetric(t);
                case MetricType.QUAD_MAX_EDGE_RATIO:
                    return new QuadMaxEdgeRatioMetric(t);
                case MetricType.QUAD_ODDY:
                    return new QuadOddyMetric(t);
                case MetricType.QUAD_RADIUS_RATIO:
                    return new QuadRadiusRatioMetric(t);
                case MetricType.QUAD_SHAPE:
                    return new QuadShapeMetric(t);
                case MetricType.QUAD_SHEAR:
                    return new QuadShearMetric(t);
                case MetricType.QUAD_SKEW:
                    return new QuadSkewMetric(t);
                case MetricType.QUAD_STRETCH:
                    return new QuadStretchMetric(t);
            }
            // Reached only for a MetricType value without a case above, and the exception message
            // names that value.
            throw new ArgumentException("Undefinded Metric Type: " + t);
        }

        /// <summary>
        /// Ratio of circumradius to twice the inradius; an equilateral triangle has R = 2r and
        /// scores 1, and any other triangle scores more.
        /// </summary>
        private static double TriRadius(Geometry.Triangle t)
        {
            return t.CircumRadius/(2*t.InRadius);
        }

        private sealed class MinAngleMetric : AbstractMetric
        {
            public MinAngleMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // Converts the smallest corner angle from radians to degrees, e.g. π/2 gives 90.
                return e.MinCornerAngle * 180 / Math.PI;
            }
        }

        private sealed class MaxAngleMetric : AbstractMetric
        {
            public MaxAngleMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // Same conversion for the largest corner angle.
                return e.MaxCornerAngle * 180 / Math.PI;
            }
        }

        private sealed class TriAreaMetric : AbstractMetric
        {
            public TriAreaMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // Any two edge vectors of a triangle span it, so half the length of their cross
                // product is its area, e.g. perpendicular edges of length 3 and 4 give 6.
                IList<Geometry.Vector3D> x = e.EdgeVectors;
                return x[0].CrossProduct(x[1]).Length * 0.5;
            }
        }

        private sealed class TriAspectRatioMetric : AbstractMetric
        {
            private readonly double _factor;

            public TriAspectRatioMetric(MetricType type) : base(type)
            {
                _factor = Math.Sqrt(3) * 4;
            }

            protected internal override double Evaluate(IElement e)
            {
                // One pass over the edges collects the longest edge and the perimeter.
                double maxLength = 0;
                double sumLength = 0;
                foreach (Geometry.Vector3D v in e.EdgeVectors)
                {
                    double length = v.Length;
                    if (length > maxLength)
                        maxLength = length;
                    sumLength += length;
                }
                // The area comes from a fresh TRI_AREA metric; a zero-area triangle divides by
                // zero and yields infinity or NaN.
                double area = GetMetric(MetricType.TRI_AREA).Value(e);
                // With _factor = 4√3, an equilateral triangle of side a gives a·3a /
                // ((√3/4)a²·4√3) = 3a²/3a² = 1, and flatter triangles give more.
                return maxLength * sumLength / (area * _factor);
            }
        }

        private sealed class TriAspectFrobeniusMetric : AbstractMetric
        {
            private readonly double _factor;

            public TriAspectFrobeniusMetric(MetricType type) : base(type)
            {
                _factor = Math.Sqrt(3) * 4;
            }

            protected internal override double Evaluate(IElement e)
            {
                double sumLength = 0;
                // Sums squared edge lengths, e.g. 3a² for an equilateral triangle of side a, which
                // equals area·_factor = (√3/4)a²·4√3 = 3a², so that triangle scores 1.
                foreach (Geometry.Vector3D v in e.EdgeVectors)
                    sumLength += Math.Pow(v.Length, 2);
                double area = GetMetric(MetricType.TRI_AREA).Value(e);
                return sumLength / (area * _factor);
            }
        }

        private sealed class TriConditionMetric : AbstractMetric
        {
            private readonly double _factor;

            public TriConditionMetric(MetricType type) : base(type)
            {
                _factor = Math.Sqrt(3) * 2;
            }

            protected internal override double Evaluate(IElement e)
            {
                IList<Geometry.Vector3D> edgeVectors = e.EdgeVectors;
                Geometry.Vector3D v1 = edgeVectors[0];
                Geometry.Vector3D v2 = edgeVectors[1];
                // Only the first two edge vectors are used. If they run head to tail, an
                // equilateral triangle of side a gives 2a² − a²/2 = 1.5a², which equals area·2√3 =
                // 1.5a².
                double d =
                    v2.DotProduct(v2) + v1.DotProduct(v1) +
                    v1.DotProduct(v2);
                double area = GetMetric(MetricType.TRI_AREA).Value(e);
                // The value is held to at least 1, so TRI_SHAPE, which takes its reciprocal, never
                // exceeds 1.
                return Math.Max(1, d / (area * _factor));
            }
        }

        private sealed class TriEdgeRatioMetric : AbstractMetric
        {
            public TriEdgeRatioMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // Longest over shortest edge: 1 when all edges are equal and larger otherwise; a
                // zero shortest edge gives infinity or NaN.
                return e.MaxEdgeLength / e.MinEdgeLength;
            }
        }

        private sealed class TriShapeMetric : AbstractMetric
        {
            private readonly IMetric _triCondition;

            public TriShapeMetric(MetricType type) : base(type)
            {
                // The condition metric is built once per TriShapeMetric and reused for every
                // element it scores.
                _triCondition = GetMetric(MetricType.TRI_CONDITION);
            }

            protected internal override double Evaluate(IElement e)
            {
                // Reciprocal of the clamped condition value, so the result is at most 1 and falls
                // toward 0 as the condition value grows.
                return 1 / _triCondition.Value(e);
            }
        }

        /// <summary>
        /// Base for triangle metrics that need a Geometry.Triangle rebuilt from node positions
        /// instead of the element's edge vectors.
        /// </summary>
        private abstract class TriMetricUsingTriangle : AbstractMetric
        {
            public TriMetricUsingTriangle(MetricType type) : base(type)
            {
            }

            protected internal Geometry.Triangle GetTriangle(IElement e)
            {
                IList<INode> nodes = e.Nodes;
                // Uses only the first three nodes, in the element's node order.
                return new Geometry.Triangle(nodes[0].Location(), nodes[1].Location(), nodes[2].Location());
            }
        }

        private sealed class TriRadiusRatioMetric : TriMetricUsingTriangle
        {
            public TriRadiusRatioMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                Geometry.Triangle tri = GetTriangle(e);
                return TriRadius(tri);
            }
        }

        private sealed class QuadAreaMetric : AbstractMetric
        {
            public QuadAreaMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // The cast throws InvalidCastException for an element that is not an IQuadElement.
                var quadElement = (IQuadElement) e;
                IList<double> cornerAlphas = quadElement.CornerAlphas;
                double sum = 0;
                foreach (double a in cornerAlphas)
                    sum += a;
                // Divides by a fixed 4 whatever the list length, so the result is the mean of the
                // corner values only when there are four.
                return sum / 4;
            }
        }

        private sealed class QuadAspectRatioMetric : AbstractMetric
        {
            public QuadAspectRatioMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // The area comes from the element's GetQuality with a new QUAD_AREA metric. If
                // that area is a² for a square of side a, the result is a·4a/(4a²) = 1.
                double area = e.GetQuality(GetMetric(MetricType.QUAD_AREA));
                return e.MaxEdgeLength * MathUtils.Sum(e.EdgeLengths) / (4 * area);
            }
        }

        private sealed class QuadConditionMetric : AbstractMetric
        {
            public QuadConditionMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                IList<double> cornerAlphas = quadElement.CornerAlphas;
                double[] edgeLengths = quadElement.EdgeLengths;
                // For corner i, edge i is paired with the edge before it, wrapping so that corner
                // 0 uses the last edge. Their squared lengths are summed and divided by the corner
                // value. Math.Max keeps the largest ratio, with 2 as a floor, so after halving the
                // result is at least 1. A square whose corner values are a² gives (a²+a²)/a² = 2,
                // which halves to 1.
                double min = 2;
                for (int i = 0; i < cornerAlphas.Count; i++)
                {
                    double l1 = edgeLengths[i];
                    double l2 = edgeLengths[(i - 1 + cornerAlphas.Count) % cornerAlphas.Count];
                    min = Math.Max(min, (l1 * l1 + l2 * l2) / cornerAlphas[i]);
                }
                return 0.5 * min;
            }
        }

        private sealed class QuadDistortionMetric : AbstractMetric
        {
            public QuadDistortionMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // Takes the smallest Jacobian determinant over the Gauss points. The result is
                // 4·minDet divided by the QUAD_AREA value, and it turns negative when that
                // determinant does.
                var jacobyMatrix = new JacobiMatrix((IQuadElement) e);
                double minDet = jacobyMatrix.MinJacobideterminantAtGaussPoint();
                return minDet * 4 / e.GetQuality(GetMetric(MetricType.QUAD_AREA));
            }
        }

        private sealed class QuadEdgeRatioMetric : AbstractMetric
        {
            public QuadEdgeRatioMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                // Same ratio as TriEdgeRatioMetric, applied to the quad's edges.
                return e.MaxEdgeLength / e.MinEdgeLength;
            }
        }

        private sealed class QuadJacobianMetric : AbstractMetric
        {
            public QuadJacobianMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                // Smallest corner value; LINQ Min throws InvalidOperationException on an empty
                // list.
                return quadElement.CornerAlphas.Min();
            }
        }

        private sealed class QuadScaledJacobianMetric : AbstractMetric
        {
            public QuadScaledJacobianMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                IList<Geometry.Vector3D> edgeVectors = quadElement.EdgeVectors;
                IList<double> alphas = quadElement.CornerAlphas;
                // Starting at 1 caps the result at 1. Each corner value is divided by the lengths
                // of edge i and edge (i+3)%4, the one before it, so corner 0 pairs edges 0 and 3.
                double minquals = 1;
                for (int i = 0; i < 4; i++)
                {
                    int im = (i + 3)%4;
                    minquals = Math.Min(minquals, alphas[i]/
                                                  (edgeVectors[i].Length*edgeVectors[im].Length));
                }
                return minquals;
            }
        }

        private sealed class QuadMaxEdgeRatioMetric : AbstractMetric
        {
            public QuadMaxEdgeRatioMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                // Only the lengths of the first two principal axes are used; a zero-length axis
                // makes a ratio infinite or NaN.
                IList<Geometry.Vector3D> principalAxes = quadElement.PrincipalAxes;
                double l1 = principalAxes[0].Length;
                double l2 = principalAxes[1].Length;
                // Taking the larger of the two ratios keeps the value at 1 or above, so a square
                // gives 1 whatever the axis order.
                return Math.Max(l1 / l2, l2 / l1);
            }
        }

        private sealed class QuadOddyMetric : AbstractMetric
        {
            public QuadOddyMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                IList<Geometry.Vector3D> cornerNormals = quadElement.CornerNormals;
                IList<Geometry.Vector3D> edgeVectors = quadElement.EdgeVectors;
                // For each i, j = (i+1)%4 pairs edge i with the next edge and uses the normal at
                // corner j. The term is ((|ei|² − |ej|²)² + 4(ei·ej)²) / (2|nj|²), and the largest
                // of the four is returned. For a square with edges in cyclic order, equal lengths
                // and perpendicular edges make every term 0. A zero normal divides by zero.
                var oddy = new double[4];
                double[] length = e.EdgeLengths;
                for (int i = 0; i < 4; i++)
                {
                    int j = (i + 1)%4;
                    oddy[i] = (Math.Pow(Math.Pow(length[i], 2) - Math.Pow(length[j], 2), 2) +
                               4*Math.Pow(edgeVectors[i].DotProduct(edgeVectors[j]), 2))/
                              (2*Math.Pow(cornerNormals[j].Length, 2));
                }
                return CollectionUtils.Max(oddy);
            }
        }

        private sealed class QuadRadiusRatioMetric : AbstractMetric
        {
            public QuadRadiusRatioMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                IList<Geometry.Vector3D> edgeVectors = quadElement.EdgeVectors;
                // The edge vectors are copied, then the diagonals appended, so maxDistance is the
                // longest of all edges and diagonals as ordered by LengthComparer.
                var cList = new ArrayList<Geometry.Vector3D>(quadElement.EdgeVectors);
                cList.AddAll(quadElement.Diagonals);
                double maxDistance = Collections.Max(cList, new LengthComparer()).Length;
                IList<double> alphas = quadElement.CornerAlphas;
                double sum = 0;
                double min = Double.PositiveInfinity;
                // Sums the squared lengths of the four edges and keeps the smallest half corner
                // value by magnitude, so a negative corner value counts by its size. A zero corner
                // value makes the result infinite or NaN.
                for (int i = 0; i < 4; i++)
                {
                    sum += Math.Pow(edgeVectors[i].Length, 2);
                    min = Math.Min(min, Math.Abs(alphas[i]/2));
                }
                return sum*maxDistance/min;
            }

            /// <summary>
            /// Compares by Length alone, so vectors of equal length compare as equal whatever their
            /// direction.
            /// </summary>
            public sealed class LengthComparer : SCG.IComparer<Geometry.Vector3D>
            {
                public int Compare(Geometry.Vector3D o1, Geometry.Vector3D o2)
                {
                    return o1.Length.CompareTo(o2.Length);
                }
            }
        }

        private sealed class QuadShapeMetric : AbstractMetric
        {
            public QuadShapeMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                IList<Geometry.Vector3D> edgeVectors = quadElement.EdgeVectors;
                IList<double> alphas = quadElement.CornerAlphas;
                IList<double> values = new ArrayList<double>(4);
                // Returns 0 at the first negative corner value without looking at the rest.
                // Otherwise each corner value is divided by the sum of the squared lengths of edge
                // i and the edge before it, and twice the smallest ratio is returned. A square
                // with corner values a² gives 2·a²/(2a²) = 1.
                for (int i = 0; i < 4; i++)
                {
                    int im = (i + 3)%4;
                    if (alphas[i] < 0)
                        return 0;
                    values.Add(alphas[i]/(Math.Pow(edgeVectors[i].Length, 2) +
                                          Math.Pow(edgeVectors[im].Length, 2)));
                }
                return 2*Collections.Min(values);
            }
        }

        private sealed class QuadShearMetric : AbstractMetric
        {
            public QuadShearMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                var quadElement = (IQuadElement) e;
                IList<Geometry.Vector3D> edgeVectors = quadElement.EdgeVectors;
                IList<double> alphas = quadElement.CornerAlphas;
                IList<double> values = new ArrayList<double>(4);
                // Like QuadShapeMetric, including the early 0 for a negative corner value, but it
                // divides by the product of the two edge lengths and does not double the result. A
                // square with corner values a² gives a²/(a·a) = 1.
                for (int i = 0; i < 4; i++)
                {
                    int im = (i + 3)%4;
                    if (alphas[i] < 0)
                        return 0;
                    values.Add(alphas[i]/(edgeVectors[i].Length*edgeVectors[im].Length));
                }
                return Collections.Min(values);
            }
        }

        private sealed class QuadSkewMetric : AbstractMetric
        {
            public QuadSkewMetric(MetricType type) : base(type)
            {
            }

            protected internal override double Evaluate(IElement e)
            {
                IList<Geometry.Vector3D> principalAxes = ((IQuadElement) e).PrincipalAxes;
                // With unit axes the dot product is the cosine of the angle between them:
                // perpendicular axes give 1 and parallel axes give 0.
                Vector3D v1 = principalAxes[0].UnitVector;
                Vector3D v2 = principalAxes[1].UnitVector;
                return 1.0 - Math.Abs(v1.DotProduct(v2));
            }
        }

        private sealed class QuadStretchMetric : AbstractMetric
        {
            private readonly double sqrt2;

            public QuadStretchMetric(MetricType type) : base(type)
            {
                sqrt2 = Math.Sqrt(2);
            }

            protected internal override double Evaluate(IElement e)
            {
                IList<Geometry.Vector3D> diagonals = ((IQuadElement) e).Diagonals;
                double d1 = diagonals[0].Length;
                double d2 = diagonals[1].Length;
                // Shortest edge times √2 over the longer diagonal. A square of side a gives
                // √2·a/(√2·a) = 1, and a long thin quad tends to 0.
                return sqrt2 * CollectionUtils.Min(e.EdgeLengths) / Math.Max(d1, d2);
            }
        }

        /// <summary>
        /// Delegates to a triangle metric or a quad metric. Both are built in the constructor, so
        /// constructing one aggregate metric builds two more.
        /// </summary>
        class CombinedMetric : AbstractMetric
        {
            readonly IMetric _tri;
            readonly IMetric _quad;

            public CombinedMetric(MetricType type, MetricType tri,MetricType quad): base(type)
            {
                _tri = GetMetric(tri);
                _quad = GetMetric(quad);
            }

            protected internal override double Evaluate(IElement e)
            {
                // Only TypeofElement.TRI goes to the triangle metric; every other element type
                // goes to the quad metric.
                return (e.Type.Equals(TypeofElement.TRI))?_tri.Value(e):_quad.Value(e);
            }
        }
    }
}
