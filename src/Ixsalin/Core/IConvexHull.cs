/*
 * Convex hull as its own points plus a separate array of internal points.
 */
namespace Ixsalin.Core
{
    public interface IConvexHull
    {
        IArray<Point2D> Points { get; }
        IArray<Point2D> InternalPoints { get; }
    }
}
