namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a vector of values.
    /// </summary>
    public interface IVector
    {
        /// <summary>
        /// Size of the vector.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Value at the index.
        /// </summary>
        double this[int index] { get; }
    }
}
