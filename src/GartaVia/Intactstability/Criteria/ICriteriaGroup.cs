using C5;

namespace GartaVia.Intactstability.Criteria
{
    /// <summary>
    /// Named set of criteria that are handled together.
    /// </summary>
    public interface ICriteriaGroup
    {
        /// <summary>
        /// Gets a unique name of this CriteriaGroup.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets a short description of the criteria group.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Returns all criteria belonging to this Criteria group.
        /// </summary>
        IList<IStabilityCriteria> Criteria { get; }
    }
}
