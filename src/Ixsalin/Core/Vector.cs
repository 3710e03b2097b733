using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// A column of values, used for image shifts and in least-squares fits.
    /// </summary>
    public class Vector : IVector
    {
        private double[] values;

        public Vector(int size)
        {
            this.values = new double[size];
        }

        public Vector(params double[] values)
        {
            this.values = (double[])values.Clone();
        }

        public static Vector operator -(Vector one, Vector two)
        {
            var result = new Vector(one.Size);
            for (int i = 0; i < one.Size; ++i)
            {
                result[i] = one[i] - two[i];
            }
            return result;
        }

        public int Size
        {
            get { return this.values.Length; }
        }

        public double this[int index]
        {
            get { return this.values[index]; }
            set { this.values[index] = value; }
        }

        /// <summary>
        /// Euclidean length.
        /// </summary>
        public double Magnitude
        {
            get
            {
                double sum = 0;
                foreach (var value in this.values)
                {
                    sum += value * value;
                }
                return Math.Sqrt(sum);
            }
        }
    }
}
