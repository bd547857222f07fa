using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Beam closing the aft or forward end of a hatch. Its height is measured from the hatch deck.
    /// </summary>
    public interface IHatchEndBeam
    {
        /// <summary>
        /// Height of the beam measured from hatch deck.
        /// </summary>
        HeightMeasure Height { get; set; }

        /// <summary>
        /// X-coordinate of the beam.
        /// </summary>
        double XCoordinate { get; }

        /// <summary>
        /// Returns hatch attached to this object.
        /// </summary>
        IHatch Hatch { get; }

        /// <summary>
        /// Hatchbeam grain bulk feeding holes. Feeding holes can be added to any side of the beam structure.
        /// </summary>
        object GrainFeedingHoles { get; set; }
    }
}
