namespace Ixsalin.Image
{
    public interface ITestBenchConnection
    {
    }
}
