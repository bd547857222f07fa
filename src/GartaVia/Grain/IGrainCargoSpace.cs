using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Loadingconditions;


using System.Linq;

namespace GartaVia.Grain
{
    /// <summary>
    /// Grain cargo space is the geometric space where grain cargo can be loaded.
    /// Cargo space doesn't actually have any grain cargo, that's why the grain cargo
    /// space is not a load, but the area where the grain cargo can be spread. The same grain
    /// cargo space can be loaded with multiple grain cargo amounts specified with
    /// different methods. This interface defines how the grain cargo space is defined and how loads related properties are evaluated.
    /// <p>
    /// These loads can be created by any specific set method. For example a grain
    /// cargo space can be loaded from 2.0 meters under the grain cargo space's highest
    /// point.
    /// </summary>
    public interface IGrainCargoSpace
    {
        /// <summary>
        /// Name of the cargo space.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// Decks forming the grain cargo space. Minimum of two decks are needed: bottom and deck.
        /// </summary>
        IList<IDeck> Decks { get; }

        /// <summary>
        /// Defines whether hatch cofferdams are included when grain cargo
        /// space is actually filled with cargo. This also includes hatch
        /// cross girders in hatch beam area.
        /// </summary>
        bool HatchIncluded { get; set; }

        /// <summary>
        /// Length of the load in the calculation section is defined with the
        /// height from base line i.e. if the load needs to be 5 meters high
        /// the system needs to be told that this is a 5.0 meters high load, not 4.0 meters high.
        /// In the first case the load is measured from base line, in the later
        /// case measured from the highest point or tip at the section.
        /// </summary>
        /// <param name="z">Maximum height of the load in grain cargo space.</param>
        /// <returns>Grain load with given parameters. </returns>
        IGrainLoad GetPartialLoadByHeightFromBaseLine(double z);

        /// <summary>
        /// Length of the load in all the calculation sections is defined with the
        /// ullage distance i.e. if the load needs to be 5 meters high
        /// the system needs to be told that this is a 5.0 meters ullage distance, not 14.0 meters ullage distance.
        /// In the first case the load is measured from base line, in the later
        /// case measured from tip at the section.
        /// </summary>
        /// <param name="ullage">Ullage distance at any location.</param>
        /// <returns>Grain load with given parameters.</returns>
        IGrainLoad GetPartialLoadByUllage(double ullage);

        /// <summary>
        /// The object returned is dependent on the type of the load. It can be in
        /// units of
        /// - cbm (volume)
        /// - kg (mass)
        /// - stowage factor (cubic per ton).
        /// According to the type of the return value, user needs to identify the
        /// cargo with bulk cargo types if a weight needs to be observed.
        /// </summary>
        /// <param name="volume">Load volume of grain cargo to fill the hold with.</param>
        /// <returns>Grain load with given parameters.</returns>
        IGrainLoad GetPartialLoadByVolume(double volume);

        /// <summary>
        /// Length of the load in all the calculation sections is defined with the
        /// height of the vertical distance from the ship’s hold base line. This value is given in ship coordinate system, not in
        /// depth of the loading spout.
        /// </summary>
        /// <param name="height">Any position in height.</param>
        /// <returns>Grain load with given parameters.</returns>
        IGrainLoad GetPartialLoadByHeightFromHoldBottom(double height);

        /// <summary>
        /// Returns grain load, which represents the grain cargo space so that it
        /// is filled till late and all the cargo combines a flat horizontal surface.
        /// </summary>
        /// <returns>Completely filled and trimmed grain load.</returns>
        IGrainLoad FilledAndTrimmedLoad { get; }

        /// <summary>
        /// Returns grain load, which represents the grain cargo space so that it
        /// is filled till late and the cargo is left untrimmed.
        /// </summary>
        /// <returns>Completely filled and untrimmed grain load.</returns>
        IGrainLoad FilledAndUntrimmedLoad { get; }

        /// <summary>
        /// Returns grain load, which represents the grain cargo space so that it
        /// is filled till late and the cargo is trimmed except at the ends of the space.
        /// </summary>
        /// <returns>Completely filled grain load with untrimmed ends.</returns>
        IGrainLoad FilledWithUntrimmedEndsLoad { get; }

