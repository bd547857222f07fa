/*
 * Fixed numeric thresholds for grain results: a maximum heel angle due to grain shift, an initial
 * metacentric height requirement and a residual area requirement.
 */
namespace GartaVia.Grain
{
	public class GrainCriteriaResultConstants
	{
		
		public GrainCriteriaResultConstants()
		{
		}
		public const double MAX_HEEL_ANGLE_DUE_TO_SHIFT_OF_GRAIN = 12;
		public const double INITIAL_METACENTRIC_HEIGHT_REQUIREMENT = 0.30;
		public const double RESIDUAL_AREA_REQUIREMENT = 0.075;
	}
}
