/*
 * A tripping bracket that hands every constructor argument to NBracketBase unchanged.
 */
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Steel.Legacy
{
	public class NTrippingBracket:NBracketBase, ITrippingBracket
	{
		public NTrippingBracket(int index, string stid, NMainObject mo, ISteelModel model):base(index, stid, mo, model)
		{

		}
	}
}
