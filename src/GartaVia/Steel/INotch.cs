/*
 * A notch with its profile and the main objects it involves.
 */
using GartaVia.Geometry;
using GartaVia.Project;

namespace GartaVia.Steel
{
    public interface INotch : ISteelObject
    {
        IProfile Profile { get; }

        IMainObject[] GenObjects { get; }
    }
}
