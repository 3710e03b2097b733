namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a point in 3D space.
    /// </summary>
    public interface IPoint3D
    {
        /// <summary>
        /// X coordinate.
        /// </summary>
        double X { get; }

        /// <summary>
        /// Y coordinate.
        /// </summary>
        double Y { get; }

        /// <summary>
        /// Z coordinate.
        /// </summary>
        double Z { get; }

        /// <summary>
        /// Dot product with another point.
        /// </summary>
        double DotProduct(IPoint3D two);

        /// <summary>
        /// Cross product with another point.
        /// </summary>
        IPoint3D CrossProduct(IPoint3D two);
    }
}
