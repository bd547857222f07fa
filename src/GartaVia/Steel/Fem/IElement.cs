using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem {
    /// <summary> Describes an IElement.  </summary>
    public enum TypeofElement {
        /// <summary>
        /// Only triangles and quadrilaterals are meshed.
        /// </summary>
        TRI, QUAD
    }

    /// <summary>
    /// Mesh element, not the topology IElement of the same name in GartaVia.Topology.
    /// </summary>
    public interface IElement {

        /// <summary> Gets the IElement Number. 
        /// </summary>
        int Number { get; }

        /// <summary> Gets the type of the element (TRI or QUAD).  </summary>
        TypeofElement Type { get; }

        /// <summary> Gets the IElements Nodes. </summary>
        IList<INode> Nodes { get; }

        /// <summary>
        /// One vector per edge, in node order; the count is 3 for TRI and 4 for QUAD.
        /// </summary>
        IList<Vector3D> EdgeVectors { get; }

        /// <summary>
        /// Lengths in model units, in the same order as EdgeVectors.
        /// </summary>
        double[] EdgeLengths { get; }

        /// <summary>  Gets the quality value for the given metric </summary>
        double GetQuality(GartaVia.Steel.Fem.IMetric m);

        /// <summary> Gets the min IElement edge length in model units
        /// (e.g. for the quality plot) </summary>
        double MinEdgeLength { get; }

        /// <summary> Gets the max IElement edge length in model units (e.g. for the quality plot)  </summary>

        double MaxEdgeLength { get; }

        /// <summary>
        /// Corner angles in radians, one per node.
        /// </summary>
        double[] CornerAngles { get; }

        /// <summary> Gets the min angle of a corner in radiants  </summary>

        double MinCornerAngle { get; }

        /// <summary> Gets the max angle of a corner in radiants  </summary>

        double MaxCornerAngle { get; }

        /// <summary> Gets the box that contains the IElement  </summary>
        Box BoundingBox { get; }

        /// <summary>  Set Modified </summary>       

        void SetModified();
    }
}
