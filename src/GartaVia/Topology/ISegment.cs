using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Topology {
    /// <summary>
    /// A segment is a curve on the surface of a ISteelModel after intersecting existing structures.
    /// </summary>
    public interface ISegment {

        /// <summary>
        /// Gets the length of the ISegment.
        /// </summary>
        /// <returns> The length(m) of the ISegment.</returns>
        double Length { get; }


        /// <summary>
        /// Gets the Axis Aligned Bounding Box enclosing this ISegment
        /// </summary>
        Box BoundingBox { get; }

        /// <summary>
        /// Gets array of the requested features (opt 0) or the parent objects (opt 1) of this ISegment.
        /// </summary>
        String[] Features(Filter filter, String opt);

        /// <summary>
        /// Gets array of the requested features (opt 0) or the parent objects (opt 1) of this ISegment.
        /// </summary>
        /// <param name="filter">All properties that should be fetched. If the property has a dot, like main_object.name, the second part afterwards
        /// points out the objects that should be queried.</param>
        String[] Features(String filter, String opt);

        /// <summary>
        /// Gets a point on the ISegment at the start.
        /// </summary>
        Point3D StartPoint { get; }

        /// <summary>
        /// Gets a point on the ISegment at the end.
        /// </summary>
        Point3D EndPoint { get; }

        /// <summary>
        /// Gets a point on the ISegment at a specific fraction (0>= fraction <=1).
        /// </summary>
        Point3D GetPoint(Double fraction);

        /// <summary>
        /// Gets ISegments connected to the start of this segment, having the same properties specified in the criteria.
        /// </summary>
        /// <param name="filter">Unparsed and unevaluated condition.</param>
        ISegmentList ConnectedToStart(Filter filter, String opt);

        /// <summary>
        /// Gets ISegments connected to the start of this segment, having the same properties specified in the criteria.
        /// </summary>
        ISegmentList ConnectedToStart(String filter, String opt);

        /// <summary>
        /// Gets ISegments connected to the end of this segment, having the same properties specified in the criteria.
        /// </summary>
        /// <param name="filter">Unparsed and unevaluated condition.</param>
        ISegmentList ConnectedToEnd(Filter filter, String opt);

        /// <summary>
        /// Gets ISegments connected to the end of this segment, having the same properties specified in the criteria.
        /// </summary>
        ISegmentList ConnectedToEnd(String filter, String opt);

        /// <summary>
        /// Curve of the segment; the named overload picks a specific curve.
        /// </summary>
        ICurve GetCurve();

        ICurve GetCurve(string name);

        /// <summary>
        /// Neighbours from the given collection; the Right and Left forms split them by segment
        /// direction.
        /// </summary>
        IList<IElement> GetNeighborElements(IElementCollection ec);

        IList<IElement> GetNeighborElementsRight(IElementCollection ec);
        IList<IElement> GetNeighborElementsLeft(IElementCollection ec);

        /// <summary>
        /// True for segments that bound a hole inside an element rather than its outer edge.
        /// </summary>
        bool InnerBoundary { get; }

        string ID { get; }

        /// <summary>
        /// The misspelt name is part of the contract; implementers must keep it.
        /// </summary>
        bool IsIntesectedBy(GartaVia.Geometry.Plane plane);

        /// <summary>
        /// Tangent at the start and end, used to chain segments through Previous and Next.
        /// </summary>
        GartaVia.Geometry.Vector3D DirectionAtStart { get; }

        GartaVia.Geometry.Vector3D DirectionAtEnd { get; }

        /// <summary>
        /// The neighbouring segment in the chain.
        /// </summary>
        ISegment Previous { get; }

        ISegment Next { get; }
    }
}
