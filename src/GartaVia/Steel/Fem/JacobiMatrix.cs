using System;
using GartaVia.Geometry;
using Soldemex.Mathematical.Matrix;
using Soldemex.Util;
using static GartaVia.Steel.Fem.ShapeDerivateExtension;

namespace GartaVia.Steel.Fem
{
    public class JacobiMatrix
    {
        // in the two dimensional xy - coordinate system
        internal Point2D _p1, _p2, _p3, _p4;
		
        /// <summary>
        /// For calculations the coordinates of the points must me in a two
        /// dimensional coordinate system.
        /// 
        /// The order of the points is meaningful and can be interpreted as
        /// clockwise: 
        /// <br>
        /// 1 <---- 2 <br>
        /// |       ^ <br>
        /// |       | <br>
        /// v       | <br>
        /// 4 ----> 3 <br>
        /// </summary>
        /// <param name="p1">Point 1</param>
        /// <param name="p2">Point 2</param>
        /// <param name="p3">Point 3</param>
        /// <param name="p4">Point 4</param>
        public JacobiMatrix(Point2D p1, Point2D p2, Point2D p3, Point2D p4)
        {
            // The points are stored in the order given; per the summary it must run 1-2-3-4 around
            // the element, or the determinants change sign.
            _p1 = p1;
            _p2 = p2;
            _p3 = p3;
            _p4 = p4;
        }

        /// <summary>
        /// Constructs a JacobiMatrix from the points in the given IQuadElement.
        /// The points in the element are in the three dimensional world. A two
        /// dimensional coordinate system will be created and the points
        /// translated to this.
        /// </summary>
        /// <param name="e">Element to construct jacobimatrix from</param>
        public JacobiMatrix(IQuadElement e)
        {
            // The 3D nodes are projected into a plane built from the element itself, so the
            // determinant ignores any out-of-plane warping.
            System2D axis = System2D.GetCoordSystem(e);
            var nodes = e.Nodes;
            _p1 = nodes[0].Location().To2D(axis.plane, axis.Vector);
            _p2 = nodes[1].Location().To2D(axis.plane, axis.Vector);
            _p3 = nodes[2].Location().To2D(axis.plane, axis.Vector);
            _p4 = nodes[3].Location().To2D(axis.plane, axis.Vector);
        }

        /// <summary>
        /// Those coordinates are the coordinates, where the Jacobideterminant is
        /// calculated. The derivations of the quad4-shape functions within the
        /// coordinatesystem are calculated at the Gauss points +-1/sqrt(3).
        ///
        /// So we have to calculate the Jacobideterminant at points 
        /// <br>
        /// (-1/sqrt(3) / -1/sqrt(3)) <br>
        /// (+1/sqrt(3) / -1/sqrt(3)) <br>
        /// (+1/sqrt(3) / +1/sqrt(3)) <br>
        /// (-1/sqrt(3) / +1/sqrt(3)) <br>
        /// ...and select the minimum of those determinants!
        /// </summary>
        private static readonly double GAUSS_POINT_COORD = 1 / Math.Sqrt(3);
		
        /// <summary>
        /// GP_1 to GP_4 run counter-clockwise in the xi/eta plane, starting at (-,-).
        /// </summary>
        private static readonly Point2D GP_1 = new Point2D(-GAUSS_POINT_COORD, -GAUSS_POINT_COORD);
        private static readonly Point2D GP_2 = new Point2D(GAUSS_POINT_COORD, -GAUSS_POINT_COORD);
        private static readonly Point2D GP_3 = new Point2D(GAUSS_POINT_COORD, GAUSS_POINT_COORD);
        private static readonly Point2D GP_4 = new Point2D(-GAUSS_POINT_COORD, GAUSS_POINT_COORD);

        /// <returns> The smalles Jacobideterminant of the shape functions
        /// derivations at a point of them.</returns>
        public double MinJacobideterminantAtGaussPoint()
        {
            // get the matrices
            return CollectionUtils.Min(new double[]
                {
                    GetMatrixAtPoint(GP_1).Determinant(),
                    GetMatrixAtPoint(GP_2).Determinant(),
                    GetMatrixAtPoint(GP_3).Determinant(),
                    GetMatrixAtPoint(GP_4).Determinant()
                });
		             
        }

        
        /// Jacobi Matrix is
        /// [dx/dxi,  dy/dxi]
        /// [dx/deta, dy/deta]
        /// @param gp  The local coordinate of the point in which the result
        /// has to be returned
        /// @return The Jacobi matrix on that point
        private SquareMatrix GetMatrixAtPoint(Point2D gp)
        {
            double[][] m = { new double[2], new double[2] };
            // Each entry sums the node coordinates weighted by the shape function derivatives at
            // gp; U/V correspond to x/y in the layout above.
            m[0][0] = _p1.U*DfdXi(ShapeDerivate.NODE_1, gp) +
                      _p2.U*DfdXi(ShapeDerivate.NODE_2, gp) +
                      _p3.U*DfdXi(ShapeDerivate.NODE_3, gp) +
                      _p4.U*DfdXi(ShapeDerivate.NODE_4, gp);
            m[0][1] = _p1.V*DfdXi(ShapeDerivate.NODE_1, gp) +
                      _p2.V*DfdXi(ShapeDerivate.NODE_2, gp) +
                      _p3.V*DfdXi(ShapeDerivate.NODE_3, gp) +
                      _p4.V*DfdXi(ShapeDerivate.NODE_4, gp);
            // The second row uses the eta derivatives, which matches the matrix layout given in
            // the comment above.
            m[1][0] = _p1.U*DfdEta(ShapeDerivate.NODE_1, gp) +
                      _p2.U*DfdEta(ShapeDerivate.NODE_2, gp) +
                      _p3.U*DfdEta(ShapeDerivate.NODE_3, gp) +
                      _p4.U*DfdEta(ShapeDerivate.NODE_4, gp);
            m[1][1] = _p1.V*DfdEta(ShapeDerivate.NODE_1, gp) +
                      _p2.V*DfdEta(ShapeDerivate.NODE_2, gp) +
                      _p3.V*DfdEta(ShapeDerivate.NODE_3, gp) +
                      _p4.V*DfdEta(ShapeDerivate.NODE_4, gp);
            return new SquareMatrix(m);
        }
    }
}
