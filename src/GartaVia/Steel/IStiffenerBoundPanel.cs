using C5;
using GartaVia.Geometry;
using GartaVia.Topology;
using Soldemex.Util.Measure;

namespace GartaVia.Steel {
    /// <summary>
    /// Describes a IStiffener Bound Panel.
    /// </summary>
    public interface IStiffenerBoundPanel : IPanel {

        /// <summary>
        /// Gets all seam-bound panels that is in this stiffener-bound panel 
        /// </summary>
        IList<ISeamBoundPanel> SeamBoundPanels { get; }

        /// <summary>
        /// Gets all seam-bound panels that is in this stiffener-bound panel in a specific plane
        /// </summary>
        IList<ISeamBoundPanel> GetSeamBoundPanels(Plane plane);

        /// <summary>
        /// Filters this panel's seam-bound panels down to those on one plate.
        /// </summary>
        IList<ISeamBoundPanel> GetSeamBoundPanelsOfPlate(IPlate plate);

        /// <summary>
        /// Subplates that contain this panel; a list, since a panel can span more than one.
        /// </summary>
        IList<ISubPlate> ParentSubPlates { get; }

    }
}
