using Soldemex.Util.Measure;

namespace GartaVia.Intactstability.Criteria
{
    /// <summary>
    /// Outcome of evaluating one criterion against one loading condition. Required and attained
    /// values are measurables, so they carry their own unit.
    /// </summary>
    public interface ICriteriaEvaluationResult
    {
        /// <summary>
        /// How much the criteria required in terms of its unit.
        /// </summary>
        IMeasurable RequiredValue { get; }

        /// <summary>
        /// How much the criteria reached in terms of its unit.
        /// </summary>
        IMeasurable AttainedValue { get; }

        /// <summary>
        /// True if the value is passed, false if not.
        /// </summary>
        bool Passed { get; }

        /// <summary>
        /// Gets the minimum metacenterheight that should be attained relative to the reference dimension
        /// set, if the regulation specifies any.
        /// </summary>
        IMeasurable MinimumGM { get; }

        /// <summary>
        /// Gets the maximum vertical center of gravity that the ship should have complete these criteria.
        /// </summary>
        IMeasurable MaximumKG { get; }

        /// <summary>
        /// Gets the necessary moment to heel this ship to the environmental criteria upper heeling limits.
        /// </summary>
        IMeasurable Moment { get; }
    }
}
