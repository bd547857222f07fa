using GartaVia.Loadingconditions;
using C5;

namespace GartaVia.LoadingConditions.Lightweight
{
    /// <summary>
    /// Lightship weight and centre of gravity together with the longitudinally distributed elements
    /// that make them up. Elements are identified by name for deletion.
    /// </summary>
    public interface ILightweightDefinition
    {
        /// <summary>
        /// Name of the light ship distribution.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Weight of the lightship in tonnes.
        /// </summary>
        double Weight { get; set; }

        /// <summary>
        /// Center of gravity of the lightship.
        /// </summary>
        CenterOfGravity CenterOfGravity { get; set; }

        /// <summary>
        /// Adds a longitudinally distributed element to the light ship.
        /// The parameters of the method specify the elements properties.
        /// </summary>
        /// <param name="xaft">Aft end of the element.</param>
        /// <param name="xfwd">Forward end of the element.</param>
        /// <param name="length">Length of the element.</param>
        /// <param name="descr">Description of the element.</param>
        void AddElement(
            string name,
            double weight,
            double xcg,
            double ycg,
            double zcg,
            double xaft,
            double xfwd,
            double length,
            string descr);

        /// <summary>
        /// Gets all light ship elements as an array.
        /// </summary>
        ILightweightElement[] Elements { get; }

        /// <summary>
        /// Deletes given element from this light ship.
        /// </summary>
        /// <param name="name">the name of the element.</param>        
        void DeleteElement(string name);

        /// <summary>
        /// Deletes all light ship elements in this light ship if any are defined.
        /// </summary>
        void DeleteAllElements();
    }
}
