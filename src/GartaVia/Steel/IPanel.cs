/*
 * Common view of a steel panel: area, edges, centroid, normal, surface, bounding box and boundary
 * curve, with plane sections, named geometry variants, adjacent compartments and the owning main
 * object.
 */
using C5;
using GartaVia.Geometry;
using GartaVia.Shipmodel;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    public interface IPanel
    {
        IMeasurable Area { get; }
        IList<IEdge> Edges { get; }
        IList<IEdge> GetEdges(Plane plane);
        Point3D CG { get; }
        Vector3D Normal { get; }
        ISurface Surface { get; }
        ISurface GetSurface(string name);
        Box BoundingBox { get; }
        IMeasurable GetRadius(Plane plane);
        ICurve GetSection(Plane pla);
        ICurve GetSection(Plane pla, string name);
        ICurve BoundaryCurve { get; }
        ICurve GetBoundaryCurve(string name);

        /// <summary>
        /// Links steel panels to the ship model's compartments.
        /// </summary>
        IList<ICompartment> AdjacentCompartments { get; }

        IMainObject MainObject { get; }

        string ID { get; }

        string ToString();
    }

}
