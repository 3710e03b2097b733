/*
 * Stands in for a swappable ISmartAction. Perform forwards to the current action, and CanPerform
 * is a holder rebound to that action's flag. Invoked is re-raised from whichever action is set.
 * SetAction unhooks the previous action first, so at most one action feeds Invoked.
 */
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartActionHolder : ISmartAction
	{
		private ISmartAction action;

		private SmartHandlerHolder<bool> canPerform;

		public SmartActionHolder(ISmartAction action = null)
		{
			canPerform = new SmartHandlerHolder<bool>(false);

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

		private void OnInvoke()
		{
			Tools.FireHandler(Invoked);
		}

		public void Perform()
		{
			// With no action set, Perform does nothing.
			if (action != null)
			{
				action.Perform();
			}
		}

		public ISmartHandler<bool> CanPerform
		{
			get { return canPerform; }
		}

		public event SimpleHandler Invoked;
	}
}
