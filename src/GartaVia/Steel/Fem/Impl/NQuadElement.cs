using System;
using C5;
using C5.Utils;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem.Impl
{
    /// <summary>
    /// Quad element with exactly four nodes; edge vectors are taken in node order, so corner j lies
    /// between edge j-1 and edge j.
    /// </summary>
    public class NQuadElement : AbstractElement, IQuadElement
    {
        public NQuadElement(int nr, params INode[] nodes) : base(nr, REGISTER_NODES, nodes)
        {
            // The base constructor runs first, so the node count is checked only after the nodes
            // are registered.
            if (nodes.Length != 4) throw new ArgumentException("Quad element must have 4 nodes");
        }

        #region properties
        public override TypeofElement Type
        {
            get { return TypeofElement.QUAD; }
        }

        /// <summary>
        /// <para>Every corner of the element holds a normalized normal vector. This method returns a alpha value,
        /// what is the dot product between center normal vector and the corner normal vector.</para>
        /// </summary>
        /// <returns>a IList of alpha values.</returns>
        public virtual IList<double> CornerAlphas
        {
            get
            {
                // Corner normals are left at full length, so each alpha is the dot product of a
                // unit vector with an unnormalized vector, not a pure cosine.
                Vector3D centerNormal = CenterNormal.UnitVector;
                IList<Vector3D> allCornerNoramlVectors = CornerNormals;
                IList<double> alphas = new ArrayList<double>(allCornerNoramlVectors.Count);
                foreach (Vector3D cornerNormalVector in allCornerNoramlVectors)
                    alphas.Add(cornerNormalVector.ZeroVector ? 0 : centerNormal.DotProduct(cornerNormalVector));
                return alphas;
            }
        }

        public virtual IList<Vector3D> CornerNormals
        {
            get
            {
                IList<Vector3D> edgeVectors = EdgeVectors;
                IList<Vector3D> cornerNormals = new ArrayList<Vector3D>(edgeVectors.Count);
                for (int j = 0; j < edgeVectors.Count; j++)
                {
                    Vector3D nextVector = edgeVectors[j];
                    // Adding Count before the modulo keeps the index non-negative for j = 0, so
                    // corner 0 pairs edge 0 with edge 3.
                    Vector3D prevVector = edgeVectors[(j + edgeVectors.Count - 1)%edgeVectors.Count];
                    cornerNormals.Add(nextVector.CrossProduct(prevVector));
                }
                return cornerNormals;
            }
        }


        /// <summary>
        /// Every corner in a quad have two edges held in the two vectors leading to the corner. With the dot project
        /// between the two vectors and the length the value of the angle is found.
        /// </summary>
        /// <returns> Array of four angles in radians</returns>
        public override Double[] CornerAngles
        {
            get
            {
                // The angles are cached on first access and never recomputed, so moving a node
                // afterwards leaves them stale.
                if (_cornerAngles != null) return _cornerAngles;
                IList<double> alphas = CornerAlphas;
                IList<Vector3D> edgeVectors = EdgeVectors;
                double[] cornerAngles = new Double[4];
                for (int j = 0; j < 4; j++)
                {
                    double alpha = alphas[j];
                    // A negative alpha means the corner normal points against the center normal,
                    // so the corner is concave and its angle is reflected past pi.
                    double rotate = (alpha < 0 ? 1.0 : 0);
                    Vector3D vN = edgeVectors[j];
                    Vector3D vNP = edgeVectors[(j + edgeVectors.Count - 1)%edgeVectors.Count];
                    // With the acos result a, a concave corner becomes 2*pi - a; for example, an
                    // acos of pi/2 turns into 3*pi/2.
                    cornerAngles[j] = Math.Pow(-1, rotate)*Math.Acos(-vN.DotProduct(vNP)/(vN.Length*vNP.Length))
                                      + (2*Math.PI)*rotate;
                }
                return _cornerAngles = cornerAngles;
            }
        }

        public virtual IList<Vector3D> Diagonals
        {
            get
            {
                IList<Vector3D> edgeVectors = EdgeVectors;
                // Edge 0 plus edge 1 runs from node 0 to node 2, and edge 1 plus edge 2 runs from
                // node 1 to node 3.
                Vector3D diagonal1 = edgeVectors[0].Add(edgeVectors[1]);
                Vector3D diagonal2 = edgeVectors[1].Add(edgeVectors[2]);
                return Arrays.AsList(diagonal1, diagonal2);
            }
        }

        public virtual IList<Vector3D> PrincipalAxes
        {
            get
            {
                IList<Vector3D> edgeVectors = EdgeVectors;
                Vector3D principalAxis1 = edgeVectors[0].Add(edgeVectors[2].Turn());
                Vector3D principalAxis2 = edgeVectors[3].Add(edgeVectors[1].Turn());
                return Arrays.AsList(principalAxis1, principalAxis2);
            }
        }

        public virtual Vector3D CenterNormal
        {
            get
            {
                IList<Vector3D> principalAxes = PrincipalAxes;
                // The result is not normalized; CornerAlphas takes its unit vector itself.
                return principalAxes[0].CrossProduct(principalAxes[1]);
            }
        }

        #endregion
    }
}
