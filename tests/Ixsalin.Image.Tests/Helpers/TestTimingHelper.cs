using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Ixsalin.Core;

namespace Ixsalin.Image.Tests
{
    /// <summary>
    /// Timing helper whose cycles the test runs: each cycle runs the actions queued for it, then
    /// every repeat whose time has come.
    /// </summary>
    public class TestTimingHelper : ITimingHelper
    {
        private class Repeat
        {
            public Action Action;
            public ITimingRepeat Timing;
            public DateTime Next;
        }

        private readonly List<Repeat> repeats = new List<Repeat>();
        private readonly Queue<Action> nextCycle = new Queue<Action>();
        private readonly object sync = new object();

        public DateTime GetTime()
        {
            return DateTime.Now;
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
                repeats.RemoveAll(r => r.Action == action);
                repeats.Add(new Repeat { Action = action, Timing = repeat, Next = startTime });
            }
        }

        public void CallNextCycle(Action action)
        {
            lock (sync)
            {
                nextCycle.Enqueue(action);
            }
        }

        public void CallNextCycle<T>(Action<T> action, T t)
        {
            CallNextCycle(() => action(t));
        }

        public void CallNextCycle<T1, T2>(Action<T1, T2> action, T1 t1, T2 t2)
        {
            CallNextCycle(() => action(t1, t2));
        }

        public void Cycle()
        {
            List<Action> due = new List<Action>();
            DateTime now = GetTime();
            lock (sync)
            {
                due.AddRange(nextCycle);
                nextCycle.Clear();
                foreach (Repeat r in repeats)
                {
                    if (r.Next <= now)
                    {
                        due.Add(r.Action);
                        DateTime next = r.Timing.GenerateNext(r.Next);
                        r.Next = next > now ? next : now;
                    }
                }
            }
            foreach (Action a in due)
            {
                a();
            }
        }

        /// <summary>
        /// Runs cycles every few milliseconds until the condition holds or the time runs out.
        /// </summary>
        public bool CycleUntil(Func<bool> done, int timeoutMS = 5000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                if (sw.ElapsedMilliseconds > timeoutMS)
                {
                    return false;
                }
                Cycle();
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
