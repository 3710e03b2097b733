/*
 * Forwards update events from an updatable source to a callback until Shutdown unsubscribes.
 */
using System;

namespace Ixsalin.Core
{
	public class ListenerItemUpdatable : IListenerItem
	{
		private ISimpleUpdatable updatable;
		private Action action;

		public ListenerItemUpdatable(ISimpleUpdatable updatable, Action action, bool fireNow = false)
		{
			this.updatable = updatable;
			this.action = action;			
			
			updatable.Updated += DoAction;

			if (fireNow)
				DoAction();
		}
		
		public void Shutdown()
		{
			updatable.Updated -= DoAction;
		}

		private void DoAction()
		{
			Tools.PerformAction(action);
		}
	}
}

namespace Ixsalin.Core
{
	/// <summary>
	/// Each constructor fills only one source, updatable or handler, so Shutdown null-checks both
	/// and detaches whichever was set.
	/// </summary>
	public class ListenerItemUpdatable<T> : IListenerItem
	{
		private ISimpleUpdatable<T> updatable;
		private ISmartHandler<T> handler;
		private Action<T> action;

		public ListenerItemUpdatable(ISimpleUpdatable<T> updatable, Action<T> action)
		{
			this.updatable = updatable;
			this.action = action;
			updatable.Updated += DoAction;
		}

		public ListenerItemUpdatable(ISmartHandler<T> handler, Action<T> action, bool fireNow)
		{
			this.handler = handler;
			this.action = action;

			handler.Updated += DoHandlerAction;

			// Only the handler constructor offers fireNow; it runs the callback once with the
			// current Value.
			if (fireNow)
				DoHandlerAction();
		}

		public void Shutdown()
		{
			if (updatable != null)
				updatable.Updated -= DoAction;

			if (handler != null)
				handler.Updated -= DoHandlerAction;
		}

		/// <summary>
		/// The event supplies the value directly, unlike the handler path below.
		/// </summary>
		private void DoAction(T t)
		{
			Tools.PerformAction(action, t);
		}

		/// <summary>
		/// Handler path: Updated carries no value, so the current Value is read when the event
		/// fires.
		/// </summary>
		private void DoHandlerAction()
		{
			Tools.PerformAction(action, handler.Value);
		}
	}
}
