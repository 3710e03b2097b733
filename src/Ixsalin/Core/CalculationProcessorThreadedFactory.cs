/*
 * A factory whose Create returns a new threaded processor, each with its own ThreadPoolHelper; App
 * is a single shared factory instance.
 */
namespace Ixsalin.Core
{
    public class CalculationProcessorThreadedFactory : ICalculationProcessorFactory
    {
        public static ICalculationProcessorFactory App { get { return app; } }

        static CalculationProcessorThreadedFactory app = new CalculationProcessorThreadedFactory();

        public ICalculationProcessor Create()
        {
            return new CalculationProcessorThreaded();
        }
    }
}
