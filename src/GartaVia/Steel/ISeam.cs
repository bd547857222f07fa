/*
 * A weld seam with type, axis, length, welding length and its trace.
 */
using GartaVia.Geometry;
using GartaVia.Project;

namespace GartaVia.Steel
{
    public interface ISeam : ISteelObject
    {
        string SeamType { get; }
        string Axis { get; }
        double Length { get; }
        double WeldingLength { get; }

        ITrace Trace { get; }
    }

}
