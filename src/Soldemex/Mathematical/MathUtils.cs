namespace Soldemex.Mathematical
{
	using System;
	using System.Collections.Generic;

	/// <summary>Statistics and small numeric helpers.</summary>
	public static class MathUtils
	{
		public static int Max(int a, int b, int c)
		{
			return Math.Max(a, Math.Max(b, c));
		}

		public static double Sum(double[] values)
		{
			double sum = 0.0;
			foreach (double value in values) sum += value;
			return sum;
		}

		/// <summary>The mean; NaN for no values.</summary>
		public static double Average(IEnumerable<double> values)
		{
			double sum = 0.0;
			int count = 0;
			foreach (double value in values)
			{
				sum += value;
				count++;
			}
			return sum / count;
		}

		/// <summary>The population variance: the mean of the squared deviations from the mean.</summary>
		public static double Variance(IEnumerable<double> values)
		{
			double mean = Average(values);
			double sum = 0.0;
			int count = 0;
			foreach (double value in values)
			{
				sum += (value - mean) * (value - mean);
				count++;
			}
			return sum / count;
		}

		/// <summary>The population standard deviation.</summary>
		public static double StandardDeviation(IEnumerable<double> values)
		{
			return Math.Sqrt(Variance(values));
		}
	}
}
