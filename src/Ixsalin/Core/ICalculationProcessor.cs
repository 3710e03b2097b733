/*
 * Runs each calculation in the array it is given.
 */
namespace Ixsalin.Core
{
    public interface ICalculationProcessor
    {
        void Process(IArray<ICalculation> calculations);
    }
}
