using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// The arithmetic that the smart ranges need, for each value type they are made with.
    /// </summary>
    public static class ValueMaths
    {
        public static IValueMaths<int> Int { get; } = new ComparableMaths<int>((a, b) => a + b, (a, b) => a - b);

        public static IValueMaths<double> Double { get; } = new ComparableMaths<double>((a, b) => a + b, (a, b) => a - b);

        public static IValueMaths<float> Float { get; } = new ComparableMaths<float>((a, b) => a + b, (a, b) => a - b);

        public static IValueMaths<TimeSpan> TimeSpan { get; } = new ComparableMaths<TimeSpan>((a, b) => a + b, (a, b) => a - b);

        private class ComparableMaths<T> : IValueMaths<T> where T : IComparable<T>
        {
            private readonly Func<T, T, T> add;
            private readonly Func<T, T, T> subtract;

            public ComparableMaths(Func<T, T, T> add, Func<T, T, T> subtract)
            {
                this.add = add;
                this.subtract = subtract;
            }

            public T Add(T one, T two)
            {
                return add(one, two);
            }

            public T Subtract(T value, T toSubtract)
            {
                return subtract(value, toSubtract);
            }

            /// <summary>
            /// Min wins over max, so a range whose limits cross still gives one steady value.
            /// </summary>
            public T Bound(T value, T min, T max)
            {
                if (IsMoreThan(value, max))
                {
                    value = max;
                }
                if (IsLessThan(value, min))
                {
                    value = min;
                }
                return value;
            }

            public bool AreEqual(T value, T toCompare)
            {
                return value.CompareTo(toCompare) == 0;
            }

            public bool IsLessThan(T value, T toCompare)
            {
                return value.CompareTo(toCompare) < 0;
            }

            public bool IsMoreThan(T value, T toCompare)
            {
                return value.CompareTo(toCompare) > 0;
            }
        }
    }
}
