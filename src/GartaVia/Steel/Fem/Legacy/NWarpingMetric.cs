/*
 * Computes a warping measure by passing an element's four node locations and a fixed method code
 * to an external FEMExt routine.
 */
using Soldemex.Legacy.NativeAccess;
using C5;
using System;


namespace GartaVia.Steel.Fem.Legacy
{
    public class NWarpingMetric : AbstractMetric
    {
        private static int METHOD = 4;

        public NWarpingMetric() : base(MetricType.WARPING)
        {
        }

        protected internal override double Evaluate(IElement e)
        {
            // Triangles count as flat and score 0; any other element not holding exactly four
            // nodes gets -1 instead.
            if (e.Type.Equals(TypeofElement.TRI))
            {
                return 0.0;
            }
            IList<INode> nodes = e.Nodes;
            if (nodes.Count != 4)
            {
                return -1.0;
            }
            return FEMExt.GetWarping(
                nodes[0].Location(), nodes[1].Location(), nodes[2].Location(), nodes[3].Location(), METHOD);
        }
    }
}
