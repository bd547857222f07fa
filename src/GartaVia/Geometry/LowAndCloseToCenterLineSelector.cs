/*
 * Picks a single point on a curve: the lowest one by Z, and among points whose Z lies within the
 * tolerance of the current lowest, the one with the smallest absolute Y. The winning point's
 * 1-based index becomes the parameter on branch 1 that is passed to curve.GetPoint.
 */
using System;

using C5;

namespace GartaVia.Geometry
{
	public class LowAndCloseToCenterLineSelector:ICurvePointSelector
	{
		private double _tolerance;
		
		public LowAndCloseToCenterLineSelector(double tolerance)
		{
			this._tolerance = tolerance;
		}
		
		public virtual Point3D[] GetPoints(ICurve curve)
		{
			if (curve == null)
				throw new System.ArgumentException("Curve is null");
			
			double bestParameter = 0;
			Axis heightAxis = Axis.Z;
			Axis otherAxis = Axis.Y;
			Point3D[] points = curve.Points;
			double h = Double.PositiveInfinity;
			// The curve must have at least one point. The starting Y is infinite with the sign of
			// the first point's Y, so any finite Y is closer.
			double o = (points[0].GetCoordinate(otherAxis) > 0)?Double.PositiveInfinity:Double.NegativeInfinity;
			for (int i = 0; i < points.Length; i++)
			{
				// The first point never takes this branch, because h starts at infinity. Example
				// with tolerance 0.05 and points (Y, Z) = (2, 0), (0.5, 0.01), (3, -1): the
				// indexes chosen go 1, then 2 as a near tie with smaller |Y|, then 3 as strictly
				// lower.
				if (Math.Abs(GetAxisCoordinate(points[i], heightAxis) - h) < _tolerance)
				{
					double val = GetAxisCoordinate(points[i], otherAxis);
					if (Math.Abs(val) < Math.Abs(o))
					{
						h = GetAxisCoordinate(points[i], heightAxis);
						o = val;
						// Stored as i + 1 because the curve parameter used here counts points from
						// 1.
						bestParameter = i + 1;
					}
				}
				else if (GetAxisCoordinate(points[i], heightAxis) < h)
				{
					h  = GetAxisCoordinate(points[i], heightAxis);
					o = GetAxisCoordinate(points[i], otherAxis);
					bestParameter = i + 1;
				}
			}
			
			return new Point3D[]{curve.GetPoint(new PointParameter(1, bestParameter))};
		}
		private double GetAxisCoordinate(Point3D p, Axis axis)
		{
			if (axis == Axis.X)
				return p.X;
			else if (axis == Axis.Y)
				return p.Y;
			else
				return p.Z;
		}
	}
}
