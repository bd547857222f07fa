using C5;
using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// One transverse cut of a grain cargo space. Volumes and moments are built up section by
    /// section, so sections with a discontinuity mark where trim handling changes between holds.
    /// </summary>
    public interface ICalculationSection
    {
        /// <summary>
        /// Location of the calculation section in x-direction as a coordinate value.
        /// This value cannot be trusted, since the section may be virtual of a
        /// discontinued trim. In this case position of the section is mean value
        /// between the start and end sections.
        /// </summary>
        double XCoordinate { get; }

        /// <summary>
        /// Sequential number of this calculation section.
        /// </summary>
        int Number { get; }

        /// <summary>
        /// True if this section is virtual which acts as a border of two
        /// grain cargo holds, has different trim.
        /// </summary>
        bool Discontinuity { get; }

        /// <summary>
        /// True, if this section is a virtual section separating grain cargo
        /// hold, has different trim. Computationally this section is considered
        /// to have zero thickness.
        /// </summary>
        bool JumpDiscontinuity { get; }

        /// <summary>
        /// The grain cargo is separated into parts in each calculation section.
        /// Part defines independent volume in the calculation section. It is
        /// possible that there maybe is parts having empty contours as there
        /// is many decks components which have limited length in horizontal
        /// direction.
        /// </summary>
        IList<IPart> Parts { get; }

        /// <summary>
        /// Contour of the calculation section. No grain cargo is included.
        /// </summary>
        ICurve Contour { get; }

        /// <summary>
        /// Area of the calculation section. No grain cargo is included.
        /// </summary>
        double Area { get; }
    }
}
