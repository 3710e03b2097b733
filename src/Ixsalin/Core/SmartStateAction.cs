/*
 * State-gated actions. SmartStateAction holds a state and allows Perform only while that state is
 * in its canPerformStates list. SmartStateActionListener watches another state action's State and
 * applies its own allowed list. In both, Perform does nothing when not allowed; otherwise it runs
 * the callback and raises Invoked.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartStateAction<T> : BaseListener, ISmartStateAction<T>
	{
		private SmartHandler<bool> canPerform;

		private SmartHandler<T> state;

		private T[] canPerformStates;

		private System.Action onInvoke;

		public SmartStateAction(T initialState, System.Action onInvoke, params T[] canPerformStates)
		{
			this.onInvoke = onInvoke;
			this.canPerformStates = canPerformStates;
			canPerform = new SmartHandler<bool>(false);
			state = new SmartHandler<T>();

			SetState(initialState);
		}

		public void SetState(T value)
		{
			// Contains uses default equality. With canPerformStates {Idle}, SetState(Busy) sets
			// CanPerform false, and with an empty list the action is never performable. CanPerform
			// is set before State, so State subscribers already see the matching flag.
			canPerform.Value = canPerformStates.Contains(value);
			state.Value = value;
		}

		public void Perform()
		{
			if (canPerform == false)
			{
				return;
			}
			Tools.PerformAction(onInvoke);
			Tools.FireHandler(Invoked);
		}

		public event SimpleHandler Invoked;

		public ISmartHandler<bool> CanPerform
		{
			get { return canPerform; }
		}

		public ISmartHandler<T> State
		{
			get { return state; }
		}

	}

	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartStateActionListener<T> : BaseListener, ISmartAction
	{
		private ISmartStateAction<T> host;

		private SmartHandler<bool> canPerform;

		private T[] canPerformStates;

		private System.Action onInvoke;

		public SmartStateActionListener(ISmartStateAction<T> host, System.Action onInvoke, params T[] canPerformStates)
		{
			this.host = host;
			this.onInvoke = onInvoke;
			this.canPerformStates = canPerformStates;
			canPerform = new SmartHandler<bool>(false);

			// Each change of the host's State recomputes CanPerform from this listener's own list,
			// independent of the host's list.
			AddListen(host.State, OnHostChanged, true);
		}

		private void OnHostChanged()
		{
			canPerform.Value = canPerformStates.Contains(host.State.Value);
		}

		public void Perform()
		{
			if (canPerform == false)
			{
				return;
			}

			Tools.PerformAction(onInvoke);
			Tools.FireHandler(Invoked);
		}

		public event SimpleHandler Invoked;

		public ISmartHandler<bool> CanPerform { get { return canPerform; } }
	}
}
