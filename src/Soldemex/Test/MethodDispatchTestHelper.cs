/*
 * Overloaded sample methods whose return value identifies which overload ran. The out version
 * returns 1 and the ref version returns 2, while both plain Int32 versions return 0 because the
 * third constant is never assigned.
 */
using System;
using GartaVia.ServiceFunctions.Dispatcher;

namespace Soldemex.Test
{
	public static class MethodDispatchTestHelper
	{
		public static readonly Int32 METHOD_WITH_OUTPARAM = 1;
		public static readonly Int32 METHOD_WITH_REFPARAM = 2;
		public static readonly Int32 METHOD_WITH_NO_OUTPUT_PARAMS;

		public static Int32 SampleMethod(out Int32 i1)
		{
			return i1 = METHOD_WITH_OUTPARAM;
		}
		public static Int32 SampleMethod(Int32 i1)
		{
			return MethodDispatchTestHelper.METHOD_WITH_NO_OUTPUT_PARAMS;
		}
		public static Int32 SampleMethod2(ref Int32 i1)
		{
			return i1 = METHOD_WITH_REFPARAM;
		}
		public static Int32 SampleMethod2(Int32 i1)
		{
			return i1 = METHOD_WITH_NO_OUTPUT_PARAMS;
		}
	}
}
