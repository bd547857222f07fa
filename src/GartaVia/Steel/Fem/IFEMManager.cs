using System;
using GartaVia.Project;
using C5;

namespace GartaVia.Steel.Fem
{
    /// <summary> FEM IFEMManager.  </summary>
	public interface IFEMManager {

        /// <summary>  Gets the ProjectVersion </summary>
        /// <returns> The ProjectVersion of the IFEMManager </returns>
        IProjectVersion ProjectVersion { get; }

        /// <summary> Gets the FEMModel </summary>
        IFEMModel FEMModel { get; }

        /// <summary>  Gets objects selected in ProjectVersioTree in "FEM view". </summary>
        /// <returns>The selected IFEMObjects</returns>
        IIndexed<String> Selection { get; }
    }
}
