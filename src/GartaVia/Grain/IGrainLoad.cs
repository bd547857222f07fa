using C5;
using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Grain
{
    /// <summary>
    /// One way of filling a grain cargo space. Initial moments come from forming the sections,
    /// while resulting moments are only meaningful after the load has been evaluated.
    /// </summary>
    public interface IGrainLoad
    {
        /// <summary>
        /// True if load is filled. This means that free surface is defined for this load.
        /// </summary>
        bool Filled { get; }

        /// <summary>
        /// True if this load has some specified height.
        /// </summary>
        bool PartialLoad { get; }

        /// <summary>
        /// Trimming mode of the load
        /// </summary>
        TrimmingMode Trimming { get; }

        /// <summary>
        /// Volume of the grain load. This value includes all void volumes inside
        /// the load.
        /// </summary>
        double Volume { get; }

        /// <summary>
        /// If load is constructed using height from some specific level or
        /// specific hold bottom the parameter specifies the input data value.
        /// Note that if load is made with by volume the height cannot known
        /// without evaluating the load itself.
        /// </summary>
        double LoadHeight { get; }

        /// <summary>
        /// If load is constructed using height from some specific level or
        /// specific hold bottom the parameter specifies the type of height
        /// measurements. Note that is the load is made with by volume the height cannot known
        /// without evaluating the load itself.
        /// </summary>
        LoadHeightDefinition LoadHeightDefinition { get; }

        /// <summary>
        /// Longitudinal moment of the load. Essential when trim calculation is subject to
        /// use.
        /// </summary>
        double MomentX { get; }

        /// <summary>
        /// Initial transversal moment of the load.
        /// </summary>
        double InitialMomentY { get; }

        /// <summary>
        /// Initial vertical moment of the load.
        /// </summary>
        double InitialMomentZ { get; }

        /// <summary>
        /// Gets initial transversal volumetric moment of the grain load given when the calculation sections were formed.
        /// </summary>
        IMeasurable TransverseVolumetricMoment { get; }

        /// <summary>
        /// Resulting transversal moment of the grain load. This method should not be used unless the load is evaluated.
        /// </summary>
        double ResultingMomentY { get; }

        /// <summary>
        /// Resulting vertical moment of the grain load.
        /// </summary>
        double ResultingMomentZ { get; }

        /// <summary>
        /// If the actual content of the grain load is something else,
        /// we must sometimes use the replacement volume. For example, if
        /// the grain hold is fitted with the continuous grain bulkhead (in
        /// addition with the longitudinal ones) the actual; grain cargo volume is
        /// different from the replacement volume.
        /// </summary>
        double VolumeForWeightCalculation { get; }

        /// <summary>
        /// Evaluates the grain cargo surface curve per calculation section and returns it.
        /// </summary>
        /// <param name="section">Calculation section where the curve should be evaluated.</param>
        /// <returns>Evaluated grain surface curve at given section.</returns>
        ICurve GetGrainSurface(ICalculationSection section);
    }
}
