using C5;
using GartaVia.Geometry;

namespace Soldemex.Legacy.NativeAccess
{
	/// <summary>
	/// MA extension class
	/// </summary>
	public class MAExt
	{
		private MAExt()
		{
		}

		/// <summary>
		/// calculates a circle fit for a polyline on a plane.
		/// </summary>
		/// <returns>circle parameters or <code>null</code> if the fit was not possible</returns>
		public static Circle FitCircle(Point2D[] points, Circle initialGuess)
		{
			// initialGuess must not be null, because its fields are read directly.
			double x = initialGuess.X;
			double y = initialGuess.Y;
			double r = initialGuess.Radius;

			double[] u = new double[points.Length];
			double[] v = new double[points.Length];

			for (int i = 0; i < points.Length; i++)
			{
				Point2D pt = points[i];
				u[i] = pt.U;
				v[i] = pt.V;
			}
			// values to be fetched
			double[] xNew, yNew, rNew;
			int[] status;

			double[] xOut = new double[1];
			xNew = xOut;
			double[] yOut = new double[1];
			yNew = yOut;
			double[] rOut = new double[1];
			rNew = rOut;
			int[] intStatus = new int[1];
			status = intStatus;

			MAWrapper.FitCircleToPolyLine(u, v, u.Length, x, y, r, xNew, yNew, rNew, status);

			// Any nonzero status means the fit failed, and null is returned.
			if (status[0] != 0) return null;

			return Circle.GetInstance(xNew[0], yNew[0], rNew[0]);
		}
	}
}
