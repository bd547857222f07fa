/*
 * Orders points in a plane by their angle around a section centre, measured from the direction
 * straight down (0, 0, -1). Points that are both nearly in line with that vertical, as tested by
 * the sine of the angle, are ordered by Z instead.
 */
using System;
using C5;
using System.Collections.Generic;

namespace GartaVia.Geometry
{
	
	/// <summary>
	/// Compares two points assuming that they are in the same plane.
	/// </summary>
	public class PointComparator : IComparer<Point3D>
	{
		
		private const double TOLERANCE = 0.08726646259971647;
		
		private readonly Point3D _sectionCG;
		private readonly Vector3D _comparisonVector;
		
		public PointComparator(Point3D sectionCG)
		{
			_sectionCG = sectionCG;
			Point3D staticPoint = _sectionCG.GetTranslatedPoint(0, 0, -1);
			// Unit vector from the centre to the point one unit below it, so every angle is
			// measured from straight down.
			_comparisonVector = Vector3D.GetInstance(_sectionCG, staticPoint);
		}
		
		public virtual int Compare(Point3D o1, Point3D o2)
		{
			Vector3D v1 = Vector3D.GetInstance(_sectionCG, o1);
			Vector3D v2 = Vector3D.GetInstance(_sectionCG, o2);
			
			double deg1 = Math.Abs(_comparisonVector.Angle(v1));
			double deg2 = Math.Abs(_comparisonVector.Angle(v2));
			
			// A small sine means the angle is near 0 or near pi, that is, close to the vertical
			// line through the centre. When both points qualify, their Z values decide the order.
			if ((Math.Sin(deg1) < TOLERANCE) && (Math.Sin(deg2) < TOLERANCE))
			{
				return o1.Z.CompareTo(o2.Z);
			}
			return deg1.CompareTo(deg2);
		}
	}
}
