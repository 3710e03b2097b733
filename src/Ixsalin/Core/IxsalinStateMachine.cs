/*
 * Runs a polled state machine. The constructor registers Cycle as a repeating task with the timing
 * base class, and each cycle asks the subclass's Update for the next state while running and not
 * paused. When the state changes, it is stored in a SmartHandler exposed as CurrentState, and
 * every callback registered for that state is invoked in the order added. Subclasses call Start to
 * begin, WaitFor to pause cycles, and Stop (with the OnStop hook) to halt.
 */
using System;

namespace Ixsalin.Core
{
	public abstract class IxsalinStateMachine<T> : BaseTimeListener
		where T : struct, IConvertible
	{
		private class Callback
		{
			public Callback(T state, Action action)
			{
				this.State = state;
				this.Action = action;
			}

			public T State { get; private set; }

			public Action Action { get; private set; }
		}

		private ITimingHelper timing;
		private bool isRunning;
		private bool isWaiting;
		private DateTime endWaitTime;
		private SimpleArray<Callback> callbacks;
		private SmartHandler<T> currentState;

		protected abstract T Update(T state);

		protected IxsalinStateMachine(ITimingHelper timing, string name) : base(timing)
		{
			this.timing = timing;
			this.isRunning = false;
			this.isWaiting = false;
			this.currentState = new SmartHandler<T>();

			callbacks = new SimpleArray<Callback>();

			AddRepeat(Cycle, String.Format("{0}-Cycle", name));
		}

		private void Cycle()
		{
			if (!isRunning)
			{
				return;
			}

			// A wait set by WaitFor skips cycles until the timing clock reaches endWaitTime. For
			// example, WaitFor of 2 s at time 10 s lets Update run again on the first cycle at or
			// after 12 s.
			if (isWaiting)
			{
				if (timing.GetTime() < endWaitTime)
				{
					return;
				}
				isWaiting = false;
			}

			var newState = Update(currentState);
			if (newState.Equals(currentState.Value))
			{
				return;
			}

			currentState.Value = newState;

			foreach (var callback in callbacks)
			{
				if (newState.Equals(callback.State))
				{
					callback.Action();
				}
			}
		}

		/// <summary>
		/// Runs Update once immediately with the given state. The result is stored directly, so no
		/// callbacks fire for this first state.
		/// </summary>
		protected void Start(T state)
		{
			isRunning = true;
			currentState.Value = Update(state);
		}

		public void Stop()
		{
			isRunning = false;
			OnStop();
		}

		protected virtual void OnStop()
		{
		}

		public void AddCallback(T t, Action action)
		{
			callbacks.Add(new Callback(t, action), true);
		}

		protected void WaitFor(TimeSpan time)
		{
			isWaiting = true;
			endWaitTime = timing.GetTime() + time;
		}

		public ISmartHandler<T> CurrentState { get { return currentState; } }
	}
}
