using C5;
using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Girder under a deck or hatch cover. It is described by a y position, one or more
    /// non-overlapping x ranges, and a z range.
    /// </summary>
    public interface IGirder
    {
        /// <summary>
        /// Height of the standard girders (weather deck related girders)
        /// is calculated from given values. Values are relative to weather deck
        /// plane at given y coordinate.
        /// </summary>
        HeightMeasure Height { get; set; }

        /// <summary>
        /// Y-coordinate of the girder.
        /// </summary>
        double YCoordinate { get; set; }

        /// <summary>
        /// List of X-coordinate limits for this girder. List may not overlap.
        /// </summary>
        IList<Limits> XLimits { get; set; }

        /// <summary>
        /// Z-limits of the girder. Normally z-maximum is height from the baseline
        /// and z-minimum coordinate is relative value (height from another vertical coordinate).
        /// </summary>
        Limits ZLimits { get; set; }

        /// <summary>
        /// True if the girder has symmetric pair in the hatch (hatch must be
        /// atleast as wide as the ship itself).
        /// </summary>
        bool HasSymmetricPair();

        /// <summary>
        /// Surface built from the girder's limits and height.
        /// </summary>
        ISurface Geometry { get; }
    }
}
