/*
 * Exposes empty IList values typed for strings, surfaces, curves and main objects, each read
 * through Collections.EmptyList with that element type.
 */
using C5;
using GartaVia.Steel;
using GartaVia.Geometry;

namespace GartaVia.Util
{
	public class EmptyCollectionsUtil
	{
		
		public EmptyCollectionsUtil()
		{
		}

		public static IList<string> StringEmptyList
		{
		    get {return Collections.EmptyList<string>();}
		}
		
		public static IList<ISurface> SurfaceEmptyList
		{
		    get {return Collections.EmptyList<ISurface>();}
		}

		public static IList<ICurve> CurveEmptyList
		{
		    get {return Collections.EmptyList<ICurve>();}
		}

		public static IList<IMainObject> MainObjectEmptyList
		{
		    get {return Collections.EmptyList<IMainObject>();}
		}

	}
}
