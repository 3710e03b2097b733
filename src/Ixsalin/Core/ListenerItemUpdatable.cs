using System;

namespace Ixsalin.Core
{
	/// <summary>
	/// Runs an action on every Updated of the source until Shutdown.
	/// </summary>
	public class ListenerItemUpdatable : IListenerItem
	{
		private ISimpleUpdatable updatable;
		private Action action;

		public ListenerItemUpdatable(ISimpleUpdatable updatable, Action action, bool fireNow = false)
		{
			this.updatable = updatable;
			this.action = action;			
			
			updatable.Updated += DoAction;

			// When fireNow is true, the action runs once now, after subscribing, so updates raised
			// during it are still seen.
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
