/*
 * Looks up loading conditions by name and defines the Side enum used for heel direction.
 */
using C5;
using GartaVia.Grain;

namespace GartaVia.Loadingconditions
{
    public interface ILoadingConditionManager
    {
        ILoadingCondition GetLoadingCondition(string name);
    }

    public enum Side
    {
        PORT, STARBOARD
    }

}
