/*
 * Holds a local frame for an element: the plane through three points, and a unit vector along the
 * line from the first point to the second, which lies in that plane. For an element, the frame is
 * built from its first three nodes.
 */
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem
{
    public class System2D
    {
        readonly Plane _p;
        readonly Vector3D _v;

        public Plane plane
        {
            get { return _p; }
        }

        public Vector3D Vector
        {
            get { return _v; }
        }

        public System2D(Point3D p1,Point3D p2,Point3D p3)
        {
            _p = Plane.GetInstance(p1, p2, p3);
            _v = Vector3D.GetInstance(p1, p2).UnitVector;
        }

        public static System2D GetCoordSystem(IElement e)
        {
            IList<INode> nodes = e.Nodes;
            return GetCoordSystem(nodes[0].Location(), nodes[1].Location(), nodes[2].Location());
        }

        public static System2D GetCoordSystem(Point3D p1, Point3D p2, Point3D p3)
        {
            return new System2D(p1, p2, p3);
        }
    }
}
