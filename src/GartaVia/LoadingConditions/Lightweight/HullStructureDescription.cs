/*
 * Empty placeholder class; it has no state or behaviour beyond construction.
 */
namespace GartaVia.LoadingConditions.Lightweight
{
	public class HullStructureDescription
	{
		public HullStructureDescription()
		{
		}
	}
}
