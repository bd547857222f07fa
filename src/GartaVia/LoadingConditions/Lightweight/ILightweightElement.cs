using GartaVia.Loadingconditions;

namespace GartaVia.LoadingConditions.Lightweight
{
    /// <summary>
    /// One read-only element of a lightship distribution. Weight is in tonnes.
    /// </summary>
    public interface ILightweightElement
    {
        /// <summary>
        /// Location of the light ship element's center of gravity.
        /// </summary>
        CenterOfGravity CenterOfGravity { get; }

        /// <summary>
        /// Name of the element describing the element's purpose.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Weight of the element in tonnes.
        /// </summary>
        double Weight { get; }
    }
}
