/*
 * Queries into one structural domain of the steel model. Its children, namely stiffeners,
 * openings, brackets, holes, plates, seams, panels, cutouts and beams, are fetched by a criteria
 * string, a box, a plane or a point. Connected domains are reached through Connections, and each
 * one can then be passed to GetConnectionType and GetConnectionLine. Plates break down into
 * seam-bound panels, stiffener-bound panels and sub-plates, the same breakdown IPlate exposes, so
 * a caller can start from either the domain or a single plate.
 */
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using GartaVia.Topology;

namespace GartaVia.Steel
{
    public interface IMainObject : ISteelObject
    {
        IStructureType StructureType { get; }
        string Name { get; }
        string Orientation { get; }

        Vector3D OrientationAsVector { get; }


        IStiffener GetStiffener(string name);

        IList<IStiffener> GetStiffeners(string criteria);

        IList<IStiffener> GetStiffeners(Box box, string criteria);

        IList<IStiffener> GetStiffeners(Plane plane, string criteria);

        IList<IOpening> GetOpenings(string criteria);
        IOpening GetOpening(string stid);

        IList<IOpening> GetOpenings(Box box, string criteria);

        IList<IBracket> GetBrackets(string criteria);

        IList<IBracket> GetBrackets(Box box, string criteria);

        IList<IHole> GetHoles(string criteria);

        IList<IHole> GetHoles(Box box, string criteria);

        IList<IPlate> GetPlates(string criteria);

        IList<IPlate> GetPlates(Box box);

        IPlate GetPlate(string identifier);

        IList<IPlate> GetPlates(Plane plane);

        ISeam[] GetSeams(string criteria);

        IList<IMainObject> Connections { get; }
        /// <summary>
        /// Pass a domain taken from Connections to learn how it joins this one.
        /// </summary>
        ConnectionType GetConnectionType(IMainObject mo);
        ICurve GetConnectionLine(IMainObject mo);

        IMaterial Material { get; }
        ISurface Surface { get; }

        ICurve GetSection(Plane plane);

        IList<IStiffenerBoundPanel> StiffenerBoundPanels { get; }

        IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Box box);

        IList<IStiffenerBoundPanel> GetStiffenerBoundPanels(Plane plane);

        IStiffenerBoundPanel GetStiffenerBoundPanel(Point3D p);

        IList<ISeamBoundPanel> SeamBoundPanels { get; }

        IList<ISeamBoundPanel> GetSeamBoundPanels(Box box);

        ISeamBoundPanel GetSeamBoundPanel(Point3D p);
        IList<ISubPlate> SubPlates { get; }

        IList<ISubPlate> GetSubPlates(Plane plane);

        ITopology Topology { get; }

        IElementCollection GetElementCollection(ElementCollectionType boundary);

        /// <summary>
        /// Finds stiffeners lying within tolerance tol of point p, for picks that would miss on an
        /// exact point.
        /// </summary>
        IList<IStiffener> GetStiffenersByPoint(Point3D p, double tol);

        /// <summary>
        /// A cutout can be fetched either by its id or by the stiffener it belongs to.
        /// </summary>
        ICutout GetCutout(string id);

        ICutout GetCutout(IStiffener stif);

        IList<ICutout> Cutouts { get; }

        IList<ISteelBeam> GetBeams(BeamControl control);

        /// <summary>
        /// Point overload; GetPlate(string) finds a plate by identifier instead.
        /// </summary>
        IPlate GetPlate(Point3D point);

        /// <summary>
        /// Returns a list of all neighbourboundpanels bound to this domain.
        /// </summary>
        IList<INeighbourBoundPanel> NeighbourBoundPanels { get; }
    }
}
