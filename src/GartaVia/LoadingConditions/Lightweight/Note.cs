/*
 * Declares an empty Note class with no members or behaviour.
 */
namespace GartaVia.LoadingConditions.Lightweight
{
    public class Note
    {
    }
}
