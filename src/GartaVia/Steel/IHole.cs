/*
 * An opening that belongs to an owning stiffener.
 */
using GartaVia.Project;

namespace GartaVia.Steel
{
    public interface IHole : IOpening, ISteelObject
    {
        IStiffener Owner { get; }
    }

}
