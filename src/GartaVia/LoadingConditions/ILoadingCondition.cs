/*
 * Read-only view of a named loading condition: its compartment and mass loads, floating position,
 * centres of gravity and stability measures such as KM, GM and grain shift moments, which
 * IGrainCriteria.Check consumes.
 */
using C5;
using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Loadingconditions
{
    public interface ILoadingCondition
    {
        string Name { get; }

        IList<CompartmentLoad> CompartmentLoads { get; }

        IList<IMassLoad> MassLoads { get; }

        FloatingPosition FloatingPosition { get; }

        Point3D CenterOfGravityOfLoads { get; }
        Point3D CenterOfGravity { get; }
        IMeasurable KM { get; }
        IMeasurable GM { get; }
        IMeasurable GMCorrection { get; }
        IMeasurable GrainShiftMoment { get; }
        IMeasurable VerticalGrainShiftMoment { get; }
    }
}