        /// <summary>
        /// Calculation sections of the grain cargo space.
        /// </summary>
        /// <returns>Calculation sections in longitudinal direction.</returns>
        IList<ICalculationSection> CalculationSections { get; }

        /// <summary>
        /// Adds a new deck to the grain cargo space. If user wants to add tween decks or
        /// highest deck that is different from the weather deck, a new deck must be added.
        /// The deck with index 0 is the base line of the cargo space. If the index is
        /// out of bounds or already used an Exception is thrown.
        /// </summary>
        /// <param name="index">Index of the added deck.</param>
        /// <param name="obj">Deck object which defines the surface of the deck.</param>
        /// <returns>Newly created deck.</returns>
        IDeck AddDeck(int index, ISurface obj);

        /// <summary>
        /// Adds a new deck to the grain cargo space. If user wants to add tween decks or
        /// highest deck that is different from the weather deck, a new deck must
        /// be added. The deck with index 0 is the base line of the hold. If the index
        /// is out of bounds or already used an Exception is thrown.
        /// </summary>
        /// <param name="index">Index of the added deck.</param>
        /// <param name="plane">Deck geometry defined as a plane.</param>
        /// <returns>Newly created deck.</returns>
        IDeck AddDeck(int index, Plane plane);

        /// <summary>
        /// Removes deck from given index. If the index 0 is removed all decks are
        /// removed since the decks are all located on top of each other and thus
        /// the deck indexes are also shifted. If index is out of bounds, an
        /// Exception is thrown.
        /// </summary>
        /// <param name="index">Index of removed deck.</param>
        void RemoveDeck(int index);

        /// <summary>
        /// Calculation depths are linearly interpolated calculation hull calculation
        /// points. This method can be used to override those evaluated depths along
        /// the hull.
        /// </summary>
        /// <param name="values">Height in meters.</param>
        /// <param name="measuredAs">How the grain loads are specified.</param>
        void SetCalculationDepths(double[] values, LoadHeightDefinition measuredAs);

        /// <summary>
        /// Counterpart of SetCalculationDepths. The same LoadHeightDefinition decides how the
        /// returned depths are expressed.
        /// </summary>
        double[] GetCalculationDepths(LoadHeightDefinition measuredAs);

        /// <summary>
        /// Reference height is a vertical level where the values of ullage and
        /// height for grain cargo loads are identical.
        /// </summary>
        double ReferenceHeightForUllage { get; set; }

        /// <summary>
        /// Reference height of the hold bottom, from which heights of grain loads
        /// defined from the hold bottom are measured.
        /// </summary>
        double ReferenceHeightForHoldBottom { get; set; }

        /// <summary>
        /// Creates free coordinate diapraph i.e. division plate or the lattice one may use.
        /// </summary>
        IDivision AddDivision(double yCoordinate, Limits xLimits, Limits zLimits, bool isConditional);

        /// <summary>
        /// Returns division wall object.
        /// </summary>
        IDivision Division { get; }

        /// <summary>
        /// Removes the existing division typt from this grain cargo space.
        /// </summary>
        void RemoveDivision();

        /// <summary>
        /// Deletes this grain cargo space.
        /// </summary>
        void Delete();

        /// <summary>
        /// Sets reference planes for this grain cargo space object where
        /// all the cross sections and their volumes calculated are ending.
        /// </summary>
        /// <param name="aft">Aft reference plane.</param>
        /// <param name="fwd">Forward reference plane.</param>
        void SetReferencePlanes(Plane aft, Plane fwd);

        /// <summary>
        /// Removes the user defined reference planes in aft and forward directions.
        /// </summary>
        void RemoveReferencePlanes();

        /// <summary>
        /// True if the hatch beams are curved, false if linear.
        /// </summary>
        bool HatchBeamsCurved { get; set; }

        /// <summary>
        /// Free descriptive text of the grain cargo space.
        /// </summary>
        String DescriptiveText { get; set; }

        /// <summary>
        /// Side towards which the grain cargo is assumed to shift in the calculation.
        /// </summary>
        Side CalculationShiftDirection { get; set; }
    }
}
