/*
 * Queues every calculation on a ThreadPoolHelper that each processor creates once, then runs the
 * batch. Standard is one shared instance, so every Process call made through it reuses the same
 * helper, which is reset before each batch.
 */
namespace Ixsalin.Core
{
    public class CalculationProcessorThreaded : ICalculationProcessor
    {
        public static ICalculationProcessor Standard { get { return standard; } }

        private static CalculationProcessorThreaded standard = new CalculationProcessorThreaded();

        private ThreadPoolHelper threadPool;

        public CalculationProcessorThreaded()
        {
            threadPool = new ThreadPoolHelper(true, false);
        }

        public void Process(IArray<ICalculation> calculations)
        {
           threadPool.Reset();
            foreach (var calc in calculations)
                threadPool.AddCalculation(calc);
            threadPool.Run();
        }
    }
}
