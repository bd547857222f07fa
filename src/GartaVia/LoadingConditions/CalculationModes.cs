/*
 * Empty placeholder class; it has no state or behaviour beyond construction.
 */
namespace GartaVia.Loadingconditions
{
	public class CalculationModes
	{
		public CalculationModes()
		{
		}
	}
}
