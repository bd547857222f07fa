/*
 * Predefined calculation methods, each combining a grain moment coefficient, a centre-of-gravity
 * choice and a vertical shift flag. FILLED_DEFAULT, UNTRIMMED_DEFAULT and UNTRIMMED_ENDS_DEFAULT
 * have identical settings. They are separate instances, but NCalculationMethod.Equals treats them
 * as equal.
 */
namespace GartaVia.Grain.Legacy
{
	public class CalculationMethodConstants
	{
		
		public CalculationMethodConstants()
		{
		}
		public static readonly ICalculationMethod FILLED_DEFAULT = NCalculationMethod.Create(1.00, CenterOfGravity.HOLD, false);
		
		public static readonly ICalculationMethod FILLED_106_PCT_GRM = NCalculationMethod.Create(1.06, CenterOfGravity.CARGO_EXCLUDING_VOIDS, false);
		
		public static readonly ICalculationMethod FILLED_VERTICAL_GRM = NCalculationMethod.Create(1.00, CenterOfGravity.CARGO_EXCLUDING_VOIDS, true);
		
		public static readonly ICalculationMethod UNTRIMMED_DEFAULT = NCalculationMethod.Create(1.00, CenterOfGravity.HOLD, false);
		
		public static readonly ICalculationMethod UNTRIMMED_ENDS_DEFAULT = NCalculationMethod.Create(1.00, CenterOfGravity.HOLD, false);
		
		public static readonly ICalculationMethod PARTIAL_DEFAULT = NCalculationMethod.Create(1.12, CenterOfGravity.CARGO, false);
		public static readonly ICalculationMethod PARTIAL_VERTICAL_GRM = NCalculationMethod.Create(1.00, CenterOfGravity.CARGO, true);
	}
}
