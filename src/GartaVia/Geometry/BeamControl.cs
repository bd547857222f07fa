/*
 * Collects eight numeric settings, each with a default value and a write-only setter, and hands
 * them out only as a ten-element double array in a fixed order through ControlValues. No setter
 * checks its value, so any double, including zero, negative or NaN, goes into the array unchanged.
 */
using GartaVia.Geometry.Legacy;

namespace GartaVia.Geometry
{
    public class BeamControl
    {
        private double _spacing;
        private double _tol;
        private double _length;
        private double _fraction;
        private double _angle1;
        private double _angle2;
        private double _dheight;
        private double _dangle;

        /// <summary>
        /// These defaults are what ControlValues returns for any setting the caller never assigns.
        /// </summary>
        public BeamControl()
        {
            _dangle = 1;
            _dheight = 0.05;
            _angle2 = 5;
            _angle1 = 5;
            _fraction = 0.25;
            _length = 1;
            _tol = 0.5;
            _spacing = 0.5;
        }

        public double Angle1
        {
            set { _angle1 = value; }
        }

        public double Angle2
        {
            set { _angle2 = value; }
        }

        public double AngleDerivative
        {
            set { _dangle = value; }
        }

        public double HeightDerivative
        {
            set { _dheight = value; }
        }

        public double Fraction
        {
            set { _fraction = value; }
        }

        public double Length
        {
            set { _length = value; }
        }

        public double PointSpacing
        {
            set { _spacing = value; }
        }

        public double Tolerance
        {
            set { _tol = value; }
        }

        /// <summary>
        /// A new array is built on every get, so changing it does not affect this object. Indices 4
        /// and 5 are always zero and no field backs them. With the defaults the result is {0.5,
        /// 0.5, 1, 0.25, 0, 0, 5, 5, 0.05, 1}.
        /// </summary>
        public double[] ControlValues
        {
            get
            { 
                return new double[] { 
                    _spacing, 
                    _tol,
                    _length,
                    _fraction,
                    0,
                    0,
                    _angle1,
                    _angle2,
                    _dheight,
                    _dangle
                };
            }
        }
    }
}
