/*
 * Holds the area, centre of gravity, moments of inertia about u and v, product of inertia and unit
 * of a cross section. From these it derives the principal moments and the angle of the principal
 * axis. All values are fixed at construction. The two constructors differ only in taking the
 * centre as a Point2D or as u and v.
 */
using System;
using GartaVia.Geometry;
using Soldemex.Util.Measure;

namespace GartaVia.Steel
{
    /// <summary>
    /// Area, centre of gravity and moments of inertia of a cross section.
    /// </summary>
    public class CrossSectionProperties
    {
        private readonly double _area;

        private readonly Point2D _cg;

        private readonly double _momInertiaU;

        private readonly double _momInertiaV;

        private readonly double _momInertiaUV;

        private readonly Unit _unit;

        public CrossSectionProperties(double area, Point2D cg, double mu, double mv, double muv, Unit unit)
        {
            _area = area;
            _cg = cg;
            _momInertiaU = mu;
            _momInertiaV = mv;
            _momInertiaUV = muv;
            _unit = unit;
        }

        public CrossSectionProperties(double u, double v, double area, double mu, double mv, double muv, Unit unit)
        {
            _area = area;
            _cg = new Point2D(u, v);
            _momInertiaU = mu;
            _momInertiaV = mv;
            _momInertiaUV = muv;
            _unit = unit;
        }

        public double SectionArea
        {
            get
            {
                return _area;
            }
        }

        public Point2D CenterOfGravity
        {
            get
            {
                return _cg;
            }
        }

        public double MomentOfInertiaU
        {
            get
            {
                return _momInertiaU;
            }
        }

        public double MomentOfInertiaV
        {
            get
            {
                return _momInertiaV;
            }
        }

        public double MomentOfInertiaUV
        {
            get
            {
                return _momInertiaUV;
            }
        }

        public double MomentOfInertiaMin
        {
            get
            {
                // The mean of the two moments minus half the root of their squared difference plus
                // four times the squared product; for example, mu 4, mv 2 and muv 0 give 3 − 1 =
                // 2.
                return (_momInertiaU + _momInertiaV) / 2.0 - 0.5 * Math.Sqrt(Math.Pow(_momInertiaV - _momInertiaU, 2.0) + 4.0 * Math.Pow(_momInertiaUV, 2.0));
            }
        }

        public double MomentOfInertiaMax
        {
            get
            {
                // The same root is added instead, so the same numbers give 3 + 1 = 4; Max minus
                // Min always equals that root.
                return (_momInertiaU + _momInertiaV) / 2.0 + 0.5 * Math.Sqrt(Math.Pow(_momInertiaV - _momInertiaU, 2.0) + 4.0 * Math.Pow(_momInertiaUV, 2.0));
            }
        }

        public double AngleOfPrincipalAxis
        {
            get
            {
                // Half of atan(2·muv/(mv − mu)), in radians; for example, mu 4, mv 2 and muv 1
                // give atan(−1)/2 = −π/8. When mv equals mu, the division yields an infinity or
                // NaN, so the angle is ±π/4 or NaN.
                double tan2Angle = 2.0 * _momInertiaUV / (_momInertiaV - _momInertiaU);
                return Math.Atan(tan2Angle) / 2.0;
            }
        }

        public Unit Unit
        {
            get
            {
                return _unit;
            }
        }

        public override string ToString()
        {
            // The product of inertia and the unit are left out of the text.
            return "area: " + _area + ", cg: " + _cg + ", mu: " + _momInertiaU + ", mv: " + _momInertiaV;
        }
    }
}
