using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Topology {
    /// <summary>
    /// This interface is presenting an element which is bounded by one or several Topology ISegments.
    /// </summary>
    public interface IElement: ISegmentList
    {
           
        /// <summary>
        /// Gets the area of the IElement.
        /// </summary>
        /// <returns> The area(m_^2).</returns>
        Double Area { get; }

        /// <summary>
        /// Gets the id of the IElement.
        /// </summary>
        /// <returns>The IElement Id(type:int)</returns>
        String ID { get; }
	       
        /// <summary>
        /// Gets the center of gravity for the IElement.
        /// </summary>
        Point3D CenterOfGravity { get; }
	
        /// <summary>
        /// Gets the normal of the IElement.
        /// </summary>
        Vector3D Normal { get; }

        /// <summary>
        /// Elements of the collection that lie inside this element, optionally limited to a plane.
        /// </summary>
        IList<IElement> GetElementsInside(IElementCollection elements);
        IList<IElement> GetElementsInside(IElementCollection elements, Plane p);
        /// <summary>
        /// Filter and options are unparsed strings passed on as given.
        /// </summary>
        IList<ISegment> GetSegmentsInside(String filter, String opt);

        /// <summary>
        /// The element in the collection that contains this one.
        /// </summary>
        IElement GetParentElement(IElementCollection elements);
        GartaVia.Geometry.ISurface GetSurface(String name, String opt);

        GartaVia.Geometry.ISurface Surface { get; }

        GartaVia.Geometry.ICurve GetSectionCurve(GartaVia.Geometry.Plane plane);

        bool Intersects(Plane plane);

        /// <summary>
        /// Integer sign for the boundary orientation.
        /// </summary>
        int DirectionOfBoundary { get; }

        GartaVia.Geometry.ICurve Curve { get; }

        /// <summary>
        /// Position of this element within its collection.
        /// </summary>
        int Index { get; }
    }
}
