/*
 * Adapts any IShutdown into a listener item whose only work is forwarding Shutdown.
 */
namespace Ixsalin.Core
{
	public class ListenerItemShutdownOnly : IListenerItem
	{
		private IShutdown shutdown;

		public ListenerItemShutdownOnly(IShutdown shutdown)
		{
			this.shutdown = shutdown;
		}

		public void Shutdown()
		{
			shutdown.Shutdown();
		}
	}

}
