using C5;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    /// <summary>
    /// Steel material. Any property outside the fixed ones is read by a case-sensitive name.
    /// </summary>
    public interface IMaterial
    {
        string Name { get; }
        string Description { get; }
        IMeasurable Density { get; }
        IMeasurable ModulusOfElasticity { get; }
        /// <summary>
        /// Material constants are measurables, so each carries its own unit.
        /// </summary>
        IMeasurable ShearModulus { get; }

        /// <summary>
        /// Gets a property, or null if not found.
        /// To see a list of properties, use AvailableProperties.
        /// </summary>
        /// <seealso cref="AvailableProperties"/>
        /// <param name="property">Name of the property, case sensitive.</param>
        object GetProperty(string property);

        /// <summary>
        /// Returns properties available for this instance.
        /// </summary>
        string[] AvailableProperties { get; }
    }

}
