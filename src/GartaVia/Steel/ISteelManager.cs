using C5;
using GartaVia.Project;
using GartaVia.Steel.Fem;

namespace GartaVia.Steel
{
    /// <summary>
    /// Steel models of a project version.
    /// </summary>
    public interface ISteelManager
    {
        /**
         * Returns the project's steel models.
         * Normally the list's size is one item, which is the 'standard' model.
         */
        IList<ISteelModel> Models { get; }

        /**
         * Returns the default model of this project.
         */
        ISteelModel DefaultModel { get; }

        /**
         * Gets the model with given name or returns null if no model exists with the given name.
         *
         * @param name name of the model to be returned
         */
        ISteelModel GetModelByName(string name);

        /// <summary>
        /// Project version that owns the steel models.
        /// </summary>
        IProjectVersion ProjectVersion { get; }

        /**
         * Tests if model exists with the given name.
         * @param name
         */
        bool ModelExists(string name);

        /**
         * Resets steelmodel back to situation where creating new steel models is allowed.
         * Can be used during multiple model test cases.
         */
        void Reset();

        /**
         * Returns the FEM manager of the steel model.
         */
        IFEMManager FemManager { get; }
    }
}
