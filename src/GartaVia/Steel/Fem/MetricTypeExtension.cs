/*
 * Classifies each MetricType by the element types it applies to and by how its values are ranked,
 * using plain switches over the enum. IsForType and ElementTypesFor use the same three groups:
 * metrics for all element types, triangle-only metrics and quad-only metrics. They answer with a
 * membership test on, or by returning, the matching set held on AbstractMetric. GetSortingMethod
 * marks each listed metric MIN or MAX. A value missing from a switch falls to its default: false,
 * NONE or null.
 */
using System;
using System.Linq;
using C5;

namespace GartaVia.Steel.Fem
{
    public static class MetricTypeExtension
    {
        /// <summary>
        /// True when type is in the set for this metric's group; e.g. TRI_AREA tests membership in
        /// AbstractMetric.TRI_ONLY. Unlisted metrics give false.
        /// </summary>
        public static bool IsForType(this MetricType extensionParam, TypeofElement type)
        {
            switch (extensionParam)
            {                    
                case MetricType.ANGLE:
                case MetricType.MAX_ANGLE:
                case MetricType.MIN_ANGLE:
                case MetricType.SHAPE:
                case MetricType.AREA:
                case MetricType.ASPECT_RATIO:
                case MetricType.SCALED_JACOBIAN:
                case MetricType.WARPING:
                    // The aggregate metrics, the angle metrics and WARPING are tested against the
                    // set for all element types.
                    return AbstractMetric.ALL_TYPES.Contains(type);
                case MetricType.TRI_AREA:
                case MetricType.TRI_ASPECT_RATIO:
                case MetricType.TRI_ASPECT_FROBENIUS:
                case MetricType.TRI_CONDITION:
                case MetricType.TRI_EDGE_RATIO:
                case MetricType.TRI_SCALED_JACOBIAN:
                case MetricType.TRI_RADIUS_RATIO:
                case MetricType.TRI_SHAPE:
                    // Every TRI_ metric, TRI_SHAPE included, is tested against the triangle-only
                    // set.
                    return AbstractMetric.TRI_ONLY.Contains(type);
                case MetricType.QUAD_AREA:
                case MetricType.QUAD_ASPECT_RATIO:
                case MetricType.QUAD_CONDITION:
                case MetricType.QUAD_DISTORTION:
                case MetricType.QUAD_EDGE_RATIO:
                case MetricType.QUAD_JACOBIAN:
                case MetricType.QUAD_SCALED_JACOBIAN:
                case MetricType.QUAD_MAX_EDGE_RATIO:
                case MetricType.QUAD_ODDY:
                case MetricType.QUAD_RADIUS_RATIO:
                case MetricType.QUAD_SHAPE:
                case MetricType.QUAD_SHEAR:
                case MetricType.QUAD_SKEW:
                case MetricType.QUAD_STRETCH:
                    // Every QUAD_ metric is tested against the quad-only set.
                    return AbstractMetric.QUAD_ONLY.Contains(type);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Sorting choice for a metric's values, returned as MIN, MAX or NONE.
        /// </summary>
        public static MetricSortedMethod GetSortingMethod(this MetricType extensionParam)
        {
            switch (extensionParam)
            {
                case MetricType.MIN_ANGLE:
                case MetricType.SHAPE:
                case MetricType.TRI_SHAPE:
                case MetricType.QUAD_SHAPE:
                    // MIN_ANGLE and the shape metrics are marked MIN.
                    return MetricSortedMethod.MIN;
                case MetricType.ANGLE:
                case MetricType.MAX_ANGLE:
                case MetricType.AREA:
                case MetricType.ASPECT_RATIO:
                case MetricType.SCALED_JACOBIAN:
                case MetricType.WARPING:
                case MetricType.TRI_AREA:
                case MetricType.TRI_ASPECT_RATIO:
                case MetricType.TRI_ASPECT_FROBENIUS:
                case MetricType.TRI_CONDITION:
                case MetricType.TRI_EDGE_RATIO:
                case MetricType.TRI_SCALED_JACOBIAN:
                case MetricType.TRI_RADIUS_RATIO:
                case MetricType.QUAD_AREA:
                case MetricType.QUAD_ASPECT_RATIO:
                case MetricType.QUAD_CONDITION:
                case MetricType.QUAD_DISTORTION:
                case MetricType.QUAD_EDGE_RATIO:
                case MetricType.QUAD_JACOBIAN:
                case MetricType.QUAD_SCALED_JACOBIAN:
                case MetricType.QUAD_MAX_EDGE_RATIO:
                case MetricType.QUAD_ODDY:
                case MetricType.QUAD_RADIUS_RATIO:
                case MetricType.QUAD_SHEAR:
                case MetricType.QUAD_SKEW:
                case MetricType.QUAD_STRETCH:
                    // Every listed metric outside the MIN group gets MAX, including MAX_ANGLE,
                    // ANGLE and SCALED_JACOBIAN.
                    return MetricSortedMethod.MAX;
                default:
                    // Values not listed in either group get NONE.
                    return MetricSortedMethod.NONE;
            }
        }
        /// <summary>
        /// Returns the set for the metric's group, using the same grouping as IsForType. An
        /// unlisted metric returns null, so using the result without a null check throws
        /// NullReferenceException for such a value.
        /// </summary>
        public static EnumSet<TypeofElement> ElementTypesFor(this MetricType extensionParam)
        {
            switch (extensionParam)
            {
                case MetricType.ANGLE:
                case MetricType.MAX_ANGLE:
                case MetricType.MIN_ANGLE:
                case MetricType.SHAPE:
                case MetricType.AREA:
                case MetricType.ASPECT_RATIO:
                case MetricType.SCALED_JACOBIAN:
                case MetricType.WARPING:
                    return AbstractMetric.ALL_TYPES;
                    
                case MetricType.TRI_AREA:
                case MetricType.TRI_ASPECT_RATIO:
                case MetricType.TRI_ASPECT_FROBENIUS:
                case MetricType.TRI_CONDITION:
                case MetricType.TRI_EDGE_RATIO:
                case MetricType.TRI_SCALED_JACOBIAN:
                case MetricType.TRI_RADIUS_RATIO:
                case MetricType.TRI_SHAPE:
                    return AbstractMetric.TRI_ONLY;
                case MetricType.QUAD_AREA:
                case MetricType.QUAD_ASPECT_RATIO:
                case MetricType.QUAD_CONDITION:
                case MetricType.QUAD_DISTORTION:
                case MetricType.QUAD_EDGE_RATIO:
                case MetricType.QUAD_JACOBIAN:
                case MetricType.QUAD_SCALED_JACOBIAN:
                case MetricType.QUAD_MAX_EDGE_RATIO:
                case MetricType.QUAD_ODDY:
                case MetricType.QUAD_RADIUS_RATIO:
                case MetricType.QUAD_SHAPE:
                case MetricType.QUAD_SHEAR:
                case MetricType.QUAD_SKEW:
                case MetricType.QUAD_STRETCH:
                    return AbstractMetric.QUAD_ONLY;
                default:
                    return null;
            }
        }
    }
}
