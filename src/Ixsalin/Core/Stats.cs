using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Count, range, mean, variance and standard deviation of the data added so far; all zero
    /// while there is none.
    /// </summary>
    public class Stats : IStats
    {
        private double sum;
        private double sumSquares;

        public void AddData(double value)
        {
            Min = Count == 0 ? value : Math.Min(Min, value);
            Max = Count == 0 ? value : Math.Max(Max, value);
            Count++;
            sum += value;
            sumSquares += value * value;
        }

        public int Count { get; private set; }

        public double Min { get; private set; }

        public double Max { get; private set; }

        public double Mean
        {
            get { return Count == 0 ? 0.0 : sum / Count; }
        }

        public double Variance
        {
            get { return Count == 0 ? 0.0 : Math.Max(0.0, sumSquares / Count - Mean * Mean); }
        }

        public double SD
        {
            get { return Math.Sqrt(Variance); }
        }

        public override string ToString()
        {
            return string.Format("{0} {1:f2} {2:f2} [{3:f2},{4:f2}]", Count, Mean, SD, Min, Max);
        }
    }
}
