/*
 * Runs each calculation in the given array one after another on the calling thread, in array
 * order; Standard exposes one shared instance.
 */
namespace Ixsalin.Core
{
    public class CalculationProcessorStandard : ICalculationProcessor
    {
        public static ICalculationProcessor Standard { get { return standard; } }

        private static CalculationProcessorStandard standard = new CalculationProcessorStandard();

        public void Process(IArray<ICalculation> calculations)
        {
            foreach(var calc in calculations)
                calc.Calculate();
        }
    }
}
