using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Longitudinal side girder of a hatch. It is also an IGirder, so it has the same limits and
    /// geometry as any other girder.
    /// </summary>
    public interface IHatchSideGirder : IGirder
    {
        /// <summary>
        /// Hatch instance attached to this girder.
        /// </summary>
        IHatch Hatch { get; }

        /**
        * @return True if grain feeding holes have been defined in the girder.
        */
        bool HasGrainFeedingHoles();

        /**
        * Grain feeding holes of this girder. A value can be either a
        * single IGrainFeedingHole or list of grain feeding holes. If null
        * value is given the holes are cleared.
        * <p>
        * Type of this property is object due to flexibility of the
        * value i.e. different type of grain feeding holes.
        */
        object GrainFeedingHoles { get; set; }
    }
}
