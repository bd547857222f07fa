using C5;
using GartaVia.Geometry;

namespace GartaVia.Grain
{
    /// <summary>
    /// Entry point for grain work in a project version. It creates and looks up cargo spaces by
    /// name and holds one calculation method per load type.
    /// </summary>
    public interface IGrainManager
    {
        /// <summary>
        /// Gets cargo space by its name.
        /// </summary>
        IGrainCargoSpace GetGrainCargoSpace(string name);

        /// <summary>
        /// Grain criteria interface is used to evaluate the grain stability criteria.
        /// </summary>
        IGrainCriteria GrainCriteria { get; }

        /// <summary>
        /// Creates new grain cargo space object with given name.
        /// </summary>
        IGrainCargoSpace CreateGrainCargoSpace(string name, IRoom room, bool hatchIncluded);

        /// <summary>
        /// Registers the method used for the given load type, replacing any earlier one for that
        /// type.
        /// </summary>
        void SetCalculationMode(GrainLoadType load, ICalculationMethod method);

        /// <summary>
        /// Returns the method registered for the given load type by SetCalculationMode.
        /// </summary>
        ICalculationMethod GetCalculationMethod(GrainLoadType load);
    }
}
