/*
 * Panel edge with its length, feature tags, start, mid, chord midpoint and end points, and named
 * curve variants.
 */
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel
{
    public interface IEdge
    {
        double Length { get; }
        IList<string> Features { get; }
        Point3D StartPoint { get; }
        Point3D MidPoint { get; }
        Point3D MidPointOfChord { get; }
        Point3D EndPoint { get; }
        ICurve Curve { get; }
        ICurve GetCurve(string name);
        string ToString();
    }
}
