/*
 * Cross-section of a steel profile: identifiers, parameters, lengths, moulded and real shapes, and
 * section area, centre of gravity and moments of inertia. Each of these has an overload that takes
 * corrosion and plate corrosion values.
 */
using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    public interface IProfileSection
    {
        string ProfileId { get; }
        double MouldedLength { get; }
        double RealLength { get; }
        double[] Parameters { get; }
        string Id { get; }
        string Delimiter { get; }
        int ParameterCount { get; }

        ICurve MoldedShape { get; }

        ICurve RealShape { get; }

        double SectionArea { get; }

        double GetSectionArea(double corrosion, double plateCorrosion);

        Point2D CenterOfGravity { get; }

        Point2D GetCenterOfGravity(double corrosion, double plateCorrosion);

        IMeasurable MomentOfInertiaU { get; }

        IMeasurable GetMomentOfInertiaU(double corrosion, double plateCorrosion);

        IMeasurable MomentOfInertiaV { get; }

        IMeasurable GetMomentOfInertiaV(double corrosion, double plateCorrosion);

        /// <summary>
        /// Bundles the corrosion-adjusted values into one result.
        /// </summary>
        CrossSectionProperties GetProperties(double corrosion, double plateCorrosion);

        Rectangle BoundingRectangle { get; }
    }

}
