using System;
using C5;
using GartaVia.Geometry;
using GartaVia.Steel;

namespace GartaVia.Topology {
    /// <summary>
    /// The class for an Topology object.
    /// Also used for an object-relationship database.
    /// </summary>
    public interface ITopology {

        /// <summary>
        /// Add stiffeners which are extending trough a ISteelModel.
        /// </summary>
        void AddStiffeners(GartaVia.Steel.IMainObject mo, String opt);

        /// <summary>
        /// Add seams which are extending trough a ISteelModel.
        /// </summary>
        void AddSeams(GartaVia.Steel.IMainObject mo, String opt);

        /// <summary>
        /// Add "something" which is extending trough the whole ISteelModel.
        /// </summary>
        void Add(String name, String fname, String opt);

        /// <summary>
        /// Add brackets??
        /// </summary>
        void AddBrackets(GartaVia.Steel.IMainObject mo, String opt);

        /// <summary>
        /// Add brackets from neighbour objects??
        /// </summary>
        void AddBracketsFromNeighbours(GartaVia.Steel.IMainObject mo, String opt);

        /// <summary>
        /// Gets the features (or parent objects) of the stiffeners extending through the ISteelModel. 
        /// </summary>
        String[] GetFeatures(Filter filter);
        /// <summary>
        /// String-filter form of the method above.
        /// </summary>
        String[] GetFeatures(string filter);

        /// <summary>
        /// Gets the ISegments resulting from the intersection of the ISteelModel with a specific plane.
        /// </summary>
        ISegmentList Select(Filter filter, String opt);

        /// <summary>
        /// Gets the ISegments resulting from the intersection of the ISteelModel with a specific plane.
        /// </summary>
        ISegmentList Select(String filter, String opt);

        /// <summary>
        /// Include and exclude filters pick the elements built from the segments.
        /// </summary>
        IElementCollection GetElements(Filter include, Filter exclude, string options);
        IElementCollection GetElements(String ifilter, String efilter, String options);

        /// <summary>
        /// Frees the topology; the objects from GetTopology are heavy and should be released.
        /// </summary>
        void Remove();
    }
}
