using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem
{
    /// <summary> Describes the types of metrics used to mesh
    /// <p> The numbers ordering corresponds as defined in Napkin tutorial.
    /// </summary>
    public enum  MetricType {
    
        // Angle metrics:
        // MIN/MAX metric works for TRIs and QUADs
        ANGLE/* IElement Angle*/, MAX_ANGLE, MIN_ANGLE,
        
        // Shape metrics:
        SHAPE, AREA, ASPECT_RATIO, SCALED_JACOBIAN, WARPING,

        // Triangle metrics:
        TRI_AREA, TRI_ASPECT_RATIO, TRI_ASPECT_FROBENIUS, TRI_CONDITION,
        /// <summary>
        /// Triangle-only metrics go up to TRI_SHAPE; a QUAD member must not be applied to a TRI
        /// element.
        /// </summary>
        TRI_EDGE_RATIO, TRI_SCALED_JACOBIAN, TRI_RADIUS_RATIO, TRI_SHAPE,
        // QUAD MetricTypes
        QUAD_AREA, QUAD_ASPECT_RATIO, QUAD_CONDITION, QUAD_DISTORTION, QUAD_EDGE_RATIO,
        /// <summary>
        /// Quad-only metrics.
        /// </summary>
        QUAD_JACOBIAN, QUAD_SCALED_JACOBIAN,
        QUAD_MAX_EDGE_RATIO, QUAD_ODDY, QUAD_RADIUS_RATIO, QUAD_SHAPE, QUAD_SHEAR, QUAD_SKEW, QUAD_STRETCH
    }

    /// <summary>
    /// Result of comparing a metric value against the allowable and warning limits.
    /// </summary>
    public enum MetricStatus { OK, WARNING, FAILED }

    /// <summary>
    /// Which end of a metric counts as worse when sorting; NONE leaves the order as it is.
    /// </summary>
    public enum MetricSortedMethod { MAX, MIN, NONE }

    /// <summary> Describes an IMetric.  </summary>
    public interface IMetric {

        /// <summary> The value of the metric.  </summary>
        ///   <value>  the value of the metric.  </value>
        double Value(IElement e);

        /// <summary> The MetricType.  </summary>
        MetricType Type { get; }

        /// <summary>
        /// Orders elements by this metric's value.
        /// </summary>
        System.Collections.Generic.IComparer<IElement> Comparator { get; }

        /// <summary>
        /// FAILED is for values outside the allowable limits and WARNING for values outside only
        /// the warning limits.
        /// </summary>
        MetricStatus GetStatus(IElement e, Limits allowable, Limits warning);
    }
}
