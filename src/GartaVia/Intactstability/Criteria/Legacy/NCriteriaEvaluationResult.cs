/*
 * Holds the outcome of evaluating one stability criterion: required and attained values, pass
 * flag, minimum GM, maximum KG and moment. All of these are set once in the constructor and then
 * only read.
 */
using Soldemex.Util.Measure;

namespace GartaVia.Intactstability.Criteria.Legacy
{
	public class NCriteriaEvaluationResult : ICriteriaEvaluationResult
	{
		#region Constructors
		/// <summary>
		/// The pass flag is passed in ready-made; nothing here compares the required and attained
		/// values.
		/// </summary>
		public NCriteriaEvaluationResult(
			IStabilityCriteria criteria, 
			IMeasurable requiredValue,
			IMeasurable attainedValue,
			bool isPassed,
			IMeasurable minGM,
			IMeasurable maxKG,
			IMeasurable moment)
		{
			_requiredValue = requiredValue;
			_attainedValue = attainedValue;
			_isPassed = isPassed;
			_minGM = minGM;
			_maxKG = maxKG;
			_moment = moment;
		}

		#endregion Constructors

		public virtual IMeasurable AttainedValue
		{
			get
			{
				return _attainedValue;
			}
		}

		public virtual IMeasurable MaximumKG
		{
			get
			{
				return _maxKG;
			}
		}

		public virtual IMeasurable MinimumGM
		{
			get
			{
				return _minGM;
			}
		}

		public virtual IMeasurable RequiredValue
		{
			get
			{
				return _requiredValue;
			}
		}

		public virtual bool Passed
		{
			get
			{
				return _isPassed;
			}
		}

		public virtual IMeasurable Moment
		{
			get
			{
				return _moment;
			}
		}

		#region Implementation

		private readonly IMeasurable _attainedValue;
		private readonly IMeasurable _requiredValue;
		private readonly IMeasurable _minGM;
		private readonly IMeasurable _maxKG;
		private readonly IMeasurable _moment;
		private readonly bool _isPassed;
		#endregion Implementation
	}
}
