using Ixsalin.Core;

namespace Ixsalin.Image
{
    public interface ITestBenchManager : IArray<ITestBench>
    {
    }
}
