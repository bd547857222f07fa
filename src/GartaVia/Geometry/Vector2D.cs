using System;

namespace GartaVia.Geometry
{
	/// <summary>
	/// An immutable vector in a two-dimensional (u,v) system.
	/// </summary>
	public class Vector2D
	{
		private readonly double _nu;
		private readonly double _nv;
		
		/// <summary>
		/// The vector from one point to another.
		/// </summary>
		public Vector2D(Point2D from, Point2D to)
		{
			_nu = to.U - from.U;
			_nv = to.V - from.V;
		}
		
		/// <summary>
		/// The vector in the plane normal to the given axis, with u and v on the other two axes in
		/// X, Y, Z order.
		/// </summary>
		public Vector3D To3D(Axis normalAxis)
		{
			switch (normalAxis)
			{
				case Axis.X:
					return new Vector3D(0, _nu, _nv);
				case Axis.Y:
					return new Vector3D(_nu, 0, _nv);
				case Axis.Z:
					return new Vector3D(_nu, _nv, 0);
				default:
					throw new ArgumentException("Undefined axis");
			}
		}
	}
}
