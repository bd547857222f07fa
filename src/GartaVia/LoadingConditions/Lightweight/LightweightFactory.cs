/*
 * Creates a new native lightweight definition for a name, or fetches an existing one through
 * LDExt; both static methods hand the definition back directly.
 */
using GartaVia.LoadingConditions.Lightweight.Legacy;
using Soldemex.Legacy.NativeAccess;

namespace GartaVia.LoadingConditions.Lightweight
{
    /// <summary>
    /// Creates and fetches lightweight definitions.
    /// </summary>
    public class LightweightFactory
    {
        /// <summary>
        /// The result is typed as object, so callers must cast it to ILightweightDefinition.
        /// </summary>
        public static object CreateLightweight(string name)
        {
            ILightweightDefinition definition = new NLightweightDefinition(name);
            return definition;
        }

        public static ILightweightDefinition GetLightweight(string name)
        {
            ILightweightDefinition definition = LDExt.GetLightweight(name, "A", 1);
            return definition;
        }
    }
}
