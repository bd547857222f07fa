/*
 * Declares an empty LimitCurveGroup class with no members or behaviour.
 */
namespace GartaVia.Shipmodel
{
    public class LimitCurveGroup
    {
    }
}
