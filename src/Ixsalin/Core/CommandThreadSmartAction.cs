/*
 * Wraps an ISmartAction so that running it and reporting on it pass between threads. Perform
 * queues the inner action's Perform on the command thread. The inner action's CanPerform changes
 * and Invoked events are only recorded under padlock, and Cycle, repeated by the timing helper,
 * republishes them later. Between two cycles, several invocations collapse into one Invoked event,
 * and several CanPerform changes leave only the last value.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class CommandThreadSmartAction : BaseTimeListener, ISmartAction
	{
		private ICommandThread commandThread;

		private ISmartAction action;

		private SmartHandler<bool> canPeform;

		private bool canPerformChanged;

		private bool canPerformNewValue;

		private bool hasInvoked;

		private object padlock;

		public CommandThreadSmartAction(ITimingHelper timing, ICommandThread commandThread, ISmartAction action)
			: base(timing)
		{
			this.commandThread = commandThread;
			this.action = action;
			// Seeded with the inner value so CanPerform is right before the first cycle.
			canPeform = new SmartHandler<bool>(action.CanPerform.Value);
			canPerformChanged = false;
			hasInvoked = false;

			padlock = new object();

			action.Invoked += OnActionInvoked;
			AddListen(action.CanPerform, OnCanPerformChanged, false);
			AddRepeat(Cycle, "ThreadSafeSmartHandler-Cycle");
		}

		protected override void DoShutdown()
		{
			action.Invoked -= OnActionInvoked;
		}

		private void Cycle()
		{
			if (canPerformChanged)
			{
				var newValue = false;
				lock (padlock)
				{
					newValue = canPerformNewValue;
					canPerformChanged = false;
				}
				// Assigned outside the lock so CanPerform subscribers run without holding padlock.
				canPeform.Value = newValue;
			}

			if (hasInvoked)
			{
				lock (padlock)
				{
					hasInvoked = false;
				}
				Tools.FireHandler(Invoked);
			}
		}

		private void OnCanPerformChanged()
		{
			lock (padlock)
			{
				canPerformNewValue = action.CanPerform.Value;
				canPerformChanged = true;
			}
		}

		private void OnActionInvoked()
		{
			lock (padlock)
			{
				hasInvoked = true;
			}
		}

		public void Perform()
		{
			commandThread.AddComamnd(new StandardCommandThreadCommand(action.Perform));
		}

		public ISmartHandler<bool> CanPerform { get { return canPeform; } }

		public event SimpleHandler Invoked;
	}
}
