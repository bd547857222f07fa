using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    /// <summary>
    /// Docking bracket bounded by two stiffeners that can touch several domains.
    /// </summary>
    public interface IDockingBracket : IBracket, ISteelObject
    {
        /// <summary>
        /// Returns the first stiffener limiting this bracket.
        /// </summary>
        IStiffener LimitingStiffener1 { get; }

        /// <summary>
        /// Returns the second stiffener limiting this bracket.
        /// </summary>
        IStiffener LimitingStiffener2 { get; }

        /// <summary>
        /// Returns the domains touched by this bracket.
        /// </summary>
        IMainObject[] Neighbours { get; }

        /// <summary>
        /// Corner points of the bracket outline.
        /// </summary>
        Point3D[] CornerPoints { get; }
    }

}
