/*
 * Relays each Invoked event of an ISmartAction to a callback; the subscription made in the
 * constructor lasts until Shutdown removes it.
 */
using System;

namespace Ixsalin.Core
{
	public class ListenerItemAction : IListenerItem
	{
		private ISmartAction action;
		private Action onInvoked;

		public ListenerItemAction(ISmartAction action, Action onInvoked)
		{
			this.action = action;
			this.onInvoked = onInvoked;

			this.action.Invoked += OnActionInvoked;
		}

		public void Shutdown()
		{
			action.Invoked -= OnActionInvoked;
		}

		private void OnActionInvoked()
		{
			Tools.PerformAction(onInvoked);
		}
	}
}
