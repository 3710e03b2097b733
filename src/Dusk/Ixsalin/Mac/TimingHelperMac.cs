using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixsalin.Core;
using Xamarin.Forms;

namespace Ixsalin.Mac
{
    /// <summary>
    /// Timing helper driven by the main thread's timer: every cycle it runs the actions queued for
    /// the next cycle, then each repeat whose time has come.
    /// </summary>
    public class TimingHelperMac : ITimingHelperManager
    {
        class RepeatItem
        {
            public Action Action;
            public ITimingRepeat Repeat;
            public DateTime Next;
            public string Name;
        }

        readonly int cycleMS;
        readonly object sync = new object();
        readonly List<RepeatItem> repeats = new List<RepeatItem>();
        readonly ConcurrentQueue<Action> nextCycle = new ConcurrentQueue<Action>();
        bool running;

        public TimingHelperMac(int cycleMS)
        {
            this.cycleMS = cycleMS;
        }

        public DateTime GetTime()
        {
            return DateTime.Now;
        }

        public void Start()
        {
            if (running)
                return;
            running = true;
            Device.StartTimer(TimeSpan.FromMilliseconds(cycleMS), () =>
            {
                if (running)
                    Cycle();
                return running;
            });
        }

        public void Stop()
        {
            running = false;
        }

        public void Remove(Action action)
        {
            lock (sync)
            {
                repeats.RemoveAll(r => r.Action == action);
            }
        }

        public void AddRepeat(Action action, ITimingRepeat repeat, DateTime startTime, string name)
        {
            lock (sync)
            {
                repeats.Add(new RepeatItem { Action = action, Repeat = repeat, Next = startTime, Name = name });
            }
        }

        public void CallNextCycle(Action action)
        {
            nextCycle.Enqueue(action);
        }

        public void CallNextCycle<T>(Action<T> action, T t)
        {
            nextCycle.Enqueue(() => action(t));
        }

        public void CallNextCycle<T1, T2>(Action<T1, T2> action, T1 t1, T2 t2)
        {
            nextCycle.Enqueue(() => action(t1, t2));
        }

        void Cycle()
        {
            // Only the actions queued before this cycle began run now; any they queue wait for the
            // next cycle.
            int count = nextCycle.Count;
            for (int i = 0; i < count && nextCycle.TryDequeue(out Action action); i++)
            {
                action();
            }

            var now = GetTime();
            List<RepeatItem> due = new List<RepeatItem>();
            lock (sync)
            {
                foreach (var item in repeats)
                {
                    if (item.Next <= now)
                    {
                        due.Add(item);
                        var next = item.Repeat.GenerateNext(item.Next);
                        item.Next = next > now ? next : now;
                    }
                }
            }

            foreach (var item in due)
            {
                item.Action();
            }
        }
    }
}
