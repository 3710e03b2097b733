/*
 * Keeps connection state in a smart handler that outside code can only observe through
 * ISmartHandler and that derived sockets change through SetIsConnected.
 */
namespace Ixsalin.Core
{
	public class IxsalinSocketBase : BaseTimeListener
	{
		private SmartHandler<bool> isConnected;
		public ISmartHandler<bool> IsConnected { get { return isConnected; } }

		protected IxsalinSocketBase(ITimingHelper timing)
			: base(timing)
		{
			isConnected = new SmartHandler<bool>();
		}

		protected void SetIsConnected(bool value)
		{
			isConnected.Value = value;
		}
	}
}
