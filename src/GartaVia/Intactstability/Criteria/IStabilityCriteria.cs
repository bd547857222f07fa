using GartaVia.Loadingconditions;

namespace GartaVia.Intactstability.Criteria
{
    /// <summary>
    /// Stability Criteria are defined in stabilitycriteria file. These criteria are
    /// the object representations of the stability criteria file.
    /// </summary>
    public interface IStabilityCriteria
    {
        /// <summary>
        /// Returns the name of this Criteria .
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns the description of this Criteria.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Kind of check this criterion performs, which decides how Evaluate compares values.
        /// </summary>
        CriteriaType Type { get; }

        /// <summary>
        /// Check the compliance of this criteria against given loading.
        /// </summary>
        /// <param name="load">The loading against which the Criteria is to be assessed.</param>
        /// <returns>An instance of ICriteriaEvaluationResult</returns>
        ICriteriaEvaluationResult Evaluate(ILoadingCondition load);
    }
}
