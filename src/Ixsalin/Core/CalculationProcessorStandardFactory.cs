/*
 * A factory whose Create returns a new sequential processor on each call; App holds one separate
 * shared processor, not a factory.
 */
namespace Ixsalin.Core
{
    public class CalculationProcessorStandardFactory : ICalculationProcessorFactory
    {
        public static ICalculationProcessor App { get { return app; } }

        static CalculationProcessorStandard app = new CalculationProcessorStandard();

        public ICalculationProcessor Create()
        {
            return new CalculationProcessorStandard();
        }
    }
}
