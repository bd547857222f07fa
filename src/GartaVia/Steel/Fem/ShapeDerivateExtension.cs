/*
 * Gives the ξ- and η-derivatives of the four bilinear quad shape functions at a point whose U is ξ
 * and whose V is η. The signs place node 1 at (−1,−1), node 2 at (1,−1), node 3 at (1,1) and node
 * 4 at (−1,1).
 */
using System;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem
{
    static class ShapeDerivateExtension
    {
        /// <summary>
        /// See Table D.8 in the Documentation/Manual
        /// </summary>
        public static double DfdXi(ShapeDerivate extensionParam,Point2D gp)
        {
            // The ξ-derivatives depend only on V; at the centre (0,0) they are −0.25, 0.25, 0.25
            // and −0.25.
            switch (extensionParam)
            {
                case ShapeDerivate.NODE_1:
                    return -(1.0 - gp.V) / 4.0;
                case ShapeDerivate.NODE_2:
                    return (1.0 - gp.V) / 4.0;
                case ShapeDerivate.NODE_3:
                    return (1.0 + gp.V) / 4.0;
                case ShapeDerivate.NODE_4:
                    return -(1.0 + gp.V) / 4.0;
            }
            // An unlisted value gives NaN rather than an exception, in both methods.
            return Double.NaN;
        }
        /// <summary>
        /// See Table D.9 in the Documentation/Manual
        /// </summary>
        public static double DfdEta(ShapeDerivate extensionParam,Point2D gp)
        {
            switch (extensionParam)
            {
                case ShapeDerivate.NODE_1:
                    return -(1.0 - gp.U) / 4.0;
                case ShapeDerivate.NODE_2:
                    return -(1.0 + gp.U) / 4.0;
                case ShapeDerivate.NODE_3:
                    return (1.0 + gp.U) / 4.0;
                case ShapeDerivate.NODE_4:
                    return (1.0 - gp.U) / 4.0;
            }
            return Double.NaN;
        }
    }
}
