using GartaVia.Loadingconditions;
namespace GartaVia.LoadingConditions.Lightweight
{
    /// <summary>
    /// The types of distribution methods available
    /// </summary>
	public class LightweighDistributionMethod
	{
        /// <summary>
        /// An empty placeholder type with no members.
        /// </summary>
        public LightweighDistributionMethod()
		{
		}
    }
}
