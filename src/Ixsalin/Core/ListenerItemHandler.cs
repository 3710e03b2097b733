/*
 * Calls a callback with a handler's current Value whenever its Updated event fires, optionally
 * once at construction, until Shutdown unsubscribes.
 */
using System;

namespace Ixsalin.Core
{
	public class ListenerItemHandler<T> : IListenerItem
	{
		private ISmartHandler<T> handler;
		private Action<T> action;

		public ListenerItemHandler(ISmartHandler<T> handler, Action<T> action, bool fireNow)
		{
			this.handler = handler;
			this.action = action;

			handler.Updated += DoAction;

			if (fireNow)
				DoAction();
		}

		public void Shutdown()
		{
			handler.Updated -= DoAction;
		}

		private void DoAction()
		{
			Tools.PerformAction(action, handler.Value);
		}
	}
}
