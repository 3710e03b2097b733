using System.Collections.Generic;

namespace Ixsalin.Core
{
	/// <summary>
	/// Base of the stubs that stand for a class on the other end of a message link: it sends through
	/// the message sender and keeps the arrays registered under their method IDs.
	/// </summary>
	public class IxsalinMessageStubBase : BaseListener, IIxsalinMessageProcessorClass
	{
		private readonly IIxsalinMessageSender messageSender;
		private readonly Dictionary<int, object> arrays = new Dictionary<int, object>();

		protected IxsalinMessageStubBase(int classID, IIxsalinMessageSender messageSender)
		{
			ClassID = classID;
			this.messageSender = messageSender;
		}

		public int ClassID { get; private set; }

		protected void Send(IIxsalinMessage message)
		{
			messageSender.Send(message);
		}

		protected IArray<T> AddArray<T>(int methodID, IArray<T> array)
		{
			arrays[methodID] = array;
			return array;
		}

		/// <summary>
		/// True when the message is addressed to this class and to a method registered here.
		/// </summary>
		public virtual bool ProcessMessage(IIxsalinMessage message)
		{
			return message.Header.ClassID == ClassID && arrays.ContainsKey(message.Header.MethodID);
		}
	}
}
