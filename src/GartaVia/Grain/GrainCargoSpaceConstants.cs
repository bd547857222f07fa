/*
 * Two integer codes: 0 for a stripped room and 1 for a space with the hatch included.
 */
namespace GartaVia.Grain
{
	public class GrainCargoSpaceConstants
	{
		
		public GrainCargoSpaceConstants()
		{
		}
		public const int STRIPPED_ROOM = 0;
		public const int HATCH_INCLUDED = 1;
	}
}
