using C5;
using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Hatch opening on a deck. XMin through ZMax are write only, so read the current extents
    /// through BoundingBox.
    /// </summary>
    public interface IHatch
    {
        /// <summary>
        /// Gets hatch box dimensions.
        /// </summary>
        Box BoundingBox { get; }

        /// <summary>
        /// The height of the cover. This method is relative to hatch deck level in height.
        /// </summary>
        double CoverHeight { get; }

        /// <summary>
        /// Gets or sets the maximum allowed height. This height is taken as an constraint
        /// where the system stops calculating the volume.
        /// </summary>
        HeightMeasure MaxLoadHeight { get; set; }

        /// <summary>
        /// Hatch coaming height.
        /// </summary>
        HeightMeasure CoamingHeight { get; set; }

        /// <summary>
        /// Deck attached of this hatch.
        /// </summary>
        IDeck Deck { get; }

        /// <summary>
        /// Hatch minimum x-coordinate. Aft point of the hatch.
        /// </summary>
        double XMin { set; }

        /// <summary>
        /// Hatch maximum x-coordinate. Front point of the hatch.
        /// </summary>
        double XMax { set; }

        /// <summary>
        /// Hatch minimum y-coordinate.
        /// </summary>
        double YMin { set; }

        /// <summary>
        /// Hatch maximum y-coordinate.
        /// </summary>
        double YMax { set; }

        /// <summary>
        /// Height of the hatch from the deck. This value is relative to the deck where the
        /// hatch is attached.
        /// </summary>
        double Height { set; }

        /// <summary>
        /// Maximum z-coordinate of the hatch.
        /// </summary>
        double ZMax { set; }

        /// <summary>
        /// Hatch end beam at the aft side of the hatch. Aft beam
        /// corresponds to minimum x-coordinate side.
        /// </summary>
        IHatchEndBeam AftBeam { get; }

        /// <summary>
        /// Hatch end beam at the forward side of the hatch. Forward beam
        /// corresponds to maximum x-coordinate side.
        /// </summary>
        IHatchEndBeam ForwardBeam { get; }

        /// <summary>
        /// Hatch side girders are hatch edge beams that form the girders of the
        /// hatch. The left side girder corresponds to the minimum y-coordinate.
        /// </summary>
        IHatchSideGirder LeftGirder { get; }

        /// <summary>
        /// Hatch side girders are hatch edge beams that form the girders of the hatch.
        /// The right side girder corresponds to the largest y-coordinate.
        /// </summary>
        IHatchSideGirder RightGirder { get; }

        /// <summary>
        /// Girders of the hatch cover.
        /// </summary>
        /// <returns>Unordered list of girders forming hatch cover</returns>
        IList<IGirder> HatchCoverGirders { get; }

        /// <summary>
        /// Adds a hatch cover girder at yCoordinate spanning the given x ranges. symmetricPair
        /// requests a mirrored partner girder, as in IGirder.HasSymmetricPair.
        /// </summary>
        void AddHatchCoverGirder(
            double yCoordinate,
            double height,
            bool symmetricPair,
            params Limits[] xLimits);

        /// <summary>
        /// Removes the hatch cover girder with the specified index.
        /// </summary>
        void RemoveHatchCoverGirder(int girderIndex);
    }

}
