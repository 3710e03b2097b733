/*
 * Action whose callback can cancel it: Perform runs onInvoked only while CanPerform is true, and
 * raises Invoked only when the callback returns true. Shutdown does nothing.
 */
using System.Reflection;

namespace Ixsalin.Core
{
	[Obfuscation(Exclude = true, Feature = "renaming")]
	public class SmartCancelAction : ISmartAction, IShutdown
	{
		private System.Func<bool> onInvoked;

		public SmartCancelAction(System.Func<bool> onInvoked = null, ISmartHandler<bool> canPerform = null)
		{
			this.onInvoked = onInvoked;
			CanPerform = canPerform != null ? canPerform : new SmartHandler<bool>(true);
		}

		public void Shutdown()
		{
		}

		public void Perform()
		{
			if (CanPerform.Value == false)
			{
				return;
			}
			if (Tools.PerformFunction(onInvoked))
			{
				Tools.FireHandler(Invoked);
			}
		}

		public event SimpleHandler Invoked;

		public ISmartHandler<bool> CanPerform { get; private set; }
	}
}
