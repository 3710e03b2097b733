using System;

namespace Ixsalin.Core
{
    /// <summary>
    /// The usual ways of adding a repeat: every cycle of the timing helper, or every given time.
    /// </summary>
    public static class ITimingHelperExtender
    {
        public static void AddRepeat(this ITimingHelper timing, Action action, string name)
        {
            timing.AddRepeat(action, TimingRepeatEveryCycle.Instance, timing.GetTime(), name);
        }

        public static void AddRepeatMS(this ITimingHelper timing, Action action, int ms, string name)
        {
            timing.AddRepeat(action, TimeSpan.FromMilliseconds(ms), timing.GetTime(), name);
        }

        public static void AddRepeat(this ITimingHelper timing, Action action, TimeSpan repeatTime, DateTime startTime, string name)
        {
            timing.AddRepeat(action, new TimingRepeatInterval(repeatTime), startTime, name);
        }

        private class TimingRepeatEveryCycle : ITimingRepeat
        {
            public static readonly TimingRepeatEveryCycle Instance = new TimingRepeatEveryCycle();

            public DateTime GenerateNext(DateTime current)
            {
                return current;
            }
        }

        private class TimingRepeatInterval : ITimingRepeat
        {
            private readonly TimeSpan interval;

            public TimingRepeatInterval(TimeSpan interval)
            {
                this.interval = interval;
            }

            public DateTime GenerateNext(DateTime current)
            {
                return current + interval;
            }
        }
    }
}
