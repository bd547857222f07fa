/*
 * A steel plate with thickness, area, material, centroid and weight, broken down into seam-bound
 * panels, sub-plates and stiffener-bound panels, each filterable by plane or box, plus its
 * stiffeners, neighbouring plates and openings.
 */
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    public interface IPlate : ISteelObject
    {
        /// <summary>
        /// Thickness is a plain double, while Area and Weight carry units as IMeasurable.
        /// </summary>
        double Thickness { get; }
        IMeasurable Area { get; }

        IMaterial Material { get; }
        Point3D CG { get; }
        IMeasurable Weight { get; }

        ICurve GetSectionCurve(Plane plane);

        IList<ISeamBoundPanel> SeamBoundPanels { get; }

        IList<ISeamBoundPanel> GetSeamBoundPanels(Plane plane);

        IList<ISeamBoundPanel> GetSeamBoundPanels(Box box);

        IList<ISubPlate> SubPlates { get; }

        IList<ISubPlate> GetSubPlates(Plane plane);

        IList<IStiffenerBoundPanel> StiffenerBoundPanels { get; }
        IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Plane plane);

        IList<IStiffener> Stiffeners { get; }

        IList<IPlate> NeighbourPlates { get; }

        IStructureType StructureType { get; }

        IList<IOpening> Openings { get; }
    }
}
