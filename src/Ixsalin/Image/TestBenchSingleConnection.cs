/*
 * Binds one TestBenchHolder to the first bench in the manager's list and clears it when the list
 * is empty. It re-checks on each notification it receives from the manager.
 */
using Ixsalin.Core;

namespace Ixsalin.Image
{
    public class TestBenchSingleConnection : BaseListener, ITestBenchConnection
    {
        private TestBenchHolder testBench;
        private ITestBenchManager testBenchManager;

        public TestBenchSingleConnection(ITestBenchManager testBenchManager)
        {
            this.testBenchManager = testBenchManager;
            testBench = new TestBenchHolder(null);

            AddListen(testBenchManager, OnAssertTestBench, false);
        }

        private void OnAssertTestBench()
        {
            if (testBenchManager.Count == 0)
            {
                testBench.Clear();
                return;
            }
            // Always index 0, so any further benches are ignored.
            testBench.Set(testBenchManager[0]);
        }

        public ITestBench TestBench { get { return testBench; } }
    }
}
