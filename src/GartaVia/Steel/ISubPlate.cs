using C5;
using GartaVia.Geometry;
using GartaVia.Topology;
using Soldemex.Util.Measure;

namespace GartaVia.Steel {
    /// <summary>
    /// Describes a SubPlate.
    /// </summary>
    public interface ISubPlate : IPanel {

        /// <summary>
        /// Gets the IPlate associated.
        /// </summary>        
        IPlate Plate { get; }

        /// <summary>
        /// Gets all stiffener-bound panels in this subplate 
        /// </summary>
        IList<IStiffenerBoundPanel> StiffenerBoundPanels { get; }

        /// <summary>
        /// Gets all stiffener-bound panels in this subplate in a specific plane
        /// </summary>
        IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Plane plane);


    }
}
