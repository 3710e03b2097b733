/*
 * Exposes a message list as an IArray<T> by forwarding every member, Updated subscriptions
 * included, to the array that the base class's AddArray returns for the list method ID.
 */
using System.Collections.Generic;

namespace Ixsalin.Core
{
	public class IxsalinMessageStubListBase<T> : IxsalinMessageStubBase, IArray<T>
	{
		public event SimpleHandler Updated
		{
			add { array.Updated += value; }
			remove { array.Updated -= value; }
		}

		public IEnumerator<T> GetEnumerator()
		{
			return array.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return array.GetEnumerator();
		}

		public T First { get { return array.First; } }

		public T Last { get { return array.Last; } }

		public int Count { get { return array.Count; } }

		public T this[int index] { get { return array[index]; } }

		private IArray<T> array;
		public IxsalinMessageStubListBase(int classID, int listMethodID, IIxsalinMessageSender messageSender, IArray<T> array)
			: base(classID, messageSender)
		{
			// Members read this returned array rather than the one passed in, so callers see
			// whatever AddArray hands back.
			this.array = AddArray<T>(listMethodID, array);
		}
	}
}
