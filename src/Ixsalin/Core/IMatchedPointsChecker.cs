/*
 * Checks an array of point pairs and returns the result as a bool.
 */
namespace Ixsalin.Core
{
    public interface IMatchedPointsChecker
    {
        bool CheckPoints(IArray<IPointPair> points);
    }
}
