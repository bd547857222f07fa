/*
 * Panel for neighbour-bound elements that adds nothing to NPanel; its constructor only forwards
 * the main object and element.
 */
using GartaVia.Geometry;
using GartaVia.Topology;

namespace GartaVia.Steel.Legacy
{
    public class NNeighbourBoundPanel : NPanel, INeighbourBoundPanel
    {

        public NNeighbourBoundPanel(IMainObject mo, IElement element): base(mo, element)
        {
        }

    }
}
