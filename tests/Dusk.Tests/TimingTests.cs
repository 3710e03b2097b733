using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixsalin.Core;
using Xunit;

namespace Dusk.Tests
{
    public class TimingTests
    {
        [Fact]
        public void TheProgramsTimingHelperRunsRepeatsUntilRemovedAndNextCycleCallsOnce()
        {
            DuskProgram program = DuskProgram.Start();
            try
            {
                ITimingHelper timing = program.MainPage.GetType()
                    .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                    .Select(f => f.GetValue(program.MainPage)).OfType<ITimingHelper>().First();
                int repeats = 0;
                int nextCycle = 0;
                Action repeat = () => Interlocked.Increment(ref repeats);

                timing.AddRepeatMS(repeat, 20, "TimingTests");
                timing.CallNextCycle(() => Interlocked.Increment(ref nextCycle));
                DuskProgram.WaitFor(() => repeats >= 3, TimeSpan.FromSeconds(10));

                timing.Remove(repeat);
                int afterRemove = repeats;
                Thread.Sleep(200);
                Assert.InRange(repeats, afterRemove, afterRemove + 1);
                Assert.Equal(1, nextCycle);
            }
            finally
            {
                program.Stop();
            }
        }
    }
}
