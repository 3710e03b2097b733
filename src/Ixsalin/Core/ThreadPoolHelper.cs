/*
 * Collects calculations, then Run executes them all and returns only after every one has finished.
 * Each calculation is paired with its own ManualResetEvent, which it signals whether or not it
 * threw. Run either executes the calculations one by one on the calling thread or queues them on
 * the .NET thread pool and waits on every event. Exceptions are caught per calculation and written
 * to CrashReporter after the work completes; they are not rethrown.
 */
using System;
using System.Threading;

namespace Ixsalin.Core
{
    public class ThreadPoolHelper
    {
        /// <summary>
        /// Wraps one calculation so that a thrown exception is stored rather than propagated. The
        /// paired event is set after the try/catch, so a waiting Run is released even when the
        /// calculation fails.
        /// </summary>
        class Calculation
        {
            ICalculation calc;
            ManualResetEvent mre;
            Exception exception;

            public Calculation(ICalculation calc, ManualResetEvent mre)
            {
                this.calc = calc;
                this.mre = mre;
                exception = null;
            }

            public void Calculate(Object threadContext)
            {
                try
                {
                    calc.Calculate();
                }
                catch(Exception x)
                {
                    exception = x;
                }

                mre.Set();
            }

            public bool HasException
            {
                get { return exception != null; }
            }

            public Exception Exception
            {
                get { return exception; }
            }
        }

        bool ignoreProcessorCount;
        bool runThreaded;
        SimpleArray<ManualResetEvent> events;
        SimpleArray<Calculation> calcs;

        public ThreadPoolHelper(bool runThreaded, bool ignoreProcessorCount)
        {
            this.runThreaded = runThreaded;
            this.ignoreProcessorCount = ignoreProcessorCount;

            events = new SimpleArray<ManualResetEvent>();
            calcs = new SimpleArray<Calculation>();
        }

        /// <summary>
        /// Clears the collected calculations so the next Run starts from an empty set.
        /// </summary>
        public void Reset()
        {
            events.Clear();
            calcs.Clear();
        }

        public ICalculation AddCalculation(ICalculation calc)
        {
            return AddCalculation<ICalculation>(calc);
        }

        /// <summary>
        /// Each calculation gets a new unsignalled event. The caller's object is returned, so
        /// results can be read from it after Run.
        /// </summary>
        public T AddCalculation<T>(T calc) where T:ICalculation
        {
            var mre = events.Add(new ManualResetEvent(false), true);
            calcs.Add(new Calculation(calc, mre), true);

            return calc;
        }

        /// <summary>
        /// The BasicCalculation serves both as the queued calculation and as the result handle
        /// returned to the caller.
        /// </summary>
        public IThreadPoolResult<T> AddFunction<T>(Func<T> function)
        {
            var result = new BasicCalculation<T>(function);
            AddCalculation(result);
            return result;
        }

        /// <summary>
        /// With no calculations, this returns at once without touching the thread pool.
        /// </summary>
        public void Run()
        {
            int count = calcs.Count;

            if (count == 0)
            {
                return;
            }

            // Events are reset first so that signals left over from an earlier Run do not satisfy
            // this run's waits.
            foreach (ManualResetEvent mre in events)
            {
                mre.Reset();
            }
            
            // Unless ignoreProcessorCount is set, a single processor, a single calculation or
            // runThreaded false all mean sequential execution on this thread. With
            // ignoreProcessorCount true, the pool is always used, even when runThreaded is false.
            if (!ignoreProcessorCount)
            {
                if(ProcessorHelper.NmrProcessor == 1 || count==1 || !runThreaded)
                {
                    foreach (Calculation calc in calcs)
                    {
                        calc.Calculate(null);

                        if (calc.HasException)
                        {
                            CrashReporter.WriteException($"ThreadPoolHelper",calc.Exception);
                        }
                    }

                    return;
                }
            }

            foreach(Calculation calc in calcs)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(calc.Calculate));
            }

            // Waits on every event in turn, so Run blocks until all queued calculations have
            // signalled.
            foreach (ManualResetEvent mre in events)
            {
                mre.WaitOne();
            }

            // Exceptions are reported only after all work is done, one CrashReporter entry per
            // failed calculation.
            foreach (Calculation calc in calcs)
            {
                if (calc.HasException)
                {
                    CrashReporter.WriteException($"ThreadPoolHelper",calc.Exception);
                }
            }
        }
    }
}
