/*
 * Cuts the part of a curve that lies between the range limits along the given axis. It then
 * returns that part's single point with the largest Z, as a one-element array.
 */
namespace GartaVia.Geometry
{
    public class HighestPointWithinRangeSelector : ICurvePointSelector
    {
        private readonly Limits _range;
        private readonly Axis _axis;

        public HighestPointWithinRangeSelector(Axis axis, Limits range)
        {
            _range = range;
            _axis = axis;
        }

        public virtual Point3D[] GetPoints(ICurve curve)
        {
            ICurve curvePart = curve.GetCurvePart(_axis, _range.Min, _range.Max);

            // The finally block removes the temporary curve part even when finding the extreme
            // point or the point throws.
            try
            {
                return new Point3D[] { curvePart.GetPoint(curvePart.GetExtremePointMax(Axis.Z)) };
            }
            finally
            {
                curvePart.Remove();
            }
        }
    }
}
