/*
 * Same forwarding as SmartActionHolder, but CanPerform is a ThreadSafeSmartHandlerHolder created
 * with the timing helper. Perform forwards to the current action, Invoked is re-raised from it,
 * and SetAction unhooks the previous action before hooking the new one.
 */
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class ThreadSafeSmartActionHolder : ISmartAction
	{
		private ISmartAction action;

		private ThreadSafeSmartHandlerHolder<bool> canPerform;

		public ThreadSafeSmartActionHolder(ITimingHelper timing, ISmartAction action = null)
		{
			// The flag holder exists before any action is set, so CanPerform is never null.
			canPerform = new ThreadSafeSmartHandlerHolder<bool>(timing, false);

			if (action != null)
			{
				SetAction(action);
			}
		}

		public void Clear()
		{
			SetAction(null);
		}

		public void SetAction(ISmartAction value)
		{
			if (action != null)
			{
				action.Invoked -= OnInvoke;
			}

			action = value;
			if (action == null)
			{
				canPerform.SetHandler(null);
			}
			else
			{
				canPerform.SetHandler(value.CanPerform);
			}

			if (action != null)
			{
				action.Invoked += OnInvoke;
			}
		}

		public void Perform()
		{
			if (action != null)
			{
				action.Perform();
			}
		}

		public ISmartHandler<bool> CanPerform
		{
			get { return canPerform; }
		}

		private void OnInvoke()
		{
			// Raised within the inner action's Invoked call, on whatever thread that call runs.
			Tools.FireHandler(Invoked);

		}

		public event SimpleHandler Invoked;
	}
}
