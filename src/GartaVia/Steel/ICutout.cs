/*
 * A steel cutout at a point and angle, tied to a stiffener and a profile.
 */
using GartaVia.Geometry;
using GartaVia.Project;

namespace GartaVia.Steel
{
    public interface ICutout : ISteelObject
    {
        IStiffener GenStiffener { get; }

        IProfile Profile { get; }

        Point3D Location { get; }

        double Angle { get; }
    }

}
