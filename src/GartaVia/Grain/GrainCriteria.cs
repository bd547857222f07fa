using System;
using GartaVia.Loadingconditions;

namespace GartaVia.Grain
{
    /// <summary>
    /// This is a calculation interface of IMO grain stability regulations A.264(VIII).
    /// <p>
    /// The criteria are evaluated by using the Check methods. Any parameters are set
    /// by using methods defined in this interface.
    /// </summary>
    public interface IGrainCriteria
    {
        /// <summary>
        /// Evaluates the grain stability criteria for heeling and residual area of the given
        /// loading condition.
        /// </summary>
        /// <param name="load">Load to be evaluated.</param>
        /// <param name="heelDirection">Direction of the heel.</param>
        /// <returns>Results contained in an object.</returns>
        IGrainCriteriaResult Check(ILoadingCondition load, Side heelDirection);

        /// <summary>
        /// Check criteria of the grain trip module by using given floating
        /// position, grain shift moment, vertical center of gravity of the vessel and a separate calculation argument object.
        /// </summary>
        IGrainCriteriaResult Check(FloatingPosition floatingPos, double grainShiftMoment, double verticalCenterOfGravity, ICalculationArguments args);

        /// <summary>
        /// Evaluates largest heeling moment i.e. grain shift moment to pass grain criteria with the given displacement tonnage.
        /// </summary>
        double GetAllowableHeelingMoment(
            double displacement,
            double vcg,
            ICalculationArguments args);

        /// <summary>
        /// Evaluates largest heeling moment i.e. grain shift moment to pass grain criteria with the given draught.
        /// </summary>
        double GetAllowableHeelingMomentForDraught(
            double draught,
            double vcg,
            ICalculationArguments args);
    }

    /// <summary>
    /// Results of the grain stability evaluation. This is returned from IGrainCriteria#Check()
    /// according to the load evaluated.
    /// </summary>
    public interface IGrainCriteriaResult
    {
        /// <summary>
        /// Returns residual area of the evaluated stability.
        /// </summary>
        double ResidualArea { get; }

        /// <summary>
        /// True if all stability criteria were fulfilled.
        /// </summary>
        bool Passed { get; }

        /// <summary>
        /// True if the angle of heel criteria was fulfilled.
        /// </summary>
        bool HeelCriteriaPassed { get; }

        /// <summary>
        /// True if the GZ curve area beyond the resulting heel angle was fulfilled.
        /// </summary>
        bool ResidualAreaCriteriaPassed { get; }

        /// <summary>
        /// True if the metacentric height criteria was fulfilled.
        /// </summary>
        bool MetacentricHeightCriteriaPassed { get; }

        /// <summary>
        /// Resulting angle of heel, solved from the equilibrium of heeling arm and
        /// righting arm. Angle of heel is returned in degrees.
        /// </summary>
        double ResultingHeelAngle { get; }

        /// <summary>
        /// Angle of maximum range absolute in degrees.
        /// </summary>
        double AngleOfMaxDifference { get; }

        /// <summary>
        /// Angle at which the deck edge immerses.
        /// </summary>
        double DeckEdgeImmersionAngle { get; }

        /// <summary>
        /// Angle of real flooding of the vessel.
        /// </summary>
        double FloodingAngle { get; }

        /// <summary>
        /// Heeling GZ in meters. Essential to know when calculating ship's
        /// stability characteristics manully.
        /// </summary>
        double HeelingArm { get; }

        /// <summary>
        /// Height of the metacenter in meters when zero degree of heel is considered.
        /// </summary>
        double GM0 { get; }

        /// <summary>
        /// Name of the related opening limiting the GZ-data.
        /// </summary>
        String RelevantOpening { get; }
    }
}
