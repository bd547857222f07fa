using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel
{
    /// <summary>
    /// Beam built from stiffeners, with attached panels split into outer and inner sets.
    /// </summary>
    public interface ISteelBeam : IBeam
    {
        /// <summary>
        /// Gets the stiffeners defining this beam.
        /// </summary>
        IList<IStiffener> Stiffeners { get; }

        /// <summary>
        /// Gets the connections to valid structural domains.
        /// </summary>
        IList<IMainObject> Connections { get; }

        /// <summary>
        /// Gets the face plate of this beam.
        /// </summary>
        IStiffener FacePlate { get; }

        /// <summary>
        /// Gets the Mainobject containing the related domains for this beam.
        /// </summary>
        IMainObject MainObject { get; }

        /// <summary>
        /// Gets the panels attached to this beam exclusing the facemplate and neighbours.
        /// </summary>
        IList<IStiffenerBoundPanel> AttachedPanels { get; }

        /// <summary>
        /// Gets the panels attached to the facemplate of this beam and the neighbour.
        /// </summary>
        IList<IStiffenerBoundPanel> AttachedPanelsInner { get; }
    }
}
