using C5;
using GartaVia.Geometry;
using GartaVia.Grain;
using GartaVia.Intactstability.Criteria;
using GartaVia.Loadingconditions;
using GartaVia.Misc;
using GartaVia.Referencesystem;
using GartaVia.Shipmodel;
using GartaVia.Steel;
using GartaVia.Tableprocessing;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Project
{
    /// <summary>
    /// One version of a project. It gives access to the managers for geometry, loading, grain,
    /// steel and criteria.
    /// </summary>
    public interface IProjectVersion
    {
        /// <summary>
        /// Depicts if this project version is open or not. This is a legacy method and pointless.
        /// </summary>
        bool Open { get; }

        /// <summary>
        /// Retrieves a table for this project version.
        /// These tables are syntacticly compatible with Soldemex Script.
        /// </summary>
        /// <param name="name">The name of the table</param>
        /// <returns>A table object with the given name</returns>
        NTable GetTable(string name);
        /// <summary>
        /// The Criteria manager takes care of handling the different IStabilityCriteria instances.
        /// </summary>
        ICriteriaManager CriteriaManager { get; }
        IGeometryManager GeometryManager { get; }
        ILoadingConditionManager LoadingConditionManager { get; }
        IGrainManager GrainManager { get; }
        ISteelManager SteelManager { get; }

        IArrangement DefaultArrangement { get; }
        ITableBuilder TableBuilder { get; }
        IReferenceSystem ReferenceSystem { get; }

        /// <summary>
        /// Gets the project where this Projectversion belongs to.
        /// </summary>
        IProject Parent { get; }

        /**
         * @return True if this version is the default version of the project.
         */
        bool DefaultVersion { get; }

        /// <summary>
        /// Opens this project version. This is a legacy method and pointless.
        /// </summary>
        void OpenVer();
        /// <summary>
        /// Closes this project version. This is a legacy method and pointless.
        /// </summary>
        void Close();

        /// <summary>
        /// Name of this version.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Retrieves the variables of a variable definition table. The returned map can be used to query up a given variable.
        /// </summary>
        /// <param name="name">The name of the table to be retrieved.</param>
        /// <returns>A map of the variables of the table by their names.</returns>
        IDictionary<string, IVariable> GetVariableMap(string name);

        /// <summary>
        /// Tells whether the symbol can be resolved with GetQuantity, so check it first.
        /// </summary>
        bool IsQuantity(string symbol);

        IQuantity GetQuantity(string symbol);

        /// <summary>
        /// Database query; each argument is passed as a string.
        /// </summary>
        IList<string> SelectFromDataBase(string prefix, string filter, string options, string criteria);
    }
}
