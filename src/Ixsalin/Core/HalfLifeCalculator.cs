/*
 * Estimates a doubling or halving time from a data set by fitting a straight line to the logarithm
 * of the y values against x.
 */
using System;

namespace Ixsalin.Core
{
    public class HalfLifeCalculator
    {
        public static double Calculate(IDataSet dataSet, bool isPositive, double increment)
        {
            var dataItems = dataSet.Data;
            int nData = dataItems.Count;
            Matrix A = new Matrix(nData, 2);
            Vector y = new Vector(nData);
            double m, c, thalf;
            for (int index = 0; index < nData; ++index)
            {
                var data = dataItems[index];
                A[index, 0] = data.X;
                A[index, 1] = 1; // for the offset.
                // Math.Log returns NaN for negative y and negative infinity for zero, and these
                // values flow into the fit.
                y[index] = Math.Log(data.Y);
            }
            LinearLeastSquares.Calculate2D(A, y, out m, out c);
            // ln(increment)/m is the x distance over which y is multiplied by increment. For
            // example, increment 2 and slope m = -0.1 give -6.93, which is returned as 6.93 when
            // isPositive is false.
            thalf = Math.Log(increment) / m;
            return isPositive ? thalf : -thalf;
        }
    }
}
