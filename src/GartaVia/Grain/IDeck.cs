using C5;
using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// One level of a grain cargo space. Hatches and girders belong to the deck they were added to,
    /// and removing them goes through this deck.
    /// </summary>
    public interface IDeck
    {
        /// <summary>
        /// Parallel height over the grain cargo space base line which together with
        /// aft and forward perpendicular data approximates surface of the deck. Height is
        /// also used when grain cargo volumes are evaluated.
        /// </summary>
        double Height { get; }

        /// <summary>
        /// Surface which is used in order to define physical perimeter for grain cargo.
        /// </summary>
        ISurface Surface { get; }

        /// <summary>
        /// True if this space is tween deck, false otherwise.
        /// </summary>
        bool TweenDeck { get; }

        /// <summary>
        /// Number of hatches in this deck. In no hatches, an empty list is returned.
        /// </summary>
        IList<IHatch> Hatches { get; }

        /// <summary>
        /// Number of hatch girders in this deck. In no girders, an empty list is returned.
        /// </summary>
        IList<IGirder> Girders { get; }

        /**
         * Adds new hatch to this deck. A hatch can be defined by the Box object.
         * Minimum and the maximum corner coordinates are used as an actual hatch cordinates.
         * Heightfromdeck and maxloadheight are set to 0.
         *
         * @param box
         *            coordinates for new hatch
         * @return newly created hatch
         */
        IHatch AddHatch(Box box);

        /**
         * Adds new hatch to this deck. A hatch can be defined by the Room object.
         * Room's bounding box is used to create a new hatch.
         * In the added hatch, maxloadheight is set to 0 and height to Room's height.
         * @param room
         *            coordinates for the new hatch
         * @return newly created hatch
         */
        IHatch AddHatch(IRoom room);

        /**
         * Adds new hatch to this deck. A hatch can be any geometric object.
         * Object's bounding box is used to create a new hatch.
         * In the added hatch, maxloadheight is set to 0.
         * @param obj
         *            geometric object
         * @return newly created hatch
         */
        IHatch AddHatch(IGeometricObject obj);

        /**
         * Adds new hatch to this deck. A hatch is defined by its x and y limits
         * and its height from the deck.
         *
         * @param xLimits
         * @param yLimits
         * @param heightFromDeck
         * @return newly created hatch
         */
        IHatch AddHatch(Limits xLimits, Limits yLimits, double heightFromDeck);

        /**
         * Removes given hatch from this deck.
         *
         * @param hatch
         */
        void RemoveHatch(IHatch hatch);

        /**
         * Adds new girder cover to this deck. The girder gets its values
         * from given parameters and from the reference dimension set.
         *
         * @param yCoordinate
         * @param height
         * @param xLimits
         * @return newly created girder
         */
        IGirder AddGirder(double yCoordinate, double height, params Limits[] xLimits);

        /**
         * Removes girder with given yCoordinate from the deck.
         *
         * @param yCoordinate
         */
        void RemoveGirder(double yCoordinate);

        /**
         * Removes given girder from this deck
         * @param girder
         */
        void RemoveGirder(IGirder girder);

        /**
         * Hold volumetric capacity is calculated at actual space objects by default. This method isn't needed
        * unless you want to clear changes and set the depths to hold.
         */
        void ResetVoidDepths();

        /**
         * Void depth can be set to reside below the base line computed from cargo space depth. By using negative
        * value, multi-deck calculator moves the calculation base line below.
        *
        * @param voidID Unique ID of the void space
        * @param depth New location along long axis
         */
        void SetCustomVoidDepth(string voidID, double depth);
    }
}
