using Soldemex.Legacy;
using Soldemex.Legacy.NativeAccess;
using GartaVia.Loadingconditions;

namespace GartaVia.LoadingConditions.Legacy
{
	public class NLoadingConditionManager : ILoadingConditionManager
	{
		/// <summary>
		/// Gets a particular named loadingcondition, returns null if such a 
		/// loadingcondition isn't avaliable.
		/// </summary>
		/// <param name="name">The name of the loadingcondition</param>
		/// <returns>The loading condition having the name (null if no such
		/// loading condition found)</returns>
		public virtual ILoadingCondition GetLoadingCondition(string name)
		{
			LD.Open();
			LD.Get (name);
			// A native result of 1 means no condition with this name was found.
			long refnr = LD.Work ("CON");
			if (refnr == 1)
				return null;
			else
				return new NLoadingCondition (name, refnr);
			
		}
	}
}
