namespace Ixsalin.Core
{
    /// <summary>
    /// Provides arithmetic and comparison on values.
    /// </summary>
    /// <typeparam name="T">Type of data.</typeparam>
    public interface IValueMaths<T>
    {
        /// <summary>
        /// Add two values.
        /// </summary>
        T Add(T one, T two);

        /// <summary>
        /// Subtract a value from another.
        /// </summary>
        T Subtract(T value, T toSubtract);

        /// <summary>
        /// Bound a value between a minimum and maximum.
        /// </summary>
        T Bound(T value, T min, T max);

        /// <summary>
        /// Whether two values are equal.
        /// </summary>
        bool AreEqual(T value, T toCompare);

        /// <summary>
        /// Whether a value is less than another.
        /// </summary>
        bool IsLessThan(T value, T toCompare);

        /// <summary>
        /// Whether a value is more than another.
        /// </summary>
        bool IsMoreThan(T value, T toCompare);
    }
}
