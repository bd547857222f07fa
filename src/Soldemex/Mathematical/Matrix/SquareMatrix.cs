namespace Soldemex.Mathematical.Matrix
{
	using System;

	/// <summary>A square matrix given by its rows.</summary>
	public class SquareMatrix
	{
		private readonly double[][] _rows;

		/// <exception cref="ArgumentException">If a row's length differs from the number of rows.</exception>
		public SquareMatrix(double[][] rows)
		{
			foreach (double[] row in rows)
			{
				if (row.Length != rows.Length) throw new ArgumentException("The matrix is not square");
			}
			_rows = rows;
		}

		/// <summary>The determinant, by Gaussian elimination with partial pivoting.</summary>
		public double Determinant()
		{
			int n = _rows.Length;
			double[][] m = new double[n][];
			for (int i = 0; i < n; i++) m[i] = (double[])_rows[i].Clone();
			double det = 1.0;
			for (int c = 0; c < n; c++)
			{
				int pivot = c;
				for (int r = c + 1; r < n; r++)
				{
					if (Math.Abs(m[r][c]) > Math.Abs(m[pivot][c])) pivot = r;
				}
				if (m[pivot][c] == 0.0) return 0.0;
				if (pivot != c)
				{
					double[] tmp = m[pivot]; m[pivot] = m[c]; m[c] = tmp;
					det = -det;
				}
				det *= m[c][c];
				for (int r = c + 1; r < n; r++)
				{
					double f = m[r][c] / m[c][c];
					for (int k = c; k < n; k++) m[r][k] -= f * m[c][k];
				}
			}
			return det;
		}
	}
}
