// Stand-in for Foundation.NSRunLoop (Xamarin.Mac, macOS only): the main run loop of the headless
// host, a queue of actions that the main thread (the one that called NSApplication.Init) runs.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Foundation
{
    public class NSRunLoop : NSObject
    {
        static readonly NSRunLoop main = new NSRunLoop();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        Thread thread;

        NSRunLoop()
        {
        }

        public static NSRunLoop Main
        {
            get { return main; }
        }

        /// <summary>
        /// The thread that runs the loop: the one that called NSApplication.Init, else the first
        /// one that runs the loop.
        /// </summary>
        internal Thread Thread
        {
            get { return thread; }
            set { thread = value; }
        }

        internal bool IsCurrentThread
        {
            get { return thread == null || thread == Thread.CurrentThread; }
        }

        internal void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>
        /// Runs the action on the loop's thread and waits for it; on that thread it runs at once.
        /// An exception thrown by the action is thrown again to the caller.
        /// </summary>
        internal void Send(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }

            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Runs queued actions on the calling thread until the condition holds. The condition is
        /// checked after each action.
        /// </summary>
        internal void RunUntil(Func<bool> done)
        {
            if (thread == null)
            {
                thread = Thread.CurrentThread;
            }

            while (!done())
            {
                Action action = queue.Take();
                action();
            }
        }
    }
}
