/*
 * Holds only an internal compartment reference, which the constructor leaves null.
 */
using GartaVia.Shipmodel;

namespace GartaVia.Loadingconditions
{
	public class CompartmentLoad
	{
		internal GartaVia.Shipmodel.ICompartment _comp;

        public CompartmentLoad()
        { 
        }
    }
}
