using System;
using C5;
using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Steel {
    /// <summary>  Graphical representation of an stiffener/opening </summary>
    public interface ITrace : ICurve {
        /// <summary>
        /// Owning main object of the stiffener or opening this trace draws.
        /// </summary>
        IMainObject MainObject { get; }

        /// <summary>
        /// Gets the trace name
        /// </summary>
        /// <returns>Trace name.</returns>
        String Name { get; }

        /// <summary>
        /// Returns if the trace belongs to a plane with the same coordinate in all points.
        /// Any intersection with the trace will then solely contain the same point, not an
        /// line or a curve which sometimes happens for non-planar traces.
        /// </summary>
        Boolean ConstantCoordinate { get; }


        /// <summary>
        /// Returns the axis of the plane for the constant coordinate (see ConstantCoordinate)
        /// Returns "NONE" if there is no constant coordinate.
        /// </summary>
        String ConstantCoordinateAxis { get; }

        /// <summary>
        /// Returns the value of the constant coordinate (see ConstantCoordinate)
        /// </summary>
        Double ConstantCoordinateValue { get; }

    }
}
