using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Topology {
    /// <summary>
    /// This interface represents a list of Topology ISegments.
    /// </summary>
    public interface ISegmentList : System.Collections.Generic.IEnumerable<ISegment>{
	
        /// <summary>
        /// Gets the number of ISegments in this ISegmentList.
        /// <returns>A Number.</returns>
        /// </summary>
        int Count();

        /// <summary>
        /// Gets Axis Aligned Bounding Box enclosing this ISegmentList
        /// </summary>
        Box BoundingBox { get; }

        /// <summary>
        /// Feature values of all segments; the opt values are the same as in ISegment.Features.
        /// </summary>
        String[] GetFeatures(Filter filter, String opt);

        String[] GetFeatures(String filter, String opt);

        /// <summary>
        /// Gets a ISegment with a certain index.
        /// </summary>
        /// <returns> A ISegment.</returns> 
        ISegment Get(int index);

        /// <summary>
        /// Subsets by plane or box; the form with no arguments returns all segments.
        /// </summary>
        IList<ISegment> GetSegments(Plane plane);

        IList<ISegment> GetSegments(Box box);
        IList<ISegment> GetSegments();
    }
}
