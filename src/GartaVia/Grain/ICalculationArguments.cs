using C5;
using GartaVia.Geometry;
using GartaVia.Loadingconditions;

namespace GartaVia.Grain
{
    /// <summary>
    /// Inputs for an intact or grain stability run that are passed separately from any loading
    /// condition. HeelAngles and TrimValues control where the GZ curve is sampled, and the opening
    /// settings control where flooding limits the curve.
    /// </summary>
    public interface ICalculationArguments
    {
        /// <summary>
        /// The hull envelope that is used when calculating the intact stability
        /// of the ship.
        /// </summary>
        IRoom CalculationHull { get; set; }
        /// <summary>
        /// Heel angles that are used when drawing the GZ-curve. If <code>null</code>
        /// is given, the reference system MUST have already been set.
        /// Angles of this type indicate angles in degrees.
        /// </summary>
        double[] HeelAngles { get; set; }

        /// <summary>
        /// Trim values that are used when calculating the GZ-curve. This list
        /// defines the values of trim that is total trim (meters) between aft
        /// and forward perpendiculars. This means that the trim difference
        /// between aft and forward perpendiculars at each calculation point is
        /// evaluated with this trim value.
        /// </summary>
        IList<double> TrimValues { get; set; }

        /// <summary>
        /// The openings are always open after given angle of heel. This value
        /// can be used to make masters of certaing openings open at exact
        /// angle of heel. For example bilge opening masters are often set to
        /// open at same angle as deck edge immerses.
        /// </summary>
        string OpeningsArrangement { get; set; }

        /// <summary>
        /// Opening masters that are included when the openings of the openings
        /// arrangement are evaluated.
        /// </summary>
        IList<string> RelevantOpenings { get; set; }

        /// <summary>
        /// For convenience of screening compartment openings for have-been-flooded
        /// arrangements. This value can be set to near flooding angle or a little
        /// bit more. This defines the angle at which hole sizes of free openings are
        /// calculated.
        /// </summary>
        double FloodingAngle { get; set; }

        /// <summary>
        /// Flooding angle needs to denote one opening to limit the lowest point at deck
        /// edge. However we would like to use the area above this opening masters as well when
        /// we calculate range of positivity. This can done with defining single curve
        /// instead of opening. DeckEdgeCurve property defines this curve which is used
        /// as upper boundary for surface calculations, but has no influence on flooding
        /// mechanism.
        /// </summary>
        ICurve DeckEdgeCurve { get; set; }

        /// <summary>
        /// Seawater density is by default assumed to be 1025 kg/m^3. This method
        /// is needed if different seawater density needs to be used or it is
        /// known that the ship is sailing at brackish water.
        /// </summary>
        double SeawaterDensity { get; set; }

        /// <summary>
        /// Side the ship is heeled towards during the calculation. It is typed with the same Side
        /// enum used for the grain shift direction, so the two can be set to match.
        /// </summary>
        Side HeelDirection { get; set; }
    }

}
