/*
 * An opening in steel, described by location, angle, area, profile, normal vector and outline
 * curve.
 */
using GartaVia.Geometry;

namespace GartaVia.Steel
{
    public interface IOpening : ISteelObject
    {
        double Angle { get; }
        double Area { get; }
        Point3D Location { get; }
        IProfile Profile { get; }
        Vector3D NormalVector { get; }
        ICurve Curve { get; }
    }
}
