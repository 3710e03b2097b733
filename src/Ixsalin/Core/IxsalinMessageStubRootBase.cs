/*
 * Subscribes to the message IO's MessageReceived when constructed, writes each message's class and
 * method IDs to the console, then passes the message to ProcessMessage.
 */
using System;

namespace Ixsalin.Core
{
	public class IxsalinMessageStubRootBase : IxsalinMessageStubBase
	{
		private IIxsalinMessageIO messageIO;
		protected IxsalinMessageStubRootBase(int classID, IIxsalinMessageIO messageIO)
			: base(classID, messageIO)
		{
			this.messageIO = messageIO;
			messageIO.MessageReceived += OnMessageReceived;
		}

		protected override void DoShutdown()
		{
			// Without this unsubscription the message IO would keep a reference to a stub that has
			// shut down and keep delivering messages to it.
			messageIO.MessageReceived -= OnMessageReceived;
		}

		void OnMessageReceived(IIxsalinMessage message)
		{
			Console.WriteLine(string.Format("Message Received: {0} {1}", message.Header.ClassID, message.Header.MethodID));
			ProcessMessage(message);
		}
	}
}
