/*
 * Runs actions on a timing helper and builds handlers that share it. BaseTimeListener holds an
 * optional ITimingHelper. Each AddRepeat overload registers an action with that helper and passes
 * a TimingItem to AddListen; the TimingItem's Shutdown removes the action again. If no helper was
 * given, every AddRepeat overload returns without registering anything. BaseCommandThread creates
 * a CommandListThread in its constructor and shuts it down in DoShutdown. It wraps smart handlers
 * and actions so their work goes through that command list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Ixsalin.Core
{
    /// <summary>
    /// Base class for listening to timestream
    /// </summary>
    public class BaseTimeListener : BaseSimpleUpdatable
    {
        /// <summary>
        /// May be null. Null makes every AddRepeat overload a no-op, and null is passed as-is to
        /// the handlers created below.
        /// </summary>
        ITimingHelper timing;
        protected BaseTimeListener(ITimingHelper timing = null)
        {
            this.timing = timing;
        }

        /// <summary>
        /// Links one registration on the timing helper to the listener list. Each constructor
        /// registers the action at once, and Shutdown removes it by the same delegate.
        /// </summary>
        private class TimingItem : IListenerItem
        {
            ITimingHelper timing;
            Action action;

            public TimingItem(ITimingHelper timing, Action action, string name)
            {
                this.timing = timing;
                this.action = action;
                timing.AddRepeat(action, name);
            }

            public TimingItem(ITimingHelper timing, Action action, string name, int ms)
            {
                this.timing = timing;
                this.action = action;
                timing.AddRepeatMS(action, ms, name);
            }

            public TimingItem(ITimingHelper timing, Action action, string name, TimeSpan repeatTime, DateTime startTime)
            {
                this.timing = timing;
                this.action = action;
                timing.AddRepeat(action, repeatTime, startTime, name);
            }

            public TimingItem(ITimingHelper timing, Action action, string name, ITimingRepeat repeat, DateTime startTime)
            {
                this.timing = timing;
                this.action = action;
                timing.AddRepeat(action, repeat, startTime, name);
            }

            public void Shutdown()
            {
                timing.Remove(action);
            }
        }

        /// <summary>
        /// Without a helper, nothing is registered and no error is raised.
        /// </summary>
        protected void AddRepeat(Action action, string name)
        {
            if (timing == null)
            {
                return;
            }
            AddListen(new TimingItem(timing, action, name));
        }

        protected void AddRepeat(Action action, string name, int ms)
        {
            if (timing == null)
            {
                return;
            }
            AddListen(new TimingItem(timing, action, name, ms));
        }

        protected void AddRepeat(Action action, string name, TimeSpan time)
        {
            if (timing == null)
            {
                return;
            }
            // TotalMilliseconds goes through Equation.ClosestInt to become the int for the
            // millisecond overload; for example, 1.5 s has a TotalMilliseconds of 1500.
            AddListen(new TimingItem(timing, action, name, Equation.ClosestInt(time.TotalMilliseconds)));
        }

        protected void AddRepeat(Action action, string name, TimeSpan repeatTime, DateTime startTime)
        {
            if (timing == null)
            {
                return;
            }
            AddListen(new TimingItem(timing, action, name, repeatTime, startTime));
        }

        protected void AddRepeat(Action action, string name, ITimingRepeat repeat, DateTime startTime)
        {
            if (timing == null)
            {
                return;
            }
            AddListen(new TimingItem(timing, action, name, repeat, startTime));
        }

        #region Add Smart Handler
        /// <summary>
        /// Each overload creates the handler with this listener's timing helper, which may be null.
        /// It then attaches the handler through AddChild and records it in clearableHandlers.
        /// </summary>
        public ISetableSmartHandler<T> CreateThreadSafeSmartHandler<T>(T t)
        {
            var handler = clearableHandlers.Add(AddChild(new ThreadSafeSmartHandler<T>(timing, t)), true);
            return handler;
        }

        public ISetableSmartHandler<T> CreateThreadSafeSmartHandler<T>(T t, Action action)
        {
            var handler = clearableHandlers.Add(AddChild(new ThreadSafeSmartHandler<T>(timing, t)), true);
            // Hooks action to the handler's parameterless update.
            AddListen((ISimpleUpdatable)handler, action, false);
            return handler;
        }

        public ISetableSmartHandler<T> CreateThreadSafeSmartHandler<T>(T t, Action<T> action)
        {
            var handler = clearableHandlers.Add(AddChild(new ThreadSafeSmartHandler<T>(timing, t)), true);
            // Here the handler is hooked as ISmartHandler<T>, so action receives the value.
            AddListen<T>((ISmartHandler<T>)handler, action, false);
            return handler;
        }
        #endregion

        /// <summary>
        /// Exposes the possibly-null helper to subclasses, which pass it to the wrappers they
        /// create.
        /// </summary>
        protected ITimingHelper Timing { get { return timing; } }
    }

    /// <summary>
    /// Base listener that uses a command list to solve all the updates sequentially
    /// </summary>
    public class BaseCommandThread : BaseTimeListener
    {
        /// <summary>
        /// Created once per instance and shared by every wrapper below and by AddStandardCommand.
        /// </summary>
        CommandListThread commandThread;

        protected BaseCommandThread(ITimingHelper timingHelper)
            : base(timingHelper)
        {
            commandThread = new CommandListThread("BaseCommandThread");
        }

        /// <summary>
        /// Stops the command list shared by the wrappers and by AddStandardCommand.
        /// </summary>
        protected override void DoShutdown()
        {
            commandThread.Shutdown();
        }

        /// <summary>
        /// Wraps an existing handler so it is driven through the shared command list. Callers
        /// should keep the returned wrapper, which is also the one attached as a child.
        /// </summary>
        protected ISmartHandler<T> CreateCommandListSmartHandler<T>(ISmartHandler<T> handler)
        {
            return AddChild(new CommandThreadSmartHandler<T>(Timing, commandThread, handler));
        }

        protected ISetableSmartHandler<T> CreateCommandListSetableSmartHandler<T>(ISetableSmartHandler<T> handler)
        {
            return AddChild(new CommandThreadSetableSmartHandler<T>(Timing, commandThread, handler));
        }

        protected ISmartAction CreateCommandListSmartAction(ISmartAction action)
        {
            return AddChild(new CommandThreadSmartAction(Timing, commandThread, action));
        }

        /// <summary>
        /// Queues action on the shared command list, wrapped in a StandardCommandThreadCommand.
        /// </summary>
        protected void AddStandardCommand(Action action)
        {
            commandThread.AddComamnd(new StandardCommandThreadCommand(action));
        }
    }
}
