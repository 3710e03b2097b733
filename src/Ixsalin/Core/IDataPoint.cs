/*
 * One data point made of X and Y doubles.
 */
namespace Ixsalin.Core
{
    public interface IDataPoint
    {
        double X { get; }
        double Y { get; }
    }
}
