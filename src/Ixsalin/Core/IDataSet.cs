/*
 * Updatable collection of data points for plotting or analysis.
 */
namespace Ixsalin.Core
{
    public interface IDataSet : ISimpleUpdatable
    {
        IArray<IDataPoint> Data { get; }
    }
}
