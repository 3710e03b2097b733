namespace Ixsalin.Core
{
    /// <summary>
    /// Least squares fits of linear models.
    /// </summary>
    public static class LinearLeastSquares
    {
        /// <summary>
        /// Fits y = m * A[i, 0] + c * A[i, 1] through the normal equations of the two columns.
        /// </summary>
        public static void Calculate2D(Matrix a, Vector y, out double m, out double c)
        {
            double s00 = 0, s01 = 0, s11 = 0, t0 = 0, t1 = 0;
            for (int i = 0; i < a.NmrRow; i++)
            {
                double x0 = a[i, 0];
                double x1 = a[i, 1];
                s00 += x0 * x0;
                s01 += x0 * x1;
                s11 += x1 * x1;
                t0 += x0 * y[i];
                t1 += x1 * y[i];
            }
            double det = s00 * s11 - s01 * s01;
            m = (t0 * s11 - t1 * s01) / det;
            c = (s00 * t1 - s01 * t0) / det;
        }
    }
}
