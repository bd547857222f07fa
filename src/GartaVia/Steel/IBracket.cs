using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    /// <summary>
    /// Bracket plate, with its weight, area, contour and material.
    /// </summary>
    public interface IBracket : ISteelObject
    {
        /// <summary>
        /// The center of gravity of this bracket.
        /// </summary>
        Point3D CenterOfGravity { get; }

        /// <summary>
        /// The thicknessinm meters of the bracket.
        /// </summary>
        double Thickness { get; }

        /// <summary>
        /// The weight in tonnes of the bracket.
        /// </summary>
        double Weight { get; }

        /// <summary>
        /// The area in m2 of the bracket.
        /// </summary>
        double Area { get; }

        /// <summary>
        /// Material, contour, identifiers and shape parameters of the bracket.
        /// </summary>
        IMaterial Material { get; }

        ICurve BracketContour { get; }

        string BracketName { get; }

        string BracketId { get; }

        string ShortId { get; }

        /// <summary>
        /// Shape parameters of the bracket as a double array.
        /// </summary>
        double[] Parameters { get; }

    }
}
