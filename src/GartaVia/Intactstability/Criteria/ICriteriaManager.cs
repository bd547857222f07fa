using C5;

namespace GartaVia.Intactstability.Criteria
{
    /// <summary>
    /// Holds the criteria read from the stability criteria file of the project version.
    /// </summary>
    public interface ICriteriaManager
    {
        /// <summary>
        /// Gets all criteria currently available.
        /// </summary>
        IList<IStabilityCriteria> AvailableCriteria { get; }

        /// <summary>
        /// Returns an IStabilityCriteria by the given name.
        /// </summary>
        /// <param name="name">The name of the criteria, as in the file.</param>
        /// <returns>An IStabilityCriteria instance.</returns>
        IStabilityCriteria GetCriteria(string name);
    }
}
