using GartaVia.Loadingconditions;

namespace GartaVia.Grain
{
    /// <summary>
    /// Per-load-type switches for the grain calculation. They are read only and are registered
    /// through IGrainManager.SetCalculationMode.
    /// </summary>
    public interface ICalculationMethod
    {
        /// <summary>
        /// True if the initial center of gravity position must be corrected with
        /// the method presented in paragraph 5.1.2 of IMO resolution MSC.27(58).
        /// </summary>
        bool UseVerticalGrainShiftCorrection { get; }

        /// <summary>
        /// The grain heeling moment multiplied with this coefficient is used in grain
        /// stability calculations instead of the original moment. Default value is 1.
        /// </summary>
        double GrainMomentCoefficient { get; }

        /// <summary>
        /// If the vertical center of gravity position is given in another form than
        /// in KMT-curves, it needs to be given in this object. It is then used in
        /// grain stability calculations instead of interpolated value from KMT-curves.
        /// </summary>
        CenterOfGravity VerticalCenterOfGravity { get; }
    }
}
