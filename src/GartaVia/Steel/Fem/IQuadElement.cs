/*
 * Extends the mesh element contract with quad geometry: a center normal, plus diagonal, corner and
 * principal-axis lists.
 */
using System;
using C5;
using GartaVia.Geometry;

namespace GartaVia.Steel.Fem
{
    /// <summary> Describes a quad element.  </summary>
    public interface IQuadElement:IElement
    {
        Vector3D CenterNormal { get; }

        IList<Vector3D> Diagonals { get; }

        IList<Vector3D> CornerNormals { get; }

        IList<Vector3D> PrincipalAxes { get; }

        IList<Double> CornerAlphas { get; }
    }
}
