/*
 * Creates calculation processors on demand through Create.
 */
namespace Ixsalin.Core
{
    public interface ICalculationProcessorFactory
    {
        ICalculationProcessor Create();
    }
}
