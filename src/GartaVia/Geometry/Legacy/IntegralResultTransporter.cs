/*
 * Holds the results of an integration without changing them: volume, moments, waterplane area and
 * further area values. Of these, it exposes only the volume and a centre of gravity derived from
 * the volume and moments.
 */
namespace GartaVia.Geometry.Legacy
{
    public class IntegralResultTransporter
    {
        private readonly double _volume;
        private readonly double _mx;
        private readonly double _my;
        private readonly double _mz;
        private readonly double _waterPlaneArea;
        private readonly double _ax;
        private readonly double _ay;
        private readonly double _ix;
        private readonly double _iy;

        public IntegralResultTransporter(double volume, double mx, double my, double mz, 
            double waterPlaneArea, double ax, double ay, double ix, double iy)
        {
            _volume = volume;
            _mx = mx;
            _my = my;
            _mz = mz;
            _waterPlaneArea = waterPlaneArea;
            _ax = ax;
            _ay = ay;
            _ix = ix;
            _iy = iy;
        }

        public Point3D CenterOfGravity
        {
            get
            {
                // Each coordinate is a moment divided by the volume. For example, mx = 20 and
                // volume = 4 give xg = 5. A zero volume gives infinities or NaN under double
                // arithmetic instead of an exception.
                double xg = _mx / _volume;
                double yg = _my / _volume;
                double zg = _mz / _volume;

                return Point3D.GetInstance(xg, yg, zg);
            }
        }

        public double Volume
        {
            get { return _volume; }
        }
    }
}
