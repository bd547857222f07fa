using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    /// <summary>
    /// Bracket bounded by one domain and two stiffeners meeting at a corner.
    /// </summary>
    public interface IGeneralBracket : IBracket, ISteelObject
    {
        /// <summary>
        /// Returns the domain which is bound by this bracket.
        /// </summary>
        IMainObject Neighbour { get; }

        /// <summary>
        /// Returns the first stiffener limiting this bracket.
        /// </summary>
        IStiffener LimitingStiffener1 { get; }

        /// <summary>
        /// Returns the second stiffener limiting this bracket.
        /// </summary>
        IStiffener LimitingStiffener2 { get; }

        /// <summary>
        /// Returns the location of the corner point of the limiting stiffeners.
        /// </summary>
        Point3D CornerPoint { get; }
    }

}
