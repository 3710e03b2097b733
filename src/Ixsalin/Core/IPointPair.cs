namespace Ixsalin.Core
{
    /// <summary>
    /// Represents a pair of points.
    /// </summary>
    public interface IPointPair
    {
        /// <summary>
        /// First point.
        /// </summary>
        Point2D One { get; }

        /// <summary>
        /// Second point.
        /// </summary>
        Point2D Two { get; }

        /// <summary>
        /// Distance between the points.
        /// </summary>
        double Distance { get; }
    }
}
