/*
 * Names six summary statistics with fixed codes running from 0 to 5.
 */
using C5;
using GartaVia.Project;
using GartaVia.Steel;

namespace GartaVia.Steel.Fem
{
    /// <summary> FEM Binding.  </summary>
    public enum BasicSettingValues {
		ITEMCOUNT = 0,
		AVERAGE = 1,
		MAXIMUM = 2,
		MINIMUM = 3,
		STD_DEV = 4,
		VARIANCE = 5
    };
}
