/*
 * Declares an attribute with no properties that can serve as a marker on code elements.
 */
using System;

namespace GartaVia.ServiceFunctions.Dispatcher
{
	public class NoServiceAttribute : Attribute
	{
		public NoServiceAttribute()
		{
		}
	}
}
