using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// A column of numbers, such as a 2D shift (x, y).
    /// </summary>
    public class Vector
    {
        private readonly double[] values;

        public Vector(int size)
        {
            values = new double[size];
        }

        public Vector(params double[] values)
        {
            this.values = values;
        }

        public int Size { get { return values.Length; } }

        public double this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public double Magnitude
        {
            get
            {
                double sum = 0.0;
                foreach (double value in values)
                {
                    sum += value * value;
                }
                return Math.Sqrt(sum);
            }
        }
    }
}
