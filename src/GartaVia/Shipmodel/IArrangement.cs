using C5;
using GartaVia.Geometry;
using GartaVia.Project;
using Soldemex.TableProcessing.Legacy;

namespace GartaVia.Shipmodel
{
    /// <summary>
    /// Tree of compartments. Sub-arrangements nest further arrangements.
    /// </summary>
    public interface IArrangement
    {
        /// <summary>
        /// Returns sub arrangements of this arrangement. If this arrangement
        /// doesn't contain any arrangements, an empty list is returned.
        /// </summary>
        IList<IArrangement> SubArrangements { get; }

        /// <summary>
        /// Get compartments in filter format.
        /// <p>
        /// Filters defines character combinations, which must be found in any order
        /// in the compartment type.
        /// </summary>
        /// <param name="criteria">String which contains the filter tags to filter the arrangement's compartments.</param>
        /// <returns>A list containing the tanks of this arrangement fulfilling the search criteria.</returns>
        IList<ICompartment> GetCompartments(string criteria);

        /// <summary>
        /// Returns all compartments of this arrangement. If this arrangement
        /// doesn't contain any compartments, an empty list is returned.
        /// </summary>
        IList<ICompartment> Compartments { get; }

        /// <summary>
        /// Returns a compartment by the given name. If the compartment with
        /// the given name cannot be found, null is returned.
        /// </summary>
        /// <param name="name">Name of the compartment to return.</param>
        ICompartment GetCompartment(string name);

        /// <summary>
        /// Searches around point for a compartment that has a non-zero volume nearest to the given point.
        /// If a compartment cannot be found, null is returned.
        /// </summary>
        /// <param name="p">The point from which the search around is performed.</param>
        ICompartment GetCompartment(Point3D p);

        /// <summary>
        /// Searches for a compartment by the given point and returns its name.
        /// </summary>
        /// <param name="point">Given point to search compartment for.</param>
        string GetCompartmentName(Point3D point);

        /// <summary>
        /// Arrangement name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Returns section curve of the arrangement.
        /// </summary>
        ICurve GetSection(Plane p);

        /// <summary>
        /// Combined, project version and backing table of this arrangement.
        /// </summary>
        bool Combined { get; }
        IProjectVersion ProjectVersion { get; }
        NTable Table { get; }
    }
}
