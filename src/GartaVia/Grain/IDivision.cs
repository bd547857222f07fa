using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Longitudinal division plate or lattice at a fixed y. Its x and z ranges bound it, and
    /// Conditional decides whether it takes part in volume calculation.
    /// </summary>
    public interface IDivision
    {
        /// <summary>
        /// Division limit y-coordinate.
        /// </summary>
        double YCoordinate { get; set; }

        /// <summary>
        /// X-coordinate limits of the division limit.
        /// </summary>
        Limits XLimits { get; set; }

        /// <summary>
        /// Z-coordinate limits of the division limit.
        /// </summary>
        Limits ZLimits { get; set; }

        /// <summary>
        /// False by default. If this is set to <code>true</code> the division plate
        /// or lattice is used when grain cargo volumes are calculated.
        /// </summary>
        bool Conditional { get; set; }
    }
}
