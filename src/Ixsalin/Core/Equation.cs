using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// Small numeric helpers shared by the whole program.
    /// </summary>
    public static class Equation
    {
        public static int ClosestInt(this double value)
        {
            return (int)Math.Round(value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// True when the two values are no further apart than the tolerance.
        /// </summary>
        public static bool AreEqual(this double one, double two, double tolerance)
        {
            return Compare(one, two, tolerance) == InEquality.Equal;
        }

        /// <summary>
        /// True when min &lt;= value &lt;= max.
        /// </summary>
        public static bool IsWithinBounds(this double value, double min, double max)
        {
            return value >= min && value <= max;
        }

        public static bool IsWithinBounds(this int value, int min, int max)
        {
            return value >= min && value <= max;
        }

        public static ushort ClosestUShort(double value)
        {
            return (ushort)Bound(Math.Round(value, MidpointRounding.AwayFromZero), ushort.MinValue, ushort.MaxValue);
        }

        /// <summary>
        /// Equal when the two values are no further apart than the tolerance.
        /// </summary>
        public static InEquality Compare(double one, double two, double tolerance = 0.0)
        {
            if (Math.Abs(one - two) <= tolerance)
            {
                return InEquality.Equal;
            }
            return one < two ? InEquality.LessThan : InEquality.MoreThan;
        }

        public static double Pythag(double a, double b)
        {
            return Math.Sqrt(a * a + b * b);
        }

        public static double Pythag(double a, double b, double c)
        {
            return Math.Sqrt(a * a + b * b + c * c);
        }

        /// <summary>
        /// The other side of a right-angled triangle, from the hypotenuse and the cosine of the
        /// angle beside the known side.
        /// </summary>
        public static double InvPythag(double hypotenuse, double cosAngle)
        {
            return hypotenuse * Math.Sqrt(Math.Max(0.0, 1.0 - cosAngle * cosAngle));
        }

        public static double Bound(double value, double min, double max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static int Bound(int value, int min, int max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static double BoundLow(double value, double min)
        {
            return value < min ? min : value;
        }

        public static int BoundLow(int value, int min)
        {
            return value < min ? min : value;
        }

        public static double BoundHigh(double value, double max)
        {
            return value > max ? max : value;
        }

        public static int BoundHigh(int value, int max)
        {
            return value > max ? max : value;
        }

        public static double Max(double one, double two)
        {
            return one > two ? one : two;
        }

        public static int Max(int one, int two)
        {
            return one > two ? one : two;
        }

        public static double Mid(double one, double two)
        {
            return (one + two) / 2.0;
        }

        /// <summary>
        /// The power of the curve (x / range)^power that passes through half height at x = gray.
        /// </summary>
        public static double CalculatePowerValue(double gray, double range)
        {
            return Math.Log(0.5) / Math.Log(gray / range);
        }

        /// <summary>
        /// The x at which the curve (x / range)^power reaches the given fraction of its height.
        /// </summary>
        public static double GetFractionOfPowerCurve(double power, double range, double fraction)
        {
            return range * Math.Pow(fraction, 1.0 / power);
        }
    }
}
