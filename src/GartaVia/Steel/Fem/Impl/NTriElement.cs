/*
 * Models a three-node triangular element that reports the TRI type and prints its nodes with its
 * edge-length and corner-angle extremes.
 */
using System;
using System.Text;

namespace GartaVia.Steel.Fem.Impl
{
    public class NTriElement : AbstractElement
    {
        /// <summary>
        /// The signature fixes three nodes, so unlike the quad element no node-count check is
        /// needed before handing them to the base constructor.
        /// </summary>
        public NTriElement(int nr, INode n1, INode n2, INode n3) : base(nr, REGISTER_NODES, n1, n2, n3)
        {
        }

        public override TypeofElement Type
        {
            get { return TypeofElement.TRI; }
        }

        public override String ToString()
        {
            StringBuilder res = new StringBuilder();
            res.Append("TriAngle: ");
            // Nodes are appended back to back with no separator, so their own text form decides
            // how the line reads.
            res.Append(Nodes[0]);
            res.Append(Nodes[1]);
            res.Append(Nodes[2]);
            res.Append("\nminEdge  : " + MinEdgeLength);
            res.Append("\nmaxEdge  : " + MaxEdgeLength);
            res.Append("\nminAngle : " + MinCornerAngle);
            res.Append("\nmaxAngle : " + MaxCornerAngle);
            return res.ToString();
        }
    }
}
