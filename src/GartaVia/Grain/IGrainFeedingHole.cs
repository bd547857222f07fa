using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Circular hole through a hatch beam or girder through which grain can pass. It is horizontal,
    /// so a centre point and a diameter are enough to define it.
    /// </summary>
    public interface IGrainFeedingHole
    {
        /// <summary>
        /// Returns center location of the circle. Circle is always horizontal.
        /// </summary>
        Point3D CenterPoint { get; }

        /// <summary>
        /// Returns diameter of the cicle in meters.
        /// </summary>
        double Diameter { get; }
    }
}
